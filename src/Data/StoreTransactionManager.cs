/*
 * Buys the store items it was given with the wallet it was given. Only a locked item of that list
 * whose price the wallet covers is bought; the callback is then told true, and otherwise false,
 * with the item either way. Unlocking the item is left to the callback.
 */
using System;
using System.Linq;
using MarkLight;

namespace Data
{
    public class StoreTransactionManager
    {
        private readonly ObservableList<StoreItem> _storeItems;
        private readonly CurrencyWallet _wallet;

        public StoreTransactionManager(ObservableList<StoreItem> storeItems, CurrencyWallet wallet)
        {
            _storeItems = storeItems;
            _wallet = wallet;
        }

        public void PurchaseItem(StoreItem storeItem, Action<bool, StoreItem> callback)
        {
            var success = storeItem.Locked && _storeItems.Contains(storeItem) && _wallet.TryWithdraw(storeItem.Price);
            callback(success, storeItem);
        }
    }
}
