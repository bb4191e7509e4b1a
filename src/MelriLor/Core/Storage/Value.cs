using System;
using System.Collections.Generic;
using System.Globalization;

namespace MelriLor.Core.Storage
{
    // A single stored int, long, float, bool or string. It keeps the type it was stored with.
    public class Value : KeyValue
    {
        private readonly object m_value;

        private Value(object value)
        {
            m_value = value;
        }

        public static implicit operator Value(int value) { return new Value(value); }
        public static implicit operator Value(long value) { return new Value(value); }
        public static implicit operator Value(float value) { return new Value(value); }
        public static implicit operator Value(bool value) { return new Value(value); }
        public static implicit operator Value(string value) { return new Value(value); }

        public static explicit operator int(Value value) { return value.As<int>(); }
        public static explicit operator long(Value value) { return value.As<long>(); }
        public static explicit operator float(Value value) { return value.As<float>(); }
        public static explicit operator bool(Value value) { return value.As<bool>(); }
        public static explicit operator string(Value value) { return ReferenceEquals(value, null) ? null : value.As<string>(); }

        internal bool TryConvert<T>(out T result)
        {
            try
            {
                result = (T)Convert.ChangeType(m_value, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e)
            {
                if (!(e is InvalidCastException || e is FormatException || e is OverflowException))
                {
                    throw;
                }
                result = default(T);
                return false;
            }
        }

        private T As<T>()
        {
            if (m_value == null)
            {
                return default(T);
            }
            T result;
            if (!TryConvert(out result))
            {
                throw new InvalidCastException("Stored value '" + this + "' is not a " + typeof(T).Name);
            }
            return result;
        }

        public override bool Equals(object obj)
        {
            Value other = obj as Value;
            return !ReferenceEquals(other, null) && Equals(m_value, other.m_value);
        }

        public override int GetHashCode()
        {
            return m_value == null ? 0 : m_value.GetHashCode();
        }

        public override string ToString()
        {
            return m_value == null ? string.Empty : Convert.ToString(m_value, CultureInfo.InvariantCulture);
        }

        internal override List<object> ToData()
        {
            string tag = m_value is int ? "i" : m_value is long ? "l" : m_value is float ? "f" : m_value is bool ? "b" : "s";
            return new List<object> { tag, m_value };
        }

        internal static Value FromData(string tag, object payload)
        {
            switch (tag)
            {
                case "i":
                    if (payload is long && (long)payload >= int.MinValue && (long)payload <= int.MaxValue) return (int)(long)payload;
                    break;
                case "l":
                    if (payload is long) return (long)payload;
                    break;
                case "f":
                    if (payload is long || payload is double) return (float)Convert.ToDouble(payload, CultureInfo.InvariantCulture);
                    break;
                case "b":
                    if (payload is bool) return (bool)payload;
                    break;
                case "s":
                    if (payload == null || payload is string) return (string)payload;
                    break;
            }
            throw new FormatException("Not a stored value: " + tag);
        }
    }
}
