using DG.Tweening;
using UnityEngine;

/// <summary>
/// Gold payload: coins rain down for the effect's duration.
/// </summary>
public class CoinShower : PayloadAnim
{
    [SerializeField] private ParticleSystem coins;

    private Tween stopCall;

    public override void Play()
    {
        base.Play();

        if (stopCall != null)
        {
            stopCall.Kill();
        }

        coins.gameObject.SetActive(true);
        coins.Play();
        stopCall = DOVirtual.DelayedCall(effectDuration, () =>
        {
            stopCall = null;
            coins.Stop();
        });
    }
}
