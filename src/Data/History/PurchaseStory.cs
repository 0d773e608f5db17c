/*
 * Ids of the items bought so far, kept as XML in PlayerPrefs under the key the caller names. The
 * parameterless constructor is there for XmlSerializer.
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
            PurchasedItemIds = purchasedItemIds;
        }

        public List<string> PurchasedItemIds { get; set; }
    }
}
