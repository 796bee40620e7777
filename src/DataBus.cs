/*
 * Keeps a keyed store of bus values plus two sets of per-key subscriber lists: one run on every
 * write and one run only when a key is first written or its value changes. InitializeInScene must
 * run before any other member, since it builds the three dictionaries around one shared
 * DataBusKeyComparer. FinalizeInScene clears and nulls them, so the other members need
 * InitializeInScene to have run and FinalizeInScene not yet. Write updates the store and then
 * drives both callback sets through Callback. ReplayDataBusService implements the same interface
 * but stores nothing and reports every key as absent.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor;
using TellaDor.Exceptions;
using TellaDor.Services;
using UnityEngine;
using System;

public class LiveDataBusService: MonoService, IDataBusService
{


    /// Base structures
    private Dictionary<DataBusKey, DataBusObject> busInfo;

    /// <summary>
    /// Subscribers run after every Write to the key, whether or not the value changed. A key is
    /// removed once its last subscriber unsubscribes.
    /// </summary>
    private Dictionary<DataBusKey, List<Action<DataBusObject>>> busCallbacksOnWrite;

    /// <summary>
    /// Subscribers run when Write creates the key, or replaces its value with one that
    /// object.Equals reports as different.
    /// </summary>
    private Dictionary<DataBusKey, List<Action<DataBusObject>>> busCallbacksOnChange;

    private static readonly string logTag = "Live Data Bus";

    public override event ServiceReady OnServiceReady;
    public override event ServiceInitializationFailed OnServiceFailed;

    /// <summary>
    /// The exerciseConfiguration argument is not read. On a duplicate instance, OnServiceFailed is
    /// raised and the method returns before building anything, leaving IsServiceReady unchanged.
    /// </summary>
    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        if(CheckInstance())
        {
            OnServiceFailed?.Invoke(this, SMKError.ERROR_TELLADOR, (int)ErrorCode.SERVICE_INSTANCED_TWICE,
                    $"Service {ServiceName} has been instanced twice");
            return;
        }
        // One comparer instance serves all three dictionaries, so a key matches its store entry
        // and its subscriber lists in the same way.
        var newComparer = new DataBusKeyComparer();
        busInfo = new Dictionary<DataBusKey, DataBusObject>(newComparer);
        busCallbacksOnWrite = new Dictionary<DataBusKey, List<Action<DataBusObject>>>(newComparer);
        busCallbacksOnChange = new Dictionary<DataBusKey, List<Action<DataBusObject>>>(newComparer);
        // Ready is set before OnServiceReady fires, so handlers can already read and write.
        IsServiceReady = true;

        if(ObjectUtil.IsNotNull(OnServiceReady))
        {
            OnServiceReady(this);
        }
    }

    public DataBusObject Read(DataBusKey id)
    {
        try
        {
            // A missing key returns null, so the generic Read<T> returns default for unknown
            // keys. The catch block covers failures such as busInfo being null after finalize.
            return busInfo.ContainsKey(id)? busInfo[id]: null;
        }
        catch (Exception)
        {
            logger.LogException(new SMKException(SMKError.ERROR_DATA_BUS, (int)ErrorCode.NULL_DATA_BUS, String.Empty));
            logger.LogError(logTag, "Live Data Bus Service: "+id+ "Not Founded On Bus");
            // On failure the caller gets a fresh object carrying the requested key with a null
            // Value, not null.
            return new DataBusObject(id, null);
        }
    }

    public T Read<T>(DataBusKey id)
    {
        DataBusObject readData = Read(id);
        // The stored Value is cast straight to T, so a stored value of another type throws
        // InvalidCastException here instead of returning default.
        return readData != null ? (T) readData.Value : default;
    }

    /// <summary>
    /// The result equals ContainsKey, because Write never stores a null DataBusObject. Unlike Read,
    /// there is no catch block.
    /// </summary>
    public bool TryRead(DataBusKey id, out DataBusObject data)
    {
        data = busInfo.ContainsKey(id)?busInfo[id]: null;
        return data != null;
    }

    /// <summary>
    /// Linear scan comparing each key's key field with string Equals. The first match in dictionary
    /// enumeration order wins. When nothing matches, dataBusKey stays null and data is null.
    /// </summary>
    public bool TryRead(string key, out DataBusObject data)
    {
        DataBusKey dataBusKey = null;
        foreach (DataBusKey dataBus in busInfo.Keys)
        {
            if (dataBus.key.Equals(key))
            {
                dataBusKey = dataBus;
                break;
            }
        }
        data = ObjectUtil.IsNotNull(dataBusKey) && busInfo.ContainsKey(dataBusKey)?busInfo[dataBusKey]: null;
        return data != null;
    }

    public bool TryRead<T>(DataBusKey id, out T data)
    {
        DataBusObject readData = new DataBusObject();
        // Returns whether the key exists. Data carries the stored value, or default(T) when the
        // key is missing.
        bool found = TryRead(id, out readData);
        data = found? (T)readData.Value: default;
        return found;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy: callers see later writes, and any changes they make
    /// act on the bus itself.
    /// </summary>
    public Dictionary<DataBusKey, DataBusObject> GetBusStatus()
    {
        return busInfo;
    }

    /// <summary>
    /// Example: the first Write(k, 5) creates the entry and runs on-change, then on-write
    /// subscribers. Write(k, 5) again runs only on-write. Write(k, 6) runs on-change, then
    /// on-write. Change subscribers always run before write subscribers.
    /// </summary>
    public void Write(DataBusKey id, object data)
    {
        if(busInfo.ContainsKey(id))
        {
            object prevData = busInfo[id].Value;
            busInfo[id].Value = data;
            // Uses the previous value's Equals. For arrays, such as the doors state, this is
            // reference equality, so writing the same array instance never counts as a change. A
            // stored null previous value is compared by reference.
            if(!object.Equals(prevData, data))
            {
                Callback(id, busInfo[id], busCallbacksOnChange);
            }
        }
        else
        {
            // A new key counts as a change even when data is null.
            busInfo[id] = new DataBusObject(id, data);
            Callback(id, busInfo[id], busCallbacksOnChange);
        }

        Callback(id, busInfo[id], busCallbacksOnWrite);
    }

    /// <summary>
    /// The same callback can be added twice and then runs twice per write. Each Unsubscribe call
    /// removes one occurrence.
    /// </summary>
    public void SubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback)
    {
        if(busCallbacksOnWrite.ContainsKey(id))
        {
            busCallbacksOnWrite[id].Add(callback);
        }
        else
        {
            busCallbacksOnWrite[id] = new List<Action<DataBusObject>>() {callback};
        }
    }

    public void UnsubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback)
    {
        // The null check lets late callers unsubscribe after FinalizeInScene has nulled the
        // dictionary.
        if(ObjectUtil.IsNull(busCallbacksOnWrite))
        {
            return;
        }

        if(busCallbacksOnWrite.ContainsKey(id) && busCallbacksOnWrite[id].Contains(callback))
        {
            busCallbacksOnWrite[id].Remove(callback);
            // An emptied list is removed together with its key, so the next subscribe creates a
            // fresh list.
            if(!busCallbacksOnWrite[id].Any())
            {
                busCallbacksOnWrite.Remove(id);
            }
        }
    }

    /// <summary>
    /// Same duplicate and ordering rules as SubscribeOnWriteValue, applied to the on-change lists.
    /// </summary>
    public void SubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback)
    {
        if(busCallbacksOnChange.ContainsKey(id))
        {
            busCallbacksOnChange[id].Add(callback);
        }
        else
        {
            busCallbacksOnChange[id] = new List<Action<DataBusObject>>() {callback};
        }
    }

    public void UnsubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback)
    {
        if(ObjectUtil.IsNull(busCallbacksOnChange))
        {
            return;
        }

        if(busCallbacksOnChange.ContainsKey(id) && busCallbacksOnChange[id].Contains(callback))
        {
            busCallbacksOnChange[id].Remove(callback);
            if(!busCallbacksOnChange[id].Any())
            {
                busCallbacksOnChange.Remove(id);
            }
        }
    }

    /// <summary>
    /// Callbacks run synchronously, in subscription order. An exception from one skips the rest and
    /// propagates out of Write, so on-write subscribers are not reached if an on-change subscriber
    /// throws.
    /// </summary>
    void Callback(DataBusKey id, DataBusObject value, Dictionary<DataBusKey, List<Action<DataBusObject>>> dictionaryToCallBack)
    {
        if(!dictionaryToCallBack.ContainsKey(id))
        {
            return;
        }

        // Iterates a copy of the list, so a subscriber may subscribe or unsubscribe the same key
        // from inside its callback.
        foreach (var action in dictionaryToCallBack[id].ToList())
        {
            action(value);
        }
    }

    /// <summary>
    /// Only marks the service not ready. Stored values and subscribers stay until FinalizeInScene.
    /// </summary>
    public void OnExerciseEndInScene()
    {
        IsServiceReady = false;
    }

    /// <summary>
    /// Clears each subscriber list, then each dictionary, then drops all three references. After
    /// this, InitializeInScene must run again before the bus is used.
    /// </summary>
    public void FinalizeInScene()
    {
        busInfo.Clear();
        for (int i = 0; i < busCallbacksOnWrite.Keys.Count; i++)
        {
            busCallbacksOnWrite[busCallbacksOnWrite.Keys.ToList()[i]].Clear();
        }

        busCallbacksOnWrite.Clear();

        for (int i = 0; i < busCallbacksOnChange.Keys.Count; i++)
        {
            busCallbacksOnChange[busCallbacksOnChange.Keys.ToList()[i]].Clear();
        }

        busCallbacksOnChange.Clear();
        busInfo = null;
        busCallbacksOnWrite = null;
        busCallbacksOnChange = null;
    }
}

/// <summary>
/// Implements IDataBusService with no storage: writes and subscriptions are ignored, reads return
/// null or default, and every TryRead returns false. Its events are never raised, and ServiceName
/// and IsServiceReady keep their defaults of null and false.
/// </summary>
public class ReplayDataBusService: IDataBusService
{
    #region IService
    public string ServiceName { get; private set; }
    public bool IsServiceReady { get; private set; }
    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {}
    public void FinalizeInScene()
    {}
    public void OnExerciseEndInScene()
    {}
    #endregion

    public DataBusObject Read(DataBusKey id)
    {
        return null;
    }

    public T Read<T>(DataBusKey id)
    {
        return default;
    }

    public bool TryRead(DataBusKey id, out DataBusObject data)
    {
        data = null;
        return false;
    }

    public bool TryRead<T>(DataBusKey id, out T data)
    {
        data = default(T);
        return false;
    }

    public void SubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback)
    {}

    public void UnsubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback)
    {}

    public void SubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback)
    {}

    public void UnsubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback)
    {}

    public void Write(DataBusKey id, object data)
    {}

    public bool TryRead(string key, out DataBusObject data)
    {
        data = null;
        return false;
    }
}
