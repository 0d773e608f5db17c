/*
 * Sends a batch of analytics event counts, keyed by event id.
 */
using System.Collections.Generic;

namespace Components.Analitycs
{
    public interface IAnalitycsProvider
    {
        void SendAnalitycs(Dictionary<string, int> eventsValues);
    }
}
