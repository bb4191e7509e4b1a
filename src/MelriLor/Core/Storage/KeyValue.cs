using System;
using System.Collections.Generic;

namespace MelriLor.Core.Storage
{
    // What the key/value store holds under a key: a Value, a ListValue or a DictionaryValue.
    public abstract class KeyValue
    {
        // The journal form: [tag, payload], as JSON.Serialise writes it.
        internal abstract List<object> ToData();

        internal static KeyValue FromData(object data)
        {
            List<object> pair = data as List<object>;
            if (pair == null || pair.Count != 2 || !(pair[0] is string))
            {
                throw new FormatException("Not a stored value");
            }
            object payload = pair[1];
            switch ((string)pair[0])
            {
                case ListValue.Tag:
                    List<object> items = payload as List<object>;
                    if (items == null)
                    {
                        throw new FormatException("Not a stored list");
                    }
                    List<Value> values = new List<Value>();
                    foreach (object item in items)
                    {
                        values.Add(ValueFromData(item));
                    }
                    return new ListValue(values);
                case DictionaryValue.Tag:
                    Dictionary<string, object> entries = payload as Dictionary<string, object>;
                    if (entries == null)
                    {
                        throw new FormatException("Not a stored dictionary");
                    }
                    Dictionary<string, Value> dictionary = new Dictionary<string, Value>();
                    foreach (KeyValuePair<string, object> entry in entries)
                    {
                        dictionary[entry.Key] = ValueFromData(entry.Value);
                    }
                    return new DictionaryValue(dictionary);
                default:
                    return Value.FromData((string)pair[0], payload);
            }
        }

        private static Value ValueFromData(object data)
        {
            Value value = FromData(data) as Value;
            if (value == null)
            {
                throw new FormatException("Only values can be nested");
            }
            return value;
        }
    }
}
