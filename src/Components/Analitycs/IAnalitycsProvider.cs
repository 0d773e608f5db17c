/*
 * Sends a batch of analytics event counts, keyed by event id, and tells whether they were sent.
 */
using System.Collections.Generic;

namespace Components.Analitycs
{
    public interface IAnalitycsProvider
    {
        bool SendAnalitycs(Dictionary<string, int> eventsValues);
    }
}
