/*
 * Groups technologies and reports whether each one is unlocked, meaning its level is above zero;
 * unlocking and levelling up both call Technology.LevelUp.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZalteDor
{
    public class Technologieset
    {
        public List<Technology> Technologies;

        /// <summary>
        /// Returns true for an empty list.
        /// </summary>
        public bool AreAllUnlocked()
        {
            for (int i = 0; i < Technologies.Count; i++)
            {
                if (!this.IsUnlocked(i))
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsUnlocked(int index)
        {
            return Technologies[index].CurrentTechnologyLevel > 0;
        }

        public void UnlockTechnology(int index)
        {
            Technologies[index].LevelUp();
        }

		public void LevelUpTechnology(int index){
			Technologies [index].LevelUp ();
		}
    }
}
