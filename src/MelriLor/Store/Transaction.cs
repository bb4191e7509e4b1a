/*
 * Immutable record of a store purchase, made with a fluent Builder. Each setter stores one value
 * and returns the builder for chaining. Build copies the product, receipt, transaction identifier
 * and product identifier into a new Transaction whose setters are private.
 */
namespace MelriLor.Store
{
    public class Transaction
    {
        public class Builder
        {
            private StoreProduct m_product; 
            private string m_receipt; 
            private string m_transactionId; 
            private string m_productIdentifier;

            /// <summary>
            /// Public fields that the setters fill and the Transaction constructor copies, and any
            /// value left unset stays null.
            /// </summary>
            public StoreProduct Product;
            public string Receipt;
            public string TransactionIdentifier;
            public string ProductIdentifier;

            public Builder() { }

            public Builder SetProduct(StoreProduct product)
            {
                Product = product;
                return this;
            }

            public Builder SetReceipt(string receipt)
            {
                Receipt = receipt;
                return this;
            }

            public Builder SetTransactionId(string transactionId)
            {
                TransactionIdentifier = transactionId;
                return this;
            }

            public Builder SetProductIdentifier(string productIdentifier)
            {
                ProductIdentifier = productIdentifier;
                return this;
            }

            public Transaction Build()
            {
                return new Transaction(this);
            }
        }

        public StoreProduct Product { get; private set; }
        public string Receipt { get; private set; }
        public string TransactionId { get; private set; }
        public string ProductIdentifier { get; private set; }

        /// <summary>
        /// Values are copied at construction, so later changes to the builder do not affect this
        /// transaction, and one builder can produce several.
        /// </summary>
        public Transaction(Builder builder)
        {
            Product = builder.Product;
            Receipt = builder.Receipt;
            TransactionId = builder.TransactionIdentifier;
            ProductIdentifier = builder.ProductIdentifier;
        }
    }
}
