// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that knows the products of its own
// catalogue file, PurchasingCatalog.json beside the assembly, and answers unpaid: every purchase is
// declined (PaymentDeclined), except one approved by a test's own call to
// StandardPurchasingModule.ApproveNextPurchaseForTest(). Callbacks are answered at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity's ProductType also has Subscription, but this enum has only these two kinds.
    /// </summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    /// <summary>
    /// Unity also offers Pending here. With Complete as the only value, ProcessPurchase's answer
    /// changes nothing, and InitiatePurchase discards it anyway.
    /// </summary>
    public enum PurchaseProcessingResult
    {
        Complete
    }

    /// <summary>
    /// Unity's enum has many more reasons. This one holds only the decline that InitiatePurchase
    /// reports.
    /// </summary>
    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    /// <summary>
    /// Unity's enum names other causes too. Here only the empty-catalogue case exists, which is the
    /// one Initialize reports.
    /// </summary>
    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    /// <summary>
    /// Unity's controller also offers ConfirmPendingPurchase, purchase by product id and fetching
    /// of more products. This one has only these two members.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; } = "";
        public string localizedTitle { get; internal set; } = "";
        public string localizedDescription { get; internal set; } = "";
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; internal set; }
        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> _products;

        internal ProductCollection(List<Product> products)
        {
            _products = products;
        }

        public Product WithID(string id)
        {
            return _products.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule
    {
        public const string CatalogueFileName = "PurchasingCatalog.json";

        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();
        private static bool _approveNext;

        static StandardPurchasingModule()
        {
            EngineHost.Resetting += () => _approveNext = false;
        }

        public static StandardPurchasingModule Instance()
        {
            return _instance;
        }

        /// <summary>For tests only: the next purchase (one only) is approved instead of declined.</summary>
        public static void ApproveNextPurchaseForTest()
        {
            _approveNext = true;
        }

        internal static bool TakeApproval()
        {
            var approved = _approveNext;
            _approveNext = false;
            return approved;
        }

        // Fills each product found in the catalogue with its metadata and makes it purchasable.
        internal static void ApplyCatalogue(List<Product> products)
        {
            var path = Path.Combine(AppContext.BaseDirectory, CatalogueFileName);
            if (!File.Exists(path))
            {
                Debug.LogWarning("[Purchasing] catalogue not found: " + path);
                return;
            }
            using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (var entry in doc.RootElement.GetProperty("products").EnumerateArray())
                {
                    var product = products.FirstOrDefault(p => p.definition.id == entry.GetProperty("id").GetString());
                    if (product == null)
                    {
                        continue;
                    }
                    product.metadata.localizedPrice = entry.GetProperty("price").GetDecimal();
                    product.metadata.localizedPriceString = entry.GetProperty("priceString").GetString();
                    product.metadata.isoCurrencyCode = entry.GetProperty("currency").GetString();
                    product.metadata.localizedTitle = entry.GetProperty("title").GetString();
                    product.metadata.localizedDescription = entry.GetProperty("description").GetString();
                    product.availableToPurchase = true;
                }
            }
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The module argument is ignored, and each call returns a fresh, empty builder, whereas
        /// Unity's builder takes the modules the store is built from.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.RemoveAll(p => p.id == id);
            Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.Products.Select(d => new Product(d)).ToList();
            StandardPurchasingModule.ApplyCatalogue(products);
            if (!products.Any(p => p.availableToPurchase))
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var controller = new StoreController(listener, products);
            listener.OnInitialized(controller, controller);
        }

        private class StoreController : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener _listener;

            public StoreController(IStoreListener listener, List<Product> products)
            {
                _listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (!StandardPurchasingModule.TakeApproval())
                {
                    Debug.Log("[Purchasing] purchase of " + product.definition.id + " declined");
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                Debug.Log("[Purchasing] purchase of " + product.definition.id + " approved");
                if (product.definition.type == ProductType.NonConsumable)
                {
                    product.hasReceipt = true;
                }
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
