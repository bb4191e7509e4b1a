/*
 * Serializable pair of a sale name and a purchase identifier string.
 */
using System;
using MelriLor.PCubed.Services;
using MelriLor.Core;

namespace MelriLor.Store
{
    [Serializable]
    public class Sale
    {
        public string Name;
        public string PurchaseIdentifier;
    }
}
