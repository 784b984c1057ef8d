/*
 * Sets up Unity Ads, reports whether a rewarded ad may be shown under a per-session cap, and shows
 * one with a result callback. IsAdReady applies the cap before asking Unity Ads whether an ad is
 * loaded.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : Singleton<AdsManager>
{
    public int adsShownThisSession = 0;

    /// <summary>
    /// Default cap of 5 ads per session; it can be changed through MaxAdsPerSession.
    /// </summary>
    private int _maxAdsPerSession = 5;

    public int MaxAdsPerSession { get { return _maxAdsPerSession; } set { _maxAdsPerSession = value; } }

    public void Init() {
        adsShownThisSession = 0;
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID"); 
    }

    public bool IsAdReady() {
        // Once the count reaches the cap, this returns false without querying Unity Ads.
        if (adsShownThisSession >= MaxAdsPerSession) {
            Debug.Log("Maximum allowed ads for this session have already been shown.");
            return false;
        }
        return Advertisement.IsReady();
    }

    public void ShowRewardedAd(System.Action<ShowResult> callback) {
        // The callback receives the ShowResult from Unity Ads; the session cap is checked only in
        // IsAdReady, not here.
        var options = new ShowOptions { resultCallback = callback };
        Advertisement.Show(options);
    }
}
