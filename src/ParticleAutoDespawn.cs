/*
 * Returns a pooled particle object to the "Particles" pool once its system and all children hold
 * no live particles, polling every half second after each enable.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleAutoDespawn : MonoBehaviour {
    void OnEnable() {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive() {
        WaitForSeconds wait = new WaitForSeconds(0.5f);
        ParticleSystem ps = GetComponent<ParticleSystem>();
        while (ps != null) {
            yield return wait;
            if (!ps.IsAlive(true)) {
                PathologicalGames.PoolManager.Pools["Particles"].Despawn(transform);
                break;
            }
        }
    }
}
