using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Brings the scene's environment to the recorded one when the entry changes: the daytime, the
    /// weather with its intensity, then each modifier applied on one side only is switched, as
    /// the network sync hands a changed modifier to the environment service.
    /// </summary>
    public class ReplayEnvironmentPlayer : ReplayBasePlayer<ReplayEnvironmentData>
    {
        [Inject]
        IEnvironmentService environmentService;

        ReplayEnvironmentData lastData;

        public override void InitPlayer() { }

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void Play(int index)
        {
            ReplayEnvironmentData data = RecordData.Get(index);
            if (ObjectUtil.IsNotNull(lastData) && lastData.Equals(data))
                return;

            lastData = data;
            IEnvironmentConfiguration config = environmentService.EnvironmentConfig;

            if (config.CurrentDaytime != data.daytime)
                environmentService.SetModifier(data.daytime);

            if (config.CurrentWeather != data.weather || config.CurrentIntensity != data.intensity)
                environmentService.OverrideModifier(data.weather, data.intensity);

            List<TModifiers> applied = config.ModifiersApplied.Select(modifier => modifier.ModifierType).ToList();
            foreach (TModifiers modifier in data.ModifiersApplied.Except(applied).Concat(applied.Except(data.ModifiersApplied)).ToList())
            {
                environmentService.SetModifier(modifier);
            }
        }
    }
}
