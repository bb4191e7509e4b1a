/*
 * Serializable string-to-string dictionary that StoreProduct fills from a definition's
 * "properties" entry.
 */
using System;

namespace MelriLor.Store
{
    [Serializable]
    public class ProductProperties : MelriLor.Core.Collections.SerializableDictionary<string, string>
    {
    }
}
