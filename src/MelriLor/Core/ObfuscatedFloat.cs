using System;

namespace MelriLor.Core
{
    // A float whose bits are kept XOR-ed with a key of its own, so that memory scanners don't find the plain value.
    public struct ObfuscatedFloat
    {
        private static readonly Random s_keys = new Random();

        private int m_key;
        private int m_value;

        public ObfuscatedFloat(float value)
        {
            m_key = s_keys.Next(int.MinValue, int.MaxValue);
            m_value = BitConverter.SingleToInt32Bits(value) ^ m_key;
        }

        public static implicit operator ObfuscatedFloat(float value)
        {
            return new ObfuscatedFloat(value);
        }

        public static implicit operator float(ObfuscatedFloat value)
        {
            return BitConverter.Int32BitsToSingle(value.m_value ^ value.m_key);
        }

        public override string ToString()
        {
            return ((float)this).ToString();
        }
    }
}
