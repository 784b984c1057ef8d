/*
 * Manages the header for one technology set: its localized name followed by " Set", the set
 * colour, a three-dot progress display and a flash effect. AddTechnology asks the panel to create
 * each row and keeps it, so ShowSet and HideSet can switch the set and all its rows together.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using DG.Tweening;

public class TechnologySetHolder : MonoBehaviour {

	public RectTransform TechnologyParent;
	public List<TechnologyElement> TechnologyStrips = new List<TechnologyElement>();

	[SerializeField] private TextMeshProUGUI setNameTxt;
	[SerializeField] private TextMeshProUGUI setPerkInfoTxt;
	[SerializeField] private Image setHolderWindow;
	[SerializeField] private Image progressBar;
	[SerializeField] private Image[] progressDots;
	[SerializeField] private Image[] progressLines;

    private string defaultSetName;

	public void SetParams(TechnologySetData setData) {
        defaultSetName = setData.Name;
		setNameTxt.text = Language.Get(setData.Name)+" Set";
		setHolderWindow.color = setData.SetColor;
		UpdateProgress(0);
        // Unsubscribing before subscribing leaves a single handler even if SetParams runs more
        // than once; OnDestroy removes it.
        Language.LanguageChangeEvent -= RefreshValues;
        Language.LanguageChangeEvent += RefreshValues;
	}

	void OnDestroy() {
		Language.LanguageChangeEvent -= RefreshValues;
	}

    public void RefreshValues() {
        setNameTxt.text = Language.Get(defaultSetName)+" Set";
    }

	public TechnologyElement AddTechnology(TechnologyData techData) {
		TechnologyElement data = Singleton<UIManager>.Instance.TechnologyPanel.CreateTechnologyElement(techData);
		TechnologyStrips.Add(data);
		return data;
	}

	public void ShowSet() {
		gameObject.SetActive(true);
		foreach (TechnologyElement elem in TechnologyStrips) {
			elem.gameObject.SetActive(true);
		}
	}

	public void HideSet() {
		foreach (TechnologyElement elem in TechnologyStrips) {
			elem.gameObject.SetActive(false);
		}
		gameObject.SetActive(false);
	}

	public void UpdateProgress(int TechnologysUnlocked) {
		for (int i = 0; i < 3; i++) {
			if (i < TechnologysUnlocked) {
				progressDots[i].color = Color.white;
				if (i > 0) {
					progressLines[i-1].color =  Color.white;
				}
			} else {
				progressDots[i].color = Color.black;
				progressLines[i].color = Color.black;
			}
		}

		if (TechnologysUnlocked == 3) {
			progressBar.color = Color.white;
			setPerkInfoTxt.color = Color.black;
			progressLines[2].color = Color.white;
		} else {
			progressBar.color = Color.black;
			setPerkInfoTxt.color = Color.gray;
		}
	}

	public void Flash(float delay) {
		// Ten yoyo loops of 0.15 s fade the window out and back, 1.5 s in total. Because the loop
		// count is even, the window ends at its starting alpha. The shake uses the same delay.
		setHolderWindow.DOFade(0,0.15f).SetLoops(10, LoopType.Yoyo).SetDelay(delay);
		setHolderWindow.rectTransform.DOShakeAnchorPos(0.25f, 1.5f, 30, 90, false, true).SetDelay(delay);
	}
}
