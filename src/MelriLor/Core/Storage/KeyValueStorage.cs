using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace MelriLor.Core.Storage
{
    // The persistent key/value store. Every change is appended to a journal file in the persistent data
    // folder; the journal is replayed on first use (and again if that folder changes) and compacted on Flush.
    public static class KeyValueStorage
    {
        private const string FileName = "Shared.storage";

        private static Dictionary<string, KeyValue> s_values;
        private static Journal s_journal;

        private static Dictionary<string, KeyValue> Values
        {
            get
            {
                string filePath = Path.Combine(Application.persistentDataPath, FileName);
                if (s_journal == null || s_journal.FilePath != filePath)
                {
                    Load(filePath);
                }
                return s_values;
            }
        }

        public static void SetValue(string key, Value value)
        {
            value = value ?? (Value)(string)null;
            KeyValue old;
            if (Values.TryGetValue(key, out old) && Equals(old, value))
            {
                return;
            }
            Store(key, value);
        }

        public static Value GetValue(string key, Value defaultValue)
        {
            KeyValue stored;
            return Values.TryGetValue(key, out stored) && stored is Value ? (Value)stored : defaultValue;
        }

        public static bool TryGetValue<T>(string key, out T value)
        {
            KeyValue stored;
            value = default(T);
            return Values.TryGetValue(key, out stored) && stored is Value && ((Value)stored).TryConvert(out value);
        }

        public static bool TryGetKeyValue(string key, out ListValue value)
        {
            KeyValue stored;
            Values.TryGetValue(key, out stored);
            value = stored as ListValue;
            return value != null;
        }

        public static bool TryGetKeyValue(string key, out DictionaryValue value)
        {
            KeyValue stored;
            Values.TryGetValue(key, out stored);
            value = stored as DictionaryValue;
            return value != null;
        }

        public static void SetList(string key, List<Value> values)
        {
            Store(key, new ListValue(values));
        }

        public static DictionaryValue SetDictionary(string key)
        {
            return SetDictionary(key, new Dictionary<string, Value>());
        }

        public static DictionaryValue SetDictionary(string key, Dictionary<string, Value> values)
        {
            DictionaryValue dictionary = new DictionaryValue(values);
            Store(key, dictionary);
            return dictionary;
        }

        // A copy, so that callers may remove keys while going through it.
        public static Dictionary<string, KeyValue> GetKeySpace()
        {
            return new Dictionary<string, KeyValue>(Values);
        }

        public static void Remove(string key)
        {
            if (Values.Remove(key))
            {
                s_journal.Append(key, null);
            }
        }

        public static void Flush()
        {
            Dictionary<string, KeyValue> values = Values;
            s_journal.Write(values);
        }

        // Hands the journal, compacted, to the Steam cloud when Steam runs on this platform.
        public static void SaveToSteamCloud()
        {
            if (!FeatureManager.IsFeatureEnabled(FeatureManager.Feature.Steamworks) || Singleton<CloudSaveManager>.Instance.HasConflict)
            {
                return;
            }
            Flush();
            Singleton<SteamCloudManager>.Instance.SaveToCloud(s_journal.FilePath);
        }

        public static Journal OpenJournal(string path)
        {
            return new Journal(path);
        }

        internal static void Changed(DictionaryValue dictionary)
        {
            KeyValue stored;
            if (dictionary.StorageKey != null && Values.TryGetValue(dictionary.StorageKey, out stored) && stored == dictionary)
            {
                s_journal.Append(dictionary.StorageKey, dictionary);
            }
        }

        // Called by Journal.Reader with the commands of a whole journal; a null value removes its key.
        internal static void Execute(List<KeyValuePair<string, KeyValue>> commands)
        {
            Dictionary<string, KeyValue> values = Values;
            foreach (KeyValuePair<string, KeyValue> command in commands)
            {
                if (command.Value == null)
                {
                    values.Remove(command.Key);
                    continue;
                }
                values[command.Key] = command.Value;
                DictionaryValue dictionary = command.Value as DictionaryValue;
                if (dictionary != null)
                {
                    dictionary.StorageKey = command.Key;
                }
            }
            Flush();
        }

        private static void Store(string key, KeyValue value)
        {
            Values[key] = value;
            DictionaryValue dictionary = value as DictionaryValue;
            if (dictionary != null)
            {
                dictionary.StorageKey = key;
            }
            s_journal.Append(key, value);
        }

        private static void Load(string filePath)
        {
            s_values = new Dictionary<string, KeyValue>();
            s_journal = new Journal(filePath);
            if (!File.Exists(filePath))
            {
                return;
            }
            bool loaded;
            using (Journal.Reader reader = s_journal.OpenRead())
            {
                loaded = reader.ExecuteCommands();
            }
            if (!loaded)
            {
                Log.Error("KeyValueStorage: " + filePath + " is not a valid journal; starting afresh, the old file is kept as " + FileName + ".damaged");
                File.Move(filePath, filePath + ".damaged", true);
            }
        }
    }
}
