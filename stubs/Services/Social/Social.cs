// Stand-in for Unity's social platform API (UnityEngine.Social, UnityEngine.SocialPlatforms.Impl): there is
// no platform UI; ShowAchievementsUI only counts the requests.
namespace UnityEngine
{
    public static class Social
    {
        public static int AchievementsUIRequests { get; private set; }

        public static void ShowAchievementsUI()
        {
            AchievementsUIRequests++;
        }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    /// <summary>The local user of the social platform; the game imports this namespace without using it.</summary>
    public class LocalUser
    {
    }
}
