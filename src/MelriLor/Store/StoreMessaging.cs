/*
 * Turns type-10 server messages into SaleInformation records and applies them to StoreManager. A
 * login change and an application resume can each trigger a refresh through the messaging service,
 * if the flags allow it. A successful refresh calls ProcessStoreMessages. That method disables
 * every sale held in Sales and clears it. It then parses each type-10 message with
 * ProcessSaleMessage and enables each parsed sale, keyed by name. The cached m_messaging is set on
 * refresh and read by ProcessStoreMessages, so processing before any refresh only disables and
 * clears.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using MelriLor.PCubed.Services;
using MelriLor.Core;
using MelriLor.PCubed;

namespace MelriLor.Store
{
    [RequireComponent(typeof(PCubedManager))]
    public class StoreMessaging : Singleton<StoreMessaging>
    {
        public bool RefreshMessagesOnLogin = true;
        public bool RefreshMessagesOnResume = true;
        /// <summary>
        /// Sales currently enabled on StoreManager, keyed by sale name, which lets
        /// ProcessStoreMessages disable them on the next pass.
        /// </summary>
        public Dictionary<string, SaleInformation> Sales = new Dictionary<string, SaleInformation>();

        private PCubedManager m_pcubed = null;
        private MessagingService m_messaging = null;

        /// <summary>
        /// Key in message Data holding the sale's JSON text. The name, priority and product keys
        /// are looked up inside that JSON, while PayloadKey is read from message Data itself.
        /// </summary>
        private const string SaleDataKey = "sale";
        private string MessageNameKey = "name";
        private string PriorityKey = "priority";
        private string ProductIdentifiersKey = "productIdentifiers";
        private string PayloadKey = "payload";

        void Start()
        {
            // Caches the manager that OnApplicationPause and OnLoginChanged later use to reach
            // services.
            m_pcubed = GetComponent<PCubedManager>();

            if (m_pcubed != null)
            {
                m_pcubed.GetService<UserService>().LoginChanged += OnLoginChanged;
            }
        }

        void OnApplicationPause(bool paused)
        {
            // Unity passes paused false on resume, and only then is a refresh requested, and only
            // for an authenticated user.
            if (RefreshMessagesOnResume == true && paused == false)
            {
                if (m_pcubed)
                {
                    UserService userService = m_pcubed.GetService<UserService>();
                    if (userService.IsCurrentUserAuthenticated == true)
                    {
                        // Reassigned here so ProcessStoreMessages reads the same service whose
                        // refresh has just completed.
                        m_messaging = m_pcubed.GetService<MessagingService>();
                        if (m_messaging != null)
                        {
                            m_messaging.RefreshMessages(OnMessagesReceived);
                        }
                    }
                }
            }
        }

        void OnLoginChanged(PCubed.User user)
        {
            // A logout, seen as an unauthenticated user, neither refreshes nor clears the current
            // sales.
            if (RefreshMessagesOnLogin == true && user.IsAuthenticated == true)
            {
                m_messaging = m_pcubed.GetService<MessagingService>();
                if (m_messaging != null)
                {
                    m_messaging.RefreshMessages(OnMessagesReceived);
                }
            }
        }

        /// <summary>
        /// Returns null when the sale key is missing or empty or the JSON has no name. Otherwise
        /// builds a SaleInformation from the JSON fields plus the message's expiry time and
        /// payload.
        /// </summary>
        public SaleInformation ProcessSaleMessage(Message saleMessage)
        {
            if (saleMessage.Data.ContainsKey(SaleDataKey) == false)
            {
                return null;
            }

            string jsonDataString = saleMessage.Data[SaleDataKey] as string;
            if (string.IsNullOrEmpty(jsonDataString) == true)
            {
                return null;
            }

            Dictionary<string, object> jsonData = JSON.Deserialise(jsonDataString) as Dictionary<string, object>;

            if (jsonData.ContainsKey(MessageNameKey) == false)
            {
                return null;
            }

            SaleInformation sale = new SaleInformation();
            sale.Name = jsonData[MessageNameKey] as string;

            if (jsonData.ContainsKey(PriorityKey) == true)
            {
                // The cast expects the JSON parser to hand back whole numbers as long.
                sale.Priority = (long)jsonData[PriorityKey];
            }

            // ExpiryTime is read as milliseconds since the Unix epoch in UTC, so a value of 1000
            // lands one second after the epoch.
            sale.Expires = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(saleMessage.ExpiryTime);

            object payloadObject = null;
            if (saleMessage.Data.TryGetValue(PayloadKey, out payloadObject) == true)
            {
                if (payloadObject as IDictionary<string, object> != null)
                {
                    sale.Payload = PayloadDescription.CreateFromDataTree(payloadObject as IDictionary<string, object>);
                }
            }

            object productsObject = null;
            if (jsonData.TryGetValue(ProductIdentifiersKey, out productsObject) == true)
            {
                List<object> products = jsonData[ProductIdentifiersKey] as List<object>;

                // Entries that are not strings are skipped, so mixed lists keep only their string
                // identifiers.
                foreach (var item in products)
                {
                    if (item is string)
                    {
                        sale.ProductsIdentifiers.Add(item as string);
                    }
                }
            }

            // The full message Data is kept alongside the parsed fields for later consumers.
            sale.Data = saleMessage.Data;

            return sale;
        }

        public void ProcessStoreMessages()
        {
            Log.Debug("StoreMessaging: Messages Received");
            StoreManager storeManager = Singleton<StoreManager>.Instance;

            // Every previously enabled sale is disabled first, so a sale missing from the new
            // message set stops applying.
            foreach (var sale in Sales)
            {
                storeManager.DisableSale(sale.Value);
            }

            Sales.Clear();

            // Returning here still leaves all old sales disabled and Sales empty.
            if (m_messaging == null || m_messaging.Messages == null)
            {
                return;
            }

            foreach (var message in m_messaging.Messages)
            {
                // Only messages of type 10 are parsed as sales.
                if (message.Type != 10)
                {
                    continue;
                }

                SaleInformation sale = ProcessSaleMessage(message);
                if (sale != null)
                {
                    // Indexer assignment keeps the last sale for a duplicate name instead of
                    // throwing, while EnableSale still runs for each one.
                    Sales[sale.Name] = sale;
                    storeManager.EnableSale(sale);
                }
            }
        }

        /// <summary>
        /// A failed refresh leaves the current sales untouched.
        /// </summary>
        private void OnMessagesReceived(bool success)
        {
            if (success == true)
            {
                ProcessStoreMessages();
            }
        }
    }
}
