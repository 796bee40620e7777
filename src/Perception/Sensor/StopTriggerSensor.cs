/*
 * Watches stop triggers among the sight stimuli and reports the player passing through them. Each
 * enabled Update scans the stimuli and attaches trigger handlers to any unwatched object tagged
 * StopTrigger whose facing lies within 18 degrees of the perceiver's. The handlers count player
 * colliders per trigger, raising the enter event on the first and the exit event on the last.
 * After the last collider leaves, the trigger is unwatched until a later scan finds it again. Init
 * must run before Update, which needs the dictionary Init creates.
 */
using System;
using System.Collections.Generic;
using Perception.Stimulus;
using UnityEngine;
using System.Linq;

namespace Perception.Sensor
{
	/// <summary>
	/// Watches stop-trigger objects seen by sight and raises events when the player passes through
	/// one it was facing at the time of detection: the vehicle enters with the first of its bodies
	/// (a bus has two) and leaves with the last.
	/// </summary>
	[Serializable]
	public class StopTriggerSensor : SensorBase
	{

        bool isInDictionary;
        /// <summary>
        /// Watched triggers keyed by object; the value is null when the object has no
        /// RigidBodyObservable, and the key still marks it as checked so later scans skip it.
        /// </summary>
        Dictionary<GameObject, RigidBodyObservable> _stopTriggersObservables;
        readonly Dictionary<GameObject, HashSet<Collider>> _bodiesInside = new Dictionary<GameObject, HashSet<Collider>>();

        GameObject stimulusGO;
        float range = 20;

        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }

		public event Action onStopTriggerEnterFromRightAngle;
		public event Action onStopTriggerExit;

		/// <summary>
		/// True while the vehicle is in a stop trigger it entered from the right angle.
		/// </summary>
		public bool IsInStopTrigger
		{
			get { return _bodiesInside.Count > 0; }
		}

		public void Init(IEnumerable<SightStimulus> entitiesDetected)
		{
            _stopTriggersObservables = new Dictionary<GameObject, RigidBodyObservable>();
			EntitiesDetected = entitiesDetected;
        }

		public override void Update()
		{
			if (!enabled) return;

			CheckEntities();
		}

		private void CheckEntities()
		{
			foreach (var stim in EntitiesDetected)
            {
                stimulusGO = (stim.Source as Transform).gameObject;

                isInDictionary = _stopTriggersObservables.Keys.Contains(stimulusGO);

				if (!isInDictionary)
				{
					var isStop = ObjectUtil.IsNotNull(stim.multiTag) &&
								 stim.multiTag.Tags.Contains(Tags.StopTrigger);
					// A YAngleDiff of 0 means the trigger faces the perceiver's heading; 18
					// degrees is the widest angle accepted.
					var is45Degrees = stim.YAngleDiff() <= 18;

					if (isStop && is45Degrees && !isInDictionary)
					{ 
						var compo = stimulusGO.GetComponent<RigidBodyObservable>();
						AddObservable(stimulusGO, compo);
                    }
				}
			}
		}

		void OnStopTriggerEnterFromRightAngle(Collider col, GameObject self)
		{
			if (!col.CompareTag("Player"))
				return;
			if (!_bodiesInside.TryGetValue(self, out var bodies))
				_bodiesInside[self] = bodies = new HashSet<Collider>();
			// The set ignores a repeated enter by the same collider, and only the step from zero
			// to one raises the event: a bus's front body entering gives a count of 1 and fires,
			// and its rear body gives 2 and does not.
			if (bodies.Add(col) && bodies.Count == 1)
				onStopTriggerEnterFromRightAngle();
		}

		void OnStopTriggerExit(Collider col, GameObject self)
		{
			if(col.CompareTag("Player") && _bodiesInside.TryGetValue(self, out var bodies) && bodies.Remove(col) && bodies.Count == 0)
			{
                // The angle is read again at the moment of leaving, so exit is reported only if
                // the vehicle still faces within 18 degrees.
                var isAcute = EntitiesDetected.First(stim => stim.IsSameSource(self.transform)).YAngleDiff() <= 18;
                if (isAcute)
                    onStopTriggerExit();

                // The trigger is unwatched whether or not exit was reported, so a later scan can
                // watch it again.
                RemoveObservable(self, _stopTriggersObservables[self]);
			}
		}

		private void RemoveObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
		{
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver -= OnStopTriggerEnterFromRightAngle;
                rigidbodyObservable.OnTriggerExitObserver -= OnStopTriggerExit;
            }
            _stopTriggersObservables.Remove(go);
            _bodiesInside.Remove(go);
		}

		private void AddObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
		{
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver += OnStopTriggerEnterFromRightAngle;
                rigidbodyObservable.OnTriggerExitObserver += OnStopTriggerExit;
            }
            _stopTriggersObservables.Add(go, rigidbodyObservable);
		}

		public override void FinalizeInScene()
		{
			// The trigger handlers are detached first; after this, Update would dereference null.
			foreach (var observable in _stopTriggersObservables.ToList())
				RemoveObservable(observable.Key, observable.Value);
			_stopTriggersObservables.Clear();
			_stopTriggersObservables = null;
			_bodiesInside.Clear();
		}
	}
}
