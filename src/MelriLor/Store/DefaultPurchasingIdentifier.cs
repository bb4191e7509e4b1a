/*
 * Serializable holder for one string that StoreProduct matches against purchasing option names to
 * pick the default.
 */
using System;

namespace MelriLor.Store
{
    [Serializable]
    public class DefaultPurchasingIdentifier
    {
        public string Identifier;
    }
}
