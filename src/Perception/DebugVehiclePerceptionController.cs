/*
 * Draws a toggleable IMGUI debug overlay for a vehicle's perception. Start finds a
 * ConsciousnessController and an IVehiclePerceptionController on the same GameObject and
 * subscribes to the perception-debug input action, whose press flips the show flag. While the
 * overlay is shown, OnGUI draws two scrolling panels. One lists the sight, signal, reserved-node
 * and vehicle stimuli held by the consciousness. The other shows the enabled state and readings of
 * the blind-spot, priority, road and parking sensors.
 */
using Perception.Stimulus;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using static UnityEngine.GUILayout;

namespace Perception
{
    public class DebugVehiclePerceptionController : MonoBehaviour
    {
        /// <summary>
        /// Injected by Zenject and used only to subscribe and unsubscribe the toggle handler.
        /// </summary>
        [Inject]
        private IInputService inputService;

        private ConsciousnessController consciousnessController;
        private IVehiclePerceptionController perceptionController;

        private bool show = false;

        /// <summary>
        /// Scroll offsets for the two panels. They are kept across frames because BeginScrollView
        /// returns the updated position, which must be stored for the next OnGUI call.
        /// </summary>
        private Vector2 positionCons = Vector2.zero;
        private Vector2 positionController = Vector2.zero;

        private void Start()
        {
            consciousnessController = GetComponent<ConsciousnessController>();
            perceptionController = GetComponent<IVehiclePerceptionController>();

            inputService.SubscribeButtonPressed(OnButtonPressed, RewiredActions.Debug_PerceptionDebug);
        }

        private void OnDestroy()
        {
            // Unsubscribes with the same handler and action used in Start, so the input service
            // stops calling into a destroyed component.
            inputService.UnsubscribeButtonPressed(OnButtonPressed, RewiredActions.Debug_PerceptionDebug);
        }

        private void OnButtonPressed(InputEventData inputEventData)
        {
            show = !show;
        }

        /// <summary>
        /// OnGUI can run several times per frame for layout and input events. Returning early skips
        /// both panels while the overlay is hidden.
        /// </summary>
        private void OnGUI()
        {
            if (!show)
            {
                return;
            }
            PrintConsciousness();
            PrintController();
        }

        private void PrintConsciousness()
        {
            // Every return path must close the area it opened, which is why the missing-controller
            // branch calls EndArea before returning. Unbalanced Begin and End calls break IMGUI
            // layout.
            BeginArea(RuntimeOnGUIUtils.GenerateAreaRectByScreenPercentages(0.05f, 0.05f, 0.25f, 0.6f));

            if (ObjectUtil.IsNull(consciousnessController))
            {
                PrintLabel("Consciousness Dummy", string.Empty);
                EndArea();
                return;
            }

            positionCons = BeginScrollView(positionCons, GUI.skin.box);

            RuntimeOnGUIUtils.PrintTitle("Entities Detected");
            // Each section enumerates the current list for one stimulus type and draws one boxed
            // row per stimulus. An empty list leaves only the section title.
            foreach (SightStimulus stimulus in consciousnessController.GetSightStimuli())
            {
                BeginHorizontal(GUI.skin.box);
                Label($"{stimulus.Name} : Visible: {stimulus.isVisible}");
                EndHorizontal();
            }

            RuntimeOnGUIUtils.PrintTitle("Priority Signals Detected");
            foreach (var stimulus in consciousnessController.GetTrafficSignalStimuli())
            {
                BeginHorizontal(GUI.skin.box);
                Label($"{stimulus.signalType} : {stimulus.Status}");
                EndHorizontal();
            }

            RuntimeOnGUIUtils.PrintTitle("Reserved Nodes Detected");
            foreach (var stimulus in consciousnessController.GetTrafficNodeStimuli())
            {
                BeginHorizontal(GUI.skin.box);
                Label($"{stimulus.Node} : Pedestrian: {stimulus.PedestrianNode}");
                EndHorizontal();
            }

            RuntimeOnGUIUtils.PrintTitle("Vehicles Detected");
            foreach (var stimulus in consciousnessController.GetTrafficVehicleStimuli())
            {
                BeginHorizontal(GUI.skin.box);
                Label($"{stimulus.VehicleType} : Distance: {stimulus.Distance}");
                EndHorizontal();
            }

            EndScrollView();
            EndArea();
        }

        private void PrintController()
        {
            BeginArea(RuntimeOnGUIUtils.GenerateAreaRectByScreenPercentages(0.3f, 0.05f, 0.25f, 0.6f));
            // This panel keeps its own scroll offset, so it scrolls independently of the
            // consciousness panel.
            positionController = BeginScrollView(positionController, GUI.skin.box);

            // Sensors are drawn in this fixed order. Each sensor prints its enabled flag and
            // returns early when disabled, so only enabled sensors show their readings.
            PrintBlindSpotSensor();
            PrintPriority();
            PrintRoad();
            PrintParkingSensor();

            EndScrollView();
            EndArea();
        }

