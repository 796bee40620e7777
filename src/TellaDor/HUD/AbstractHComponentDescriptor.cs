/*
 * MonoBehaviour that describes a HUD component: the GUI element selection state, the panel to show
 * or hide, and a category group set in the inspector. It also declares serializable structs, each
 * grouping the UI elements of one readout so that derived descriptors can expose them as inspector
 * fields. The only behaviour is in Awake, which makes the object's own RectTransform the root
 * panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public abstract class AbstractHComponentDescriptor : MonoBehaviour, IHComponentDescriptor
    {
        /// <summary>
        /// Edited in the inspector and exposed read-only through CategoryComponent.
        /// </summary>
        public InstructorCategoryComponent categoryComponent;

        #region IHComponentDescriptor implementation

        public GameObject SelectedGUIElement
        {
            get;
            set;
        }

        public GameObject PreviousGUIElement
        {
            get;
            set;
        }

        /// <summary>
        /// Read by AbstractHComponent to decide what to show or hide; if it is null, the component
        /// toggles its own GameObject instead.
        /// </summary>
        public RectTransform RootPanel
        {
            get;
            set;
        }

        public InstructorCategoryComponent CategoryComponent
        {
            get { return categoryComponent; }
        }

        #endregion IHComponentDescriptor implementation

        /// <summary>
        /// Overrides of Awake in derived descriptors should call this base method, or RootPanel
        /// stays null. GetComponent returns null when the object has no RectTransform.
        /// </summary>
        protected virtual void Awake()
        {
            this.RootPanel = this.gameObject.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Each time digit position holds an array of Images instead of the single Image used in
        /// LedTimer, and the two separator images are kept apart from the digits.
        /// </summary>
        [Serializable]
        public struct ArrayLedTimer
        {
            public Image MinuteSecondPoints;
            public Image HourMinutePoints;

            [SerializeField]
            public Image[] NumbersTenMinute;
            public Image[] NumbersUnitMinute;
            public Image[] NumbersTenHour;
            public Image[] NumbersUnitHour;
            public Image[] NumbersTenSecond;
            public Image[] NumbersUnitSecond;
        }

        /// <summary>
        /// Pairs a float value range with the images that make up the bar.
        /// </summary>
        [Serializable]
        public struct Bar
        {
            public float MinValue;
            public float MaxValue;
            public Image[] BarComponents;
        }

        /// <summary>
        /// Groups a category's button, its opening sprite and the GameObjects of its options.
        /// </summary>
        [Serializable]
        public struct InstructorCategoryComponent
        {
            [SerializeField]
            public Image OpeningSprite;

            [SerializeField]
            public Button CategoryButton;

            [SerializeField]
            public GameObject[] CategoryOptions;
        }


        /// <summary>
        /// Four digit positions, from thousands down to units, plus sliders for the units, tens and
        /// hundreds positions.
        /// </summary>
        [Serializable]
        public struct LedBikeKilometer
        {
            [SerializeField]
            public Image[] NumbersUnitThousand;
            public Image[] NumbersHundred;
            public Image[] NumbersTen;
            public Image[] NumbersUnit;

            public RectTransform UnitSlider;
            public RectTransform TenSlider;
            public RectTransform HundredSlider;
        }

        /// <summary>
        /// Same layout as LedBikeKilometer, with two extra digit positions for ten thousands and
        /// hundred thousands.
        /// </summary>
        [Serializable]
        public struct LedExtendedBikeKilometer
        {
            [SerializeField]
            public Image[] NumbersHundredThousand;
            public Image[] NumbersTenThousand;
            public Image[] NumbersUnitThousand;
            public Image[] NumbersHundred;
            public Image[] NumbersTen;
            public Image[] NumbersUnit;

            public RectTransform UnitSlider;
            public RectTransform TenSlider;
            public RectTransform HundredSlider;
        }

        /// <summary>
        /// Digit positions from units up to millions, with no sliders.
        /// </summary>
        [Serializable]
        public struct LedExtendedKilometer
        {
            [SerializeField]
            public Image[] NumbersHundred;
            public Image[] NumbersTen;
            public Image[] NumbersUnit;
            public Image[] NumbersHundredThousand;
            public Image[] NumbersTenThousand;
            public Image[] NumbersUnitThousand;
            public Image[] NumbersMillion;
        }

        /// <summary>
        /// Two arrow images plus an array of number images.
        /// </summary>
        [Serializable]
        public struct LedGear
        {
            public Image LongGearArrow;
            public Image ShortGearArrow;

            [SerializeField]
            public Image[] Numbers;
        }

        /// <summary>
        /// Hundreds, tens and units digit arrays, plus a separate unit image.
        /// </summary>
        [Serializable]
        public struct LedKilometer
        {
            public Image KilometerUnit;

            [SerializeField]
            public Image[] NumbersHundred;
            public Image[] NumbersTen;
            public Image[] NumbersUnit;
        }

        /// <summary>
        /// Three whole-number digit positions, one decimal position and the image of the point
        /// between them.
        /// </summary>
        [Serializable]
        public struct LedLitres
        {
            public Image DecimalPoint;

            [SerializeField]
            public Image[] NumbersHundred;
            public Image[] NumbersTen;
            public Image[] NumbersUnit;
            public Image[] NumbersDecimal;
        }

        /// <summary>
        /// Four digit positions plus a point image and an RPM indicator image.
        /// </summary>
        [Serializable]
        public struct LedLoeaderTachometer
        {
            [SerializeField]
            public Image[] NumbersUnitThousand;
            public Image[] NumbersHundred;
            public Image[] NumbersTen;
            public Image[] NumbersUnit;
            public Image Point;
            public Image RPMIndicator;
        }

        [Serializable]
        public struct LedLoeaderVelocimeter
        {
            [SerializeField]
            public Image[] NumbersTen;

            public Image[] NumbersUnit;
            public Image KmhIndicator;
        }

        /// <summary>
        /// One Image per digit position, unlike ArrayLedTimer.
        /// </summary>
        [Serializable]
        public struct LedTimer
        {
            public Image MinuteSecondPoints;
            public Image HourMinutePoints;

            [SerializeField]
            public Image NumbersTenMinute;

            public Image NumbersUnitMinute;
            public Image NumbersTenHour;
            public Image NumbersUnitHour;
            public Image NumbersTenSecond;
            public Image NumbersUnitSecond;
        }

        /// <summary>
        /// Joins an int value range to a float rotation range for the pivot; the code that turns
        /// values into rotation is not in this file.
        /// </summary>
        [Serializable]
        public struct Needle
        {
            public Transform Pivot;
            public int MinValue;
            public int MaxValue;
            public float MinValueRotation;
            public float MaxValueRotation;
        }

        /// <summary>
        /// Uses Text elements rather than Images for its hundreds, tens and units positions.
        /// </summary>
        [Serializable]
        public struct Percent
        {
            [SerializeField]
            public Text[] NumbersHundred;

            public Text[] NumbersTen;
            public Text[] NumbersUnit;
        }

        /// <summary>
        /// Text digits from thousands down to units.
        /// </summary>
        [Serializable]
        public struct TonsCargo
        {
            [SerializeField]
            public Text[] NumbersUnitThousand;

            public Text[] NumbersHundred;
            public Text[] NumbersTen;
            public Text[] NumbersUnit;
        }

        /// <summary>
        /// A vehicle image and the images of its doors.
        /// </summary>
        [Serializable]
        public struct VehicleGroup
        {
            [SerializeField]
            public Image vehicleImage;

            public Image[] vehicleDoors;
        }
    }
}
