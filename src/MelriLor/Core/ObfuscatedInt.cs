using System;

namespace MelriLor.Core
{
    // An int kept XOR-ed with a key of its own, so that memory scanners don't find the plain value.
    public struct ObfuscatedInt
    {
        private static readonly Random s_keys = new Random();

        private int m_key;
        private int m_value;

        public ObfuscatedInt(int value)
        {
            m_key = s_keys.Next(int.MinValue, int.MaxValue);
            m_value = value ^ m_key;
        }

        public static explicit operator ObfuscatedInt(int value)
        {
            return new ObfuscatedInt(value);
        }

        public static explicit operator int(ObfuscatedInt value)
        {
            return value.m_value ^ value.m_key;
        }

        public override string ToString()
        {
            return ((int)this).ToString();
        }
    }
}
