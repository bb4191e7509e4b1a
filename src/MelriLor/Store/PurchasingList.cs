/*
 * Serializable named list type over Purchasing entries, with no members of its own.
 */
using System;
using System.Collections.Generic;

namespace MelriLor.Store
{
    [Serializable]
    public class PurchasingList : List<Purchasing>
    {
    }
}
