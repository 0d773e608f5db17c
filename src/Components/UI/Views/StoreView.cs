/*
 * Character shop that makes one StoreItem per hero in the "Heroes" resource. A hero starts
 * unlocked when its State is "Unlocked" or its Id is in the purchase history saved under
 * "heroes_purchases". Purchases run through a StoreTransactionManager on the coin wallet; success
 * unlocks the item, refreshes the list and records the Id. Failure opens the coin shop and fires
 * OnBuyReject. Selecting a hero saves it as the skin and runs Callback.
 */
using System;
using System.Linq;
using Assets.Scripts.Components.UI.Views;
using Data;
using Data.Heroes;
using Data.History;
using MarkLight;
using MarkLight.Views.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using Utils;
using Object = UnityEngine.Object;

namespace Components.UI.Views
{
    public class StoreView : UIView
    {
        public ObservableList<StoreItem> StoreItems;
        public List ListView;
        private StoreTransactionManager _storeTransactionManager;
        private int _index;
        public SwipeModule SwipeCtrl;
        public ViewAction OnCharcterSelected;
        public ViewAction OnBuyReject;

        private PurchaseStory _purchaseStory;

        /// <summary>
        /// Set by ManagementMainView.GoToShop; the empty default lets SelectStoreItem call it
        /// without a null check.
        /// </summary>
        public Action Callback = () => {};

        public override void Initialize()
        {
            base.Initialize();
            StoreItems = new ObservableList<StoreItem>();

            var storeItemsData = Resources.Load<TextAsset>("Heroes");
            var data = storeItemsData.FromTextAsset<ArrayOfHeroes>();
            var purchaseHistoryXml = PlayerPrefs.GetString("heroes_purchases", string.Empty);
            if (!string.IsNullOrEmpty(purchaseHistoryXml))
            {
                _purchaseStory = purchaseHistoryXml.ReadXmlFromString<PurchaseStory>();
            }

            foreach (var hero in data.Heroes)
            {
                bool locked;

                if (_purchaseStory != null)
                {
                    var purchasedId = _purchaseStory.PurchasedItemIds.Find(s => s.Equals(hero.Id));
                    // A purchased Id always unlocks the hero; otherwise any State other than
                    // "Unlocked" counts as locked.
                    locked = String.IsNullOrEmpty(purchasedId) ? !hero.State.Equals("Unlocked") : false;
                }
                else
                {
                    locked = !hero.State.Equals("Unlocked");
                }
                
                // First throws if a hero has no image with state "Unlocked" or "Hidden".
                var storeItem = new StoreItem()
                {
                    Name = hero.Id,
                    Locked = locked,
                    Price = hero.Price,
                    UnlockedStateImage = hero.Images.First(i => i.State.Equals("Unlocked")).Source,
                    HiddenStateImage = hero.Images.First(i => i.State.Equals("Hidden")).Source
                };

                StoreItems.Add(storeItem);
            }

            var wallet = CurrencyWallet.GetCurrencyWallet(CurrencyType.Soft);
            _storeTransactionManager = new StoreTransactionManager(StoreItems, wallet);

            // Created after the loop, so with no saved history it starts empty and is ready for
            // DoAfterPruchaseComplete to append to.
            if (_purchaseStory == null)
            {
                _purchaseStory = new PurchaseStory("heroes_purchases", new System.Collections.Generic.List<string>());
            }
        }


        public void PurchaseStoreItem(Button sender)
        {
            // Anything bound to the button that is not a StoreItem is logged and ignored.
            var storeItem = sender.Item.Value as StoreItem;

            if (storeItem != null)
            {
                _storeTransactionManager.PurchaseItem(storeItem, DoAfterPruchaseComplete);
            }
            else
            {
                Debug.Log("Cannot start transactions cause item is undefined");
            }
        }

        public void SelectStoreItem(Button sender)
        {
            Debug.Log("select item " + (sender.Item.Value as StoreItem).Name + "by user");

         // The chosen hero's Id is saved under Roster.SkinId before Callback runs.
         PlayerPrefs.SetString(Roster.SkinId, (sender.Item.Value as StoreItem).Name);
            this.Callback();
            OnCharcterSelected.Trigger();
   
        }

        private static void OnPurchaseComplete(bool success)
        {
            Debug.Log(success ? "Purchase successful" : "oops! something goes wrong");
        }

        private void DoAfterPruchaseComplete(bool success, StoreItem storeItem)
        {
            if (success)
            {
                storeItem.Locked = false;
                Analitycs.AnalitycEvents.Increment(Analitycs.AnalitycEvents.CharacterBought);
                // Tells the bound list to redraw this item in its new unlocked state.
                StoreItems.ItemModified(storeItem);
                Debug.Log("Purchase successful");

                // The Contains check keeps Ids unique, so a repeated purchase does not duplicate
                // the saved history.
                if (!_purchaseStory.PurchasedItemIds.Contains(storeItem.Name))
                {
                    _purchaseStory.PurchasedItemIds.Add(storeItem.Name);
                    var savedData = _purchaseStory.ToXmlString();
                    PlayerPrefs.SetString("heroes_purchases", savedData);
                }
            }
            else
            {
                Debug.Log("oops! something goes wrong");
                // On failure, ManagementMainView is looked up in the scene to open the coin shop,
                // and OnBuyReject fires either way.
                ManagementMainView managementMainView = FindObjectOfType<ManagementMainView>();
                if (managementMainView != null)
                {
                    managementMainView.ToCurrencyShop();
                }
                else
                {
                    Debug.Log("Cannot find ManagementMainView");
                }

                OnBuyReject.Trigger();
            }
        }
    }
}
