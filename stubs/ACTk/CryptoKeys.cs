// Stand-in for the Anti-Cheat Toolkit's CodeStage.AntiCheat.Common namespace: the fixed keys that the
// Obscured types' Encrypt/Decrypt and ObscuredPrefs use for their reversible transform.
namespace CodeStage.AntiCheat.Common
{
    /// <summary>
    /// Fixed XOR keys. Encrypt(x) then Decrypt with the same key gives x back exactly.
    /// </summary>
    public static class CryptoKeys
    {
        public const int Int = 0x5A3C96E1;
        public const long Long = 0x3C96E15A7B2D4F18L;
        public const string Prefs = "ZalteDorPrefsKey";
    }
}
