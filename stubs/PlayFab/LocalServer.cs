// Stand-in for the PlayFab game server itself (the remote service behind PlayFabClientAPI): the players,
// their saves, recorded events and CloudScript calls, kept as JSON in "server.json" under
// UnityEngine.Application.persistentDataPath, and its clock, kept beside it in "clock.txt". Tests may read
// it through LocalServer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace PlayFab
{
    /// <summary>One player account on the local server.</summary>
    public class LocalPlayer
    {
        public string PlayFabId { get; set; }
        public List<string> CustomIds { get; set; } = new List<string>();
        public string FacebookId { get; set; }
        public string DisplayName { get; set; }
        public DateTime Created { get; set; }
        public DateTime LastLogin { get; set; }
        /// <summary>The save stored by the "SaveData" CloudScript (its JsonString parameter).</summary>
        public string SaveData { get; set; }
        public List<LocalEvent> Events { get; set; } = new List<LocalEvent>();
        public List<LocalCloudScriptCall> CloudScriptCalls { get; set; } = new List<LocalCloudScriptCall>();
    }

    /// <summary>A player event written with WritePlayerEvent.</summary>
    public class LocalEvent
    {
        public string EventId { get; set; }
        public string EventName { get; set; }
        public DateTime? Timestamp { get; set; }
        /// <summary>The event body as JSON text.</summary>
        public string Body { get; set; }
    }

    /// <summary>A recorded CloudScript call (every function except SaveData and LoadData).</summary>
    public class LocalCloudScriptCall
    {
        public string FunctionName { get; set; }
        /// <summary>The FunctionParameter as JSON text.</summary>
        public string Parameter { get; set; }
        public DateTime Time { get; set; }
    }

    public class LocalServerState
    {
        public Dictionary<string, LocalPlayer> Players { get; set; } = new Dictionary<string, LocalPlayer>();
    }

    /// <summary>
    /// The server's storage. Read and written whole on every request (the file is small), so a change of
    /// persistentDataPath is followed at once.
    /// </summary>
    public static class LocalServer
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            WriteIndented = true,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public static string FilePath
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "server.json"); }
        }

        /// <summary>The player signed in on this client, or null.</summary>
        public static string CurrentPlayFabId
        {
            get { return PlayFabClientAPI.loggedInPlayFabId; }
        }

        public static LocalServerState Load()
        {
            string path = FilePath;
            if (!File.Exists(path))
            {
                return new LocalServerState();
            }
            var state = JsonSerializer.Deserialize<LocalServerState>(File.ReadAllText(path), options);
            return state ?? new LocalServerState();
        }

        public static void Save(LocalServerState state)
        {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string temp = path + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(state, options));
            File.Move(temp, path, true);
            // Each write also brings the clock up to the game's.
            Now();
        }

        /// <summary>
        /// The server's clock, one with the game's: it moves on with the machine clock and with the game's clock
        /// (GetTime's answer plus the engine's realtimeSinceStartup, which the host's simulated frames run ahead of
        /// the machine clock), and never goes back, across restarts too: "clock.txt" keeps the latest time
        /// answered and the machine time then.
        /// </summary>
        internal static DateTime Now()
        {
            string path = Path.Combine(UnityEngine.Application.persistentDataPath, "clock.txt");
            DateTime machine = DateTime.UtcNow;
            DateTime now = machine;
            if (File.Exists(path))
            {
                string[] kept = File.ReadAllLines(path);
                DateTime then = DateTime.Parse(kept[1], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                now = DateTime.Parse(kept[0], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                    .Add(machine > then ? machine - then : TimeSpan.Zero);
            }
            DateTime game = PlayFabClientAPI.gameClockStart.AddSeconds(UnityEngine.Time.realtimeSinceStartup);
            if (game > now)
            {
                now = game;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, new[] { now.ToString("o"), machine.ToString("o") });
            return now;
        }

        /// <summary>For tests: the stored player (defaults to the signed-in one), or null.</summary>
        public static LocalPlayer GetPlayer(string playFabId = null)
        {
            playFabId = playFabId ?? CurrentPlayFabId;
            if (playFabId == null)
            {
                return null;
            }
            LocalPlayer player;
            return Load().Players.TryGetValue(playFabId, out player) ? player : null;
        }

        /// <summary>
        /// The title data shipped with the game: "&lt;AppContext.BaseDirectory&gt;/Data/TitleData.json" (an object
        /// of key to value; non-string values are kept as their JSON text), or empty if the file is absent.
        /// </summary>
        public static Dictionary<string, string> ReadTitleData()
        {
            var data = new Dictionary<string, string>();
            string path = Path.Combine(AppContext.BaseDirectory, "Data", "TitleData.json");
            if (!File.Exists(path))
            {
                return data;
            }
            using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (var property in doc.RootElement.EnumerateObject())
                {
                    data[property.Name] = property.Value.ValueKind == JsonValueKind.String
                        ? property.Value.GetString()
                        : property.Value.GetRawText();
                }
            }
            return data;
        }

        internal static LocalPlayer FindByCustomId(LocalServerState state, string customId)
        {
            return state.Players.Values.FirstOrDefault(p => p.CustomIds.Contains(customId));
        }

        internal static LocalPlayer FindByFacebookId(LocalServerState state, string facebookId)
        {
            return state.Players.Values.FirstOrDefault(p => p.FacebookId == facebookId);
        }

        internal static LocalPlayer CreatePlayer(LocalServerState state)
        {
            string id;
            do
            {
                // PlayFab ids are 16 upper-case hex digits.
                id = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
            }
            while (state.Players.ContainsKey(id));

            var player = new LocalPlayer { PlayFabId = id, Created = DateTime.UtcNow };
            state.Players[id] = player;
            return player;
        }
    }
}
