/*
 * Zeroes a flow-map sprite's alpha at once and fades it back over half a second.
 */
using UnityEngine;
using DG.Tweening;

public class MegaBossParentPart : MonoBehaviour 
{
	public GameObject baseExhaust;
	[SerializeField]
	private SpriteRenderer flowMap;

	public void HideFlowMap()
	{
		flowMap.color = new Color (255, 255, 255, 0);
	}

	public void ShowFlowMap()
	{
		flowMap.DOFade (1, 0.5f);
	}
}
