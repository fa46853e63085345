// Stand-in for Anti-Cheat Toolkit's ObscuredString (CodeStage.AntiCheat.ObscuredTypes): behaves as a plain string.
// A null string converts to a null ObscuredString and back.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        /// <summary>
        /// Plain text in this stub; Anti-Cheat Toolkit keeps the characters encrypted.
        /// </summary>
        private readonly string _value;

        private ObscuredString(string value)
        {
            _value = value;
        }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return ReferenceEquals(value, null) ? null : value._value;
        }

        public static bool operator ==(ObscuredString a, ObscuredString b)
        {
            return (string)a == (string)b;
        }

        public static bool operator !=(ObscuredString a, ObscuredString b)
        {
            return !(a == b);
        }

        public bool Equals(ObscuredString other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredString other && Equals(other);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override string ToString()
        {
            return _value;
        }
    }
}
