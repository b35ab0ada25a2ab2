// Stand-in for Unity IAP's product types: Product, its definition and store metadata, the product collection and the purchase enums.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Imitates Unity IAP's product types: a ProductCollection keyed by definition id holds each
    /// Product with its definition and store metadata.
    /// </summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }

        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            // storeSpecificId always copies id here, whereas Unity IAP lets a store give a product
            // its own id.
            storeSpecificId = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }

        internal ProductMetadata(decimal localizedPrice, string isoCurrencyCode)
        {
            this.localizedPrice = localizedPrice;
            this.isoCurrencyCode = isoCurrencyCode;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        internal void Add(Product product)
        {
            byId[product.definition.id] = product;
        }

        public Product WithID(string id)
        {
            return id != null && byId.TryGetValue(id, out Product product) ? product : null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }
}
