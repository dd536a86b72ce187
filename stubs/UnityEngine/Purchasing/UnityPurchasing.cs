// Stand-in for Unity IAP (UnityEngine.Purchasing): the store initialises with the products it is given, each with the
// price of its own product list, and every purchase comes back unpaid (OnPurchaseFailed, PaymentDeclined) unless a test
// has put the product id in UnityPurchasing.TestPaidProductIds; then ProcessPurchase gets the product with a receipt.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        UserCancelled,
        PaymentDeclined,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        /// <summary>
        /// Both module arguments are ignored here, and every builder starts with an empty product
        /// list.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(new ProductDefinition(id, type)));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; } = new ProductMetadata();
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }

        public bool hasReceipt
        {
            get { return receipt != null; }
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IExtensionProvider
    {
    }

    public class ProductCollection
    {
        readonly List<Product> products;

        internal ProductCollection(List<Product> products)
        {
            this.products = products;
        }

        public Product WithID(string id)
        {
            return products.Find(p => p.definition.id == id);
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public static class UnityPurchasing
    {
        /// <summary>Test hook: product ids whose purchases the store answers as paid.</summary>
        public static readonly HashSet<string> TestPaidProductIds = new HashSet<string>();

        /// <summary>The store's product list: the products it sells, with their prices in the player's currency.</summary>
        static readonly Dictionary<string, string> Prices = new Dictionary<string, string>
        {
            { "gem_small", "$0.99" }, { "gem_medium", "$4.99" }, { "month_card", "$4.99" }, { "strength_package", "$0.99" },
            { "strength_bundle", "$1.99" }, { "card_bundle", "$2.99" }, { "gem_coin_bundle", "$2.99" }, { "offer_card1", "$1.99" },
            { "offer_card2", "$3.99" }, { "offer_coin", "$0.99" }, { "offer_bundle1", "$0.99" }, { "offer_bundle2", "$1.99" },
        };

        /// <summary>
        /// Calls OnInitialized at once, inside this call, passing the same object as controller and
        /// extension provider, and never calls OnInitializeFailed; Unity reports initialisation
        /// later, once the store has answered.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, builder.products);
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            readonly List<Product> products;
            int transactions;

            public Store(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                this.products = products;
                foreach (Product product in products)
                {
                    string price;
                    // Prices come from the fixed table above rather than from a store, and an id
                    // missing from it gets an empty price string.
                    product.metadata.localizedPriceString = Prices.TryGetValue(product.definition.id, out price) ? price : "";
                }
            }

            ProductCollection IStoreController.products { get { return new ProductCollection(products); } }

            public void InitiatePurchase(string productId)
            {
                Product product = products.Find(p => p.definition.id == productId);
                if (product == null)
                {
                    listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable);
                }
                else if (!TestPaidProductIds.Contains(productId))
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
                else
                {
                    product.transactionID = "test-transaction-" + ++transactions;
                    product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + productId + "\"}";
                    // The returned PurchaseProcessingResult is ignored, so Pending changes nothing
                    // here; in Unity a Pending purchase stays open until it is confirmed.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
            }
        }
    }
}
