/*
 * Turns data bus changes into per-session statistics, each reported as an XML element named by its
 * header. A subclass subscribes to one bus key through SubscribeBus, folds every change
 * notification into a counter or timer in OnChangedValue, and exposes the result through
 * GetResponse, which BuildXmlNode wraps. OnDisable removes the same handler from the same bus and
 * key, so SubscribeBus must run first for anything to be removed. StatistInfractionCounter listens
 * to an infraction service instead of the bus.
 */
using UnityEngine;
using System;
using TellaDor.Services;
using TellaDor.Services.Infraction;

public abstract class Statist
{
	protected TellaDor.Services.IDataBusService busService;
	protected string _header;
	protected DataBusKey _key;
	protected string _locution;
	protected bool _inResultsScreen;

	protected abstract void OnChangedValue(DataBusObject obj);
	public abstract object GetResponse();

	public Statist( string header )
	{
		_header = header;
	}

	public Statist( string header, DataBusKey key )
	{
		this._header = header;
		this._key = key;
	}

	public Statist( string header, DataBusKey key, string locution )
	{
		this._header = header;
		this._key = key;
		this._locution = locution;
	}

	public Statist( string header, DataBusKey key, string locution, bool inResultsScreen )
	{
		this._header = header;
		this._key = key;
		this._locution = locution;
		this._inResultsScreen = inResultsScreen;
	}

	public string Header
	{
		get
		{
			return _header;
		}
	}

	public string Locution
	{
		get
		{
			return _locution;
		}
	}

	public bool InResultsScreen
	{
		get
		{
			return _inResultsScreen;
		}
	}

	/// <summary>
	/// The bus is stored even when null so OnDisable later uses the same service; with a null bus
	/// nothing is subscribed and nothing is removed.
	/// </summary>
	public virtual void SubscribeBus( IDataBusService busService )
	{
		this.busService = busService;
		if ( ObjectUtil.IsNotNull( busService ) )
			busService.SubscribeOnChangeValue( _key, OnChangedValue );
	}

	public virtual void OnDisable()
	{
		if ( ObjectUtil.IsNotNull( busService ) )
			busService.UnsubscribeOnChangeValue( _key, OnChangedValue );
	}

	public virtual string BuildXmlNode()
	{
		// Example: header Speed and a GetResponse of 3 give <Speed>3</Speed>.
		return "<" + _header + ">" + GetResponse().ToString() + "</" + _header + ">";
	}
}

public class StatistActiveCounter : StatistCounter
{
    protected bool Value;
    protected bool OldValue;

    public StatistActiveCounter( string header, DataBusKey key ) : base( header, key )
    {
    }

    protected override void OnChangedValue( DataBusObject obj )
    {
        // The cast unboxes, so this key must carry a boxed float; any other type throws
        // InvalidCastException.
        Value = ((float)obj.Value > 0 ? true : false);

        // Counts only rising edges: the values 0, 2, 3, 0, 1 give a count of 2, because 3 follows
        // a positive value and is not a new edge.
        if ( OldValue != Value && Value )
        {
            counter += 1;
        }

        OldValue = Value;
    }
}

public class StatistCounter : Statist
{
	protected int counter;
	protected object lastValue = 0;

	public StatistCounter( string header, DataBusKey key ) : base( header, key )
	{
	}
	protected override void OnChangedValue( DataBusObject obj )
	{
		// Kept even when the notification is skipped below.
		lastValue=obj.Value;
        // For the GearNumberOfChanges key only, a zero value is not counted, and that key's value
        // must be a boxed int; every other notification adds one whatever its value.
        if (obj.Id.key.Equals(TellaDor.Services.Statistics.StatisticId.GearNumberOfChanges.Header) && (int)obj.Value == 0)
        {
            return;
        }
		counter += 1;
	}

	public override object GetResponse()
	{
		return counter;
	}
}

public class StatistInfractionCounter : Statist
{
	private IInfractionService infractionService;
	private InfractionId id;
	protected int counter;

	public StatistInfractionCounter( string header, InfractionId id, IInfractionService infractionService ) : base( header )
	{
		this.infractionService = infractionService;
		this.id = id;
		// No bus key is used; the counter is driven by the infraction service callback.
		this._key = null;
	}

	public override void SubscribeBus( IDataBusService busService )
	{
		infractionService.SubscribeAnyInfraction( Callback );
	}

	public override void OnDisable()
	{
		infractionService.UnSubscribeAnyInfraction( Callback );
	}

	protected override void OnChangedValue( DataBusObject obj )
	{

	}

	protected virtual void Callback( InfractionEventData data )
	{
		if ( data.Id.Equals( id ) )
			counter = data.Count;
	}

	public override object GetResponse()
	{

		return counter;
	}
}

public class StatistValueTimer : Statist
{
	protected object value;
	protected bool Value;
	protected bool OldValue;
	protected float time;
	protected float InitTime;

	public StatistValueTimer( string header, DataBusKey key, object value ) : base( header, key)
	{
		this.value = value;
	}

	protected override void OnChangedValue( DataBusObject obj )
	{
		// Compares with object.Equals, so a boxed float 1 does not match a boxed int 1.
		Value = ( obj.Value.Equals( value ) ? true : false );

		// Example: the value matches from Time.time 10 to 14 and again from 20 to 21, leaving time
		// at 5 seconds.
		if ( OldValue != Value && Value )
		{
			InitTime = UnityEngine.Time.time;
		}
		else if ( OldValue != Value && !Value )
		{
			time += UnityEngine.Time.time - InitTime;
		}

		OldValue = Value;
	}

	public override object GetResponse()
	{
		// A matching interval that has not ended yet is not included.
		return time;
	}

}
