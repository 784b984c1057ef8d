// Stand-in for PlayFab's PlayFabClientAPI: the client calls the game makes, answered by the in-process
// server in LocalServer (state in "server.json"). The request is handled when the call is made; its result
// or error callback arrives on a later frame, never inside the call.
using System;
using System.Collections.Generic;
using System.Text.Json;
using PlayFab.ClientModels;
using PlayFab.Json;
using StubServices;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        internal static string loggedInPlayFabId;
        private static string loggedInCustomId;
        /// <summary>The time GetTime last answered this session: the game's clock adds realtimeSinceStartup to it.</summary>
        internal static DateTime gameClockStart;

        public static bool IsClientLoggedIn()
        {
            return loggedInPlayFabId != null;
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // Only CustomId is checked here; TitleId, customData and extraHeaders are ignored in
            // this stub, while the PlayFab SDK needs a title id (from the request or its settings)
            // and hands customData back on the result.
            if (string.IsNullOrEmpty(request.CustomId))
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidParams, "CustomId is required.");
                return;
            }

            var state = LocalServer.Load();
            var player = LocalServer.FindByCustomId(state, request.CustomId);
            if (player == null)
            {
                if (request.CreateAccount != true)
                {
                    Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "No account for this custom id.");
                    return;
                }
                player = LocalServer.CreatePlayer(state);
                player.CustomIds.Add(request.CustomId);
            }

            CompleteLogin(state, player, request.CustomId, request.InfoRequestParameters, resultCallback);
        }

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // The token is resolved through the Facebook stub here, where PlayFab verifies it with
            // Facebook.
            string facebookId = Facebook.Unity.FB.UserIdForToken(request.AccessToken);
            if (facebookId == null)
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidFacebookToken, "The Facebook access token is not valid.");
                return;
            }

            var state = LocalServer.Load();
            var player = LocalServer.FindByFacebookId(state, facebookId);
            if (player == null)
            {
                if (request.CreateAccount != true)
                {
                    Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "No account for this Facebook user.");
                    return;
                }
                player = LocalServer.CreatePlayer(state);
                player.FacebookId = facebookId;
            }

            CompleteLogin(state, player, null, request.InfoRequestParameters, resultCallback);
        }

        private static void CompleteLogin(LocalServerState state, LocalPlayer player, string customId,
            GetPlayerCombinedInfoRequestParams info, Action<LoginResult> resultCallback)
        {
            // A new session: the game takes its clock from the GetTime that follows.
            gameClockStart = DateTime.MinValue;
            player.LastLogin = LocalServer.Now();
            LocalServer.Save(state);

            var result = new LoginResult
            {
                PlayFabId = player.PlayFabId,
                InfoResultPayload = new GetPlayerCombinedInfoResultPayload()
            };
            // Only GetTitleData is answered; in this stub the other flags leave the payload empty,
            // whereas PlayFab fills account info, user data, inventory, currency and statistics as
            // asked.
            if (info != null && info.GetTitleData)
            {
                result.InfoResultPayload.TitleData = LocalServer.ReadTitleData();
            }

            string id = player.PlayFabId;
            LaterFrame.Post(() =>
            {
                // The client holds its session once the answer has arrived.
                loggedInPlayFabId = id;
                loggedInCustomId = customId;
                if (resultCallback != null)
                {
                    resultCallback(result);
                }
            });
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalServerState state;
            var player = SignedInPlayer(errorCallback, out state);
            if (player == null)
            {
                return;
            }

            string facebookId = Facebook.Unity.FB.UserIdForToken(request.AccessToken);
            if (facebookId == null)
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidFacebookToken, "The Facebook access token is not valid.");
                return;
            }

            var owner = LocalServer.FindByFacebookId(state, facebookId);
            if (owner != null && owner.PlayFabId != player.PlayFabId)
            {
                Fail(errorCallback, PlayFabErrorCode.LinkedAccountAlreadyClaimed, "This Facebook account is linked to another player.");
                return;
            }
            if (player.FacebookId != null && player.FacebookId != facebookId)
            {
                Fail(errorCallback, PlayFabErrorCode.AccountAlreadyLinked, "This player is linked to another Facebook account.");
                return;
            }

            player.FacebookId = facebookId;
            LocalServer.Save(state);
            Succeed(resultCallback, new LinkFacebookAccountResult());
        }

        /// <summary>Removes the custom id this session logged in with (or the player's first one).</summary>
        public static void UnlinkCustomID(UnlinkCustomIDRequest request, Action<UnlinkCustomIDResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalServerState state;
            var player = SignedInPlayer(errorCallback, out state);
            if (player == null)
            {
                return;
            }

            string customId = loggedInCustomId != null && player.CustomIds.Contains(loggedInCustomId)
                ? loggedInCustomId
                : (player.CustomIds.Count > 0 ? player.CustomIds[0] : null);
            if (customId == null)
            {
                Fail(errorCallback, PlayFabErrorCode.AccountNotLinked, "The player has no custom id.");
                return;
            }

            player.CustomIds.Remove(customId);
            LocalServer.Save(state);
            Succeed(resultCallback, new UnlinkCustomIDResult());
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request,
            Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback,
            object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalServerState state;
            var player = SignedInPlayer(errorCallback, out state);
            if (player == null)
            {
                return;
            }

            // Only an empty name is refused in this stub; PlayFab also requires 3 to 25
            // characters.
            if (string.IsNullOrEmpty(request.DisplayName))
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidParams, "DisplayName is required.");
                return;
            }
            foreach (var other in state.Players.Values)
            {
                if (other.PlayFabId != player.PlayFabId && other.DisplayName == request.DisplayName)
                {
                    Fail(errorCallback, PlayFabErrorCode.NameNotAvailable, "The name is taken.");
                    return;
                }
            }

            player.DisplayName = request.DisplayName;
            LocalServer.Save(state);
            Succeed(resultCallback, new UpdateUserTitleDisplayNameResult { DisplayName = request.DisplayName });
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (loggedInPlayFabId == null)
            {
                Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Not logged in.");
                return;
            }
            // Unlike PlayFab's plain server clock, this answer comes from LocalServer.Now, which
            // also follows the simulated frames and never goes back, and it becomes the base that
            // the game clock counts realtimeSinceStartup from.
            gameClockStart = LocalServer.Now();
            Succeed(resultCallback, new GetTimeResult { Time = gameClockStart });
        }

        /// <summary>
        /// "SaveData" stores FunctionParameter.JsonString as the player's save; "LoadData" returns a JsonObject
        /// whose "Value" is that save (null if none); every other function (e.g. "CheatDetected") is recorded
        /// with its parameter and returns null.
        /// </summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalServerState state;
            var player = SignedInPlayer(errorCallback, out state);
            if (player == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(request.FunctionName))
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidParams, "FunctionName is required.");
                return;
            }

            var result = new ExecuteCloudScriptResult { FunctionName = request.FunctionName };
            JsonElement parameter = JsonSerializer.SerializeToElement(request.FunctionParameter);

            switch (request.FunctionName)
            {
                case "SaveData":
                    JsonElement save;
                    // A bad parameter goes to errorCallback in this stub; PlayFab would run the
                    // title's uploaded script and report its failures in the result's Error
                    // through resultCallback instead.
                    if (parameter.ValueKind != JsonValueKind.Object || !parameter.TryGetProperty("JsonString", out save)
                        || save.ValueKind != JsonValueKind.String)
                    {
                        Fail(errorCallback, PlayFabErrorCode.InvalidParams, "SaveData needs a JsonString parameter.");
                        return;
                    }
                    player.SaveData = save.GetString();
                    break;

                case "LoadData":
                    var value = new JsonObject();
                    value["Value"] = player.SaveData;
                    result.FunctionResult = value;
                    break;

                default:
                    player.CloudScriptCalls.Add(new LocalCloudScriptCall
                    {
                        FunctionName = request.FunctionName,
                        Parameter = parameter.GetRawText(),
                        Time = LocalServer.Now()
                    });
                    break;
            }

            LocalServer.Save(state);
            Succeed(resultCallback, result);
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalServerState state;
            var player = SignedInPlayer(errorCallback, out state);
            if (player == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(request.EventName))
            {
                Fail(errorCallback, PlayFabErrorCode.InvalidParams, "EventName is required.");
                return;
            }

            var recorded = new LocalEvent
            {
                EventId = Guid.NewGuid().ToString("N"),
                EventName = request.EventName,
                Timestamp = request.Timestamp,
                Body = JsonSerializer.Serialize(request.Body ?? new Dictionary<string, object>())
            };
            player.Events.Add(recorded);
            LocalServer.Save(state);
            Succeed(resultCallback, new WriteEventResponse { EventId = recorded.EventId });
        }

        /// <summary>No coupon is valid on this server: always answers CouponCodeNotFound.</summary>
        public static void RedeemCoupon(RedeemCouponRequest request, Action<RedeemCouponResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalServerState state;
            if (SignedInPlayer(errorCallback, out state) == null)
            {
                return;
            }
            Fail(errorCallback, PlayFabErrorCode.CouponCodeNotFound, "Coupon code not found.");
        }

        /// <summary>Players hold no inventory here (nothing grants items), so there is nothing to consume.</summary>
        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalServerState state;
            if (SignedInPlayer(errorCallback, out state) == null)
            {
                return;
            }
            Fail(errorCallback, PlayFabErrorCode.ItemNotFound, "Item instance not found: " + request.ItemInstanceId);
        }

        private static LocalPlayer SignedInPlayer(Action<PlayFabError> errorCallback, out LocalServerState state)
        {
            state = null;
            if (loggedInPlayFabId == null)
            {
                Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Not logged in.");
                return null;
            }
            state = LocalServer.Load();
            LocalPlayer player;
            if (!state.Players.TryGetValue(loggedInPlayFabId, out player))
            {
                Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "The signed-in player no longer exists.");
                return null;
            }
            return player;
        }

        private static void Succeed<T>(Action<T> resultCallback, T result)
        {
            if (resultCallback != null)
            {
                LaterFrame.Post(() => resultCallback(result));
            }
        }

        private static void Fail(Action<PlayFabError> errorCallback, PlayFabErrorCode code, string message)
        {
            var error = new PlayFabError
            {
                HttpCode = 400,
                HttpStatus = "BadRequest",
                Error = code,
                ErrorMessage = message
            };
            if (errorCallback != null)
            {
                LaterFrame.Post(() => errorCallback(error));
            }
        }
    }
}
