using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the scene's environment (daytime, weather, ambient, intensity and the modifiers
    /// applied) when it changes.
    /// </summary>
    public class ReplayEnvironmentRecorder : ReplayBaseRecorder
    {
        [Inject]
        IEnvironmentService environmentService;

        ReplayEnvironmentData environment;
        ReplayEnvironmentData currentEnvironment;

        public override RecorderID ID
        {
            get { return RecorderID.ENVIRONMENT; }
        }

        protected override void Init() { }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            environment = currentEnvironment;
            environment.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentEnvironment = new ReplayEnvironmentData(environmentService.EnvironmentConfig);
            return ObjectUtil.IsNull(environment) || !currentEnvironment.Equals(environment);
        }

        /// <summary>
        /// On the scene's replay services object, as the other scene-wide recorders.
        /// </summary>
        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 1;
            MemoryReservationInKiloBytes = 1;
        }
    }
}
