/*
 * Process-wide event hub keyed by event name. Handlers of no, one or two arguments subscribe under
 * a name and get a Subscription back; Publish calls, in subscription order, every handler of that
 * name whose argument types match the published ones. Handlers may subscribe or unsubscribe while
 * an event is being published; the change applies from the next Publish.
 */
using System;
using System.Collections.Generic;

namespace NEvents
{
    public class EventHub
    {
        /// <summary>
        /// Created on the first read of Current and then shared by every caller; no code here
        /// clears it.
        /// </summary>
        private static EventHub _current;

        /// <summary>
        /// Maps each event name to its subscriptions in subscription order. A name's list stays
        /// here, possibly empty, after its last subscription is removed.
        /// </summary>
        private readonly Dictionary<string, List<Subscription>> _subscriptions =
            new Dictionary<string, List<Subscription>>();

        public static EventHub Current
        {
            get { return _current ?? (_current = new EventHub()); }
        }

        /// <summary>
        /// Each call adds a new subscription. Subscribing the same handler twice therefore makes
        /// Publish call it twice, and stopping it takes two Unsubscribe calls.
        /// </summary>
        public Subscription Subscribe(string eventName, Action handler)
        {
            return Add(eventName, handler);
        }

        public Subscription Subscribe<T>(string eventName, Action<T> handler)
        {
            return Add(eventName, handler);
        }

        public Subscription Subscribe<T1, T2>(string eventName, Action<T1, T2> handler)
        {
            return Add(eventName, handler);
        }

        /// <summary>
        /// List.Remove compares by reference, since Subscription does not override Equals. A handle
        /// already removed, or one taken from another hub, changes nothing, and null is ignored.
        /// </summary>
        public void Unsubscribe(Subscription subscription)
        {
            List<Subscription> subscriptions;
            if (subscription != null && _subscriptions.TryGetValue(subscription.EventName, out subscriptions))
            {
                subscriptions.Remove(subscription);
            }
        }

        public void Publish(string eventName)
        {
            foreach (var handler in Handlers<Action>(eventName))
            {
                handler();
            }
        }

        /// <summary>
        /// Handlers are chosen by delegate type, with T taken from the call. Publish&lt;string&gt;
        /// also reaches an Action&lt;object&gt; handler through delegate contravariance.
        /// Publish&lt;object&gt; skips an Action&lt;string&gt; handler, and handlers of another
        /// arity are skipped too.
        /// </summary>
        public void Publish<T>(string eventName, T arg)
        {
            foreach (var handler in Handlers<Action<T>>(eventName))
            {
                handler(arg);
            }
        }

        public void Publish<T1, T2>(string eventName, T1 arg1, T2 arg2)
        {
            foreach (var handler in Handlers<Action<T1, T2>>(eventName))
            {
                handler(arg1, arg2);
            }
        }

        private Subscription Add(string eventName, Delegate handler)
        {
            List<Subscription> subscriptions;
            if (!_subscriptions.TryGetValue(eventName, out subscriptions))
            {
                subscriptions = new List<Subscription>();
                _subscriptions.Add(eventName, subscriptions);
            }
            var subscription = new Subscription(eventName, handler);
            subscriptions.Add(subscription);
            return subscription;
        }

        /// <summary>
        /// Copies the matching handlers into a new list before any of them runs. A handler that
        /// subscribes or unsubscribes then changes the stored list, not the one Publish is looping
        /// over, so the loop does not throw. An unknown name gives an empty list.
        /// </summary>
        private List<THandler> Handlers<THandler>(string eventName) where THandler : class
        {
            var handlers = new List<THandler>();
            List<Subscription> subscriptions;
            if (_subscriptions.TryGetValue(eventName, out subscriptions))
            {
                foreach (var subscription in subscriptions)
                {
                    var handler = subscription.Handler as THandler;
                    if (handler != null)
                    {
                        handlers.Add(handler);
                    }
                }
            }
            return handlers;
        }
    }
}
