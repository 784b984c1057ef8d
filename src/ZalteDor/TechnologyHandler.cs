/*
 * Unlocks technologies at random across all sets, counts those unlocks to price the next one, and
 * grants a credit payout bonus whenever a set becomes fully unlocked.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace ZalteDor
{
    public class TechnologyHandler
    {
        public List<Technologieset> Sets;

		/// <summary>
		/// Counts only unlocks made through UnlockTechnology, and sets the exponent used by both
		/// unlock cost methods.
		/// </summary>
		int TotalTechnologiesResearched;

        public int GetNextTechnologyUnlockCost()
        {
			return GetTechnologyUnlockCost (TotalTechnologiesResearched);
        }

		public int GetLastTechnologyUnlockCost()
		{
			// Prices one step back, the cost of the unlock just made;
			// Technology.GetCreditsExtractionPayout adds it to its total.
			return GetTechnologyUnlockCost (TotalTechnologiesResearched-1);
		}

		private int GetTechnologyUnlockCost(int numberOfTechnologies){
			return Mathf.RoundToInt(Game.Instance.GetCompoundedValue (Game.Instance.BaseTechnologyUnlockCost , Game.Instance.TechnologyUnlockCoefficient, numberOfTechnologies));
		}

        public void UnlockTechnology()
        {
            // Retries random picks until it finds a locked technology, and returns at once when
            // everything is unlocked. Picking an empty set still throws on its Technologies.
            if (Sets.TrueForAll(set => set.AreAllUnlocked()))
                return;

            while (true)
            {
                int setIndex = UnityEngine.Random.Range(0, Sets.Count);
                int technologyIndex = UnityEngine.Random.Range(0, Sets[setIndex].Technologies.Count);

                if (!Sets[setIndex].IsUnlocked(technologyIndex))
                {
                    Sets[setIndex].UnlockTechnology(technologyIndex);
					TotalTechnologiesResearched++;

					// The chosen technology was locked before this call, so a set can only be
					// complete here right after its last unlock, and the bonus is added once per
					// set.
					if(Sets[setIndex].AreAllUnlocked()){
						Game.Instance.BonusCreditPayoutMultiplier += Game.Instance.CreditPayoutPerSetMultiplier;
					}
                    break;
                }
            }
        }
    }
}
