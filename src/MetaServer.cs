/*
 * Keeps a global static registry that maps a Type to one registered object, called its server, and
 * to a list of observers of that type. AddServer stores or replaces the object and notifies the
 * type's observers with ready true. RemoveServer drops it and notifies them with ready false. An
 * observer added after its server is already registered is told at once, so servers and observers
 * can register in either order. The Clean methods purge null entries, and DebugServers logs the
 * current mapping.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public interface IMetaObserver
{
    /// <summary>
    /// This is the readiness callback. When ready is true, reference carries the registered object.
    /// On removal, ready is false and reference is left null.
    /// </summary>
    void metaNotify(Type type, bool ready, object reference = null);
}

public static class MetaServer
{
    /// <summary>
    /// When true, AddServer and RemoveServer reject any object whose runtime type is neither the
    /// key type nor assignable to it.
    /// </summary>
    static bool SecureMode = true;//usa la reflexion para buscar la coherencia entre el tipo y la clase registrada en el metaserver a traves de los Add.
    static Dictionary<Type, List<IMetaObserver>> m_ObserverDictionary = new Dictionary<Type, List<IMetaObserver>>();
    static Dictionary<Type, object> m_ServerDictionary = new Dictionary<Type, object>();

    public static void AddMetaObserver(Type type, IMetaObserver observer)
    {
        object serverToAdd;
        // The observer is notified before it is stored, so it receives the existing server once,
        // directly, rather than through the list.
        if (m_ServerDictionary.TryGetValue(type, out serverToAdd))
        {
            observer.metaNotify(type, true, serverToAdd);
        }

        List<IMetaObserver> observerList;
        if (m_ObserverDictionary.TryGetValue(type, out observerList))
        {
            if (observerList == null)
                observerList = new List<IMetaObserver>();
            // Duplicate observers are ignored, so an observer added twice is still notified only
            // once per change.
            if (!observerList.Contains(observer))
                observerList.Add(observer);
            return;
        }
        observerList = new List<IMetaObserver>();
        observerList.Add(observer);
        m_ObserverDictionary.Add(type, observerList);
    }

    public static void RemoveMetaObserver(Type type, IMetaObserver observer)
    {
        List<IMetaObserver> observerList;
        if (m_ObserverDictionary.TryGetValue(type, out observerList) == true)
        {
            if (observerList == null || observerList.Count == 0)
                return;
            if (observerList.Contains(observer))
                observerList.Remove(observer);
        }
    }

    public static void AddServer(Type type, object reference)
    {
        if (SecureMode)
        {
            Type registeredType = reference.GetType();
            // For example, registering a derived object under its base type passes, while
            // registering it under an interface it does not implement throws.
            if (type != registeredType && !(type.IsAssignableFrom(registeredType)))
            {
                throw new ArgumentException("La solicitud de AddServer no proviene de un objeto del tipo asociado:" + reference.ToString() + " pretends to be " + type.ToString() );
            }
        }


        // An existing entry is replaced, and observers are notified again with the new reference.
        if (m_ServerDictionary.ContainsKey(type))
        {
            m_ServerDictionary.Remove(type);
        }
        m_ServerDictionary.Add(type, reference);

        metaNotify(type, true, reference);
    }

    public static void RemoveServer(Type type, object reference)
    {

        if (SecureMode)
        {
            Type registeredType = reference.GetType();
            if (type != registeredType && !type.IsAssignableFrom(registeredType))
            {
                throw new ArgumentException("La solicitud de RemoveServer no proviene de un objeto del tipo asociado: "+type.ToString());
            }
        }

        object serverBeingRemoved;
        if (m_ServerDictionary.ContainsKey(type))
        {

            if (m_ServerDictionary.TryGetValue(type, out serverBeingRemoved) == true)
            {
                // Only the same instance may unregister. A different object logs a warning and
                // returns without notifying observers.
                if (serverBeingRemoved == reference)
                    m_ServerDictionary.Remove(type);
                else
                {
                    Debug.LogWarning("Inconsistencia entre la referencia interna y el objeto que intenta hacer el Remove");
                    return;
                }
            }
        }
        // Observers get "not ready" even when the type was not registered.
        metaNotify(type, false);

    }

    public static void CleanObservers()
    {
        foreach (var key in m_ObserverDictionary.Keys)
        {
            List<IMetaObserver> observerList;
            m_ObserverDictionary.TryGetValue(key, out observerList);
            if (observerList != null && observerList.Count > 0)
            {
                // Null entries are gathered in a first pass and removed in a second, so the scan
                // over observerList is not disturbed.
                List<int> badIndex = new List<int>();
                for (var i = 0; i < observerList.Count; i++)
                {
                    if (observerList[i] == null)
                    {
                        badIndex.Add(i);
                    }
                }
                // Removes by index from the end, so earlier indices stay valid.
                for (var j = badIndex.Count - 1; j >= 0; j--)
                {
                    observerList.RemoveAt(badIndex[j]);
                }

            }
        }
    }
    public static void CleanServers()
    {
        List<Type> badKey = new List<Type>();
        foreach (var key in m_ServerDictionary.Keys)
        {
            object server;
            if (m_ServerDictionary.TryGetValue(key, out server))
            {
                if (server == null)
                    badKey.Add(key);
            }
            else
            {
                badKey.Add(key);
            }
        }
        Debug.Log(badKey.Count + " null servers found and removed");
        foreach (var key in badKey)
        {
            MetaServer.RemoveServer(key, null);
        }
    }
    public static void DebugServers()
    {
        foreach (var element in m_ServerDictionary.Keys)
        {
            object server;
            m_ServerDictionary.TryGetValue(element, out server);
            // Non-null servers are cast to MonoBehaviour to read their GameObject name.
            Debug.Log(element + " points to " + ((server != null) ? ((MonoBehaviour)server).name : "null"));
        }
    }


    private static void metaNotify(Type type, bool ready, object reference = null)
    {
        List<IMetaObserver>  observerList;
        if (m_ObserverDictionary.TryGetValue(type, out observerList)==true)
        {
            if (observerList == null || observerList.Count == 0)
                return;
            // The loop iterates over a copy, so an observer can add or remove observers during its
            // callback without breaking it.
            foreach (var observer in observerList.ToArray())
            {
                if(observer!=null)
                    observer.metaNotify(type, ready, reference);
            }
        }
    }

}
