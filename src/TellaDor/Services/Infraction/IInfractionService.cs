/*
 * Scene service that counts infractions per category and lets callbacks subscribe to and
 * unsubscribe from any infraction event.
 */
using System;
using TellaDor.Configuration;
using TellaDor.Services.Infraction;
using UnityEngine;

namespace TellaDor.Services.Infraction
{
    public interface IInfractionService : ISceneService
    {
        int Count(Category category);
        void SubscribeAnyInfraction(Action<InfractionEventData> callback);
        void UnSubscribeAnyInfraction(Action<InfractionEventData> callback);
    }
}
