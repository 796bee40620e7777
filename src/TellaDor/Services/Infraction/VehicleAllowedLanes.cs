/*
 * Asset listing lane vehicle types; lists saved under the old name assignedTypes still load into
 * allowedLanes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace TellaDor.Services.Infraction
{
    public class VehicleAllowedLanes : UnityEngine.ScriptableObject
    {
        [FormerlySerializedAs("assignedTypes")]
        public List<TSLaneInfo.VehicleType> allowedLanes;
    }
}
