// Stand-in for PlayFab's PlayFabError and PlayFabErrorCode: the error handed to a call's error callback.
namespace PlayFab
{
    /// <summary>
    /// Codes here number 0 to 11 in order, unlike PlayFab's fixed values.
    /// </summary>
    public enum PlayFabErrorCode
    {
        Unknown,
        InvalidParams,
        NotAuthenticated,
        AccountNotFound,
        InvalidFacebookToken,
        LinkedAccountAlreadyClaimed,
        AccountAlreadyLinked,
        AccountNotLinked,
        NameNotAvailable,
        CouponCodeNotFound,
        CouponAlreadyRedeemed,
        ItemNotFound
    }

    public class PlayFabError
    {
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return HttpCode + " " + HttpStatus + ": " + Error + " - " + ErrorMessage;
        }
    }
}
