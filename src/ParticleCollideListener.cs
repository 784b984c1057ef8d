/*
 * Reports particle collisions from the particle system on this object through OnRocketExploded,
 * passing the intersection point of the first collision event recorded against the object that was
 * hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleCollideListener : MonoBehaviour
{
    public delegate void ParticleCollided(Vector3 pos);
    public ParticleCollided OnRocketExploded;

    public ParticleSystem SelfParticleSystem;
    public List<ParticleCollisionEvent> collisionEvents;

    private void Awake()
    {
        SelfParticleSystem = GetComponent<ParticleSystem>();
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    void OnParticleCollision(GameObject other)
    {
        SelfParticleSystem.GetCollisionEvents(other, collisionEvents);
        OnRocketExploded(collisionEvents[0].intersection);
    }
}
