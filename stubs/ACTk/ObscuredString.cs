// Stand-in for the Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredString: a string
// holder that behaves as a plain string (null converts to null both ways).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        [SerializeField] private string value;

        public ObscuredString()
        {
        }

        public ObscuredString(string value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value is null ? null : value.value; }

        public bool Equals(ObscuredString other) { return !ReferenceEquals(other, null) && value == other.value; }
        public override bool Equals(object obj) { return Equals(obj as ObscuredString); }
        public override int GetHashCode() { return value == null ? 0 : value.GetHashCode(); }
        public override string ToString() { return value; }
    }
}
