// Stand-in for the Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredInt: an int that
// behaves as a plain int; static Encrypt/Decrypt are a reversible XOR with a fixed key.
using System;
using CodeStage.AntiCheat.Common;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IFormattable
    {
        /// <summary>
        /// Kept as the plain int both in memory and in serialized data, whereas the Anti-Cheat
        /// Toolkit keeps it encrypted.
        /// </summary>
        [SerializeField] private int value;

        public ObscuredInt(int value)
        {
            this.value = value;
        }

        public static int Encrypt(int value)
        {
            return value ^ CryptoKeys.Int;
        }

        public static int Decrypt(int encrypted)
        {
            return encrypted ^ CryptoKeys.Int;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }

        public static ObscuredInt operator ++(ObscuredInt a) { return new ObscuredInt(a.value + 1); }
        public static ObscuredInt operator --(ObscuredInt a) { return new ObscuredInt(a.value - 1); }

        public bool Equals(ObscuredInt other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
        public override int GetHashCode() { return value.GetHashCode(); }

        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }
}