        private void PrintRoad()
        {
            PrintLabel("Road Enabled: ", perceptionController.IsRoadSensorEnabled);
            if (!perceptionController.IsRoadSensorEnabled)
            {
                return;
            }
            PrintLabel("Is In Correct Lane: ", perceptionController.IsInCorrectLane);
        }

        private void PrintPriority()
        {
            PrintLabel("Priority Enabled: ", perceptionController.IsPrioritySensorEnabled);
            if (!perceptionController.IsPrioritySensorEnabled)
            {
                return;
            }

            // Nested values are printed only when their parent flag is true. For example, Stop
            // Status appears only if HasStop is true, which keeps rows for absent signals out of
            // the panel.
            PrintLabel("Stop: ", perceptionController.HasStop);
            if (perceptionController.HasStop)
            {
                PrintLabel("Stop Status: ", perceptionController.CurrentStopStatus.ToString());
            }

            PrintLabel("Traffic Light: ", perceptionController.HasTrafficLight);
            if (perceptionController.HasTrafficLight)
            {
                PrintLabel("Traffic Light Status: ", perceptionController.CurrentTrafficLightStatus.ToString());
                PrintLabel("Traffic Light Color: ", perceptionController.TrafficLightColor.ToString());
            }

            // The reserved-node, pedestrian-crossing and emergency-vehicle flags print whether or
            // not a stop or traffic light is present.
            PrintLabel("Reserved Node: ", perceptionController.HasSteppedOnReservedNode);
            PrintLabel("Pedestrian Node: ", perceptionController.HasSteppedOnPedestrianCrossing);

            PrintLabel("Emergency Vehicle: ", perceptionController.HasEmergencyVehicleBehind);
            if (perceptionController.HasEmergencyVehicleBehind)
            {
                PrintLabel("Emergency Vehicle Distance: ", perceptionController.EmergencyVehicleDistance.ToString());
            }
        }

        private void PrintBlindSpotSensor()
        {
            PrintLabel("Blind Spot Enabled: ", perceptionController.IsBlindSpotSensorEnabled);
            if (!perceptionController.IsBlindSpotSensorEnabled)
            {
                return;
            }
            PrintLabel("Blind spot: ", perceptionController.IsEntityInBlindSpot);
            PrintLabel("Blind spot on the left: ", perceptionController.IsEntityInBlindSpotOnTheLeft);
            PrintLabel("Blind spot on the right: ", perceptionController.IsEntityInBlindSpotOnTheRight);
        }

        private void PrintParkingSensor()
        {
            PrintLabel("Parking Enabled: ", perceptionController.IsParkingSensorEnabled);
            if (!perceptionController.IsParkingSensorEnabled)
            {
                return;
            }

            PrintLabel("Is Parking Sensor Activated: ", perceptionController.IsParkingSensorActivated);

            // Distances appear only when the sensor is both activated and detecting an entity.
            // Left and right use two decimals, while the comparer uses default float formatting.
            // For example, 1.234 and 0.5 with a comparer of 2 print Left 1.23 | Right 0.50 |
            // Comparer 2.
            if (perceptionController.IsParkingSensorActivated)
            {
                PrintLabel("Is Entity in Parking Sensor: ", perceptionController.IsEntityInParkingSensor);
                if (perceptionController.IsEntityInParkingSensor)
                {
                    float left = perceptionController.LeftDistanceDetectedInParkingSensor;
                    float right = perceptionController.RightDistanceDetectedInParkingSensor;
                    float comparer = perceptionController.ParkingSensorDistanceComparer;
                    string value = string.Format("Left {0:f2} | Right {1:f2} | Comparer {2}", left, right, comparer);
                    PrintLabel("Distance: ", value);
                }
            }
        }

        /// <summary>
        /// Colours the row green for true and red for false, then sets contentColor to white so
        /// that later GUI calls are not tinted.
        /// </summary>
        private void PrintLabel(string name, bool value)
        {
            GUI.contentColor = value ? Color.green : Color.red;
            BeginHorizontal(GUI.skin.box);
            Label(name + value);
            EndHorizontal();
            GUI.contentColor = Color.white;
        }

        /// <summary>
        /// String rows draw in the current content colour with no tint applied.
        /// </summary>
        private void PrintLabel(string name, string value)
        {
            BeginHorizontal(GUI.skin.box);
            Label(name + value);
            EndHorizontal();
        }
    }
}
