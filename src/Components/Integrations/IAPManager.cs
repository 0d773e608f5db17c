/*
 * Wraps Unity IAP as a lazily created singleton that registers three consumable coin offers and
 * one non-consumable ads removal. It starts purchases and turns completed ones into soft currency
 * deposits or the AdsFree flag. Callers subscribe to OnInit and call Init. The store then calls
 * the IStoreListener methods back, and OnInitialized keeps the controller and extensions that
 * BuyProduct and Initialized depend on.
 */
using Data;
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Components.Integrations
{
    public class IAPManager : IStoreListener
    {
        public const string OfferN1 = "lw_offer_one";
        public const string OfferN2 = "lw_offer_two";
        public const string OfferN3 = "lw_offer_three";
        public const string NoAds = "no_ads";

        public const int OfferN1Value = 700;
        public const int OfferN2Value = 1500;
        public const int OfferN3Value = 5000;

        private static IAPManager _iapManagerInctance;
        
        private IStoreController _storeController;
        private IExtensionProvider _storeExtensions;

        /// <summary>
        /// Starts as an empty lambda, so OnInitialized can invoke it without a null check even when
        /// nobody subscribed.
        /// </summary>
        public event Action OnInit =()=> { };
        public static IAPManager GetInstance()
        {
            if (_iapManagerInctance == null)
            {
                _iapManagerInctance=new IAPManager();
                return _iapManagerInctance;
            }

            return _iapManagerInctance;
        }

        public IStoreController StoreController
        {
            get { return _storeController; }
        }

        public IExtensionProvider StoreExtensions
        {
            get { return _storeExtensions; }
        }

        public void Init()
        {
            if (!Initialized)
            {
                var builder =
                    ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

                builder.AddProduct(OfferN1,
                    ProductType.Consumable);
                
                builder.AddProduct(OfferN2,
                    ProductType.Consumable);
                
                builder.AddProduct(OfferN3,
                    ProductType.Consumable);
                
                builder.AddProduct(NoAds,
                    ProductType.NonConsumable);
                
                
                // Unity IAP answers through this object's OnInitialized or OnInitializeFailed.
                // Until OnInitialized runs, Initialized stays false and BuyProduct refuses.
                UnityPurchasing.Initialize(this, builder);
            }
            else
            {
                // When the store is already set up, the stored controller and extensions go
                // straight to OnInitialized, which fires OnInit for callers that subscribed since
                // its last run.
                OnInitialized(_storeController, _storeExtensions);
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("Initializing of IAP Manager Failed");
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // Ids are compared ordinally, so case must match the constants exactly. A matched
            // offer deposits its fixed amount; for example, lw_offer_two adds 1500 soft currency.
            if (IsSameString(e.purchasedProduct.definition.id, OfferN1))
            {
                CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).Deposit(OfferN1Value);
            } else 
            
            if (IsSameString(e.purchasedProduct.definition.id, OfferN2))
            {
                CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).Deposit(OfferN2Value);
            } else 
            
            if (IsSameString(e.purchasedProduct.definition.id, OfferN3))
            {
                CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft).Deposit(OfferN3Value);
            } else
            if (IsSameString(e.purchasedProduct.definition.id, NoAds))
            {
                Debug.Log("No ads");
                // A stored 1 is not below zero, so AdvertisementHelper.Enabled reports false from
                // then on.
                PlayerPrefs.SetInt("AdsFree", 1);
            }
            else
            {
                Debug.Log("Unknown purchase");
            }
            Debug.LogWarning("Purchase processing");
            
            // Complete tells Unity IAP the purchase is fully handled, including the
            // unknown-product case, so it is not delivered again as pending.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            Debug.LogWarning("Purchase failed " + p);

            if (IsSameString(i.definition.id, NoAds))
            {
                Debug.Log("No ads");
                // Puts the flag back to -1, the value AdvertisementHelper.Enabled reads as ads on.
                PlayerPrefs.SetInt("AdsFree", -1);
            }

        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("Store is init");
            _storeController = controller;
            _storeExtensions = extensions;

            OnInit();
            // Each subscriber gets the store once; a view made later subscribes and calls Init again.
            OnInit = () => { };
        }

        public void BuyProduct(string productId)
        {
            if (!Initialized)
            {
                Debug.Log("Failed. Store not init");
                return;
            }

            // WithID gives null for an id not registered in Init. Both that case and a product the
            // store marks unavailable end with a log and no purchase.
            var product = _storeController.products.WithID(productId);
            if (product!=null&&product.availableToPurchase)
            {
                Debug.Log("Purchasing");
                _storeController.InitiatePurchase(product);

            }
            else
            {
                Debug.Log("Purchase Fail, Product not aval or either");
            }

        }

        /// <summary>
        /// Runs the same checks and starts the purchase the same way as the overload above. The
        /// result arrives through ProcessPurchase or OnPurchaseFailed.
        /// </summary>
        public void BuyProduct(string productId, System.Action callback)
        {
            if (!Initialized)
            {
                Debug.Log("Failed. Store not init");
                return;
            }

            var product = _storeController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log("Purchasing");
                _storeController.InitiatePurchase(product);

            }
            else
            {
                Debug.Log("Purchase Fail, Product not aval or either");
            }
        }
        
        public bool Initialized
        {
            // Both fields are filled together only in OnInitialized, so a failed initialization
            // leaves this false.
            get { return _storeController != null && _storeExtensions != null; }
        }

        private bool IsSameString(string str0, string str1) => 
            string.Equals(str0, str1, StringComparison.Ordinal);
    }
}
