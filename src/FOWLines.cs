/*
 * Fades the material alpha of every sprite in Lines toward 1 or 0 over MaxTime seconds.
 * SwitchState snaps alpha to the start value and starts the countdown, and Update steps it each
 * frame until the countdown ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class FOWLines : MonoBehaviour
{
	public List<SpriteRenderer> Lines;
	public float MaxTime;
	float CurrentTime;
	float AlphaChangePerSecond;
	bool IsIncreasing;
	private void Start()
	{
		AlphaChangePerSecond = 1f / MaxTime;
	}

	private void Update()
	{
		if (CurrentTime > 0)
		{
			CurrentTime -= Time.deltaTime;
			// Each step is read back from Lines[0]'s alpha, so all lines follow the first one;
			// MaxTime 2 gives 0.5 alpha per second.
			SetAlpha(Time.deltaTime * AlphaChangePerSecond, IsIncreasing);
			if (CurrentTime <= 0)
			{
				// Snaps exactly to the target so frame-step rounding leaves no residue.
				SetAlpha(IsIncreasing ? 1f : 0f);
				CurrentTime = 0;
			}
		}
	}

    public void SwitchState(bool isIncreasing)
    {
        CurrentTime = MaxTime;
        IsIncreasing = isIncreasing;
        SetAlpha(IsIncreasing ? 0f : 1f);
    }

    private void SetAlpha(float alphaVal, bool isAdditive)
    {
		SetAlpha(isAdditive ? Lines[0].material.color.a + alphaVal : Lines[0].material.color.a - alphaVal);
	}

	private void SetAlpha(float alphaVal)
    {
		foreach (var item in Lines)
		{
			item.material.color = new Color(item.material.color.r, item.material.color.g, item.material.color.b, alphaVal);
		}
	}
}
