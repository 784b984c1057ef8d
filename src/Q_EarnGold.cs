/*
 * Quest that tracks gold in one of two modes. Relative sets a goal of enemy ship gold times the
 * configured target and sums each earned amount. Absolute mirrors the current visual gold balance
 * on every change.
 */
using UnityEngine;

[System.Serializable]
public class Q_EarnGold : QuestBase {

	/// <summary>
	/// Keeps questData.Target so that StartQuest can turn it into a gold goal when the quest
	/// starts.
	/// </summary>
	private double targetMultiplier;

	public override void SetParams (QuestData questData, params System.Object[] customData) {
		base.SetParams (questData, customData);
		targetMultiplier = questData.Target;
	}

	protected override void StartQuest () {
		switch (TargetType) {
		case QuestTargetType.Relative:
			Amount = 0;
			// For example, enemy gold of 200 and a Target of 3 give a goal of 600 gold earned
			// after the start.
			Target = Singleton<EnemyShipManager>.Instance.GetEnemyShipGoldWithMultiplier() * targetMultiplier;
			// Target changed after setup, so the objective text is refreshed.
			UIComponent.UpdateObjective ();
			Singleton<CurrencyManager>.Instance.Gold.OnCurrencyEarnedEvent += CurrencyEarned;
			break;
		case QuestTargetType.Absolute:
			Amount = Singleton<CurrencyManager>.Instance.Gold.Visual;
			Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent += CurrencyEarned;
			break;
		}
		base.StartQuest ();
	}

	/// <summary>
	/// Earned-event handler; it receives the amount earned and adds it.
	/// </summary>
	private void CurrencyEarned (double amount) {
		Amount += amount;
		QuestTrigger ();
	}

	/// <summary>
	/// Changed-event handler; it re-reads the balance instead of adding.
	/// </summary>
	private void CurrencyEarned () {
		Amount = Singleton<CurrencyManager>.Instance.Gold.Visual;

		QuestTrigger ();
	}

	protected override void CloseQuest () {
		// Both events are removed because the mode decides which one was added; removing a handler
		// that was never added has no effect on a C# event.
		Singleton<CurrencyManager>.Instance.Gold.OnCurrencyEarnedEvent -= CurrencyEarned;
		Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent -= CurrencyEarned;
		base.CloseQuest ();
	}

	protected override void FinishQuest () {
		Singleton<CurrencyManager>.Instance.Gold.OnCurrencyEarnedEvent -= CurrencyEarned;
		Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent -= CurrencyEarned;
		base.FinishQuest ();
	}

	protected override void DiscardQuest () {
		Singleton<CurrencyManager>.Instance.Gold.OnCurrencyEarnedEvent -= CurrencyEarned;
		Singleton<CurrencyManager>.Instance.Gold.OnCurrencyChangedEvent -= CurrencyEarned;
		base.DiscardQuest ();
	}
}
