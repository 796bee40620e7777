/*
 * Holds one priority signal, either a stop or a traffic light, with its intersection status.
 * Source is the signal kind, so stimuli of the same kind match each other, and Refresh copies the
 * newer stimulus's kind, light, status and finish stamp. Update derives the stop and light flags
 * and reads the light's current colour. A Seen or Finished stimulus is forgotten 5 seconds after
 * its stamp.
 */
using Perception.Awareness;

namespace Perception.Stimulus
{
	public class PrioritySignalStimulus : StimulusBase
    {
        public enum IntersectionStatus
        {
            Seen,
            Doing,
            Finished,
            None
        }

        public enum SignalType
        {
            Stop,
            TrafficLight
        }

        const float LifeTime = 5f;

        float finishedTimeStamp;
        public SignalType signalType;
        TSTrafficLight trafficLight;

		public PrioritySignalStimulus(IntersectionStatus status, IAwareness awareBy) : base(Type.Traffic_Signal, awareBy)
		{
            signalType = SignalType.Stop;
			Status = status;
            CheckFinish();
        }

        public PrioritySignalStimulus(TSTrafficLight trafficLight, IntersectionStatus status, IAwareness awareBy) : base(Type.Traffic_Signal, awareBy)
		{
            signalType = SignalType.TrafficLight;
			Status = status;
            this.trafficLight = trafficLight;
            CheckFinish();
        }

		public IntersectionStatus Status { get; private set; }
		public bool ShouldStop { get; private set; }
		public bool ShouldDoTrafficLight { get; private set; }
		public TSTrafficLight.LightType TrafficLightColor { get; private set; }

		public override object Source
		{
			get { return signalType; }
		}

		public override bool  IsSameSource(object other)
		{
			return (SignalType)other == (SignalType)Source;
		}
		

		public override void Refresh(StimulusBase stimulus)
		{
			base.Refresh(stimulus);
			var s = stimulus as PrioritySignalStimulus;
			// The incoming stamp replaces this one, so the 5-second window restarts from the newer
			// stimulus's construction time.
			finishedTimeStamp = s.finishedTimeStamp;
			signalType = s.signalType;
			trafficLight = s.trafficLight;
			Status = s.Status;
		}

		private void CheckFinish()
		{
			// Only Seen and Finished get a stamp; a Doing stimulus keeps 0 and never passes
			// ShouldBeForgotten. Example: Seen at 10 s is forgotten once the time passes 15 s.
			if (Status == IntersectionStatus.Finished || Status == IntersectionStatus.Seen)
				finishedTimeStamp = UnityEngine.Time.timeSinceLevelLoad;
		}

		public override void Update()
        {
            CalculateStop();
            CalculateTrafficLight();
        }

        private void CalculateStop()
        {
            if (signalType != SignalType.Stop)
            {
                ShouldStop = false;
                return;
            }

            if (doSignalAffectToPerceptor())
                ShouldStop = true;
        }

        private void CalculateTrafficLight()
        {
            if (!doSignalAffectToPerceptor())
                return;

            ShouldDoTrafficLight = signalType == SignalType.TrafficLight;

            if (ShouldDoTrafficLight)
                TrafficLightColor = trafficLight.lights[trafficLight.lightToPlay].lightType;
        }

		private bool doSignalAffectToPerceptor()
		{
			return true;
		}

		public override bool ShouldBeForgotten()
		{
			return (Status == IntersectionStatus.Finished || Status == IntersectionStatus.Seen) &&
				   CurrentTime - finishedTimeStamp > LifeTime;
        }
	}
}
