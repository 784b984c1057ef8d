/*
 * Declares an empty MonoBehaviour with no fields or behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class SectorClearPanel : MonoBehaviour {
}
