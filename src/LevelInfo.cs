/*
 * Base for level-tracked objects: setting a level recomputes derived values through ProcessLevels
 * and then notifies listeners.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;


[System.Serializable]
public abstract class LevelInfo
{
	public delegate void LevelIncremented(int amount);
	public delegate void LevelChanged();

	public ObscuredInt CurrentLevel;

	public LevelIncremented OnLevelIncrementEvent;
	public LevelChanged LevelChangedEvent;
	
	
	public abstract void ProcessLevels();

	public virtual void IncrementLevel(int levelsToIncrement = 1)
    {
		 // Sets the level first, so LevelChangedEvent fires before OnLevelIncrementEvent, which
		 // gets the step rather than the new level.
		 SetLevel(CurrentLevel + levelsToIncrement);

		 if (OnLevelIncrementEvent != null)
		 {
			 OnLevelIncrementEvent(levelsToIncrement);
		 }
    }

    public virtual void SetLevel(int curLevel)
    {
        CurrentLevel = curLevel;

        // Runs before the event so listeners read the values derived for the new level.
        ProcessLevels();

		if (LevelChangedEvent != null)
		{
			LevelChangedEvent();
		}
    }
}
