/*
 * Counts collisions of the main vehicle by infraction id. Each collision reported by the vehicle
 * rigidbody picks an id, from the contacted object's tags or, for a remote vehicle,
 * InstructorCollision, and holds a flag for one second. Update feeds that flag to the edge filter,
 * whose OnHigh fires the event and adds one to the count of the current id. Init needs the vehicle
 * service injected first. Disabling drops the handlers and any held collision, and enabling adds
 * the handlers back.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
public class CollisionInfraction : InfractionMonobehaviour
{
    /// <summary>
    /// Pairs a tag with the id reported when the contacted object carries it.
    /// </summary>
    [Serializable]
    public class TagInfractionId
    {
        public Tags Tag;

        public InfractionId InfractionId;
    }
    public List<TagInfractionId> TagsToCheck;

    public float TimeToLowColdDownTime;
    public float TimeToHigh;

    private IVehicleService _vehicleService;

    private IVehicle _query;

    override public bool IsInfringing()
    {
        // Reports the filter's RawSignal, and false before Init or when the vehicle had no
        // dynamics.
        return flankedCollisionSignalEdge != null && flankedCollisionSignalEdge.RawSignal;
    }
    private bool _isInfringing;
    private bool _infractionSent;

    private FilteredSignalEdge flankedCollisionSignalEdge;
    private Dictionary<InfractionId, int> _countDictionary = new Dictionary<InfractionId, int>();

    public override int EventCount
    {
        get
        {
            // Gives 0 until Init seeds the dictionary; afterwards, the count under the id of the
            // latest collision.
            return this._countDictionary.Count == 0 ? 0 : this._countDictionary[id];
        }
    }

    [Inject]
    private void Inject(IVehicleService vehicleService)
    {
        this._vehicleService = vehicleService;
    }

    public override void Init()
    {
        _countDictionary.Add(InfractionId.Collision, 0);
        _countDictionary.Add(InfractionId.InstructorCollision, 0);
        // Tag ids already present, including the two fixed ones, are skipped so Add never sees a
        // duplicate key.
        foreach (TagInfractionId tag in TagsToCheck)
        {
            if (!_countDictionary.ContainsKey(tag.InfractionId))
	        {
                _countDictionary.Add(tag.InfractionId, 0);
	        }
        }


        this._query = _vehicleService.MainVehicle.Dynamics;
        if (_query != null)
        {
            _query.VehicleRigidbody.OnVehicleCollision += OnCollisionDetected;
            // The edge filter exists only when the vehicle has dynamics; Update skips without it,
            // OnDisable assumes it does.
            flankedCollisionSignalEdge = new FilteredSignalEdge(TimeToHigh, TimeToLowColdDownTime);
            flankedCollisionSignalEdge.Update(false);
            flankedCollisionSignalEdge.OnHigh += OnCollisionSignalEdgeDetected;

        }


        _initialized = true;
    }

    void OnCollisionSignalEdgeDetected()
    {
        FireInfractionEvent();
    }

    private void OnCollisionDetected(CollisionData obj)
    {

        if (obj.LastContactedCollider.gameObject.GetComponentInParent<MultiTag>())
        {
            foreach (TagInfractionId tag in TagsToCheck)
            {
                if (obj.LastContactedCollider.gameObject.HasTag(tag.Tag))
                {
                    id = tag.InfractionId;
                    break;
                }
                // A non-matching tag sets Collision before the next one is tried, so the first
                // matching tag wins and a tagged object matching none reports Collision.
                id = InfractionId.Collision;
            }
        }
        else
        {
            // Untagged contacts only count as InstructorCollision when the object is on the
            // P_UserVehicle layer and belongs to a remote vehicle.
            if (obj.LastContactedCollider.gameObject.layer == LayerMask.NameToLayer("P_UserVehicle")
                && _vehicleService.IsRemoteVehicle(obj.LastContactedCollider.gameObject.transform))
            {
                id = InfractionId.InstructorCollision;
            }
            else
            {
                id = InfractionId.Collision;
            }
        }

        // While a collision is held, later contacts only change id; contacts at 0 s and 0.5 s give
        // one hold ending at 1 s.
        if (!_infractionSent)
        {
            _infractionSent = true;
            _isInfringing = true;
            StartCoroutine(SetInfractionToFalse());
        }
    }

    IEnumerator SetInfractionToFalse()
    {
        yield return new WaitForSeconds(1f);
        _isInfringing = false;
        _infractionSent = false;
    }

    void Update()
    {
        // Without vehicle dynamics there is no filter and nothing is sampled.
        if (flankedCollisionSignalEdge != null) flankedCollisionSignalEdge.Update(_isInfringing);
    }

    void OnEnable()
    {
        if (_query == null) return;


        // Subscribes again when re-enabled, since OnDisable removed the handlers; this only happens
        // once the vehicle dynamics exist.
        _query.VehicleRigidbody.OnVehicleCollision += OnCollisionDetected;
        flankedCollisionSignalEdge.OnHigh += OnCollisionSignalEdgeDetected;
    }

    void OnDisable()
    {
        flankedCollisionSignalEdge.OnHigh -= OnCollisionSignalEdgeDetected;
        // While off (the vehicle spawning) no collision is taken, and one still held ends, as the
        // disable stops the coroutine that would end it.
        _query.VehicleRigidbody.OnVehicleCollision -= OnCollisionDetected;
        _isInfringing = false;
        _infractionSent = false;
    }
    protected override void FireInfractionEvent()
    {
        if (_countDictionary.ContainsKey(id))
        {
            // Counted under id at firing time, which a later contact may have changed since the
            // flag was raised.
            this._countDictionary[id]++;
        }
        base.FireInfractionEvent();
    }

    public override void Dispose()
    {
        _countDictionary.Clear();
        _countDictionary = null;
        // Only unsubscribes when Init found dynamics and attached the handler.
        if (_initialized && _query != null)
        {
            _query.VehicleRigidbody.OnVehicleCollision -= OnCollisionDetected;
        }
        base.Dispose();
    }
}
}
