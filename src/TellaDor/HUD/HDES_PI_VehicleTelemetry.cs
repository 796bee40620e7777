/*
 * Collects the UI references a telemetry panel needs for four vehicle kinds, with one
 * [Serializable] struct per kind so that Unity serializes each one as a nested block. The per-kind
 * structs reuse three shared groups. Car and Truck carry all three groups, Snowplow has no sliders
 * group, and Motorbike has no main-indicators group. The fields outside the structs apply to every
 * kind: the gear text, the consumption and emissions toggles, the blinkers, the beams and the
 * RootPanel canvas group.
 */
using TellaDor.Services;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HDES_PI_VehicleTelemetry : AbstractHComponentDescriptor
    {
        /// <summary>
        /// The car pedals are Toggles, one each for brake, accelerator and clutch; the shared
        /// groups supply the lamps, the driver-assist images and the three gauge sliders.
        /// </summary>
        [Serializable]
        public struct CarIndicators
        {
            public bool Available;
            public Toggle BrakeToggle;
            public Toggle AcceleratorToggle;
            public Toggle ClutchToggle;

            public MainIndicators BasicIndicatorsImages;
            public OnboardTechnologies OnboardTechnologiesImages;
            public MainSliders BasicSliders;
        }

        /// <summary>
        /// Truck adds a trailer brake toggle, box and door Images, and a retarder Text on top of
        /// the car layout.
        /// </summary>
        [Serializable]
        public struct TruckIndicators
        {
            public bool Available;
            public Toggle TrailerBrakeToggle;
            public Toggle BrakeToggle;
            public Toggle AcceleratorToggle;
            public Toggle ClutchToggle;

            public Image OpenningBoxImage;
            public Image DoorImage;
            public Image MainDoorImage;
            public Image SecondaryDoorImage;
            public Text RetarderText;

            public MainIndicators BasicIndicatorsImages;
            public OnboardTechnologies OnboardTechnologiesImages;
            public MainSliders BasicSliders;
        }

        /// <summary>
        /// Snowplow shows each implement position twice, as a Text and a Slider, for shovel height,
        /// both turning shovels and the salt spreader; it has no MainSliders group.
        /// </summary>
        [Serializable]
        public struct SnowplowIndicators
        {
            public bool Available;

            public Text ShovelHeightText;
            public Text TurningShovel1Text;
            public Text TurningShovel2Text;
            public Text SaltSpreaderText;
            public Text RetarderText;

            public Slider ShovelHeightSlider;
            public Slider TurningShovel1Slider;
            public Slider TurningShovel2Slider;
            public Slider SaltSpreaderSlider;

            public Image BeaconLightImage;
            public Image FloatingModeImage;
            public Image SpreaderSystemImage;

            public MainIndicators BasicIndicatorsImages;
            public OnboardTechnologies OnboardTechnologiesImages;
        }

        [Serializable]
        public struct MotorbikeIndicators
        {
            public bool Available;
            public Toggle BackBrakeToggle;
            public Toggle FrontBrakeToggle;
            public Toggle AcceleratorToggle;
            public Toggle ClutchToggle;

            public Image MotorFailureImage;
            public Image NeutralImage;
            public Image NoFuelImage;

            public OnboardTechnologies OnboardTechnologiesImages;
            public MainSliders BasicSliders;
        }

        [Serializable]
        public struct MainIndicators
        {
            public Image WarningImage;
            public Image PositionBeamImage;
            public Image FrontFogImage;
            public Image WiperImage;
            public Image BeltImage;
            public Image BrakeImage;
        }

        /// <summary>
        /// ESP and ASR each have a second Image for the running state, while ABS and the
        /// differential lock have a single Image each.
        /// </summary>
        [Serializable]
        public struct OnboardTechnologies
        {
            public Image ESPImage;
            public Image ESPRunningImage;

            public Image ABSImage;
            public Image ASRImage;
            public Image ASRRunningImage;
            public Image DifferentialLockImage;
        }

        /// <summary>
        /// Each gauge pairs a Slider with a Text for the same value: degree of rotation, RPM and
        /// speed.
        /// </summary>
        [Serializable]
        public struct MainSliders
        {
            public Slider DegreeRotationSlider;
            public Slider RPMSlider;
            public Slider SpeedSlider;

            public Text DegreeRotationText;
            public Text RPMValueText;
            public Text SpeedValueText;
        }

        public Text GearText;
        public Toggle AverageConsumptionToggle;
        public Toggle InstantConsumptionToggle;
        public Toggle EmissionsToggle;

        public Image LeftBlinkerImage;
        public Image RightBlinkerImage;
        public Image MainBeamImage;
        public Image DippedBeamImage;
        public CanvasGroup RootPanel;

        public CarIndicators CarPanel;

        public TruckIndicators TruckPanel;
        public SnowplowIndicators SnowplowPanel;
        public MotorbikeIndicators MotorbikePanel;
    }
}
