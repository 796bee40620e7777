/*
 * A single tracked rule that is identified and categorized, counts its events, reports whether it
 * is being broken and raises OnInfraction.
 */
using System;
using TellaDor.Services.Infraction;
using UnityEngine;
 
namespace TellaDor.Services.Infraction
{
    public interface IInfraction
    {
        InfractionId infractionId { get; }
        Category Category { get; }
        int EventCount { get; }
        bool IsInfringing();
        event Action<IInfraction> OnInfraction;
        void Init();
    }
}
