/*
 * Plays a pooled particle effect, then returns it to the "Projectiles" pool after the system's
 * main duration.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class SpawnPoolObject : MonoBehaviour {

	[SerializeField]ParticleSystem ps;
	public void Play(){
		ps.Play ();
		StartCoroutine (DeSpawn());
	}

	IEnumerator DeSpawn(){
		var wait = new WaitForSeconds (ps.main.duration);
		yield return wait;
		PoolManager.Pools ["Projectiles"].Despawn (this.transform);

	}
}
