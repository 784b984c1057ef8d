/*
 * Fills the research window's labels from six precomputed integers, and closes the window through
 * its Animator.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResearchWindow : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI researchLvlTxt;
    [SerializeField]
    private TextMeshProUGUI fleetLvlsTxt;
    [SerializeField]
    private TextMeshProUGUI distanceTxt;
    [SerializeField]
    private TextMeshProUGUI researchTxt;
    [SerializeField]
    private TextMeshProUGUI bonusTxt;
    [SerializeField]
    private TextMeshProUGUI totalTxt;
    [SerializeField]
    private TextMeshProUGUI advancedResearchCostTxt;

    public void UpdateValues(int currentLvl, int fleetVal, int distVal, int researchVal, int bonusVal, int totalVal)
    {
        researchLvlTxt.text = Language.Get("INFO_LVL") + currentLvl.ToString();
        // Each amount except the level gets the same inline sprite tag prefixed.
        fleetLvlsTxt.text = "<sprite=2>" + fleetVal.ToString();
        distanceTxt.text = "<sprite=2>" + distVal.ToString();
        researchTxt.text = "<sprite=2>" + researchVal.ToString();
        bonusTxt.text = "<sprite=2>" + bonusVal.ToString();
        totalTxt.text = "<sprite=2>" + totalVal.ToString();
    }

    public void Hide()
    {
        // An Animator is needed on this object, and closing relies on its "Close" trigger.
        GetComponent<Animator>().SetTrigger("Close");
    }
}
