/*
 * Quest that counts kills reported by EnemyShipManager, either of one enemy type or of any type
 * when none is given. Its reward is scaled by the current enemy ship gold.
 */
using UnityEngine;

[System.Serializable]
public class Q_KillEnemy : QuestBase {

	public EnemyType TargetEnemyType;

	/// <summary>
	/// After the base setup, reward is multiplied by enemy ship gold; for example, a reward of 5
	/// with enemy gold of 100 becomes 500.
	/// </summary>
	public override void SetParams (QuestData questData, params System.Object[] customData) {
		base.SetParams (questData, customData);

		if (customData.Length > 0) {
			// customData[0] must be a boxed EnemyType, or the unboxing cast throws.
			TargetEnemyType = (EnemyType)customData[0];
		} else {
			TargetEnemyType = EnemyType.None;
		}

		//Calculate reward
		reward = reward * Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldWithMultiplier ();
	}

	protected override void StartQuest () {
		Singleton<EnemyShipManager>.Instance.EnemyTypeKilled += EnemyKilled;
		base.StartQuest ();
	}

	private void EnemyKilled (EnemyType type) {
		// EnemyType.None acts as a wildcard and counts every kill.
		if (TargetEnemyType == type || TargetEnemyType == EnemyType.None) {
			Amount++;
			QuestTrigger ();
		}
	}

	protected override void CloseQuest () {
		Singleton<EnemyShipManager>.Instance.EnemyTypeKilled -= EnemyKilled;
		base.CloseQuest ();
	}

	protected override void FinishQuest () {
		Singleton<EnemyShipManager>.Instance.EnemyTypeKilled -= EnemyKilled;
		base.FinishQuest ();
	}

	protected override void DiscardQuest () {
		Singleton<EnemyShipManager>.Instance.EnemyTypeKilled -= EnemyKilled;
		base.DiscardQuest ();
	}
}
