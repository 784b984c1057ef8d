// Stand-in for Unity's UnityEngine.Application (with RuntimePlatform and NetworkReachability): paths, version,
// platform, network state; OpenURL and Quit are recorded for the host and tests instead of acting.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public static class Application
    {
        /// <summary>Every URL the game asked to open, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>Set by Quit; the host checks it and ends the run.</summary>
        public static bool QuitRequested;

        /// <summary>
        /// The folder named by the environment variable GAME_DATA_DIR, else "GameData" in the current
        /// directory; created if missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Directory.GetCurrentDirectory(), "GameData");
                }
                dir = Path.GetFullPath(dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>Read-only data shipped with the game: "StreamingAssets" beside the program.</summary>
        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
        }

        public static string version = "1.0.0";

        public static RuntimePlatform platform = RuntimePlatform.Android;

        public static bool isEditor { get { return false; } }

        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }

        public static bool isPlaying { get { return true; } }

        /// <summary>Reachable by default; a test may set NotReachable to play offline.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static int targetFrameRate = -1;

        public static bool runInBackground;

        public static void OpenURL(string url)
        {
            lock (OpenedUrls)
            {
                OpenedUrls.Add(url);
            }
        }

        public static void Quit()
        {
            QuitRequested = true;
        }
    }
}
