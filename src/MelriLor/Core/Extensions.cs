using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace MelriLor.Core
{
    public static class Extensions
    {
        // Reads a value as T; numbers and lists read from JSON (long, double, List<object>) are converted.
        public static bool TryGetTypedValue<T>(this Dictionary<string, object> dictionary, string key, T defaultValue, out T value)
        {
            object raw;
            object converted;
            if (dictionary != null && dictionary.TryGetValue(key, out raw) && TryConvert(raw, typeof(T), out converted))
            {
                value = (T)converted;
                return true;
            }
            value = defaultValue;
            return false;
        }

        public static bool TryGetTypedValue<T>(this Dictionary<string, object> dictionary, string key, out T value)
        {
            return dictionary.TryGetTypedValue(key, default(T), out value);
        }

        public static void Shuffle<T>(this List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T swap = list[i];
                list[i] = list[j];
                list[j] = swap;
            }
        }

        public static T RemoveRandom<T>(this List<T> list)
        {
            if (list.Count == 0)
            {
                return default(T);
            }
            int index = UnityEngine.Random.Range(0, list.Count);
            T item = list[index];
            list.RemoveAt(index);
            return item;
        }

        public static int ToInt32(this object value)
        {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public static T GetComponentInChildrenIncludeInactive<T>(this GameObject gameObject)
        {
            T[] components = gameObject.GetComponentsInChildren<T>(true);
            return components.Length > 0 ? components[0] : default(T);
        }

        private static bool TryConvert(object raw, Type type, out object converted)
        {
            converted = null;
            if (raw == null)
            {
                return !type.IsValueType;
            }
            if (type.IsInstanceOfType(raw))
            {
                converted = raw;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && raw is IList)
            {
                Type itemType = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)raw)
                {
                    object convertedItem;
                    if (!TryConvert(item, itemType, out convertedItem))
                    {
                        return false;
                    }
                    list.Add(convertedItem);
                }
                converted = list;
                return true;
            }
            if (raw is IConvertible && typeof(IConvertible).IsAssignableFrom(type) && !type.IsEnum)
            {
                try
                {
                    converted = Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (FormatException)
                {
                }
                catch (InvalidCastException)
                {
                }
                catch (OverflowException)
                {
                }
            }
            return false;
        }
    }
}
