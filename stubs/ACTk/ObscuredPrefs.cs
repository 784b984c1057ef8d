// Stand-in for the Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs: PlayerPrefs
// whose stored values are transformed reversibly (type tag + value, XOR with a fixed key, base64);
// keys stay plain.
using System;
using System.Globalization;
using System.Text;
using CodeStage.AntiCheat.Common;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        private const char IntTag = 'i';
        private const char BoolTag = 'b';
        private const char StringTag = 's';

        public static void SetInt(string key, int value)
        {
            Write(key, IntTag, value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string text = Read(key, IntTag);
            int result;
            if (text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
            return defaultValue;
        }

        public static void SetBool(string key, bool value)
        {
            Write(key, BoolTag, value ? "1" : "0");
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            string text = Read(key, BoolTag);
            if (text == null)
            {
                return defaultValue;
            }
            return text == "1";
        }

        public static void SetString(string key, string value)
        {
            Write(key, StringTag, value ?? string.Empty);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string text = Read(key, StringTag);
            return text ?? defaultValue;
        }

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public static void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }

        private static void Write(string key, char tag, string text)
        {
            PlayerPrefs.SetString(key, Encode(tag + ":" + text));
        }

        /// <summary>
        /// The stored text for the key if it was written by ObscuredPrefs with the same type, else null.
        /// </summary>
        private static string Read(string key, char tag)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return null;
            }
            string decoded = Decode(PlayerPrefs.GetString(key, string.Empty));
            // A stored value that fails to decode or carries another type tag quietly gives the
            // caller's default here, whereas the toolkit's ObscuredPrefs can also report altered
            // data through an event.
            if (decoded == null || decoded.Length < 2 || decoded[0] != tag || decoded[1] != ':')
            {
                return null;
            }
            return decoded.Substring(2);
        }

        private static string Encode(string plain)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(plain);
            Xor(bytes);
            return Convert.ToBase64String(bytes);
        }

        private static string Decode(string stored)
        {
            if (string.IsNullOrEmpty(stored))
            {
                return null;
            }
            try
            {
                byte[] bytes = Convert.FromBase64String(stored);
                Xor(bytes);
                return Encoding.UTF8.GetString(bytes);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static void Xor(byte[] bytes)
        {
            byte[] key = Encoding.UTF8.GetBytes(CryptoKeys.Prefs);
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] ^= key[i % key.Length];
            }
        }
    }
}
