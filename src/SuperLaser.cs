using UnityEngine;
using DG.Tweening;

/// <summary>
/// Laser ability: particles play, the ship is destroyed halfway through, and the object is turned
/// off afterwards.
/// </summary>
public class SuperLaser : MonoBehaviour
{
    /// <summary>
    /// The main particle system for our effect.
    /// </summary>
    [SerializeField]
    private ParticleSystem particleEffect;

    /// <summary>
    /// Called when the ability activates
    /// <see cref="Ability.OnActivate"/>
    /// </summary>
    public void Activate()
    {
        particleEffect.gameObject.SetActive(true);
        particleEffect.Play(true);

        // Both timings scale with the particle system's duration. A 2 s system destroys the ship
        // at 1 s and ends at 2.5 s.
        DOVirtual.DelayedCall(particleEffect.main.duration * 0.5f, TriggerEffect);
        // Ending at 1.25 times the duration gives the trailing particles time to finish before the
        // object is turned off.
        DOVirtual.DelayedCall(particleEffect.main.duration * 1.25f, EndEffect);

        Singleton<AudioManager>.Instance.PlaySFX(AudioConstants.SFX_PAYLOAD_BEAM, 0.9f);
    }

    /// <summary>
    /// Triggers the main effect.
    /// </summary>
    private void TriggerEffect()
    {
        Singleton<EnemyShipManager>.Instance.DestroyCurrentShip(true);
    }

    /// <summary>
    /// Ends the effect.
    /// </summary>
    private void EndEffect()
    {
        particleEffect.Stop(true);
        particleEffect.gameObject.SetActive(false);
    }
}
