using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Shows and hides the vehicle's optional parts as recorded.
    /// </summary>
    public class ReplayUserVehicleOptionalGoPlayer : ReplayBasePlayer<ReplayMultipleBoolData>
    {
        List<GameObject> optionalGameObjects = new List<GameObject>();
        int length;

        /// <summary>
        /// The optional parts of every descriptor on the object, in the order recorder and player
        /// both use.
        /// </summary>
        public static List<GameObject> OptionalGameObjects(GameObject go)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (OptionalGameObjectsDescriptor descriptor in go.GetComponents<OptionalGameObjectsDescriptor>())
            {
                result.AddRange(descriptor.optionalGameObjects);
            }
            return result;
        }

        public override void InitPlayer()
        {
            optionalGameObjects = OptionalGameObjects(gameObject);
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        protected override ReplayMultipleBoolData NewData()
        {
            return new ReplayMultipleBoolData(length);
        }

        public override void Play(int index)
        {
            ReplayMultipleBoolData data = RecordData.Get(index);
            for (int i = 0; i < length && i < optionalGameObjects.Count; i++)
            {
                optionalGameObjects[i].SetActive(data.Status[i]);
            }
        }
    }
}
