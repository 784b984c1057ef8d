/*
 * Scales a projectile's carried damage by the global amplification, adding a bonus term when a
 * player ship projectile hits a boss.
 */
using UnityEngine;

namespace ZalteDor
{
	public class Projectile 
	{
		public bool IsPlayerShipProjectile;
		public float DamageCarried;

		public float GetProjectileDamage(){
			if(IsPlayerShipProjectile && Game.Instance.currentEnemy.IsBoss) {
				return DamageCarried * (Game.Instance.DamageAmplificationMultipler + Game.Instance.PlayerShipBossDamageMultiplier);
			}
			else{
				return DamageCarried * Game.Instance.DamageAmplificationMultipler;
			}
		}

	}
}
