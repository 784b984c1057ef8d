// Stand-in for the Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat: a float that
// behaves as a plain float; static Encrypt gives the float's bits XORed with a fixed key, as an int.
using System;
using CodeStage.AntiCheat.Common;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IFormattable
    {
        /// <summary>
        /// Held as the plain float both in memory and in serialized data, whereas the Anti-Cheat
        /// Toolkit keeps it encrypted.
        /// </summary>
        [SerializeField] private float value;

        public ObscuredFloat(float value)
        {
            this.value = value;
        }

        public static int Encrypt(float value)
        {
            return BitConverter.SingleToInt32Bits(value) ^ CryptoKeys.Int;
        }

        public static float Decrypt(int encrypted)
        {
            return BitConverter.Int32BitsToSingle(encrypted ^ CryptoKeys.Int);
        }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.value; }

        public static ObscuredFloat operator ++(ObscuredFloat a) { return new ObscuredFloat(a.value + 1f); }
        public static ObscuredFloat operator --(ObscuredFloat a) { return new ObscuredFloat(a.value - 1f); }

        public bool Equals(ObscuredFloat other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
        public override int GetHashCode() { return value.GetHashCode(); }

        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }
}
