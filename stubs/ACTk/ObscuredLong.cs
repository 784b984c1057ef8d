// Stand-in for the Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredLong: a long that
// behaves as a plain long; static Encrypt/Decrypt are a reversible XOR with a fixed key.
using System;
using CodeStage.AntiCheat.Common;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>, IFormattable
    {
        /// <summary>
        /// Held as the plain long both in memory and in serialized data, whereas the Anti-Cheat
        /// Toolkit keeps it encrypted.
        /// </summary>
        [SerializeField] private long value;

        public ObscuredLong(long value)
        {
            this.value = value;
        }

        public static long Encrypt(long value)
        {
            return value ^ CryptoKeys.Long;
        }

        public static long Decrypt(long encrypted)
        {
            return encrypted ^ CryptoKeys.Long;
        }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value.value; }

        public static ObscuredLong operator ++(ObscuredLong a) { return new ObscuredLong(a.value + 1); }
        public static ObscuredLong operator --(ObscuredLong a) { return new ObscuredLong(a.value - 1); }

        public bool Equals(ObscuredLong other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredLong && Equals((ObscuredLong)obj); }
        public override int GetHashCode() { return value.GetHashCode(); }

        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }
}
