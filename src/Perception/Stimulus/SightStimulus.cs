/*
 * Describes one seen object relative to the perceiver. Update computes direction and distance
 * first, because the angles and the visibility ray both use the direction. The object's name and
 * MultiTag are read once at construction. The stimulus is forgotten once the object is destroyed
 * or beyond 500 units.
 */
using Perception.Awareness;
using UnityEngine;

namespace Perception.Stimulus
{
	public class SightStimulus : StimulusBase
	{
		public float distance;
		public float minDistance;

		public Vector3 direction;

		public float angle;

		public float positionAngle;

		public bool isVisible;

		private Transform t;
		private string cachedName;
        public MultiTag multiTag;
        const float MAX_DISTANCE = 500f;

		public SightStimulus(Transform t, IAwareness awareness) : base(Type.Sight, awareness)
		{
			this.t = t;

			cachedName = t.name;

            multiTag = t.gameObject.GetComponent<MultiTag>();
		}

		public string Name
		{
			get { return cachedName; }
		}

		public override object Source
		{
			get { return t; }
		}

		public Vector3 Position { get { return t.position; } }

		public override bool IsSameSource(object other)
		{
			return base.IsSameSource(other);
		}

		public override void Update()
		{
			CalculateDirectionAndDistance();

			CalculateAngle();

			CalculateIsVisibleAndMinDistance();
		}

		public override float YAngleDiff()
        {
            // The perceiver's forward is flattened onto the plane perpendicular to the object's
            // up, so the result runs from 0 (same heading) to 180 degrees.
            Vector3 AL = Vector3.ProjectOnPlane(awareBy.Forward, t.up);
            return Vector3.Angle(t.forward, AL);
		}

		private void CalculateDirectionAndDistance()
		{
			var pos = t.position;
			var origin = awareBy.Position;
			direction = pos - origin;
			distance = Vector3.Distance(awareBy.Position, t.position);
			direction = direction / distance;
		}

		private void CalculateAngle()
		{
			angle = Vector3.Angle(awareBy.Forward, t.forward);

			positionAngle = MathUtils.SignedAngleBetween(awareBy.Forward, direction, awareBy.Up);
		}

		private void CalculateIsVisibleAndMinDistance()
		{
			isVisible = true;
			minDistance = distance;

			RaycastHit hit;

			// The ray reaches 10% past the object, 11 units for one at 10, and tests only the
			// object's own layer, ignoring triggers.
			float visibilityDistance = distance * 1.1f;

			int layer = t.gameObject.layer;

			LayerMask targetMask = 1 << layer;

			if (Physics.Raycast(awareBy.Position, direction, out hit, visibilityDistance, targetMask,
				QueryTriggerInteraction.Ignore))
			{
				// Hitting another collider on that layer first hides the object; with no hit it
				// stays visible at its centre distance.
				isVisible = hit.collider.transform == t;
				minDistance = isVisible ? hit.distance : distance;
			}
		}

		public override bool ShouldBeForgotten()
		{
			if (ObjectUtil.IsNull(t)) return true;

			return distance > MAX_DISTANCE;
		}
	}
}
