// Stand-in for Anti-Cheat Toolkit's ObscuredBool (CodeStage.AntiCheat.ObscuredTypes): behaves as a plain bool.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        /// <summary>
        /// Kept as a plain bool in this stub, unlike Anti-Cheat Toolkit, which stores the value
        /// encrypted.
        /// </summary>
        private readonly bool _value;

        private ObscuredBool(bool value)
        {
            _value = value;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value._value;
        }

        public bool Equals(ObscuredBool other)
        {
            return _value == other._value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredBool other && Equals(other);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }
}
