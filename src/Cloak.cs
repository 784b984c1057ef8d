/*
 * This boss ability puts the enemy ship into plasma mode for plasmaDuration seconds and then ends,
 * stopping plasma mode.
 */
using DG.Tweening;
using UnityEngine;

public class Cloak : BossAbility
{
	[SerializeField] private float plasmaDuration = 3f;
	
    protected override void ShowEffect()
	{
		base.ShowEffect();
	}

	protected override void TriggerAction()
	{
		EnemyShipManager.Instance.EnemyShipObject.StartPlasmaMode();
		DOVirtual.DelayedCall(plasmaDuration, EndAbility);
	}
	
	public override void EndAbility()
	{
		base.EndAbility();
		EnemyShipManager.Instance.EnemyShipObject.StopPlasmaMode();
	}	
}
