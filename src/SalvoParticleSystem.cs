/*
 * Drives a salvo particle effect. Spawn stores a damage percentage and starts the particles along
 * with a repeating sound, and Despawn stops both. Each rocket explosion reported by the listener
 * deals that percentage of the player ship's current-level damage to the enemy ship at the
 * explosion point.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class SalvoParticleSystem : MonoBehaviour
{
    public ParticleCollideListener Listener;
    private ObscuredFloat DamageEachSalvo;
    private ParticleSystem ParentParticleSystem;

    private Coroutine SFXRoutine;

    private void Awake()
    {
        ParentParticleSystem = GetComponent<ParticleSystem>();
        // Subscribed once for the component's lifetime, so every explosion uses whatever
        // percentage the latest Spawn stored.
        Listener.OnRocketExploded += DealDamage;
    }

    public void Spawn(ObscuredFloat damagePercentage)
    {
        if(ParentParticleSystem == null)
        {
            ParentParticleSystem = GetComponent<ParticleSystem>();
        }
        DamageEachSalvo = damagePercentage;
        ParentParticleSystem.Play(true);
        // Sound interval in seconds is the emission rate divided by 60; a rate of 30 gives 0.5 s
        // between sound plays, with the first play after one interval.
        float interval = ParentParticleSystem.emission.rateOverTime.constant / 60.0f;
        SFXRoutine = StartCoroutine(PlaySFX(interval));
    }

    public void Despawn()
    {
        if (ParentParticleSystem == null)
        {
            ParentParticleSystem = GetComponent<ParticleSystem>();
        }
        ParentParticleSystem.Stop(true);
        StopCoroutine(SFXRoutine);
    }

    void DealDamage(Vector3 damagePos)
    {
        // For example, current-level damage 1000 with a percentage of 25 gives 1000 × 0.25 = 250
        // per rocket.
        double damage = Singleton<GameManager>.Instance.PlayerShipObject.GetCurrentLevelDamage() * ((float)DamageEachSalvo / 100.0f);
        Singleton<EnemyShipManager>.Instance.TakeDamage(damage, DamageType.Projectile, damagePos);
    }

    System.Collections.IEnumerator PlaySFX(float interval)
    {
        WaitForSeconds wait = new WaitForSeconds(interval);
        yield return wait;
        while (true)
        {
            Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_ABILITY_SALVO);
            yield return wait;
        }
    }
}
