using System.Collections.Generic;

namespace MelriLor.Core.Storage
{
    // A stored dictionary of values; changing it while it is in the store writes the change to the journal.
    public class DictionaryValue : KeyValue
    {
        internal const string Tag = "dict";

        private readonly Dictionary<string, Value> m_values;

        internal DictionaryValue(Dictionary<string, Value> values)
        {
            m_values = new Dictionary<string, Value>(values);
        }

        internal string StorageKey { get; set; }

        public Value this[string key]
        {
            get
            {
                Value value;
                m_values.TryGetValue(key, out value);
                return value;
            }
            set
            {
                Value old;
                if (m_values.TryGetValue(key, out old) && Equals(old, value))
                {
                    return;
                }
                m_values[key] = value;
                KeyValueStorage.Changed(this);
            }
        }

        public T Get<T>(string key, T defaultValue)
        {
            Value value;
            T result;
            if (m_values.TryGetValue(key, out value) && value != null && value.TryConvert(out result))
            {
                return result;
            }
            return defaultValue;
        }

        public bool TryGetValue(string key, out Value value)
        {
            return m_values.TryGetValue(key, out value);
        }

        public bool TryGetValue(string key, out string value)
        {
            Value stored;
            value = m_values.TryGetValue(key, out stored) ? (string)stored : null;
            return value != null;
        }

        internal override List<object> ToData()
        {
            Dictionary<string, object> entries = new Dictionary<string, object>();
            foreach (KeyValuePair<string, Value> entry in m_values)
            {
                entries[entry.Key] = (entry.Value ?? (Value)(string)null).ToData();
            }
            return new List<object> { Tag, entries };
        }
    }
}
