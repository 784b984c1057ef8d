using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen banner shown when the player ship transforms: the new ship art pops in with the
/// new state's name, holds, then fades and the panel switches itself off.
/// </summary>
public class UpgradePanel : MonoBehaviour
{
    /// <summary>
    /// Overshooting ease for the pop; MegaBossPart uses it too for parts snapping into place.
    /// </summary>
    public AnimationCurve Curve;

    [SerializeField] private CanvasGroup cnvGrp;
    [SerializeField] private Image shipImage;
    /// <summary>
    /// Ship art indexed by the module set's VisualUpgradeNumber; index 0 is the base ship.
    /// </summary>
    [SerializeField] private Sprite[] upgradeSprites;
    [SerializeField] private TextMeshProUGUI stateNameTxt;
    [SerializeField] private float popDuration = 0.5f;
    [SerializeField] private float holdDuration = 2f;
    [SerializeField] private float fadeDuration = 0.35f;

    private Sequence sequence;

    public void ShowUpgrade(int upgradeNumber, string stateName)
    {
        KillSequence();

        stateNameTxt.text = stateName;
        if (upgradeNumber >= 0 && upgradeNumber < upgradeSprites.Length)
        {
            shipImage.sprite = upgradeSprites[upgradeNumber];
        }

        cnvGrp.alpha = 0f;
        shipImage.rectTransform.localScale = Vector3.zero;

        sequence = DOTween.Sequence();
        sequence.Insert(0f, cnvGrp.DOFade(1f, 0.25f));
        sequence.Insert(0f, shipImage.rectTransform.DOScale(Vector3.one, popDuration).SetEase(Curve));
        sequence.Insert(popDuration + holdDuration, cnvGrp.DOFade(0f, fadeDuration));
        sequence.OnComplete(Close);
    }

    /// <summary>
    /// Research takes the ship back to its base form: a running banner is dropped and the art
    /// goes back to the base ship.
    /// </summary>
    public void RollbackAnims()
    {
        KillSequence();

        if (upgradeSprites.Length > 0)
        {
            shipImage.sprite = upgradeSprites[0];
        }
        shipImage.rectTransform.localScale = Vector3.one;
        Close();
    }

    private void Close()
    {
        sequence = null;
        cnvGrp.alpha = 0f;
        gameObject.SetActive(false);
    }

    private void KillSequence()
    {
        if (sequence != null)
        {
            sequence.Kill();
            sequence = null;
        }
    }
}
