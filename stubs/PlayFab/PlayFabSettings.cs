// Stand-in for PlayFab's PlayFabSettings: only the device id the game logs in with. The id is made once per
// data folder and kept in "device-id.txt" under UnityEngine.Application.persistentDataPath, so each data
// folder is one device.
using System;
using System.IO;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string DeviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(UnityEngine.Application.persistentDataPath, "device-id.txt");
                if (File.Exists(path))
                {
                    string id = File.ReadAllText(path).Trim();
                    if (id.Length > 0)
                    {
                        return id;
                    }
                }
                string created = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, created);
                return created;
            }
        }
    }
}
