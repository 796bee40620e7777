/*
 * Publish/subscribe hub keyed by the message's static type. Subscribe stores a Subscription in the
 * list for its type and returns it. Publish takes a snapshot of that list and rebuilds each
 * handler through its subscription. A message published as a base type reaches only subscribers of
 * that base type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.ZMS
{
    public class EventHUB : IEventHUB
    {
        /// <summary>
        /// Each value is a List of Subscription for the key's type, so the Cast in Publish always
        /// succeeds.
        /// </summary>
        private Dictionary<Type,IList> subscriber;

        readonly object lockObj = new object();

        public EventHUB ()
        {
            subscriber = new Dictionary<Type, IList>();
        }

        public void Publish<TMessageType>(TMessageType message)
        {
            Type type = typeof (TMessageType);
            if (subscriber.ContainsKey(type))
            {
                IList subscription;
                lock (lockObj)
                {
                    // The list is copied under the lock and handlers run outside it. A handler can
                    // then subscribe or unsubscribe without changing the loop.
                    subscription = new List<Subscription<TMessageType>>(subscriber[type].Cast<Subscription<TMessageType>>());
                }
                foreach (Subscription<TMessageType> sub in subscription)
                {
                    Action<TMessageType> temporalMethodInfo = sub.CreateAction();
                    // Subscriptions whose target object has been collected return null and are
                    // skipped.
                    if (temporalMethodInfo != null)
                    {
                        temporalMethodInfo(message);
                    }
                }
            }
        }

        public Subscription<TMessageType> Subscribe<TMessageType>(Action<TMessageType> action)
        {
            Type type = typeof (TMessageType);
            IList internalList;
            Subscription<TMessageType> subs = new Subscription<TMessageType>(action, this);
            lock (lockObj) {
                // A type's list is created on its first subscriber.
                if (!subscriber.TryGetValue(type, out internalList))
                {
                    internalList = new List<Subscription<TMessageType>>();
                    internalList.Add(subs);
                    subscriber.Add(type, internalList);
                }
                else
                {
                    internalList.Add(subs);
                }
            }
            return subs;
        }
        
        public void UnSubscribe<TMessageType>(Subscription<TMessageType> subscription)
        {
            Type type = typeof(TMessageType);
            if (subscriber.ContainsKey(type))
            {
                lock (lockObj)
                {
                    subscriber[type].Remove(subscription);
                }
                subscription = null;
            }
        }
    }
}
