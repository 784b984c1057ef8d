/*
 * Tracks one technology's level, passes level changes on to its perk object, and prices upgrades
 * and credit extraction from that level.
 */
using UnityEngine;

namespace ZalteDor
{
    public class Technology
    {
        public string name;

        public int CurrentTechnologyLevel;
        public int MaxTechnologyLevel;

        public TechnologyPerk Perks;

        public float BaseUpgradeCost;
        public float UpgradeCoefficient;

        public void LevelUp()
        {
            // The level is raised before the check, so Perks.LevelUp receives the new level, for
            // example 3 when going from 2 to 3.
            ++CurrentTechnologyLevel;

            if (CurrentTechnologyLevel > MaxTechnologyLevel)
            {
                Debug.LogError("Let Technology level go above max allowed level");
                return;
            }

            Perks.LevelUp(CurrentTechnologyLevel);
        }

        public void LevelDown()
        {
            if (CurrentTechnologyLevel <= 0)
            {
                Debug.LogError("Let Technology level go below 0");
                return;
            }

            // Called before the decrement, so Perks.LevelDown receives the level being removed,
            // for example 3 when going from 3 to 2.
            Perks.LevelDown(CurrentTechnologyLevel);
            --CurrentTechnologyLevel;
        }

        public int GetNextUpgradeCost()
        {
            return GetTechnologyUpgradeCost(CurrentTechnologyLevel);
        }

		/// <summary>
		/// Returns the compounded total of every level reached plus the last unlock cost.
		/// </summary>
		/// <returns>The credits extraction payout.</returns>
        public int GetCreditsExtractionPayout()
        {
			int compoundedValue = 0;
			// Sums the upgrade cost of each level from 0 up to one below the current level; at
			// level 3 that means the costs for 0, 1 and 2.
			for(int i = 0 ; i < CurrentTechnologyLevel ; i ++){
				compoundedValue += GetTechnologyUpgradeCost(i);
			}

			return compoundedValue+Game.Instance.player.TechnologyHandlerObject.GetLastTechnologyUnlockCost();
        }

		public float GetCreditsExtractionCost(){
			// Grows linearly: the base plus the current level times the multiplier.
			return Game.Instance.BaseCreditsExtractionCost + (CurrentTechnologyLevel*Game.Instance.CreditsExtractionCostMultiplier);

		}

        private int GetTechnologyUpgradeCost(int nextLevel)
        {
            return Mathf.RoundToInt(Game.Instance.GetCompoundedValue(BaseUpgradeCost, UpgradeCoefficient, nextLevel));
        }
    }
}
