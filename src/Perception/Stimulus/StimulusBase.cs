/*
 * Base of every percept: it carries the kind, the perceiver and a detection time in seconds since
 * level load, set at construction and reset by Refresh. By default, sources match by reference,
 * the angle is zero and the stimulus is never forgotten.
 */
using Perception.Awareness;
using UnityEngine;

namespace Perception.Stimulus
{
	public abstract class StimulusBase
	{
		public enum Type
		{
			Sight,
			Traffic_Signal,
			Traffic_Vehicle,
			Traffic_Road,
			Traffic_Node,
            ExpansionJoint
		}

		public Type type;
		public float detectedTimeStamp;
		public IAwareness awareBy;

		protected StimulusBase()
		{
			detectedTimeStamp = CurrentTime;
		}

		protected StimulusBase(Type type, IAwareness awareBy) : this()
		{
			this.type = type;
			this.awareBy = awareBy;
		}

		protected float CurrentTime
		{
			get { return Time.timeSinceLevelLoad; }
		}

		public abstract object Source { get; }

		public virtual void Update()
		{
		}

		public virtual float YAngleDiff()
		{
			return 0f;
		}

		public virtual bool ShouldBeForgotten()
		{
			return false;
		}

		public virtual bool IsSameSource(object other)
		{
			return Source == other;
		}

		public virtual void Refresh(StimulusBase stimulus)
		{
			detectedTimeStamp = CurrentTime;
		}
	}
}
