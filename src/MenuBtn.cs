/*
 * Swaps a menu button's image between its normal and pressed sprites, and separately shows or
 * hides its upgrade alert object. Neither effect changes the other.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuBtn : MonoBehaviour {
    [SerializeField] private Image target;
    [SerializeField] private Sprite normal;
    [SerializeField] private Sprite pressed;
    [SerializeField] private GameObject upgradeImg;

    public void SetSelected()
    {
        target.sprite = pressed;
    }

    public void SetUnSelected()
    {
        target.sprite = normal;
    }

    public void HideUpgradeAlert()
    {
        upgradeImg.SetActive(false);
    }

    public void ShowUpgradeAlert()
    {
        upgradeImg.SetActive(true);
    }
}
