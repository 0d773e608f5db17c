/*
 * Handle for one handler subscribed on the EventHub under an event name; passing it to
 * EventHub.Unsubscribe removes exactly that handler.
 */
using System;

namespace NEvents
{
    public class Subscription
    {
        internal Subscription(string eventName, Delegate handler)
        {
            EventName = eventName;
            Handler = handler;
        }

        internal string EventName { get; private set; }

        internal Delegate Handler { get; private set; }
    }
}
