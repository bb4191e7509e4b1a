/*
 * Describes one store product as a Unity asset. Its definition fields and purchasing options are
 * serialized. Runtime flags such as Enabled, Purchased, New and Discontinued live in a persistent
 * key-value dictionary stored under "st:p:" plus the identifier. OnEnable or Construct attaches
 * that dictionary, and Construct reloads a stored JSON definition through Load when one exists.
 * Load replaces the definition and writes it back to state, then UpdateStoreIdentifier picks the
 * default purchasing option by name. Setting Sale swaps the active option to the one named after
 * the sale, and purchases or restores cascade to bundled products before marking this one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MelriLor.Core;
using MelriLor.Core.Storage;

namespace MelriLor.Store
{
    public class StoreProduct : ScriptableObject
    {
        [SerializeField][HideInInspector] private string m_identifier;
        [SerializeField] private string m_name;
        [SerializeField] private string m_category;
        [SerializeField] private string m_description;
        [SerializeField] private bool m_consumable;
        /// <summary>
        /// Named purchasing options. One is chosen as default by name through
        /// m_defaultPurchasingIdentifier, and another may become active through a sale.
        /// </summary>
        [SerializeField] private List<Purchasing> m_productPurchasing = new List<Purchasing>();
        [SerializeField] private DefaultPurchasingIdentifier m_defaultPurchasingIdentifier = new DefaultPurchasingIdentifier();
        public ProductProperties Properties = new ProductProperties();
        public List<StoreProduct> BundleProducts = new List<StoreProduct>();
        
        /// <summary>
        /// Runtime-only references into m_productPurchasing. They are not serialized, so
        /// UpdateStoreIdentifier rebuilds them after enable or load.
        /// </summary>
        [NonSerialized] private Purchasing m_defaultPurchasing;
        [NonSerialized] private Purchasing m_purchasing;
        [NonSerialized] private SaleInformation m_saleInformation;

        /// <summary>
        /// Persistent state dictionary, null until OnEnable or Construct runs, so every
        /// state-backed property needs one of those first.
        /// </summary>
        private DictionaryValue m_state;

        /// <summary>
        /// Short keys used inside the state dictionary. Renaming them would leave previously stored
        /// values unread.
        /// </summary>
        public static readonly string IdentifierKey = "i";
        private static readonly string EnabledKey = "e";
        private static readonly string PurchasedKey = "p";
        private static readonly string NewKey = "n";
        private static readonly string DiscontinuedKey = "d";
        private static readonly string DefinitionKey = "df";

        public string Identifier { 
            get
            {
                return m_identifier;
            }
            set
            {
                m_identifier = value;
            }
        }

        /// <summary>
        /// Defaults apply when a key was never stored: Enabled and New start true, Purchased and
        /// Discontinued start false.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return m_state.Get(EnabledKey, true);
            }

            set
            {
                m_state[EnabledKey] = value;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }

            set
            {
                m_name = value;
            }
        }

        public string Category
        {
            get
            {
                return m_category;
            }

            private set
            {
                m_category = value;
            }
        }

        public string Description
        {
            get
            {
                return m_description;
            }

            private set
            {
                m_description = value;
            }
        }

        public bool Consumable
        {
            get
            {
                return m_consumable;
            }

            private set
            {
                m_consumable = value;
            }
        }

        public List<Purchasing> ProductPurchasing
        {
            get
            {
                return m_productPurchasing;
            }
        }

        public bool Purchased
        {
            get
            {
                return m_state.Get(PurchasedKey, false);
            }

            private set
            {
                m_state[PurchasedKey] = value;
            }
        }

        public bool New
        {
            get
            {
                return m_state.Get(NewKey, true);
            }

            set
            {
                m_state[NewKey] = value;
            }
        }

        public bool Discontinued
        {
            get
            {
                return m_state.Get(DiscontinuedKey, false);
            }

            private set
            {
                m_state[DiscontinuedKey] = value;
            }
        }

        public Purchasing PurchaseInformation
        {
            get { return m_purchasing; }
        }

        public Purchasing DefaultPurchaseInformation
        {
            get { return m_defaultPurchasing; }
        }

        public bool OnSale
        {
            // Compares references, so it is true whenever the active option differs from the
            // default. That includes a matched sale when no default name matched an option and the
            // default is null.
            get
            {
                return m_defaultPurchasing != m_purchasing;
            }
        }

        public SaleInformation Sale
        {
            get
            {
                return m_saleInformation;
            }

            // A sale whose name matches no purchasing option is ignored, leaving any previous sale
            // and active option in place. Null restores the default option.
            set
            {
                if (value != null)
                {
                    foreach (var purchasing in ProductPurchasing)
                    {
                        if (purchasing.Name == value.Name)
                        {
                            m_saleInformation = value;
                            m_purchasing = purchasing;

                            break;
                        }
                    }
                }
                else
                {
                    m_saleInformation = null;
                    m_purchasing = m_defaultPurchasing;
                }
            }
        }

        void OnEnable()
        {
            // A new asset gets a random 32-character hex identifier, a GUID without dashes, so its
            // state key is distinct.
            if (string.IsNullOrEmpty(Identifier) == true)
            {
                Identifier = System.Guid.NewGuid().ToString().Replace("-", string.Empty);
            }

            string stateKey = string.Format("st:p:{0}", Identifier);
            // Existing state for this identifier is reused. Otherwise an empty dictionary is
            // created and stored under the key.
            if (KeyValueStorage.TryGetKeyValue(stateKey, out m_state) == false)
            {
                m_state = KeyValueStorage.SetDictionary(stateKey);
            }

            // Unlike Construct, this does not reload a stored definition. It only resolves the
            // default option from the serialized fields.
            UpdateStoreIdentifier();
        }

        /// <summary>
        /// Creates a product at runtime from an identifier. If state already exists and holds a
        /// saved definition, Load restores the fields from that JSON and writes the same definition
        /// back.
        /// </summary>
        public virtual void Construct(string identifier)
        {
            Identifier = identifier;

            string stateKey = string.Format("st:p:{0}", Identifier);
            if (KeyValueStorage.TryGetKeyValue(stateKey, out m_state) == false)
            {
                m_state = KeyValueStorage.SetDictionary(stateKey);
            }
            else
            {
                string definitionString;
                if (m_state.TryGetValue(DefinitionKey, out definitionString) == true)
                {
                    IDictionary<string, object> definition = JSON.Deserialise(definitionString) as IDictionary<string, object>;
                    if (definition != null)
                    {
                        Load(definition);
                    }
                }
            }
        }

        /// <summary>
        /// Bundled products are marked purchased recursively with the same transaction before this
        /// one, and null bundle entries are skipped.
        /// </summary>
        public virtual void OnPurchased(Transaction transaction)
        {
            foreach (var bundleProduct in BundleProducts)
            {
                if (bundleProduct != null)
                {
                    bundleProduct.OnPurchased(transaction);
                }
            }

            Purchased = true;
            Log.Debug("StoreProduct: Purchased - {0}", this);
        }

        /// <summary>
        /// Follows the same cascade as OnPurchased but logs nothing.
        /// </summary>
        public virtual void OnRestored(Transaction transaction)
        {
            foreach (var bundleProduct in BundleProducts)
            {
                if (bundleProduct != null)
                {
                    bundleProduct.OnRestored(transaction);
                }
            }

            Purchased = true;
        }

        /// <summary>
        /// Reads identifier, name, category, description and consumable by direct indexing, so each
        /// must be present and consumable must be a bool. Optional keys are probed with
        /// TryGetValue. The options, properties and runtime links are reset before parsing.
        /// </summary>
        public virtual bool Load(IDictionary<string, object> definition)
        {
            Identifier = definition["identifier"] as string;
            Name = definition["name"] as string;
            Category = definition["category"] as string;
            Description = definition["description"] as string;
            Consumable = (bool)definition["consumable"];
            
            // Clearing m_purchasing lets UpdateStoreIdentifier fill it with the new default, and
            // any current sale is dropped.
            m_purchasing = null;
            m_defaultPurchasing = null;
            m_saleInformation = null;
            m_productPurchasing = new List<Purchasing>();
            Properties = new ProductProperties();

            object productPurchasingObject = null;
            if (definition.TryGetValue("purchaseInformation", out productPurchasingObject) == true)
            {
                List<object> productPurchasingDescriptions = productPurchasingObject as List<object>;
                if (productPurchasingDescriptions != null)
                {
                    foreach (var productPurchasingDescription in productPurchasingDescriptions)
                    {
                        var purchaseDefinition = productPurchasingDescription as Dictionary<string, object>;
                        if (purchaseDefinition == null)
                        {
                            continue;
                        }

                        string purchasingName = purchaseDefinition["name"] as string;
                        Purchasing purchasing = new Purchasing(purchasingName);

                        // Each option may carry one value per StoreType name used as a key. For
                        // example, a key equal to a StoreType name with value 12345 stores "12345"
                        // for that store type, and keys matching no StoreType name are ignored.
                        var storeTypeValues = Enum.GetNames(typeof(StoreType));
                        foreach (var storeTypeValue in storeTypeValues)
                        {
                            object value = null;
                            StoreType storeType = (StoreType)(Enum.Parse(typeof(StoreType), storeTypeValue));

                            if (purchaseDefinition.TryGetValue(storeTypeValue, out value) == true)
                            {
                                if (value != null)
                                {
                                    purchasing[storeType] = value.ToString();
                                }
                            }
                        }

                        m_productPurchasing.Add(purchasing);
                    }
                }
            }

            object productPropertiesObject = null;
            if (definition.TryGetValue("properties", out productPropertiesObject) == true)
            {
                Dictionary<string, object> propertiesDefinition = productPropertiesObject as Dictionary<string, object>;
                if (propertiesDefinition != null)
                {
                    foreach (var pair in propertiesDefinition)
                    {
                        // Values of any type are kept as their string form.
                        Properties[pair.Key] = pair.Value.ToString();
                    }
                }
            }

            object defaultPurchasingObject = null;
            if (definition.TryGetValue("defaultPurchasing", out defaultPurchasingObject) == true)
            {
                // When the key is absent, the previous default name is kept. A non-string value
                // becomes null, so no option matches as default.
                m_defaultPurchasingIdentifier.Identifier = defaultPurchasingObject as string;
            }

            m_state[IdentifierKey] = Identifier;
            // The raw definition is stored so Construct can rebuild this product later from the
            // same identifier.
            m_state[DefinitionKey] = JSON.Serialise(definition);
            UpdateStoreIdentifier();

            return true;
        }

        /// <summary>
        /// Produces the shape that Load reads, and each option lists every StoreType name with its
        /// value.
        /// </summary>
        public virtual Dictionary<string, object> Save()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            data["identifier"] = Identifier;
            data["name"] = Name;
            data["category"] = Category;
            data["description"] = Description;
            data["consumable"] = Consumable;

            // Only subclasses record a class key naming their runtime type, and a plain
            // StoreProduct omits it.
            if (typeof(StoreProduct) != GetType())
            {
                data["class"] = GetType().Name;
            }

            var productPurchasing = new List<object>();
            foreach (var purchasing in ProductPurchasing)
            {
                var productPurchasingData = new Dictionary<string, object>();
                productPurchasingData["name"] = purchasing.Name;

                foreach (var storeType in Enum.GetValues(typeof(StoreType)))
                {
                    productPurchasingData[storeType.ToString()] = purchasing[(StoreType)storeType];
                }

                productPurchasing.Add(productPurchasingData);
            }

            data["purchaseInformation"] = productPurchasing;

            var productPropertiesData = new Dictionary<string, object>();
            foreach (var productProperty in Properties)
            {
                productPropertiesData[productProperty.Key] = productProperty.Value;
            }
            data["properties"] = productPropertiesData;

            data["defaultPurchasing"] = m_defaultPurchasingIdentifier.Identifier;

            return data;
        }

        /// <summary>
        /// Takes the first option whose name equals the default name. The active option is filled
        /// only if nothing, neither a sale nor an earlier default, has set it yet. With no match,
        /// both references keep their current values.
        /// </summary>
        void UpdateStoreIdentifier()
        {
            foreach (var purchasingParams in ProductPurchasing)
            {
                if (purchasingParams.Name == m_defaultPurchasingIdentifier.Identifier)
                {
                    m_defaultPurchasing = purchasingParams;
                    if (m_purchasing == null)
                    {
                        m_purchasing = purchasingParams;
                    }

                    break;
                }
            }
        }

        public override string ToString()
        {
            // Includes the state flags, so it needs m_state attached before it is called.
            return string.Format("[StoreProduct: Identifier={0}, Name={1}, Category={2}, Description={3}, Consumable={4}, ProductPurchasing={5}, Purchased={6}, New={7}, Discontinued={8}, PurchaseInformation={9}, DefaultPurchaseInformation={10}, Sale={11}]", Identifier, Name, Category, Description, Consumable, ProductPurchasing, Purchased, New, Discontinued, PurchaseInformation, DefaultPurchaseInformation, Sale);
        }
    }
}
