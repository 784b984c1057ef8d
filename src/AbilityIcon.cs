using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The button of one ability on the in-game screen. Its ring shows the state: full in the
/// available colour while the ability can be used, draining in the active or cooldown colour
/// while AbilityBase counts down, with the remaining time written over the icon.
/// </summary>
public class AbilityIcon : MonoBehaviour
{
    public Image Icon;
    public Image abilityTimer;
    public TextMeshProUGUI TimerText;
    public Button SelfButton;

    [SerializeField] private AbilityBase ability;

    /// <summary>
    /// Attaches the ability that the button (wired in the scene to OnButtonPressed) uses.
    /// </summary>
    public void Init(AbilityBase ability)
    {
        this.ability = ability;
    }

    /// <summary>
    /// ringColor tints the timer ring, iconColor the icon.
    /// </summary>
    public void ChangeState(bool isAvailable, Color ringColor, Color iconColor)
    {
        SelfButton.interactable = isAvailable;
        abilityTimer.color = ringColor;
        Icon.color = iconColor;
        TimerText.gameObject.SetActive(!isAvailable);

        // AbilityBase drains the ring from full while the effect or cooldown runs.
        abilityTimer.fillAmount = 1f;
        if (isAvailable)
        {
            TimerText.text = string.Empty;
        }
    }

    /// <summary>
    /// The icon pops in when the ability is first bought.
    /// </summary>
    public void Unlock()
    {
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }

    public void OnButtonPressed()
    {
        if (ability.CurrentAbilityState != AbilityState.Available)
            return;

        ability.UseAbility();
    }
}
