/*
 * Input host that declares one field for each module type. BaseInput.Init finds these fields by
 * reflection, keeps the ones whose enabled flag is set, injects them, and later initialises them
 * with the vehicle, so the inspector's enabled flags choose which modules run.
 */
using UnityEngine;
using Zenject;

namespace VehicleDynamics.Input
{
    public class EveryInputController : BaseInput
    {
        public AidsInput aidsInput;
        public AxisInput axisInput;
        public BrakesInput brakesInput;
        public BreakdownInput breakdownInput;
        public ButtonInput buttonInput;
        public CargoInput cargoInput;
        public DoorsInput doorsInput;
        public DumperInput dumperInput;
        public ExcavatorInput excavatorInput;
        public FallOffInput fallOffInput;
        public GearInput gearInput;
        public kickstandInput kickstandInput;
        public LeanInput leanInput;
        public ManeuverInput maneuverInput;
        public MotorcycleIgnitionInput motorcycleIgnitionInput;
        public SimpleGearInput simpleGearInput;
        public SnowPlowInput snowPlowInput;
        public SpeedControlInput speedControlInput;
        public SteeringWheelInput steeringWheelInput;
        public ThresholdAxisInput thresholdAxisInput;
        public TracksInput tracksInput;
        public TrailerBrakesInput trailerBrakesInput;
        public VehicleKeyInput vehicleKeyInput;
        public WheelLoaderInput wheelLoaderInput;
    }
}
