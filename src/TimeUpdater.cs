/*
 * Tracks total play time, the length of each app pause and a sampled frame rate. Load and Save
 * pass the play total through the save data in encrypted form. Update adds each unpaused frame's
 * deltaTime to the total and recomputes the frame rate every refreshTime seconds.
 * OnApplicationPause times each pause with TimeManager's server clock and passes the seconds to
 * OnUnPauseEvent.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class TimeUpdater : Singleton<TimeUpdater>
{
	public delegate void OnApplicationUnPaused(double pauseDuration);

	public OnApplicationUnPaused OnUnPauseEvent;

	private DateTime pauseStartTime;

	public float refreshTime = 0.5f;

	private bool paused;
	private int frameCounter;
	private float timeCounter;
	private float lastFramerate;

	public ObscuredDouble pauseDuration => _pauseDuration;
	public float currentFrameRate => lastFramerate;

	private ObscuredDouble _pauseDuration;

	public ObscuredDouble TotalPlayTime => _totalPlayTime;
	private ObscuredDouble _totalPlayTime;

	public void Load()
	{
		_totalPlayTime = ObscuredDouble.Decrypt(SaveHandler.Instance.WorkingGameData.GameSave.TotalPlayTime);
	}

	public void Save()
	{
		SaveHandler.Instance.WorkingGameData.GameSave.TotalPlayTime = ObscuredDouble.Encrypt(_totalPlayTime);
	}

	

	private void OnApplicationPause(bool isPaused)
	{
		paused = isPaused;

		if (isPaused)
		{
			// Both ends of the pause use the same server clock, so the duration is the clock time
			// between the two callbacks.
			pauseStartTime = TimeManager.Instance.ServerTime;
		}
		// An unpause with no pause before it, as the first one at start-up, measures nothing.
		else if (pauseStartTime != default(DateTime))
		{
			_pauseDuration = TimeManager.Instance.ServerTime.Subtract(pauseStartTime).TotalSeconds;
			OnUnPauseEvent(_pauseDuration);
		}
	}

	private void Update()
	{
		if (timeCounter < refreshTime)
		{
			timeCounter += Time.deltaTime;
			frameCounter++;
		}
		else
		{
			// The window closes on the first frame after timeCounter reaches refreshTime, and that
			// frame is not counted. For example, 30 frames in 0.51 s gives about 58.8.
			lastFramerate = frameCounter / timeCounter;
			frameCounter = 0;
			timeCounter = 0f;
		}
		
		if (paused)
		{
			return;
		}

		// Time.deltaTime is scaled, so Time.timeScale changes how fast play time grows.
		_totalPlayTime += Time.deltaTime;
	}
}
