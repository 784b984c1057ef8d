// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): nothing is sent anywhere; every event and setting
// the game gives is recorded (RecordedEvents, and the Set* values) for the host and tests to read.
using System.Collections.Generic;
using System.Globalization;

namespace GameAnalyticsSDK
{
    public enum GAGender
    {
        Undefined = 0,
        male = 1,
        female = 2
    }

    public enum GAResourceFlowType
    {
        Undefined = 0,
        Source = 1,
        Sink = 2
    }

    public enum GAProgressionStatus
    {
        Undefined = 0,
        Start = 1,
        Complete = 2,
        Fail = 3
    }

    public static class GameAnalytics
    {
        /// <summary>Events in order, e.g. "design:UIEvent:Open:1.5", "resource:Source:Crystal:10:Unknown:Crystal",
        /// "progression:Complete:12:3".</summary>
        public static readonly List<string> RecordedEvents = new List<string>();

        public static Setup.Settings SettingsGA { get; } = new Setup.Settings();

        public static string CustomId { get; private set; }
        public static string FacebookId { get; private set; }
        public static GAGender Gender { get; private set; }
        public static int BirthYear { get; private set; }
        public static string BuildNumber { get; private set; }
        public static string CustomDimension01 { get; private set; }
        public static string CustomDimension02 { get; private set; }
        public static string CustomDimension03 { get; private set; }

        /// <summary>
        /// Events are only recorded here; the real SDK sends them to the GameAnalytics servers.
        /// </summary>
        public static void NewDesignEvent(string eventName)
        {
            RecordedEvents.Add("design:" + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            RecordedEvents.Add("design:" + eventName + ":" + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            RecordedEvents.Add("resource:" + flowType + ":" + currency + ":" + amount.ToString(CultureInfo.InvariantCulture)
                + ":" + itemType + ":" + itemId);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            RecordedEvents.Add("progression:" + progressionStatus + ":" + progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            RecordedEvents.Add("progression:" + progressionStatus + ":" + progression01 + ":" + progression02);
        }

        public static void SetCustomId(string customId)
        {
            CustomId = customId;
        }

        public static void SetFacebookId(string facebookId)
        {
            FacebookId = facebookId;
        }

        public static void SetGender(GAGender gender)
        {
            Gender = gender;
        }

        public static void SetBirthYear(int birthYear)
        {
            BirthYear = birthYear;
        }

        public static void SetBuildNumberAllPlatforms(string build)
        {
            BuildNumber = build;
        }

        public static void SetCustomDimension01(string dimension)
        {
            CustomDimension01 = dimension;
        }

        public static void SetCustomDimension02(string dimension)
        {
            CustomDimension02 = dimension;
        }

        public static void SetCustomDimension03(string dimension)
        {
            CustomDimension03 = dimension;
        }
    }
}

namespace GameAnalyticsSDK.Setup
{
    /// <summary>The SDK settings: game and secret keys per platform index.</summary>
    public class Settings
    {
        public readonly Dictionary<int, string> GameKeys = new Dictionary<int, string>();
        public readonly Dictionary<int, string> SecretKeys = new Dictionary<int, string>();

        public void UpdateGameKey(int index, string value)
        {
            GameKeys[index] = value;
        }

        public void UpdateSecretKey(int index, string value)
        {
            SecretKeys[index] = value;
        }
    }
}
