/*
 * UI button handlers that activate modules on the player's ship through the game manager.
 * ModuleUpgradePressed activates a random module, and the A, B and C buttons pick module sets 0, 1
 * and 2 and close the choice panel.
 */
using UnityEngine;


public class PlayerModuleUpgrade : MonoBehaviour
{
    public RectTransform ChooseModulePanel;
    public void ModuleUpgradePressed()
    {
        // Unlike the set buttons, this leaves ChooseModulePanel open.
        Singleton<GameManager>.Instance.PlayerShipObject.ActivateRandomModule();
    }
    public void ModuleAPressed()
    {
        Singleton<GameManager>.Instance.PlayerShipObject.ActivateModuleSet(0);
        ChooseModulePanel.gameObject.SetActive(false);
    }
    public void ModuleBPressed()
    {
        Singleton<GameManager>.Instance.PlayerShipObject.ActivateModuleSet(1);
        ChooseModulePanel.gameObject.SetActive(false);
    }
    public void ModuleCPressed()
    {
        Singleton<GameManager>.Instance.PlayerShipObject.ActivateModuleSet(2);
        ChooseModulePanel.gameObject.SetActive(false);
    }
}
