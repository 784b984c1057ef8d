/*
 * Fills and places a module info popup: ShowInfoBox moves it vertically and writes the icon, name
 * and stat lines, and any left mouse press while active hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ModuleInfoBox : MonoBehaviour
{
    [SerializeField]
    private RectTransform selfRect;

    public Image ModuleIcon;
    public TextMeshProUGUI ModuleName;
    public TextMeshProUGUI[] Stats;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            HideInfoBox();
        }
    }

    public void ShowInfoBox(bool isFlipped, float newY, Sprite icon, string modName, string[] stats)
    {
        Vector3 newPos = selfRect.localPosition;
        newPos.y = newY;
        selfRect.localPosition = newPos;

        ModuleIcon.sprite = icon;
        ModuleName.text = modName;

        for (int i = 0; i < Stats.Length; i++)
        {
            // Labels beyond the given stats are blanked, so with four labels and two strings
            // labels 2 and 3 are emptied; extra strings are ignored.
            if (i >= stats.Length)
            {
                Stats[i].text = string.Empty;
                continue;
            }

            Stats[i].text = stats[i];
        }
    }

    public void HideInfoBox()
    {
        gameObject.SetActive(false);
    }
}
