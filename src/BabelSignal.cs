/*
 * Named handles for Babel signals: each wraps the Name string that BabelInput passes to the
 * SMKBabel read and write calls. The predefined handles are public static fields built with
 * literal names through the private constructor. CreateSignal makes ad hoc handles whose name
 * first goes through StringUtils.ToBabelSignalString. GetAllSignals finds the predefined handles
 * by reflection, so declaring another public static BabelSignal field is enough to include it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class BabelSignal
{

    #region Owner

    /// <summary>
    /// Stores the name as given. Only the fields below and CreateSignal can create instances.
    /// </summary>
    private BabelSignal(string name)
    {
        Name = name;
    }

    #endregion Owner

    #region Properties

    /// <summary>
    /// Equality is not overridden, so two handles with the same Name are different objects but read
    /// and write the same hardware value.
    /// </summary>
    public string Name { get; private set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// The handle returned here is not a field, so GetAllSignals never lists it.
    /// </summary>
    public static BabelSignal CreateSignal(string name)
    {
        return new BabelSignal(StringUtils.ToBabelSignalString(name));
    }

    public static List<BabelSignal> GetAllSignals()
    {
        // Type.GetFields with no flags returns only public fields. The filter then keeps the
        // static ones typed exactly as BabelSignal, and GetValue(null) reads each current value. A
        // new list is built on every call, and because the fields are not readonly, a reassigned
        // field yields its new handle. Reflection does not promise declaration order.
        return typeof(BabelSignal)
            .GetFields()
            .Where(FieldIsBabelSignal)
            .Select(field => (BabelSignal)field.GetValue(null))
            .ToList()
            ;
    }

    private static bool FieldIsBabelSignal(FieldInfo field)
    {
        // A field of another type, such as a list of signals, is excluded even if it holds
        // handles.
        return field.FieldType == typeof(BabelSignal)
            && field.IsPublic
            && field.IsStatic
            ;
    }

    #endregion Methods

    #region Members to move to a different place when we will have more Labels and XMLConl files

    /// <summary>
    /// Read as buttons by the Babel controllers and copied to Rewired elements of the same name.
    /// </summary>
    public static BabelSignal LeftBlinker = new BabelSignal("INTIZQ");
    public static BabelSignal RightBlinker = new BabelSignal("INTDER");
    /// <summary>
    /// Brake is read as an axis by the lift controller.
    /// </summary>
    public static BabelSignal Brake = new BabelSignal("BRAKE");
    public static BabelSignal TrailerBrake = new BabelSignal("BRAKE_R");

    /// <summary>
    /// Pressing DPadUp and DPadDown together also produces the Escape button.
    /// </summary>
    public static BabelSignal DPadDown = new BabelSignal("ESPDOWN");
    public static BabelSignal DPadUp = new BabelSignal("ESPUP");
    public static BabelSignal DPadRight = new BabelSignal("ESPRIGHT");
    public static BabelSignal DPadLeft = new BabelSignal("ESPLEFT");
    public static BabelSignal DPadCenter = new BabelSignal("ESPSEL");

    public static BabelSignal Claxon = new BabelSignal("CLAXON");

    /// <summary>
    /// In the lift mapping, the FullBeamLights element is fed from LiftLights instead of
    /// FullBeamLights.
    /// </summary>
    public static BabelSignal PositionLights = new BabelSignal("LUZPOS");
    public static BabelSignal BeamLights = new BabelSignal("LUZCRUCE");
    public static BabelSignal FullBeamLights = new BabelSignal("LUZLARGA");
    public static BabelSignal FrontFogLights = new BabelSignal("FOGDEL");
    public static BabelSignal BackFogLights = new BabelSignal("FOGTRAS");

    public static BabelSignal Wiper1 = new BabelSignal("WIPER1");
    public static BabelSignal Wiper2 = new BabelSignal("WIPER2");
    public static BabelSignal Wiper3 = new BabelSignal("WIPER3");

    public static BabelSignal Water = new BabelSignal("AGUA");

    /// <summary>
    /// The lift and bike mappings copy Key1 to Key1 but feed the Key2 element from Ignition.
    /// </summary>
    public static BabelSignal Key1 = new BabelSignal("KEY1");
    public static BabelSignal Key2 = new BabelSignal("KEY2");

    /// <summary>
    /// Read as analog axes, with no 0.5 threshold. The lift mapping feeds the Clutch element from
    /// LowGas instead.
    /// </summary>
    public static BabelSignal Throttle = new BabelSignal("GAS");
    public static BabelSignal Clutch = new BabelSignal("CLUTCH");

    public static BabelSignal Warning = new BabelSignal("WARNING");

    public static BabelSignal HandBrake = new BabelSignal("FMANO");
    public static BabelSignal Belt = new BabelSignal("BELT");

    /// <summary>
    /// Scaled in ScaleWheelValue before reaching the Wheel element; the bike reads Steer instead.
    /// </summary>
    public static BabelSignal Wheel = new BabelSignal("WHEEL");

    /// <summary>
    /// Read as an axis and rounded to a gear number in RemapGearAxisToButtons.
    /// </summary>
    public static BabelSignal Gear = new BabelSignal("GEAR");

    public static BabelSignal Retarder1 = new BabelSignal("RET1");
    public static BabelSignal Retarder2 = new BabelSignal("RET2");
    public static BabelSignal Retarder3 = new BabelSignal("RET3");
    public static BabelSignal Retarder4 = new BabelSignal("RET4");
    public static BabelSignal Retarder5 = new BabelSignal("RET5");

    public static BabelSignal DifferentialLock = new BabelSignal("TRAC");

    public static BabelSignal ASR = new BabelSignal("ASR");
    public static BabelSignal ABS = new BabelSignal("ABS");

    /// <summary>
    /// GEARSW_M drives the splitter pair. GearEnable, GearUp, GearDown, GearNeutral and the two
    /// GearSW signals are read inverted by the base gear helpers.
    /// </summary>
    public static BabelSignal GEARSW_M = new BabelSignal("GEARSW_M");
    public static BabelSignal GearUp = new BabelSignal("GEARUP");
    public static BabelSignal GearDown = new BabelSignal("GEARDOWN");
    public static BabelSignal GearEnable = new BabelSignal("GEARENABLE");
    public static BabelSignal GearNeutral = new BabelSignal("GEARNEUTRAL");
    public static BabelSignal GearSW_Hi = new BabelSignal("GEARSW_A_HI");
    public static BabelSignal GearSW_Lo = new BabelSignal("GEARSW_A_LO");

    public static BabelSignal OpenDoor1 = new BabelSignal("OPEDOOR1");
    public static BabelSignal OpenDoor2 = new BabelSignal("OPEDOOR2");

    public static BabelSignal MultifunctionLeverBack = new BabelSignal("TEMPNEAR");
    public static BabelSignal MultifunctionLeverFront = new BabelSignal("TEMPDOWN");
    public static BabelSignal MultifunctionLeverUp = new BabelSignal("TEMPUP");
    public static BabelSignal MultifunctionLeverButton = new BabelSignal("LIMBUTT");

    public static BabelSignal MultifunctionLeverRotUp = new BabelSignal("FRECORTA");
    public static BabelSignal MultifunctionLeverRotDown = new BabelSignal("FRELARGA");
    public static BabelSignal MultifunctionLeverRotButton = new BabelSignal("ART");

    /// <summary>
    /// Steer and Swing become the bike's Wheel and Lean axes after scaling. Ignition feeds Key2,
    /// and KillSwitch, Kickstand and the two brakes are copied directly.
    /// </summary>
    public static BabelSignal Steer = new BabelSignal("STEER");
    public static BabelSignal RightWeightSensor = new BabelSignal("RWEIGHT");
    public static BabelSignal LeftWeightSensor = new BabelSignal("LWEIGHT");
    public static BabelSignal Swing = new BabelSignal("SWING");
    public static BabelSignal Ignition = new BabelSignal("IGNITION");
    public static BabelSignal KillSwitch = new BabelSignal("CORTE");
    public static BabelSignal Kickstand = new BabelSignal("PATA");
    public static BabelSignal FrontBrake = new BabelSignal("FBRAKE");
    public static BabelSignal RearBrake = new BabelSignal("RBRAKE");
    /// <summary>
    /// Copied straight to the bike's FullGearUp, MidGearUp, MidGearDown and FullGearDown buttons.
    /// </summary>
    public static BabelSignal FullGearUp = new BabelSignal("GEARUP2");
    public static BabelSignal MiddleGearUp = new BabelSignal("GEARUP1");
    public static BabelSignal MiddleGearDown = new BabelSignal("GEARDW1");
    public static BabelSignal FullGearDown = new BabelSignal("GEARDW2");

    public static BabelSignal BladeControl = new BabelSignal("PALON");
    public static BabelSignal UpBlade = new BabelSignal("PALUP");
    public static BabelSignal DownBlade = new BabelSignal("PALDOWN");
    public static BabelSignal TurnLeftBladeToTheLeft = new BabelSignal("PALL1");
    public static BabelSignal TurnLeftBladeToTheRight = new BabelSignal("PALR1");
    public static BabelSignal FloatingMode = new BabelSignal("PALFLOT");

    public static BabelSignal TurnRightBladeToTheLeft = new BabelSignal("PALL2");
    public static BabelSignal TurnRightBladeToTheRight = new BabelSignal("PALR2");

    public static BabelSignal SaltControl = new BabelSignal("SAL_ON");

    public static BabelSignal SnowplowEmergencyLights = new BabelSignal("WLUZ");
    public static BabelSignal SnowplowRotaryLights = new BabelSignal("GIROF");

    public static BabelSignal LowGas = new BabelSignal("LOWGAS");
    public static BabelSignal WaBrake = new BabelSignal("WABRAKE");

    /// <summary>
    /// Sets 1 and 2 are read as axes and merged in the lift mapping; AccesorieControl1 is also read
    /// as a button there.
    /// </summary>
    public static BabelSignal ForkLift = new BabelSignal("HORQVER1");
    public static BabelSignal ForkTilt = new BabelSignal("HORQINC1");
    public static BabelSignal ForkSideShift = new BabelSignal("HORQLAT1");
    public static BabelSignal AccesorieControl1 = new BabelSignal("HORQEXT1");

    public static BabelSignal RetractableForkLift = new BabelSignal("HORQVER2");
    public static BabelSignal RetractableForkTilt = new BabelSignal("HORQINC2");
    public static BabelSignal RetractableForkSideShift = new BabelSignal("HORQLAT2");
    public static BabelSignal RetractableForkForwardShift = new BabelSignal("HORQEXT2");

    public static BabelSignal RotaryLights = new BabelSignal("GIROFAR");
    /// <summary>
    /// Inverted by the lift mapping before it reaches the TurtleMode element.
    /// </summary>
    public static BabelSignal TurtleMode = new BabelSignal("LIEBRE");

    /// <summary>
    /// Gear_D and Gear_R drive the lift's automatic-mode buttons and GearN.
    /// </summary>
    public static BabelSignal Gear_R = new BabelSignal("MARCHATR");
    public static BabelSignal Gear_D = new BabelSignal("MARCHDEL");
    public static BabelSignal LiftLights = new BabelSignal("LUZWTRAS");

    public static BabelSignal ClutchVibration = new BabelSignal("CLUTCH_F");
    public static BabelSignal WheelVibration = new BabelSignal("WHEEL_F");
    public static BabelSignal GearVibration = new BabelSignal("GEAR_F");
    public static BabelSignal BrakeVibration = new BabelSignal("BRAKE_F");
    public static BabelSignal RPMVibration = new BabelSignal("RPM");

    public static BabelSignal GearLock = new BabelSignal("GLOCKV");

    #endregion Members to move to a different place when we will have more Labels and XMLConl files
}
