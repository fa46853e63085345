// Stand-in for Anti-Cheat Toolkit's ObscuredInt (CodeStage.AntiCheat.ObscuredTypes): behaves as a plain int.
// Arithmetic and comparisons go through the implicit conversions to int.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IFormattable
    {
        /// <summary>
        /// Stored unencrypted in this stub, so memory scanners can see it; Anti-Cheat Toolkit keeps
        /// only an encrypted form.
        /// </summary>
        private readonly int _value;

        private ObscuredInt(int value)
        {
            _value = value;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value._value;
        }

        public static ObscuredInt operator ++(ObscuredInt value)
        {
            return new ObscuredInt(value._value + 1);
        }

        public static ObscuredInt operator --(ObscuredInt value)
        {
            return new ObscuredInt(value._value - 1);
        }

        public int GetDecrypted()
        {
            return _value;
        }

        public int GetDecryptedValue()
        {
            return _value;
        }

        /// <summary>The stored form; the value is kept plainly here, so this is the value itself.</summary>
        public int GetEncrypted()
        {
            return _value;
        }

        public bool Equals(ObscuredInt other)
        {
            return _value == other._value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt other && Equals(other);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public int CompareTo(ObscuredInt other)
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
