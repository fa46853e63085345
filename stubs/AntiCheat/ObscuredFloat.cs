// Stand-in for Anti-Cheat Toolkit's ObscuredFloat (CodeStage.AntiCheat.ObscuredTypes): behaves as a plain float.
// Arithmetic and comparisons go through the implicit conversions to float.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IFormattable
    {
        /// <summary>
        /// Stored unencrypted in this stub, so memory scanners can see it; Anti-Cheat Toolkit keeps
        /// only an encrypted form.
        /// </summary>
        private readonly float _value;

        private ObscuredFloat(float value)
        {
            _value = value;
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value._value;
        }

        public static ObscuredFloat operator ++(ObscuredFloat value)
        {
            return new ObscuredFloat(value._value + 1f);
        }

        public static ObscuredFloat operator --(ObscuredFloat value)
        {
            return new ObscuredFloat(value._value - 1f);
        }

        public float GetDecryptedValue()
        {
            return _value;
        }

        public bool Equals(ObscuredFloat other)
        {
            return _value.Equals(other._value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredFloat other && Equals(other);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public int CompareTo(ObscuredFloat other)
        {
            return _value.CompareTo(other._value);
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        public string ToString(string format)
        {
            return _value.ToString(format);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return _value.ToString(format, provider);
        }
    }
}
