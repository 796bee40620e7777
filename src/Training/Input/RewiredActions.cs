/*
 * Gives the vehicle input modules their own names for Rewired actions, each member equal to the
 * constant it names in the global table. Casting a member to int therefore yields the global
 * action id, and a changed id in the global table carries over here on the next build.
 */
namespace Training.Input
{
    /// <summary>
    /// The Rewired actions under the names the vehicle input modules give them. Each value is the
    /// id of the same action in the global RewiredActions table, so a module's default id is the
    /// action the cabin's controller maps.
    /// </summary>
    public enum RewiredActions
    {
        /// <summary>
        /// Some names differ from the global ones: Parkbrake reads Vehicle_Handbrake, and the
        /// retarder pair reads RetarderNext and RetarderPrevious.
        /// </summary>
        Brakes = global::RewiredActions.Vehicle_Brake,
        Throttle = global::RewiredActions.Vehicle_Throttle,
        Clutch = global::RewiredActions.Vehicle_Clutch,
        Wheel = global::RewiredActions.Vehicle_Wheel,
        Parkbrake = global::RewiredActions.Vehicle_Handbrake,
        Key1 = global::RewiredActions.Vehicle_Key1,
        Key2 = global::RewiredActions.Vehicle_Key2,
        IncreaseRetarder = global::RewiredActions.Vehicle_RetarderNext,
        DecreaseRetarder = global::RewiredActions.Vehicle_RetarderPrevious,

        /// <summary>
        /// If two global constants ever share a value, the members here become aliases, and
        /// ToString may return either name.
        /// </summary>
        GearShiftUp = global::RewiredActions.Gearbox_GearShiftUp,
        GearShiftDown = global::RewiredActions.Gearbox_GearShiftDown,
        SecuencialGearN = global::RewiredActions.Gearbox_SecuencialGearN,

        /// <summary>
        /// Each motorcycle member maps to the Motorcycle_ action of the same name.
        /// </summary>
        Lean = global::RewiredActions.Motorcycle_Lean,
        KillSwitch = global::RewiredActions.Motorcycle_KillSwitch,
        KickStand = global::RewiredActions.Motorcycle_KickStand,
        Maneuver = global::RewiredActions.Motorcycle_Maneuver,
        FallOff = global::RewiredActions.Motorcycle_FallOff,
        GetUp = global::RewiredActions.Motorcycle_GetUp,

        /// <summary>
        /// The lever's directions and its button are four separate actions.
        /// </summary>
        MultifunctionLeverFront = global::RewiredActions.Multifunction_Lever_Lever_Front,
        MultifunctionLeverBack = global::RewiredActions.Multifunction_Lever_Lever_Back,
        MultifunctionLeverUp = global::RewiredActions.Multifunction_Lever_Lever_Up,
        MultifunctionLeverButton = global::RewiredActions.Multifunction_Lever_Lever_Button,

        /// <summary>
        /// PausaOverlay is bound to Debug_ForceFeedbackTool, so it answers whatever the controller
        /// maps to that action; RepairAllBrakedowns is bound to Breakdown_FixAll.
        /// </summary>
        PausaOverlay = global::RewiredActions.Debug_ForceFeedbackTool,
        RepairAllBrakedowns = global::RewiredActions.Breakdown_FixAll,
        TrailerBrake = global::RewiredActions.Trailer_TrailerBrake,

        /// <summary>
        /// One action per payload step: 0, 25, 50, 75 and 100.
        /// </summary>
        Payload0 = global::RewiredActions.Cargo_Weight0,
        Payload25 = global::RewiredActions.Cargo_Weight25,
        Payload50 = global::RewiredActions.Cargo_Weight50,
        Payload75 = global::RewiredActions.Cargo_Weight75,
        Payload100 = global::RewiredActions.Cargo_Weight100,
        /// <summary>
        /// Each cargo axis has two ends and a center, nine actions in all.
        /// </summary>
        CargoLongitudinalFront = global::RewiredActions.Cargo_LoadLongitudinalFront,
        CargoLongitudinalCenter = global::RewiredActions.Cargo_LoadLongitudinalCenter,
        CargoLongitudinalBack = global::RewiredActions.Cargo_LoadLongitudinalBack,
        CargoLateralLeft = global::RewiredActions.Cargo_LoadLateralLeft,
        CargoLateralRight = global::RewiredActions.Cargo_LoadLateralRight,
        CargoLateralCenter = global::RewiredActions.Cargo_LoadLateralCenter,
        CargoVerticalUp = global::RewiredActions.Cargo_LoadVerticalUp,
        CargoVerticalDown = global::RewiredActions.Cargo_LoadVerticalDown,
        CargoVerticalCenter = global::RewiredActions.Cargo_LoadVerticalCenter,
        /// <summary>
        /// Viscosity likewise is three actions, one per level.
        /// </summary>
        SetViscosityLow = global::RewiredActions.Cargo_LowViscosity,
        SetViscosityMid = global::RewiredActions.Cargo_MidViscosity,
        SetViscosityHigh = global::RewiredActions.Cargo_HighViscosity,

        /// <summary>
        /// MainDoor and SecondaryDoors come from the Special_Systems group.
        /// </summary>
        MainDoor = global::RewiredActions.Special_Systems_MainDoor,
        SecondaryDoors = global::RewiredActions.Special_Systems_SecondaryDoors,

        /// <summary>
        /// SaltControl and SaltSpreaderLevel also belong to the SnowPlow group in the global table.
        /// </summary>
        SnowPlowLift = global::RewiredActions.SnowPlow_Lift,
        SnowPlowTurnLeft = global::RewiredActions.SnowPlow_Turn_Left,
        SnowPlowTurnRight = global::RewiredActions.SnowPlow_Turn_Right,
        SnowPlowBladeControl = global::RewiredActions.SnowPlow_Blade_Control,
        SnowPlowFloatingMode = global::RewiredActions.SnowPlow_Floating_Mode,
        SaltControl = global::RewiredActions.SnowPlow_Salt_Control,
        SaltSpreaderLevel = global::RewiredActions.SnowPlow_Salt_Spreader_Level,

        /// <summary>
        /// Machinery and Forklift members drop the group prefix; TracksForwards and TracksSideways
        /// are two separate actions.
        /// </summary>
        Swing = global::RewiredActions.Machinery_Swing,
        Boom = global::RewiredActions.Machinery_Boom,
        Stick = global::RewiredActions.Machinery_Stick,
        Bucket = global::RewiredActions.Machinery_Bucket,
        Dump = global::RewiredActions.Machinery_Dump,
        TracksForwards = global::RewiredActions.Machinery_TracksForwards,
        TracksSideways = global::RewiredActions.Machinery_TracksSideways,

        ForkLift = global::RewiredActions.Forklift_Forklift,
        ForkTilt = global::RewiredActions.Forklift_Tilt,
        ForkSideShift = global::RewiredActions.Forklift_SideShift,
        ForkForwardShift = global::RewiredActions.Forklift_ForwardShift,
        ForkTinesPoints = global::RewiredActions.Forklift_TinesPoints,
    }
}
