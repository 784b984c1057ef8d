/*
 * Makes an object drift in an ellipse around the spot where StartFloat was called. Awake keeps the
 * inspector speeds and amplitudes as defaults. StartFloat picks target amplitudes, jittered if
 * randomize is set, and resets the current amplitudes to zero. Update then eases the amplitudes
 * toward their targets and offsets x by a cosine and y by a sine of time. With reducesWithCrowd
 * set, each ship unlock in FleetManager shrinks the targets. StopFloat leaves the object wherever
 * it was last placed.
 */
using UnityEngine;

public class SpaceFloat : MonoBehaviour {

	[SerializeField]float amplitudeX;
	[SerializeField]float amplitudeY;
	[SerializeField]float speedX;
	[SerializeField]float speedY;

	Vector3 tempPos;
	Vector3 defaultPosition;

	bool isFloating;
	[SerializeField]bool randomize = true;
	/// <summary>
	/// Amplitudes vary by ±0.02, while speeds vary by ±0.25.
	/// </summary>
	float rangeValue = 0.02f;
	float default_amplitudeX;
	float default_amplitudeY;
	float target_amplitudeX;
	float target_amplitudeY;
	float default_speedX;
	float default_speedY;

	[SerializeField]bool reducesWithCrowd;

	// Use this for initialization
	void Awake () {
		default_speedX = speedX;
		default_speedY = speedY; 
		default_amplitudeX = amplitudeX;
		default_amplitudeY = amplitudeY;

		if (reducesWithCrowd) {
			Singleton<FleetManager>.Instance.OnUnlockShipEvent += RecalculateAmplitude;
		}
	}
	
	public void StartFloat(){
		defaultPosition = transform.position;
		tempPos = defaultPosition;
		isFloating = true;

		if (randomize) {
			target_amplitudeX = Random.Range (default_amplitudeX - rangeValue, default_amplitudeX + rangeValue);
			target_amplitudeY = Random.Range (default_amplitudeY - rangeValue, default_amplitudeY + rangeValue);
			// Speeds are re-rolled from the defaults each time, so calling StartFloat again does
			// not pile up jitter.
			speedX = Random.Range (default_speedX - 0.25f, default_speedX + 0.25f);
			speedY = Random.Range (default_speedY - 0.25f, default_speedY + 0.25f);
		} else {
			target_amplitudeX = default_amplitudeX;
			target_amplitudeY = default_amplitudeY;
		}

		// The motion fades in from the rest spot. At 0.25 units per second, a target of 0.1 is
		// reached in 0.4 s.
		amplitudeX = 0;
		amplitudeY = 0;

		// The unlock event fires only on later unlocks, so ships already unlocked are applied
		// here; this replaces any jittered targets.
		if (reducesWithCrowd && Singleton<FleetManager>.Instance.unlockedShipsCount > 0) {
			RecalculateAmplitude ();
		}
	}

	public void StopFloat(){
		isFloating = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (!isFloating) {
			return;
		}

		if (amplitudeX != target_amplitudeX) {
			amplitudeX = Mathf.MoveTowards (amplitudeX, target_amplitudeX, 0.25f * Time.deltaTime);
		}

		if (amplitudeY != target_amplitudeY) {
			amplitudeY = Mathf.MoveTowards (amplitudeY, target_amplitudeY, 0.25f * Time.deltaTime);	
		}

		tempPos.x = defaultPosition.x + amplitudeX * Mathf.Cos(speedX * Time.time);
		tempPos.y = defaultPosition.y + amplitudeY * Mathf.Sin(speedY * Time.time);

		transform.position = tempPos;
	}

	void RecalculateAmplitude(){
		// The falloff is linear: 15 unlocked ships halve the amplitude and 30 bring it to zero.
		target_amplitudeX = default_amplitudeX * (1 - Singleton<FleetManager>.Instance.unlockedShipsCount/30f);
		target_amplitudeY = default_amplitudeY * (1 - Singleton<FleetManager>.Instance.unlockedShipsCount/30f);
	}
}
