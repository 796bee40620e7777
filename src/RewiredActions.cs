/*
 * Assigns fixed integer ids to named input actions and tags each one with a category and a display
 * label. Every member is a public const int in a single static class, so there is no state, no
 * setup and no required call order: callers read a constant wherever an action id is expected.
 * Each constant carries an ActionIdFieldInfo attribute from Rewired.Dev, whose categoryName and
 * friendlyName can be read back through reflection to group or label the ids. No two constants
 * share a value, but the values are neither contiguous nor ordered by category or by declaration.
 * Ids must therefore be referenced by name and never derived by arithmetic.
 */
using Rewired.Dev;

/// <summary>
/// Because every field is const, C# copies each value into any code that references it at compile
/// time. Changing a number here reaches another assembly only after that assembly is rebuilt. Being
/// compile-time constants, these values can also be used in switch case labels and attribute
/// arguments. The identifier prefix does not always match the attribute's category string, as with
/// Breakdown_ under "Vehicle Breakdowns", so code that filters by category should read categoryName
/// rather than parse field names.
/// </summary>
public static class RewiredActions {

    /// <summary>
    /// Menu ids are scattered: Up and Down are 2 and 3, Left, Right and Previous Menu are 21 to 23,
    /// and Accept is 54. A range test such as id &lt;= 3 would therefore match only the vertical
    /// pair, and Vehicle_Brake at 1 sits just below them.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Up")]
    public const int Menu_Menu_Up = 2;

