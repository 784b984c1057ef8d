// Stand-in for the Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble: a double that
// behaves as a plain double; static Encrypt gives the double's bits XORed with a fixed key, as a long.
using System;
using CodeStage.AntiCheat.Common;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredDouble : IEquatable<ObscuredDouble>, IFormattable
    {
        /// <summary>
        /// Kept as the plain double both in memory and in serialized data, whereas the Anti-Cheat
        /// Toolkit keeps it encrypted.
        /// </summary>
        [SerializeField] private double value;

        public ObscuredDouble(double value)
        {
            this.value = value;
        }

        public static long Encrypt(double value)
        {
            return BitConverter.DoubleToInt64Bits(value) ^ CryptoKeys.Long;
        }

        public static double Decrypt(long encrypted)
        {
            return BitConverter.Int64BitsToDouble(encrypted ^ CryptoKeys.Long);
        }

        public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble(value); }
        public static implicit operator double(ObscuredDouble value) { return value.value; }

        public static ObscuredDouble operator ++(ObscuredDouble a) { return new ObscuredDouble(a.value + 1d); }
        public static ObscuredDouble operator --(ObscuredDouble a) { return new ObscuredDouble(a.value - 1d); }

        public bool Equals(ObscuredDouble other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredDouble && Equals((ObscuredDouble)obj); }
        public override int GetHashCode() { return value.GetHashCode(); }

        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }
}
