/*
 * Counts analytics events in PlayerPrefs keyed by event name. The EventId-marked constants here
 * are the ids that GameAnalitycs gathers by reflection.
 */
namespace Components.Analitycs
{
    public class AnalitycEvents
    {
        [EventId]
        public const string CharacterBought = "CharacterBought";
        [EventId]
        public const string UseReviveByAd = "UseReviveByAd";
        [EventId]
        public const string UseReviveByCoins = "UseReviveByCoins";
        [EventId]
        public const string UnlockLevelByCoins = "UnlockLevelByCoins";

        public static void Increment(string id, int value)
        {
            // A missing key reads as 0, so the first Increment(id) stores 1, and negative values
            // decrement.
            UnityEngine.PlayerPrefs.SetInt(id, UnityEngine.PlayerPrefs.GetInt(id, 0) + value);
        }

        public static void Increment(string id)
        {
            Increment(id, 1);
        }
    }
}
