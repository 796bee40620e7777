/*
 * Asset listing infraction ids that InfractionService removes for a vehicle or scenery.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Infraction
{
    public class InfractionFilter : ScriptableObject
    {
        public List<InfractionId> notApplicableInfractions;
    }
}