    [ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Down")]
    public const int Menu_Menu_Down = 3;

    [ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Left")]
    public const int Menu_Menu_Left = 21;

    [ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Right")]
    public const int Menu_Menu_Right = 22;

    [ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Previous Menu")]
    public const int Menu_Previous_Menu = 23;

    [ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Accept")]
    public const int Menu_Menu_Accept = 54;

    /// <summary>
    /// Brake holds 1, the lowest value in the class, while Throttle, Clutch, Wheel and Handbrake
    /// run from 33 to 36. The pedal and steering ids therefore do not form one block that starts at
    /// Brake.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Brake")]
    public const int Vehicle_Brake = 1;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Throttle")]
    public const int Vehicle_Throttle = 33;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Clutch")]
    public const int Vehicle_Clutch = 34;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Wheel")]
    public const int Vehicle_Wheel = 35;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Handbrake")]
    public const int Vehicle_Handbrake = 36;

    /// <summary>
    /// Key1 and Key2 are 37 and 38, directly after Handbrake at 36 and before Belt and Horn at 39
    /// and 40.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Key1")]
    public const int Vehicle_Key1 = 37;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Key2")]
    public const int Vehicle_Key2 = 38;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Belt")]
    public const int Vehicle_Belt = 39;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Horn")]
    public const int Vehicle_Horn = 40;

    /// <summary>
    /// The three wiper ids are 41, 42 and 43 in slow, mid, fast order. This is one of the few
    /// groups whose numeric order follows the declared order, so it should not be taken as a
    /// pattern for the others.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "WiperSlow")]
    public const int Vehicle_WiperSlow = 41;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "WiperMid")]
    public const int Vehicle_WiperMid = 42;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "WiperFast")]
    public const int Vehicle_WiperFast = 43;

    /// <summary>
    /// ChangeRearview is 71. The directions are Up 72, Right 74, Left 75 and Down 76, so 73 belongs
    /// to no constant here and the declared order Up, Down, Left, Right does not match numeric
    /// order.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "ChangeRearview")]
    public const int Vehicle_ChangeRearview = 71;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "RearviewUp")]
    public const int Vehicle_RearviewUp = 72;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "RearviewDown")]
    public const int Vehicle_RearviewDown = 76;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "RearviewLeft")]
    public const int Vehicle_RearviewLeft = 75;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "RearviewRight")]
    public const int Vehicle_RearviewRight = 74;

    /// <summary>
    /// Retarder0 to Retarder4 are contiguous at 81 to 85, but Retarder5 is 236. Computing
    /// Vehicle_Retarder0 + n is correct only for n from 0 to 4; n = 5 gives 86, which is
    /// Gearbox_MidGearUp.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Retarder0")]
    public const int Vehicle_Retarder0 = 81;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Retarder1")]
    public const int Vehicle_Retarder1 = 82;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Retarder2")]
    public const int Vehicle_Retarder2 = 83;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Retarder3")]
    public const int Vehicle_Retarder3 = 84;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Retarder4")]
    public const int Vehicle_Retarder4 = 85;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Retarder5")]
    public const int Vehicle_Retarder5 = 236;

    /// <summary>
    /// Stepping the retarder up or down uses 131 and 132, ids separate from the fixed-position ids
    /// above, so a handler for positions must list both kinds if it accepts both.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Increase Retarder Position")]
    public const int Vehicle_RetarderNext = 131;

    [ActionIdFieldInfo(categoryName = "Vehicle", friendlyName = "Decrease Retarder Position")]
    public const int Vehicle_RetarderPrevious = 132;

    /// <summary>
    /// Motorcycle ids run from 261 to 265 and then jump. Maneuver is 268, because 266 and 267 are
    /// the motorcycle brake breakdowns. FallOff and GetUp are 277 and 278, after Lean Debug at 274
    /// and two SnowPlow ids at 275 and 276.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Motorcycle", friendlyName = "Lean")]
    public const int Motorcycle_Lean = 261;

    [ActionIdFieldInfo(categoryName = "Motorcycle", friendlyName = "FrontBrake")]
    public const int Motorcycle_FrontBrake = 262;

    [ActionIdFieldInfo(categoryName = "Motorcycle", friendlyName = "RearBrake")]
    public const int Motorcycle_RearBrake = 263;

    [ActionIdFieldInfo(categoryName = "Motorcycle", friendlyName = "KillSwitch")]
    public const int Motorcycle_KillSwitch = 264;

    [ActionIdFieldInfo(categoryName = "Motorcycle", friendlyName = "KickStand")]
    public const int Motorcycle_KickStand = 265;

    [ActionIdFieldInfo(categoryName = "Motorcycle", friendlyName = "Maneuver")]
    public const int Motorcycle_Maneuver = 268;

    [ActionIdFieldInfo(categoryName = "Motorcycle", friendlyName = "FallOff")]
    public const int Motorcycle_FallOff = 277;

    [ActionIdFieldInfo(categoryName = "Motorcycle", friendlyName = "GetUp")]
    public const int Motorcycle_GetUp = 278;

    /// <summary>
    /// Gear numbers do not map linearly to ids. Gear1, Gear2 and Gear3 are 61, 60 and 59,
    /// descending, and GearN is 62. Gearbox_Gear1 + 1 is therefore 62, which is neutral rather than
    /// second gear, and GearR1 at 57 sits two below Gear3.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "GearR1")]
    public const int Gearbox_GearR1 = 57;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "GearN")]
    public const int Gearbox_GearN = 62;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "Gear1")]
    public const int Gearbox_Gear1 = 61;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "Gear2")]
    public const int Gearbox_Gear2 = 60;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "Gear3")]
    public const int Gearbox_Gear3 = 59;

    /// <summary>
    /// Gear4 and Gear5 climb again to 63 and 64. Gear6 is 66 because 65 is
    /// Environment_ChangeDaytime, so a loop from Gear4 upward would hit an environment action on
    /// its third step.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "Gear4")]
    public const int Gearbox_Gear4 = 63;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "Gear5")]
    public const int Gearbox_Gear5 = 64;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "Gear6")]
    public const int Gearbox_Gear6 = 66;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "Gear7")]
    public const int Gearbox_Gear7 = 67;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "Gear8")]
    public const int Gearbox_Gear8 = 68;

    /// <summary>
    /// Sequential up and down shifts are 248 and 249, far from the fixed-gear ids, so
    /// gear-selection code and shift code take ids from separate numeric ranges.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "GearShiftUp")]
    public const int Gearbox_GearShiftUp = 248;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "GearShiftDown")]
    public const int Gearbox_GearShiftDown = 249;

    /// <summary>
    /// The label shown through friendlyName describes a lever button while the identifier ends in
    /// GearN. Code that looks an action up by its label will see the attribute text, not the field
    /// name.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "Secuencial lever right button")]
    public const int Gearbox_SecuencialGearN = 115;

    /// <summary>
    /// Each Up/Down pair is adjacent: FullGearUp 55 with FullGearDown 56, and MidGearUp 86 with
    /// MidGearDown 87. The Full pair sits just below GearR1 at 57, and the Mid pair just after
    /// Retarder4 at 85.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "FullGearUp")]
    public const int Gearbox_FullGearUp = 55;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "MidGearUp")]
    public const int Gearbox_MidGearUp = 86;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "FullGearDown")]
    public const int Gearbox_FullGearDown = 56;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "MidGearDown")]
    public const int Gearbox_MidGearDown = 87;

    /// <summary>
    /// The two splitter ids are 118 and 119. Their friendly names speak of a front lever on the
    /// gear stick, so a label search for "Splitter" finds neither of them.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "Gear Stick front lever Up")]
    public const int Gearbox_SplitterUp = 118;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "Gear Stick front lever Down")]
    public const int Gearbox_SplitterDown = 119;

    /// <summary>
    /// Parking, Reverse, Neutral and Drive all carry the friendly name "Automatic", so a lookup by
    /// label cannot tell them apart; only the identifier or the value 107, 109, 110 or 111 does.
    /// 108 belongs to no constant in this class.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "Automatic")]
    public const int Gearbox_Parking = 107;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "Automatic")]
    public const int Gearbox_Reverse = 109;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "Automatic")]
    public const int Gearbox_Neutral = 110;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "Automatic")]
    public const int Gearbox_Drive = 111;

    /// <summary>
    /// Mode up and down are 112 and 113, right after Drive at 111. That makes 109 to 113 a
    /// contiguous run, but Parking at 107 is cut off by the unused 108.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "AutomaticModeUp")]
    public const int Gearbox_AutomaticModeUp = 112;

    [ActionIdFieldInfo(categoryName = "Gearbox actions", friendlyName = "AutomaticModeDown")]
    public const int Gearbox_AutomaticModeDown = 113;

    /// <summary>
    /// The four lever ids are contiguous from 231 to 234. The identifiers repeat "Lever" because
    /// they join the category name with the friendly name.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Multifunction Lever", friendlyName = "Lever Front")]
    public const int Multifunction_Lever_Lever_Front = 231;

    [ActionIdFieldInfo(categoryName = "Multifunction Lever", friendlyName = "Lever Back")]
    public const int Multifunction_Lever_Lever_Back = 232;

    [ActionIdFieldInfo(categoryName = "Multifunction Lever", friendlyName = "Lever Up")]
    public const int Multifunction_Lever_Lever_Up = 233;

    [ActionIdFieldInfo(categoryName = "Multifunction Lever", friendlyName = "Lever Button")]
    public const int Multifunction_Lever_Lever_Button = 234;

    /// <summary>
    /// Inflate and Deflate Wheel are 6 and 7. They fall between the Menu ids 3 and 21, showing
    /// again that low numbers are not reserved for any one category.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "MiniGame", friendlyName = "Inflate Wheel")]
    public const int MiniGame_Inflate_Wheel = 6;

    [ActionIdFieldInfo(categoryName = "MiniGame", friendlyName = "Deflate Wheel")]
    public const int MiniGame_Deflate_Wheel = 7;

    /// <summary>
    /// Driving, External, Traffic, Scene and Cinematic take 97 to 101 in declared order, but all
    /// five share the friendly name "Action0". Only the identifier or the value distinguishes them.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Action0")]
    public const int Camera_Driving = 97;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Action0")]
    public const int Camera_External = 98;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Action0")]
    public const int Camera_Traffic = 99;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Action0")]
    public const int Camera_Scene = 100;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Action0")]
    public const int Camera_Cinematic = 101;

    /// <summary>
    /// Camera_FOV is 11, far from every other camera id and adjacent to Debug_Change_Exercise at
    /// 12. It also carries the shared "Action0" label.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Action0")]
    public const int Camera_FOV = 11;

    /// <summary>
    /// The PO ids take 133 to 135, PitchCamera 136 and YawCamera 138, so 137 is unused. StrafeMode
    /// and AcelMode follow at 139 and 140.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "POCameraMode")]
    public const int Camera_POCameraMode = 133;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "PONextControlledCamera")]
    public const int Camera_PONextControlledCamera = 134;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "POPreviousControlledCamera")]
    public const int Camera_POPreviousControlledCamera = 135;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "PitchCamera")]
    public const int Camera_PitchCamera = 136;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "YawCamera")]
    public const int Camera_YawCamera = 138;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "StrafeMode")]
    public const int Camera_StrafeMode = 139;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "AcelMode")]
    public const int Camera_AcelMode = 140;

    /// <summary>
    /// ActivateCamera is 192, between Breakdown_FixAll at 191 and Traffic_Twister at 193.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "ActivateCamera")]
    public const int Camera_ActivateCamera = 192;

    /// <summary>
    /// Minimap, zoom in and zoom out take 221 to 223, with CameraDistance at 224 and the
    /// environment intensity ids starting at 225.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Minimap")]
    public const int Camera_Minimap = 221;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "MinimapZoomIn")]
    public const int Camera_MinimapZoomIn = 222;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "MinimapZoomOut")]
    public const int Camera_MinimapZoomOut = 223;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "CameraDistance")]
    public const int Camera_CameraDistance = 224;

    /// <summary>
    /// The head rotation ids run Up 77, Right 78, Left 79, Down 80. This is the same Up, Right,
    /// Left, Down numeric sequence as the Vehicle rearview ids, and it differs from the declared
    /// Up, Down, Left, Right.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Rotate camera up")]
    public const int Camera_HeadUp = 77;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Rotate camera down")]
    public const int Camera_HeadDown = 80;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Rotate camera left")]
    public const int Camera_HeadLeft = 79;

    [ActionIdFieldInfo(categoryName = "Camera", friendlyName = "Rotate camera right")]
    public const int Camera_HeadRight = 78;

    /// <summary>
    /// Debug ids are spread across the whole range, from 12 here to 274 for Lean Debug, so a
    /// debug-only filter has to list them rather than test a range.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Change Exercise")]
    public const int Debug_Change_Exercise = 12;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "EnvironmentTool")]
    public const int Debug_EnvironmentTool = 103;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
    public const int Debug_ShowDynamicsInfo = 106;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "CameraTool")]
    public const int Debug_CameraTool = 114;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
    public const int Debug_ForceFeedbackTool = 117;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "IterateEnvironment")]
    public const int Debug_IterateEnvironment = 120;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "VehicleLightsTool")]
    public const int Debug_VehicleLightsTool = 121;

    /// <summary>
    /// EscapePressed is 124 and falls inside the debug block 120 to 126, between VehicleLightsTool
    /// at 121 and VehicleRainTool at 125.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "EscapePressed")]
    public const int Debug_EscapePressed = 124;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "VehicleRainTool")]
    public const int Debug_VehicleRainTool = 125;

    /// <summary>
    /// The three debug windows take 126, 235 and 238 in declared order, each fitted into a
    /// different numeric gap.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Show Input Debug Window")]
    public const int Debug_InputDebug = 126;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Show Perception Debug Window")]
    public const int Debug_PerceptionDebug = 235;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Show Network Message Debug Window")]
    public const int Debug_NetworkMessageDebug = 238;

    /// <summary>
    /// MonitorSettings is 209 and carries the "Action0" label. It sits between Traffic_Horse at 208
    /// and Traffic_Cow at 210.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
    public const int Debug_MonitorSettings = 209;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Change Spawn Point")]
    public const int Debug_NextSpawnPoint = 130;

    /// <summary>
    /// SpawnStudentOn1 to 4 are 156 to 159, and 5 to 8 are 212 to 215. Indexing as SpawnStudentOn1
    /// + (n - 1) works only up to n = 4; n = 5 gives 160, which is Debug_SpawnPIOn1.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "SpawnStudentOn1")]
    public const int Debug_SpawnStudentOn1 = 156;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "SpawnStudentOn2")]
    public const int Debug_SpawnStudentOn2 = 157;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "SpawnStudentOn3")]
    public const int Debug_SpawnStudentOn3 = 158;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "SpawnStudentOn4")]
    public const int Debug_SpawnStudentOn4 = 159;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "SpawnStudentOn5")]
    public const int Debug_SpawnStudentOn5 = 212;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "SpawnStudentOn6")]
    public const int Debug_SpawnStudentOn6 = 213;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "SpawnStudentOn7")]
    public const int Debug_SpawnStudentOn7 = 214;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "SpawnStudentOn8")]
    public const int Debug_SpawnStudentOn8 = 215;

    /// <summary>
    /// SpawnPIOn1 to 4 are contiguous at 160 to 163, directly after SpawnStudentOn4 and directly
    /// before Cargo_Weight0 at 164.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "SpawnPIOn1")]
    public const int Debug_SpawnPIOn1 = 160;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "SpawnPIOn2")]
    public const int Debug_SpawnPIOn2 = 161;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "SpawnPIOn3")]
    public const int Debug_SpawnPIOn3 = 162;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "SpawnPIOn4")]
    public const int Debug_SpawnPIOn4 = 163;

    /// <summary>
    /// Spawning in front and behind uses 219 and 220, both labelled "Action0".
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
    public const int Debug_SpawnInFrontStudent = 219;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
    public const int Debug_SpawnBehindStudent = 220;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "AWSCameraConfigurator")]
    public const int Debug_AWSCameraConfigurator = 237;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Profiling Window")]
    public const int Debug_ProfilingWindow = 247;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Wind Debug")]
    public const int Debug_WindDebug = 250;

    [ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Lean Debug")]
    public const int Debug_LeanDebug = 274;

    /// <summary>
    /// The eight light toggles are contiguous from 13 to 20 in declared order. They sit between
    /// Debug_Change_Exercise at 12 and Menu_Menu_Left at 21.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Lights", friendlyName = "Emergency Lights")]
    public const int Lights_Emergency_Lights = 13;

    [ActionIdFieldInfo(categoryName = "Lights", friendlyName = "Sidelight")]
    public const int Lights_Sidelight = 14;

    [ActionIdFieldInfo(categoryName = "Lights", friendlyName = "Dipped Beam Headlights")]
    public const int Lights_Dipped_Beam_Headlights = 15;

    [ActionIdFieldInfo(categoryName = "Lights", friendlyName = "Full Beam Headlights")]
    public const int Lights_Full_Beam_Headlights = 16;

    [ActionIdFieldInfo(categoryName = "Lights", friendlyName = "Turn Left Signal")]
    public const int Lights_Turn_Left_Signal = 17;

    [ActionIdFieldInfo(categoryName = "Lights", friendlyName = "Turn Right Signal")]
    public const int Lights_Turn_Right_Signal = 18;

    [ActionIdFieldInfo(categoryName = "Lights", friendlyName = "Front Fog Lamps")]
    public const int Lights_Front_Fog_Lamps = 19;

    [ActionIdFieldInfo(categoryName = "Lights", friendlyName = "Rear Fog Lamps")]
    public const int Lights_Rear_Fog_Lamps = 20;

    /// <summary>
    /// Stepping to the next or previous light uses 142 and 143, separate from the direct toggles at
    /// 13 to 20.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Lights", friendlyName = "Next secuencial light")]
    public const int Lights_NextLight = 142;

    [ActionIdFieldInfo(categoryName = "Lights", friendlyName = "Previous secuencial light")]
    public const int Lights_PreviousLight = 143;

    /// <summary>
    /// The first traffic block is 24 to 27 and 29 to 32, so 28 belongs to no constant here.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Pause Traffic")]
    public const int Traffic_Pause_Traffic = 24;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Traffic Jam")]
    public const int Traffic_Traffic_Jam = 25;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Clean Traffic")]
    public const int Traffic_Clean_Traffic = 26;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Emcy Car")]
    public const int Traffic_Emcy_Car = 27;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Truck")]
    public const int Traffic_Truck = 29;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Motorcycle")]
    public const int Traffic_Motorcycle = 30;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Crossing Entity")]
    public const int Traffic_Crossing_Entity = 31;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Pedestrian")]
    public const int Traffic_Pedestrian = 32;

    /// <summary>
    /// Accident, Broken Car and Bicycle are 184 to 186, Pedestrian0 is 188 and Animal is 190,
    /// leaving 187 and 189 unused. Twister is 193.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Accident")]
    public const int Traffic_Accident = 184;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Broken Car")]
    public const int Traffic_Broken_Car = 185;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Bicycle")]
    public const int Traffic_Bicycle = 186;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Twister")]
    public const int Traffic_Twister = 193;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Pedestrian0")]
    public const int Traffic_Pedestrian0 = 188;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Animal")]
    public const int Traffic_Animal = 190;

    /// <summary>
    /// Dog and Horse are 207 and 208, and Cow and Pig are 210 and 211. The 209 between them is
    /// Debug_MonitorSettings.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Dog")]
    public const int Traffic_Dog = 207;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Horse")]
    public const int Traffic_Horse = 208;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Cow")]
    public const int Traffic_Cow = 210;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Pig")]
    public const int Traffic_Pig = 211;

    /// <summary>
    /// The two bus stop ids are 182 and 183, directly before Accident at 184, and both are labelled
    /// "Action0".
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Action0")]
    public const int Traffic_BusStopRequest = 182;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "Action0")]
    public const int Traffic_BusStopWithTravelers = 183;

    /// <summary>
    /// Intensity ids run opposite to their declared order: None 196, High 197, Mid 198, Low 199. A
    /// comparison such as id &gt; Traffic_TrafficIntensityNone does not express "more traffic", so
    /// each level must be matched by name.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "TrafficIntensityNone")]
    public const int Traffic_TrafficIntensityNone = 196;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "TrafficIntensityLow")]
    public const int Traffic_TrafficIntensityLow = 199;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "TrafficIntensityMid")]
    public const int Traffic_TrafficIntensityMid = 198;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "TrafficIntensityHigh")]
    public const int Traffic_TrafficIntensityHigh = 197;

    /// <summary>
    /// Difficult, Immediate and Easy are 216, 217 and 218, an order unrelated to distance, so these
    /// ids carry no ranking.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "ObstacleDistanceDifficult")]
    public const int Traffic_ObstacleDistanceDifficult = 216;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "ObstacleDistanceImmediate")]
    public const int Traffic_ObstacleDistanceImmediate = 217;

    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "ObstacleDistanceEasy")]
    public const int Traffic_ObstacleDistanceEasy = 218;

    /// <summary>
    /// CrossingEntityClean is 251, unrelated to Traffic_Crossing_Entity at 31.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Traffic", friendlyName = "CrossingEntityClean")]
    public const int Traffic_CrossingEntityClean = 251;

    /// <summary>
    /// The early breakdowns are 46 to 51 and then 53, leaving 52 unused. The later ones run from
    /// 172 with 173 unused and then 174 to 181.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "No Fuel")]
    public const int Breakdown_No_Fuel = 46;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break Mirror")]
    public const int Breakdown_Break_Mirror = 47;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break Glass")]
    public const int Breakdown_Break_Glass = 48;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Wheel Puncture")]
    public const int Breakdown_Wheel_Puncture = 49;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break Brakes")]
    public const int Breakdown_Break_Brakes = 50;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Overheating")]
    public const int Breakdown_Overheating = 51;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Wheel Misalignment")]
    public const int Breakdown_Wheel_Misalignment = 53;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break Suspension")]
    public const int Breakdown_Break_Suspension = 172;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break Lights")]
    public const int Breakdown_Break_Lights = 174;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break Left Mirror")]
    public const int Breakdown_Break_Left_Mirror = 175;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break Right Mirror")]
    public const int Breakdown_Break_Right_Mirror = 176;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break Clutch")]
    public const int Breakdown_Break_Clutch = 177;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break Motor")]
    public const int Breakdown_Break_Motor = 178;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break Fifth Wheel")]
    public const int Breakdown_Break_Fifth_Wheel = 179;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break Door")]
    public const int Breakdown_Break__Door = 180;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break Steer")]
    public const int Breakdown_Break_Steer = 181;

    /// <summary>
    /// FixAll is 191, outside both breakdown blocks.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "FixAll")]
    public const int Breakdown_FixAll = 191;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "MudGlass")]
    public const int Breakdown_MudGlass = 194;

    /// <summary>
    /// The breakdown ids are ABS 244, ESP 245 and ASR 246, so numeric order differs from the
    /// declared order. The matching Special Systems toggles are separate ids at 69, 70 and 240.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break ABS")]
    public const int Breakdown_Break_ABS = 244;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break ASR")]
    public const int Breakdown_Break_ASR = 246;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break ESP")]
    public const int Breakdown_Break_ESP = 245;

    /// <summary>
    /// FrontBrake is 267 and RearBrake 266, descending against declared order. Hydraulic System
    /// follows at 269, after Motorcycle_Maneuver at 268.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break FrontBrake")]
    public const int Breakdown_Break_FrontBrake = 267;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break RearBrake")]
    public const int Breakdown_Break_RearBrake = 266;

    [ActionIdFieldInfo(categoryName = "Vehicle Breakdowns", friendlyName = "Break Hydraulic System")]
    public const int Breakdown_Break_Hydraulic_System = 269;

    /// <summary>
    /// Coupling the fifth wheel is 145, a different id from Breakdown_Break_Fifth_Wheel at 179. The
    /// trailer-only brake is 141, just below Lights_NextLight at 142.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Trailer", friendlyName = "Fifth Wheel")]
    public const int Trailer_FifthWheel = 145;

    [ActionIdFieldInfo(categoryName = "Trailer", friendlyName = "A brake only for trailers")]
    public const int Trailer_TrailerBrake = 141;

    /// <summary>
    /// Weight ids do not rise with weight: 0 is 164, 75 is 165, 50 is 166, 25 is 167 and 100 is
    /// 168. A value of 166 therefore means 50, not the third step upward, and any percentage must
    /// come from a name-based mapping.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "Weight0")]
    public const int Cargo_Weight0 = 164;

    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "Weight25")]
    public const int Cargo_Weight25 = 167;

    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "Weight50")]
    public const int Cargo_Weight50 = 166;

    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "Weight75")]
    public const int Cargo_Weight75 = 165;

    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "Action0")]
    public const int Cargo_Weight100 = 168;

    /// <summary>
    /// Longitudinal placement uses Front 169, Back 170, Center 171. Lateral placement uses Left
    /// 200, Center 201, Right 202. Vertical placement uses Center 203, Down 204, Up 205. The
    /// position of the center id differs between the three axes.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "LoadLongitudinalFront")]
    public const int Cargo_LoadLongitudinalFront = 169;

    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "LoadLongitudinalBack")]
    public const int Cargo_LoadLongitudinalBack = 170;

    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "LoadLongitudinalCenter")]
    public const int Cargo_LoadLongitudinalCenter = 171;

    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "LoadLateralLeft")]
    public const int Cargo_LoadLateralLeft = 200;

    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "LoadLateralRight")]
    public const int Cargo_LoadLateralRight = 202;

    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "LoadLateralCenter")]
    public const int Cargo_LoadLateralCenter = 201;

    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "LoadVerticalUp")]
    public const int Cargo_LoadVerticalUp = 205;

    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "LoadVerticalDown")]
    public const int Cargo_LoadVerticalDown = 204;

    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "LoadVerticalCenter")]
    public const int Cargo_LoadVerticalCenter = 203;

    /// <summary>
    /// Viscosity runs Low 241, Mid 242, High 243 in numeric order, although Mid is declared last.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "LowViscosity")]
    public const int Cargo_LowViscosity = 241;

    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "HighViscosity")]
    public const int Cargo_HighViscosity = 243;

    [ActionIdFieldInfo(categoryName = "Cargo", friendlyName = "MidViscosity")]
    public const int Cargo_MidViscosity = 242;

    /// <summary>
    /// DifferentialLock is 239 and ESP 240, while ABS and ASR are 69 and 70, so the four driving
    /// aids form no common range.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Special Systems", friendlyName = "DifferentialLock")]
    public const int Special_Systems_DifferentialLock = 239;

    [ActionIdFieldInfo(categoryName = "Special Systems", friendlyName = "ABS")]
    public const int Special_Systems_ABS = 69;

    [ActionIdFieldInfo(categoryName = "Special Systems", friendlyName = "ASR")]
    public const int Special_Systems_ASR = 70;

    [ActionIdFieldInfo(categoryName = "Special Systems", friendlyName = "ESP")]
    public const int Special_Systems_ESP = 240;

    /// <summary>
    /// Main Door is 144 and Secondary Doors 146, with Trailer_FifthWheel at 145 between them.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Special Systems", friendlyName = "Main Door")]
    public const int Special_Systems_MainDoor = 144;

    [ActionIdFieldInfo(categoryName = "Special Systems", friendlyName = "Secondary Doors")]
    public const int Special_Systems_SecondaryDoors = 146;

    /// <summary>
    /// ChangeDaytime is 65, inside the gearbox range, and ChangeWeather is 116. Both are far from
    /// the direct time and weather setters below.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "ChangeDaytime")]
    public const int Environment_ChangeDaytime = 65;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "ChangeWeather")]
    public const int Environment_ChangeWeather = 116;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "Fog")]
    public const int Environment_Fog = 127;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "Oil")]
    public const int Environment_Oil = 129;

    /// <summary>
    /// DegradedAsphalt is 195, between Breakdown_MudGlass at 194 and Traffic_TrafficIntensityNone
    /// at 196. Aquaplaning is 147, just before the time setters.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "DegradedAsphalt")]
    public const int Environment_DegradedAsphalt = 195;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "Aquaplaning")]
    public const int Environment_Aquaplaning = 147;

    /// <summary>
    /// Day, Dusk, Night and Dawn are contiguous from 148 to 151 in declared order.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "SetTimeDay")]
    public const int Environment_SetTimeDay = 148;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "SetTimeDusk")]
    public const int Environment_SetTimeDusk = 149;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "SetTimeNight")]
    public const int Environment_SetTimeNight = 150;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "SetTimeDawn")]
    public const int Environment_SetTimeDawn = 151;

    /// <summary>
    /// Sunny 152, Icy 153, Cloudy 154 and Rainy 155 are contiguous, but in the reverse of their
    /// declared order after Sunny. Hail and Snow are outside the block at 206 and 227.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "SetWeatherSunny")]
    public const int Environment_SetWeatherSunny = 152;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "SetWeatherRainy")]
    public const int Environment_SetWeatherRainy = 155;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "SetWeatherCloudy")]
    public const int Environment_SetWeatherCloudy = 154;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "SetWeatherIcy")]
    public const int Environment_SetWeatherIcy = 153;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "SetWeatherHail")]
    public const int Environment_SetWeatherHail = 206;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "SetWeatherSnow")]
    public const int Environment_SetWeatherSnow = 227;

    /// <summary>
    /// Fixed intensities are Low 228, High 229 and Mid 230, not in ascending order. Stepping up and
    /// down uses 225 and 226.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "SetIntensityLow")]
    public const int Environment_SetIntensityLow = 228;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "SetIntensityMid")]
    public const int Environment_SetIntensityMid = 230;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "SetIntensityHigh")]
    public const int Environment_SetIntensityHigh = 229;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "UpIntensityWeather")]
    public const int Environment_UpIntensityWeather = 225;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "DownIntensityWeather")]
    public const int Environment_DownIntensityWeather = 226;

    /// <summary>
    /// DustCloud is 252, directly after Traffic_CrossingEntityClean at 251 and the last id before
    /// the Motorcycle range at 261.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "DustCloud")]
    public const int Environment_DustCloud = 252;

    /// <summary>
    /// Snow thickness ids do not follow depth: 0 is 270, 30 is 271, 15 is 272 and 40 is 273. A
    /// depth must be matched per constant, never computed from the offset to ThicknessSnow0.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "ThicknessSnow0")]
    public const int Environment_ThicknessSnow0 = 270;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "ThicknessSnow15")]
    public const int Environment_ThicknessSnow15 = 272;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "ThicknessSnow30")]
    public const int Environment_ThicknessSnow30 = 271;

    [ActionIdFieldInfo(categoryName = "Environment", friendlyName = "ThicknessSnow40")]
    public const int Environment_ThicknessSnow40 = 273;

    /// <summary>
    /// Lift and Turn Left are 275 and 276, but Turn Right is 295. SnowPlow_Turn_Left + 1 is 277,
    /// which is Motorcycle_FallOff.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "SnowPlow", friendlyName = "Lift")]
    public const int SnowPlow_Lift = 275;

    [ActionIdFieldInfo(categoryName = "SnowPlow", friendlyName = "Turn Left")]
    public const int SnowPlow_Turn_Left = 276;

    [ActionIdFieldInfo(categoryName = "SnowPlow", friendlyName = "Turn Right")]
    public const int SnowPlow_Turn_Right = 295;

    /// <summary>
    /// The two light ids are 284 and 286, separate from Forklift_RotaryLights at 315.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "SnowPlow", friendlyName = "Snowplow Emergency Lights")]
    public const int SnowPlow_Snowplow_Emergency_Lights = 284;

    [ActionIdFieldInfo(categoryName = "SnowPlow", friendlyName = "Snowplow Rotary Lights")]
    public const int SnowPlow_Snowplow_Rotary_Lights = 286;

    /// <summary>
    /// Blade Control, Floating Mode and Salt Control take 288 to 290, while Salt Spreader Level is
    /// 303, after the Machinery block.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "SnowPlow", friendlyName = "Blade Control")]
    public const int SnowPlow_Blade_Control = 288;

    [ActionIdFieldInfo(categoryName = "SnowPlow", friendlyName = "Floating Mode")]
    public const int SnowPlow_Floating_Mode = 289;

    [ActionIdFieldInfo(categoryName = "SnowPlow", friendlyName = "Salt Control")]
    public const int SnowPlow_Salt_Control = 290;

    [ActionIdFieldInfo(categoryName = "SnowPlow", friendlyName = "Salt Spreader Level")]
    public const int SnowPlow_Salt_Spreader_Level = 303;

    /// <summary>
    /// These three adjustment ids take 279 to 281. They are separate from the Vehicle rearview ids
    /// at 71 to 76, so a handler for mirror input must accept both sets if it serves both.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Rearviews", friendlyName = "Horizontal Adjustment")]
    public const int Rearviews_HorizontalAdjustment = 279;

    [ActionIdFieldInfo(categoryName = "Rearviews", friendlyName = "Vertical Adjustment")]
    public const int Rearviews_VerticalAdjustment = 280;

    [ActionIdFieldInfo(categoryName = "Rearviews", friendlyName = "Adjustment Mode")]
    public const int Rearviews_AdjustmentMode = 281;

    /// <summary>
    /// The Machinery ids fill 296 to 302 without gaps, but not in declared order: Boom is the
    /// lowest at 296 and Swing the highest at 302.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Machinery", friendlyName = "Swing")]
    public const int Machinery_Swing = 302;

    [ActionIdFieldInfo(categoryName = "Machinery", friendlyName = "Boom")]
    public const int Machinery_Boom = 296;

    [ActionIdFieldInfo(categoryName = "Machinery", friendlyName = "Stick")]
    public const int Machinery_Stick = 301;

    [ActionIdFieldInfo(categoryName = "Machinery", friendlyName = "Bucket")]
    public const int Machinery_Bucket = 297;

    [ActionIdFieldInfo(categoryName = "Machinery", friendlyName = "Dump")]
    public const int Machinery_Dump = 298;

    [ActionIdFieldInfo(categoryName = "Machinery", friendlyName = "TracksForwards")]
    public const int Machinery_TracksForwards = 299;

    [ActionIdFieldInfo(categoryName = "Machinery", friendlyName = "TracksSideways")]
    public const int Machinery_TracksSideways = 300;

    /// <summary>
    /// The friendly name "Lift" is also used by SnowPlow_Lift, so labels repeat across categories.
    /// A label lookup needs the category and the name together.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Forklift", friendlyName = "Lift")]
    public const int Forklift_Forklift = 304;

    [ActionIdFieldInfo(categoryName = "Forklift", friendlyName = "Tilt")]
    public const int Forklift_Tilt = 305;

    [ActionIdFieldInfo(categoryName = "Forklift", friendlyName = "SideShift")]
    public const int Forklift_SideShift = 307;

    [ActionIdFieldInfo(categoryName = "Forklift", friendlyName = "ForwardShift")]
    public const int Forklift_ForwardShift = 306;

    [ActionIdFieldInfo(categoryName = "Forklift", friendlyName = "LowGas")]
    public const int Forklift_LowGas = 308;

    [ActionIdFieldInfo(categoryName = "Forklift", friendlyName = "WaBrake")]
    public const int Forklift_WaBrake = 309;

    [ActionIdFieldInfo(categoryName = "Forklift", friendlyName = "AccesorieControl")]
    public const int Forklift_AccesorieControl = 310;

    /// <summary>
    /// The retractable fork ids take 311 to 314, with Forwardshift at 313 and Sideshift at 314, the
    /// reverse of their declared order. The plain fork ids follow the same pattern, with
    /// ForwardShift at 306 and SideShift at 307.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Forklift", friendlyName = "RetractableForkTilt")]
    public const int Forklift_RetractableForkTilt = 311;

    [ActionIdFieldInfo(categoryName = "Forklift", friendlyName = "RetractableForkLift")]
    public const int Forklift_RetractableForkLift = 312;

    [ActionIdFieldInfo(categoryName = "Forklift", friendlyName = "RetractableForkSideshift")]
    public const int Forklift_RetractableForkSideshift = 314;

    [ActionIdFieldInfo(categoryName = "Forklift", friendlyName = "RetractableForkForwardshift")]
    public const int Forklift_RetractableForkForwardshift = 313;

    [ActionIdFieldInfo(categoryName = "Forklift", friendlyName = "RotaryLights")]
    public const int Forklift_RotaryLights = 315;

    [ActionIdFieldInfo(categoryName = "Forklift", friendlyName = "TurtleMode")]
    public const int Forklift_TurtleMode = 316;

    /// <summary>
    /// TinesPoints is 317, the largest value in the class. A table indexed directly by these ids
    /// needs 318 slots, from 0 to 317, even though many slots match no constant.
    /// </summary>
    [ActionIdFieldInfo(categoryName = "Forklift", friendlyName = "TinesPoints")]
    public const int Forklift_TinesPoints = 317;
}
