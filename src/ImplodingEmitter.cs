using System.Collections;
using UnityEngine;

/// <summary>
/// Particle burst that pays out a currency: the amount is credited to the hidden balance at once,
/// so it is saved, and shows on the counter when the particles have finished.
/// </summary>
public class ImplodingEmitter : MonoBehaviour
{
    /// <summary>
    /// Data for the technology panel's emitter, crystals for the shop's.
    /// </summary>
    public CurrencyType Currency = CurrencyType.Data;
    public ParticleSystem particles;
    /// <summary>
    /// Seconds from the start of the burst to the counter update; 0 uses the particles' duration.
    /// </summary>
    public float creditDelay = 1f;

    /// <summary>
    /// Credits amount to this emitter's currency and plays the burst, after delay extra seconds.
    /// </summary>
    public void StartCoinsParticle(int amount, int delay = 0)
    {
        if (amount <= 0)
        {
            return;
        }

        Currency currency = GetCurrency();
        currency.IncrementHidden(amount);

        gameObject.SetActive(true);
        // Run on the always-active currency manager, so a panel closed mid-burst still credits.
        Singleton<CurrencyManager>.Instance.StartCoroutine(PlayAndCredit(currency, amount, delay));
    }

    private Currency GetCurrency()
    {
        switch (Currency)
        {
            case CurrencyType.Crystal:
                return Singleton<CurrencyManager>.Instance.Crystals;
            case CurrencyType.Gold:
                return Singleton<CurrencyManager>.Instance.Gold;
            default:
                return Singleton<CurrencyManager>.Instance.Data;
        }
    }

    private IEnumerator PlayAndCredit(Currency currency, int amount, int delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        float wait = creditDelay;
        if (particles != null)
        {
            particles.gameObject.SetActive(true);
            particles.Play(true);
            if (wait <= 0f)
            {
                wait = particles.main.duration;
            }
        }

        yield return new WaitForSeconds(wait);

        currency.IncrementVisual(amount);
    }
}
