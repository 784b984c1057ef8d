/*
 * Pages a horizontal strip of help pages left and right with short DOTween slides and keeps the
 * navigation buttons matched to the current page. The page index changes only when a slide
 * completes, and the buttons are refreshed at that point.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HelpPanel : MonoBehaviour {

    [SerializeField] Button nextBtn, previousBtn, wikiBtn;
    [SerializeField] RectTransform scrollingPanel;
    [SerializeField] int totalPages;
    [SerializeField] float singlePageWidth = 620f;
    int currentPage;

    private void OnEnable()
    {
        CheckButtonStates();
    }

    public void GoToWiki()
    {
        Application.OpenURL("http://spacetitans.wikia.com/wiki/SpaceTitans_Wiki");
    }

    public void MoveToNext()
    {
        // Ignores clicks while a slide is running, so relative moves never stack and currentPage
        // stays in step with the panel's position.
        if (DOTween.IsTweening(scrollingPanel)) return;

        if (currentPage == totalPages - 1) return;

        scrollingPanel.DOAnchorPosX(-singlePageWidth, 0.1f).SetRelative(true).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            currentPage++;
            CheckButtonStates();
        });
    }

    public void MoveToPrevious()
    {
        if (DOTween.IsTweening(scrollingPanel)) return;

        if (currentPage == 0) return;

        scrollingPanel.DOAnchorPosX(singlePageWidth, 0.1f).SetRelative(true).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            currentPage--;
            CheckButtonStates();
        });
    }

    void CheckButtonStates()
    {
        // Page 0 shows the wiki button in place of the previous button; with totalPages 3, next is
        // hidden on page 2.
        if(currentPage == 0)
        {
            wikiBtn.gameObject.SetActive(true);
            previousBtn.gameObject.SetActive(false);
        }
        else
        {
            previousBtn.gameObject.SetActive(true);
            wikiBtn.gameObject.SetActive(false);
        }

        if (currentPage == totalPages - 1)
        {
            nextBtn.gameObject.SetActive(false);
        }
        else
        {
            nextBtn.gameObject.SetActive(true);
        }
    }
}
