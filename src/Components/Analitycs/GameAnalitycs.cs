/*
 * Reports analytics event counts through injected providers. Send reads the EventId constants of
 * AnalitycEvents by reflection and fetches each id's count from the storage provider, defaulting
 * to 0. It sends the resulting dictionary through the analytics provider, and only after that
 * calls Flush on the storage provider with the same ids and a function returning 0.
 */
using System.Linq;
using System.Collections.Generic;
using Utils;

namespace Components.Analitycs
{
    public class GameAnalitycs
    {
        [EventId]
        public const string CharacterBought = "CharacterBought";
        [EventId]
        public const string UseReviveByAd = "UseReviveByAd";
        [EventId]
        public const string UseReviveByCoins = "UseReviveByCoins";
        [EventId]
        public const string UnlockLevelByCoins = "UnlockLevelByCoins";

        private readonly IAnalitycsProvider _analitycsProvider;
        private readonly IStorageProvider _storageProvider;

        private Session _session;

        public GameAnalitycs(IAnalitycsProvider analitycsProvider, Session session, IStorageProvider storageProvider)
        {
            _analitycsProvider = analitycsProvider;
            _session = session;
            _storageProvider = storageProvider;
        }

        public void Send()
        {
            // The ids come from AnalitycEvents, not from this class's own constants.
            var ids = ReflectionUtility.GetFieldValuesByCustomAttribute<EventIdAttribute, string>(typeof(AnalitycEvents));
            // The counts are cleared only once they were sent.
            if (_analitycsProvider.SendAnalitycs(GatherEventsValues(ids)))
            {
                _storageProvider.Flush(ids, () => 0);
            }
        }

        private Dictionary<string, int> GatherEventsValues(List<string> ids)
        {
            // ToDictionary throws if two constants share the same string value.
            return ids.ToDictionary(k => k, v => _storageProvider.Fetch(v, 0));
        }
    }
}
