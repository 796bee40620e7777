using System.Collections.Generic;
using System.Linq;
using Rewired;

/// <summary>
/// What the input manager's editor data holds, given to the Rewired stand-in by the boot scene:
/// the action table (the pedals, the wheel, the trailer brake and the levers the vehicles' input
/// modules read as axes: lean, manoeuvre, plough, salt level, machinery arms and tracks, fork), the products' input
/// player, the cabin's custom controller "Babel" with the elements the truck cabin's controller
/// sets (the controller every product file takes), and the player's map of it: each element to
/// the action of its name, the others to the actions listed below; the on-screen controls'
/// controller "OnGUI" (an element for every action, which they set by its name) and the relayed
/// actions' controller "Net" (a button for every button action), each element named after its
/// action and mapped to it. The project's own code does the rest: the cabin's, on-screen and
/// relayed sources find their controller by the player and tag and set its elements each input
/// update, RewiredInputSystem reads the player's actions.
/// </summary>
public static class InputManagerData
{
    public const string PlayerName = "Default";
    public const string BabelTag = "Babel";
    public const string OnGUITag = "OnGUI";
    public const string NetTag = "Net";

    private static readonly int[] Axes =
    {
        RewiredActions.Vehicle_Brake, RewiredActions.Vehicle_Throttle, RewiredActions.Vehicle_Clutch,
        RewiredActions.Vehicle_Wheel, RewiredActions.Trailer_TrailerBrake,
        RewiredActions.Motorcycle_Lean, RewiredActions.Motorcycle_Maneuver,
        RewiredActions.SnowPlow_Lift, RewiredActions.SnowPlow_Turn_Left, RewiredActions.SnowPlow_Turn_Right,
        RewiredActions.SnowPlow_Salt_Spreader_Level,
        RewiredActions.Machinery_Swing, RewiredActions.Machinery_Boom, RewiredActions.Machinery_Stick,
        RewiredActions.Machinery_Bucket, RewiredActions.Machinery_Dump, RewiredActions.Machinery_TracksForwards,
        RewiredActions.Machinery_TracksSideways,
        RewiredActions.Forklift_Forklift, RewiredActions.Forklift_Tilt, RewiredActions.Forklift_SideShift,
        RewiredActions.Forklift_ForwardShift
    };

    /// <summary>The elements the truck cabin's controller sets on the controller tagged "Babel".</summary>
    public static readonly string[] BabelAxes = { "Brake", "TrailerBrake", "Throttle", "Clutch", "Wheel" };

    public static readonly string[] BabelButtons =
    {
        "LeftBlinker", "RightBlinker", "DPadDown", "DPadUp", "DPadRight", "DPadLeft", "DPadCenter", "Claxon",
        "PositionLights", "BeamLights", "FullBeamLights", "Escape", "FrontFogLights", "BackFogLights",
        "Wiper1", "Wiper2", "Wiper3", "Water", "Key1", "Key2", "Warning", "HandBrake", "Belt", "MainDoor",
        "SecondaryDoors", "DifferentialLock", "ABS", "ASR", "Retarder0", "Retarder1", "Retarder2", "Retarder3",
        "Retarder4", "Retarder5", "FullGearUp", "FullGearDown", "MidGearUp", "MidGearDown", "SecuencialGearN",
        "AutomaticModeUp", "AutomaticModeDown", "MultifunctionLeverBack", "MultifunctionLeverFront",
        "MultifunctionLeverUp", "MultifunctionLeverButton", "MultifunctionLeverRotUp", "MultifunctionLeverRotDown",
        "MultifunctionLeverRotButton", "SplitterUp", "SplitterDown", "GearR1", "GearN", "Gear1", "Gear2", "Gear3",
        "Gear4", "Gear5", "Gear6", "Gear7", "Gear8"
    };

    /// <summary>The cabin's elements whose action has another name.</summary>
    private static readonly Dictionary<string, int> OtherNames = new Dictionary<string, int>
    {
        { "HandBrake", RewiredActions.Vehicle_Handbrake },
        { "Claxon", RewiredActions.Vehicle_Horn },
        { "Wiper1", RewiredActions.Vehicle_WiperSlow },
        { "Wiper2", RewiredActions.Vehicle_WiperMid },
        { "Wiper3", RewiredActions.Vehicle_WiperFast },
        { "LeftBlinker", RewiredActions.Lights_Turn_Left_Signal },
        { "RightBlinker", RewiredActions.Lights_Turn_Right_Signal },
        { "PositionLights", RewiredActions.Lights_Sidelight },
        { "BeamLights", RewiredActions.Lights_Dipped_Beam_Headlights },
        { "FullBeamLights", RewiredActions.Lights_Full_Beam_Headlights },
        { "FrontFogLights", RewiredActions.Lights_Front_Fog_Lamps },
        { "BackFogLights", RewiredActions.Lights_Rear_Fog_Lamps },
        { "Warning", RewiredActions.Lights_Emergency_Lights },
        { "DPadUp", RewiredActions.Menu_Menu_Up },
        { "DPadDown", RewiredActions.Menu_Menu_Down },
        { "DPadLeft", RewiredActions.Menu_Menu_Left },
        { "DPadRight", RewiredActions.Menu_Menu_Right },
        { "DPadCenter", RewiredActions.Menu_Menu_Accept },
        { "Escape", RewiredActions.Menu_Previous_Menu },
        { "MultifunctionLeverFront", RewiredActions.Multifunction_Lever_Lever_Front },
        { "MultifunctionLeverBack", RewiredActions.Multifunction_Lever_Lever_Back },
        { "MultifunctionLeverUp", RewiredActions.Multifunction_Lever_Lever_Up },
        { "MultifunctionLeverButton", RewiredActions.Multifunction_Lever_Lever_Button }
    };

    public static void SetUp()
    {
        ReInput.mapping.AddActions(typeof(RewiredActions), Axes);
        Player player = ReInput.players.AddPlayer(PlayerName);
        CustomController babel = ReInput.controllers.CreateCustomController(BabelTag, BabelAxes, BabelButtons);
        ControllerMap map = player.controllers.maps.AddMap(babel, "Default", "Default");
        foreach (string element in BabelAxes.Concat(BabelButtons))
        {
            InputAction action = ReInput.mapping.Actions.FirstOrDefault(a => a.name == element);
            if (action != null)
            {
                map.AddElementMap(element, action.id);
            }
            else if (OtherNames.TryGetValue(element, out int actionId))
            {
                map.AddElementMap(element, actionId);
            }
        }

        InputAction[] axes = ReInput.mapping.Actions.Where(a => a.type == InputActionType.Axis).ToArray();
        InputAction[] buttons = ReInput.mapping.Actions.Where(a => a.type == InputActionType.Button).ToArray();
        AddActionsController(player, OnGUITag, axes, buttons);
        AddActionsController(player, NetTag, new InputAction[0], buttons);
    }

    /// <summary>A custom controller of the player whose elements are the actions they are named after.</summary>
    private static void AddActionsController(Player player, string tag, InputAction[] axes, InputAction[] buttons)
    {
        CustomController controller = ReInput.controllers.CreateCustomController(tag,
            axes.Select(a => a.name).ToArray(), buttons.Select(a => a.name).ToArray());
        ControllerMap map = player.controllers.maps.AddMap(controller, "Default", "Default");
        foreach (InputAction action in axes.Concat(buttons))
        {
            map.AddElementMap(action.name, action.id);
        }
    }
}
