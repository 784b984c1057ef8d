// Stand-in for PlayFab's PlayFab.ClientModels: the request and result classes of the client API calls the
// game makes, with the fields it sets and reads.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetPlayerStatistics;
        public bool GetTitleData;
        public bool GetUserAccountInfo;
        public bool GetUserData;
        public bool GetUserInventory;
        public bool GetUserVirtualCurrency;
    }

    /// <summary>
    /// PlayFab's payload also carries account info, user data, inventory, virtual currency and
    /// statistics; this stub holds only TitleData, so the other request flags above have nothing to
    /// fill.
    /// </summary>
    public class GetPlayerCombinedInfoResultPayload
    {
        /// <summary>Filled when the login asked for GetTitleData.</summary>
        public Dictionary<string, string> TitleData;
    }

    public class LoginWithCustomIDRequest
    {
        public string TitleId;
        public bool? CreateAccount;
        public string CustomId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithFacebookRequest
    {
        public string TitleId;
        public bool? CreateAccount;
        public string AccessToken;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    /// <summary>
    /// PlayFab's LoginResult also gives a SessionTicket and NewlyCreated; this stub carries only
    /// the id and the payload.
    /// </summary>
    public class LoginResult
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class LinkFacebookAccountRequest
    {
        public string AccessToken;
    }

    public class LinkFacebookAccountResult
    {
    }

    public class UnlinkCustomIDRequest
    {
    }

    public class UnlinkCustomIDResult
    {
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult
    {
        public string DisplayName;
    }

    public class GetTimeRequest
    {
    }

    public class GetTimeResult
    {
        /// <summary>Server time, UTC.</summary>
        public DateTime Time;
    }

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
    }

    public class ExecuteCloudScriptResult
    {
        public string FunctionName;
        /// <summary>What the function returned: a PlayFab.Json.JsonObject, or null.</summary>
        public object FunctionResult;
    }

    public class WriteClientPlayerEventRequest
    {
        public string EventName;
        public Dictionary<string, object> Body;
        public DateTime? Timestamp;
    }

    public class WriteEventResponse
    {
        public string EventId;
    }

    public class RedeemCouponRequest
    {
        public string CouponCode;
    }

    public class RedeemCouponResult
    {
        public List<ItemInstance> GrantedItems;
    }

    public class ItemInstance
    {
        public string ItemId;
        public string ItemInstanceId;
    }

    public class ConsumeItemRequest
    {
        public int ConsumeCount;
        public string ItemInstanceId;
    }

    public class ConsumeItemResult
    {
        public string ItemInstanceId;
        public int RemainingUses;
    }
}
