/*
 * Records a traffic node seen as reserved. It is forgotten 2 seconds after detection, and
 * PedestrianNode holds when the node's reserving vehicle is a pedestrian.
 */
using Perception.Awareness;
using UnityEngine;

namespace Perception.Stimulus
{
	public class TrafficReservedNodeStimulus : StimulusBase
    {
        const float LifeTime = 2f;

        public TrafficReservedNodeStimulus(TSPoints node, IAwareness awareness) : base(Type.Traffic_Node, awareness)
		{
			Node = node;
		}

		public bool PedestrianNode
		{
			get
			{
				// A node reserved by no one is not a pedestrian node.
				return ObjectUtil.IsNotNull(Node.carwhoReserved) && Node.carwhoReserved.myVehicleType == TSLaneInfo.VehicleType.Pedestrians;
			}
		}

		public TSPoints Node { get; private set; }

		public Vector3 Position { get { return new Vector3(Node.point.x, Node.point.y, Node.point.z); } }

		public override object Source
		{
			get { return Node; }
		}

		public override bool ShouldBeForgotten()
		{
			return Time.timeSinceLevelLoad - detectedTimeStamp > LifeTime;
		}

	}
}
