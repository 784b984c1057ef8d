// Stand-in for the Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredBool: a bool that
// behaves as a plain bool; static Encrypt gives 1/0 XORed with a fixed key, as an int.
using System;
using CodeStage.AntiCheat.Common;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        [SerializeField] private bool value;

        public ObscuredBool(bool value)
        {
            this.value = value;
        }

        public static int Encrypt(bool value)
        {
            return (value ? 1 : 0) ^ CryptoKeys.Int;
        }

        public static bool Decrypt(int encrypted)
        {
            return (encrypted ^ CryptoKeys.Int) != 0;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }

        public bool Equals(ObscuredBool other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredBool && Equals((ObscuredBool)obj); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }
}
