/*
 * Drives the startup sign-in to PlayFab and the optional Facebook account link. Init starts the
 * Facebook SDK, and its callback logs in to PlayFab with the Facebook token when a Facebook
 * session exists, otherwise with the device identifier as a custom ID. Both login requests also
 * ask for stats, title data, account info, inventory and currencies in the same call. A successful
 * login pushes title-data settings into other singletons, picks server or local time, loads the
 * online save and calls GameManager.StartInit, while a failed login starts the game offline. The
 * in-game Facebook button either logs out, or logs in and links the current PlayFab account, with
 * fromInGameFBLogin carrying a claimed-account case into the next login result.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using GameAnalyticsSDK;
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginHandler : Singleton<LoginHandler>
{
    /// <summary>
    /// The store and platform links below start with whatever the inspector holds, and each is
    /// overwritten from PlayFab title data only when its key is present.
    /// </summary>
    [ReadOnly]
    public ObscuredString FollowLink;

    [ReadOnly]
    public ObscuredString GooglePlayLink;

    [ReadOnly]
    public ObscuredString PlayPhoneLink;

    [ReadOnly]
    public ObscuredString AmazonLink;

    [ReadOnly]
    public ObscuredString IOSLink;

    /// <summary>
    /// Sent as TitleId on both login requests; unlike the other values here it is a plain string.
    /// </summary>
    public string TitleID;

    /// <summary>
    /// Filled from the PlayFab login result and keeps its default until a login succeeds.
    /// </summary>
    public ObscuredString PlayFabID;

    [ReadOnly]
    public ObscuredString VoucherPassword;

    /// <summary>
    /// Set only by FacebookLinkFailed. When true, the next successful login result stops saving,
    /// deletes local data and forces a quit instead of enabling cloud save and fetching server
    /// time; nothing here sets it back to false.
    /// </summary>
    private bool fromInGameFBLogin;

    public bool isLoggedInToFacebook
    {
        get
        {
            return FB.IsInitialized && FB.IsLoggedIn;
        }
    }

    public void Init()
    {
        // OnInitComplete runs once the SDK is ready, so every startup login goes through it;
        // OnHideUnity only logs.
        FB.Init(OnInitComplete, OnHideUnity);
    }

    private void OnInitComplete()
    {
        FB.ActivateApp();

        // A Facebook session restored by the SDK takes the Facebook path; otherwise the device
        // identifier is used, so a player who never used Facebook is known only by device.
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            FacebookLogin();
        }
        else
        {
            DefaultLogin();
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Lost focus while initializing Facebook");
    }

    private void DefaultLogin()
    {
        LoginWithCustomIDRequest request = new LoginWithCustomIDRequest();
        request.TitleId = TitleID;
        // CreateAccount makes the first launch on a device create a PlayFab account rather than
        // fail.
        request.CreateAccount = true;
        request.CustomId = PlayFabSettings.DeviceUniqueIdentifier;
        request.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams();
        request.InfoRequestParameters.GetPlayerStatistics = true;
        request.InfoRequestParameters.GetTitleData = true;
        request.InfoRequestParameters.GetUserAccountInfo = true;
        request.InfoRequestParameters.GetUserData = true;
        request.InfoRequestParameters.GetUserInventory = true;
        request.InfoRequestParameters.GetUserVirtualCurrency = true;

        PlayFabClientAPI.LoginWithCustomID(request,
            OnPlayfabLoginResult,
            OnLoginError);
    }

    public void FacebookLogin()
    {
        Debug.Log("Linking Playfab with Facebook");

        // Graph data for analytics is requested alongside the PlayFab login; neither callback
        // waits for the other.
        GetFBData();

        LoginWithFacebookRequest request = new LoginWithFacebookRequest();
        request.TitleId = TitleID;
        request.CreateAccount = true;
        // Needs a current Facebook access token, so this is only reached after Facebook reports a
        // logged-in session.
        request.AccessToken = AccessToken.CurrentAccessToken.TokenString;
        request.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams();
        request.InfoRequestParameters.GetPlayerStatistics = true;
        request.InfoRequestParameters.GetTitleData = true;
        request.InfoRequestParameters.GetUserAccountInfo = true;
        // Unlike DefaultLogin, player user data is not requested on this path.
        request.InfoRequestParameters.GetUserData = false;
        request.InfoRequestParameters.GetUserInventory = true;
        request.InfoRequestParameters.GetUserVirtualCurrency = true;

        PlayFabClientAPI.LoginWithFacebook(request,
            OnPlayfabLoginResult,
            OnLoginError);
    }

    /// <summary>
    /// Shared success handler for both login paths. Title-data settings are applied first, then the
    /// version check can stop everything, then save and time setup run, and StartInit comes last so
    /// the game starts with those values in place.
    /// </summary>
    private void OnPlayfabLoginResult(LoginResult result)
    {
        PlayFabID = result.PlayFabId;
        Singleton<UIManager>.Instance.menuPanel.playFabIDTxt.text = "ID: " + result.PlayFabId;

        //Get Title Data based on Successful Login Result
        if (result.InfoResultPayload.TitleData.ContainsKey("QuestRefreshmentWindow"))
        {
            // int.Parse throws on a non-integer value, which ends this handler before the save
            // load and StartInit below; the same holds for the other numeric keys.
            Singleton<QuestManager>.Instance.NumberOfHoursToRefreshQuest = int.Parse(result.InfoResultPayload.TitleData["QuestRefreshmentWindow"].ToString());
        }

        if (result.InfoResultPayload.TitleData.ContainsKey("Segments"))
        {
            Singleton<AnalyticsHandler>.Instance.SetupSegments(result.InfoResultPayload.TitleData["Segments"].ToString());
        }

        if (result.InfoResultPayload.TitleData.ContainsKey("MaxAdsPerSession"))
        {
            Singleton<AdsManager>.Instance.MaxAdsPerSession = int.Parse(result.InfoResultPayload.TitleData["MaxAdsPerSession"]);
        }

        if (result.InfoResultPayload.TitleData.ContainsKey("offer_min_distance"))
        {
            Singleton<IntroOfferHandler>.Instance.DistanceRequired = int.Parse(result.InfoResultPayload.TitleData["offer_min_distance"]);
        }

        if (result.InfoResultPayload.TitleData.ContainsKey("follow_link"))
        {
            FollowLink = result.InfoResultPayload.TitleData["follow_link"];
        }

        if (result.InfoResultPayload.TitleData.ContainsKey("google_play_link"))
        {
            GooglePlayLink = result.InfoResultPayload.TitleData["google_play_link"];
        }

        if (result.InfoResultPayload.TitleData.ContainsKey("ios_link"))
        {
            IOSLink = result.InfoResultPayload.TitleData["ios_link"];
        }

        if (result.InfoResultPayload.TitleData.ContainsKey("playphone_link"))
        {
            PlayPhoneLink = result.InfoResultPayload.TitleData["playphone_link"];
        }

        if (result.InfoResultPayload.TitleData.ContainsKey("amazon_link"))
        {
            AmazonLink = result.InfoResultPayload.TitleData["amazon_link"];
        }

        if (result.InfoResultPayload.TitleData.ContainsKey("min_version"))
        {
            // A negative CompareVersion result shows the force-update popup and returns, so the
            // voucher password, save loading and GameManager.StartInit do not run.
            int versionComparison = result.InfoResultPayload.TitleData["min_version"].CompareVersion(Application.version);
            if (versionComparison < 0)
            {
                Singleton<PopUpManager>.Instance.ShowForceUpdatePopup();
                return;
            }
        }

        if (result.InfoResultPayload.TitleData.ContainsKey("coupon_password"))
        {
            VoucherPassword = result.InfoResultPayload.TitleData["coupon_password"];
        }

        //Force Quit if logging in to another FB Account after linking FB

        if (fromInGameFBLogin)
        {
            // Reached after a failed link switched to the Facebook-owned account: the local save
            // is for the previous PlayFab account, so saving is halted and local data deleted
            // before the quit prompt. LoadOnlineSaveData and StartInit below still run in this
            // case.
            Singleton<SaveHandler>.Instance.StopSaving = true;
            Singleton<SaveHandler>.Instance.DeleteLocal();
            Singleton<PopUpManager>.Instance.ShowForceQuitPopup();
        }
        else
        {
            Singleton<SaveHandler>.Instance.IsCloudSaveEnabled = true;
            // Server time is fetched only on this branch; its error callback falls back to local
            // time.
            GetServerTime();
        }

        Singleton<SaveHandler>.Instance.LoadOnlineSaveData();

        Singleton<GameManager>.Instance.StartInit();
    }

    /// <summary>
    /// The game still starts, with cloud save off, local time trusted, online data reset and the
    /// shown PlayFab ID cleared.
    /// </summary>
    private void OnLoginError(PlayFabError error)
    {
        Debug.Log("Login failed : " + error.Error);

        Singleton<SaveHandler>.Instance.IsCloudSaveEnabled = false;

        TrustLocalTime();

        Singleton<SaveHandler>.Instance.ResetOnlineData();

        Singleton<GameManager>.Instance.StartInit();
        Singleton<UIManager>.Instance.menuPanel.playFabIDTxt.text = string.Empty;
    }

    /// <summary>
    /// Works as a toggle for the Facebook button: a logged-in player is logged out and forced to
    /// quit after local data is deleted, otherwise a read-permission login starts and OnFBLogin
    /// handles its outcome.
    /// </summary>
    public void InGameAuthenticate()
    {
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.LogOut();

            //Perform Force quit Process
            Singleton<SaveHandler>.Instance.StopSaving = true;
            Singleton<SaveHandler>.Instance.DeleteLocal();
            Singleton<PopUpManager>.Instance.ShowForceQuitPopup();
            return;
        }

        FB.Mobile.ShareDialogMode = ShareDialogMode.NATIVE;
        List<string> permissions = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(permissions, OnFBLogin);
    }

    private void OnFBLogin(ILoginResult result)
    {
        if (result == null)
        {
            Debug.LogError("FB Login returned null");
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("FBEvent:LoginFailed");

            return;
        }

        // Checked in order error, cancel, then non-empty RawResult; a result matching none of
        // these does nothing past the null check.
        if (!string.IsNullOrEmpty(result.Error))
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("FBEvent:LoginFailed");

            Debug.LogError("Error in FB Login : " + result.Error);
        }
        else if (result.Cancelled)
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("FBEvent:LoginCancelled");

            Debug.LogError("FB Login cancelled : " + result.Cancelled);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Singleton<AnalyticsHandler>.Instance.RaiseAnalyticsEvent("FBEvent:LoginSuccessful");

            Debug.LogError("FB Login successful");
            // Links Facebook to the PlayFab account already logged in; analytics data is refreshed
            // and the settings panel redrawn without waiting for the link result.
            PlayFabLinkToFacebook();
            GetFBData();
            Singleton<UIManager>.Instance.menuPanel.UpdateSettingsPanel();
        }
    }

    private void GetFBData()
    {
        // Requests only id, birthday and gender; FBCallback acts on those keys and ignores any
        // others.
        FB.API("/me?fields=id,birthday,gender", HttpMethod.GET, FBCallback);
    }

    private void FBCallback(IGraphResult result)
    {
        // Each value is cast to string, so the requested fields must arrive as strings in
        // ResultDictionary.
        foreach (KeyValuePair<string, object> pair in result.ResultDictionary)
        {
            if (pair.Key == "id")
            {
                GameAnalytics.SetFacebookId((string)pair.Value);
            }
            else if (pair.Key == "gender")
            {
                if ((string)pair.Value == "male")
                {
                    GameAnalytics.SetGender(GAGender.male);
                }
                else if ((string)pair.Value == "female")
                {
                    GameAnalytics.SetGender(GAGender.female);
                }
                else
                {
                    GameAnalytics.SetGender(GAGender.Undefined);
                }
            }
            else if (pair.Key == "birthday")
            {
                // A year-only birthday gives one token, and a full date such as 04/12/1990 gives
                // three with the last, 1990, as the year; a two-part value like 04/12 sets no
                // birth year.
                string[] tokens = ((string)pair.Value).Split('/');
                {
                    if (tokens.Length == 1)
                    {
                        GameAnalytics.SetBirthYear(int.Parse(tokens[0]));
                    }
                    else if (tokens.Length == 3)
                    {
                        GameAnalytics.SetBirthYear(int.Parse(tokens[2]));
                    }
                }
            }
        }
    }

    /// <summary>
    /// On success the device custom ID is unlinked; on failure FacebookLinkFailed may switch to the
    /// Facebook account instead.
    /// </summary>
    public void PlayFabLinkToFacebook()
    {
        LinkFacebookAccountRequest request = new LinkFacebookAccountRequest();
        request.AccessToken = AccessToken.CurrentAccessToken.TokenString;
        PlayFabClientAPI.LinkFacebookAccount(request,
            FacebookLinkSuccess,
            FacebookLinkFailed);
    }

    private void FacebookLinkSuccess(LinkFacebookAccountResult result)
    {
        // Removes the device custom ID from this account, so after linking it is reached through
        // the Facebook login path.
        UnLinkCustomID();
    }

    private void FacebookLinkFailed(PlayFabError error)
    {
        Debug.Log("Facebook account linking failed " + error.Error);

        // Set on any link failure, but only LinkedAccountAlreadyClaimed triggers the Facebook
        // login whose result reads it and takes the force-quit branch.
        fromInGameFBLogin = true;

        if (error.Error == PlayFabErrorCode.LinkedAccountAlreadyClaimed)
        {
            FacebookLogin();
        }
    }

    public void UnLinkCustomID()
    {
        UnlinkCustomIDRequest request = new UnlinkCustomIDRequest();
        PlayFabClientAPI.UnlinkCustomID(request,
            UnlinkCustomSuccess,
            UnlinkCustomFailed);
    }

    private void UnlinkCustomFailed(PlayFabError error)
    {
        Debug.Log("Failed to unlink custom ID " + error.ErrorMessage);
    }

    private void UnlinkCustomSuccess(UnlinkCustomIDResult result)
    {
        Debug.Log("Successfully unlinked custom ID");
    }

    private void ShowNameEntryUI()
    {
    }

    public void SendTextNameToPlayfab(string newName)
    {
        // The name is lowercased before it is sent.
        var request = new UpdateUserTitleDisplayNameRequest
        {
            DisplayName = newName.ToLower(),
        };

        PlayFabClientAPI.UpdateUserTitleDisplayName(request, PlayfabDisplayNameUpdated, OnPlayFabNameChangeError);
    }

    private void PlayfabDisplayNameUpdated(UpdateUserTitleDisplayNameResult result)
    {
    }

    private void OnPlayFabNameChangeError(PlayFabError error)
    {
        Debug.Log("Playfab name change error. Error message : " + error.ErrorMessage);
        ShowNameEntryUI();
    }

    /// <summary>
    /// Used whenever no server time is available: after a failed login or a failed GetTime call.
    /// </summary>
    private void TrustLocalTime()
    {
        Singleton<TimeManager>.Instance.SetLocalServerTime();
    }

    private void GetServerTime()
    {
        var request = new GetTimeRequest();
        PlayFabClientAPI.GetTime(request, OnReceivedServerTimeSuccess, OnReceivedServerTimeError);
    }

    private void OnReceivedServerTimeSuccess(GetTimeResult result)
    {
        Debug.Log("Received server time");
        Singleton<TimeManager>.Instance.SetServerTime(result.Time);
    }

    private void OnReceivedServerTimeError(PlayFabError error)
    {
        Debug.LogError("Server time failed");
        TrustLocalTime();
    }
}
