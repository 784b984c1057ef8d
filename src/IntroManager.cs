using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading screen shown while the game starts; TipsHandler writes its rotating tips here.
/// </summary>
public class IntroManager : MonoBehaviour
{
    public Image infoImg;
    public TextMeshProUGUI TipsText;
}
