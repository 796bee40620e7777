/*
 * Creates objects by type name through the Zenject container. Each name's resolved Type is cached,
 * so Type.GetType runs once per name.
 */
using System;
using UnityEngine;
using Zenject;
using TellaDor.Configuration;
using TellaDor.Log;
using System.Collections.Generic;

namespace TellaDor.Factories
{
    public class POFactory: IPOFactory, IDisposable
    {
        DiContainer Container;

        Dictionary<string, Type> cache;

        public POFactory(DiContainer container)
        {
            this.Container = container;
            this.cache = new Dictionary<string, Type>();
        }

        public T Instantiate<T>(string type)
        {
            Type objectType = null;
            if (this.cache.ContainsKey(type))
            {
                objectType = this.cache[type];
            }
            else
            {
                // A name that Type.GetType cannot resolve yields null, and that null is cached
                // too.
                objectType = Type.GetType(type);
                this.cache[type] = objectType;
            }
            return (T)Container.Instantiate(objectType);
        }

        /// <summary>
        /// Clears and drops the cache, so a call to Instantiate after Dispose fails on the null
        /// dictionary.
        /// </summary>
        public void Dispose()
        {
            this.cache.Clear();
            this.cache = null;
        }

    }
}
