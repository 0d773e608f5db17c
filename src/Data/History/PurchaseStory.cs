/*
 * Ids of the items bought so far, kept as XML in PlayerPrefs under Key. The parameterless
 * constructor is there for XmlSerializer.
 */
using System.Collections.Generic;

namespace Data.History
{
    public class PurchaseStory
    {
        public PurchaseStory()
        {
            PurchasedItemIds = new List<string>();
        }

        public PurchaseStory(string key, List<string> purchasedItemIds)
        {
            Key = key;
            PurchasedItemIds = purchasedItemIds;
        }

        public string Key { get; set; }

        public List<string> PurchasedItemIds { get; set; }
    }
}
