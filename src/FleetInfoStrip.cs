using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One milestone row of the fleet ship info panel; FleetShipPanel fills it. Tint darkens the row
/// while its perk is still locked.
/// </summary>
public class FleetInfoStrip : MonoBehaviour
{
    public TextMeshProUGUI MilestoneName;
    public TextMeshProUGUI Description;
    public TextMeshProUGUI UnlockLvl;
    public Image BG;
    public Image Icon;
    public Image Border;
    public Image TabBg;
    public Image Tint;
}
