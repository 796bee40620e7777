/*
 * Base handler for truck dashboard panels, driven by data bus values. InitializeComponent runs the
 * base setup and then the InitDict, SubscribeToBus and SetInitialValues hooks, in that order, for
 * subclasses to fill. Indicator images are grouped by data bus key and switched by alpha, and bars
 * light segments against thresholds. Each registered needle gets an endless coroutine that eases
 * its pivot toward the angle mapped from a bus value. OnDestroy stops those coroutines,
 * unsubscribes and drops the image lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class TruckPanelHandler: AbstractHComponent
    {
        [Inject] protected IDataBusService databus;
        [Inject] protected IVehicleDatabaseService vehicledb;
        [Inject] protected IVehicleService vehicleService;
        [Inject] protected ICoroutineService coroutineService;


        /// <summary>
        /// Lerp factor per second: at 60 frames per second each frame closes about 1.5 / 60 = 2.5%
        /// of the remaining angle.
        /// </summary>
        protected float _needleVelocity = 1.5f; // The higher the faster the needle goes
        protected Dictionary<DataBusKey, List<Image>> sprites = new Dictionary<DataBusKey, List<Image>>();

        public TruckPanelHandler() { }

        /// <summary>
        /// Does nothing; the panel changes only through the bus hooks and the needle coroutines.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            InitDict();
            SubscribeToBus();
            SetInitialValues();
        }

        protected virtual void InitDict()
        {
            // Replacing the dictionary here discards any images added before InitializeComponent.
            sprites = new Dictionary<DataBusKey, List<Image>>();
        }

        protected void AddSprite(DataBusKey key, Image sprite)
        {
            if(sprites == null)
            {
                sprites = new Dictionary<DataBusKey, List<Image>>();
            }
            if (!sprites.ContainsKey(key))
            {
                sprites.Add(key, new List<Image>());
            }
            sprites[key].Add(sprite);
        }

        protected virtual void SubscribeToBus() { }
        protected virtual void UnsubscribeToBus() { }
        protected virtual void SetInitialValues() { }

        protected T GetValue<T>(DataBusKey id, T defaultValue)
        {
            DataBusObject d;
            // The cast unboxes, so the stored value must be exactly of type T; a boxed float read
            // as int throws InvalidCastException.
            return databus.TryRead(id, out d) ? (T)d.Value : defaultValue;
        }

        protected virtual void ApplyOnPanel(DataBusObject dataBusObject)
        {
            // Throws KeyNotFoundException when no image was added for the key, and the value must
            // be a boxed bool.
            foreach(Image sprite in sprites[dataBusObject.Id])
            {
                SetActive(sprite, (bool)dataBusObject.Value);
            }
        }

        public void SetActive(Image sprite, bool set)
        {
            Color color = sprite.color;
            // Only alpha changes, so the image stays enabled while hidden.
            color.a = set ? 1 : 0;
            sprite.color = color;
        }

        protected float NeedleValueFor(DataBusKey id)
        {
            DataBusObject d;
            // A missing key reads as 0; a present value must be a boxed float.
            return databus.TryRead(id, out d) ? (float)d.Value : 0;
        }

        /// <summary>
        /// Register a new needle handler
        /// </summary>
        /// <param name="needle">Needle to rotate</param>
        /// <param name="needleValue">Function returning the current value</param>

        public void RegisterNeedle(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            // Each call starts its own coroutine, which never ends by itself; it runs until
            // UnRegisterNeedle or OnDestroy stops it.
            coroutineService.StartCoroutine(this, SmoothRotation(needle, needleValue));
        }

        public void UnRegisterNeedle()
        {
            // Stops every coroutine started for this handler, so all of its needles stop, not just
            // one.
            coroutineService.StopAllCoroutines(this);
        }

        /// <summary>
        /// This function returns an enumerator of floats to make it easy to smooth needle rotations across the screen,
        /// it can smooth the rotation in any direction
        /// </summary>
        /// <param name="needle">Needle to smooth</param>
        /// <param name="value">Function returning the current value</param>
        /// <returns></returns>
        protected IEnumerator<float> SmoothReverseRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            // The start angle is expressed relative to the target, so a pivot at 350 degrees
            // takes the short way round toward small targets.
            float destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));
            float currentValue = destinationValue + KeepAngleInBounds(needle.Pivot.localEulerAngles.z - destinationValue);

            // Example: target 10 with the pivot at 350 gives 10 + KeepAngleInBounds(340) = 10 - 20
            // = -10, so it eases up by 20 degrees; the current value is never wrapped here and the
            // loop ends within 0.1 degrees.
            while (Math.Abs(destinationValue - currentValue) > 0.1f)
            {
                destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

                yield return CoroutineUtils.WaitForTheNextFrame();
                // Use lerp to smooth rotation between values
                if (Math.Abs(destinationValue - currentValue) < 0.1f)
                {
                    SetRotation(needle.Pivot, destinationValue);
                }
                else
                {
                    currentValue = Mathf.Lerp(currentValue, destinationValue, _needleVelocity * Time.deltaTime);
                    SetRotation(needle.Pivot, currentValue);
                }
            };
        }

        /// <summary>
        /// This function returns an enumerator of floats to make it easy to smooth needle rotations across the screen,
        /// it can smooth the rotation in any direction
        /// </summary>
        /// <param name="needle">Needle to smooth</param>
        /// <param name="needleValue">Function returning the current value</param>
        /// <returns></returns>
        protected IEnumerator<float> SmoothRotation(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            // Starts in the range -180 to 180, the same form KeepAngleInBounds gives every later
            // value.
            float currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
            float destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, needleValue));

            // The loop never exits; the coroutine ends only when it is stopped from outside.
            while (true)
            {
                // Target is current plus the shortest signed difference: with current 170 and
                // mapped angle -170, -340 becomes 20, so the needle heads for 190, and the wrap
                // after each lerp turns values past 180 into negative ones.
                destinationValue = currentValue + KeepAngleInBounds(CalculateRotation(needle, CalculateNeedleValue(needle, needleValue)) - currentValue);

                yield return CoroutineUtils.WaitForTheNextFrame();
                // Use lerp to smooth rotation between values
                if (Math.Abs(destinationValue - currentValue) < 0.1f)
                {
                    // Within 0.1 degrees the needle snaps to the target instead of easing further.
                    SetRotation(needle.Pivot, destinationValue);
                }
                else
                {
                    currentValue = KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue, _needleVelocity * Time.deltaTime));
                    SetRotation(needle.Pivot, currentValue);
                }
            };
        }

        protected float CalculateRotation(AbstractHComponentDescriptor.Needle needle, float value)
        {
            // Linear map from value to angle: with MinValue 0, MaxValue 120, MinValueRotation 135
            // and MaxValueRotation -135, a value of 60 gives 135 + (-270 / 120) * 60 = 0. Equal
            // MinValue and MaxValue make the division non-finite.
            return needle.MinValueRotation + ((needle.MaxValueRotation - needle.MinValueRotation) / (needle.MaxValue - needle.MinValue) * (value - needle.MinValue));
        }

        public void SetRotation(Transform pivot, float rotation)
        {
            // Writes world angles with x and y at zero, while the smoothing reads the pivot's
            // local z angle.
            pivot.eulerAngles = Vector3.forward * rotation;
        }

        protected float KeepAngleInBounds(float currentValue)
        {
            // Brings any angle into -180 to 180 inclusive; for example, 540 becomes 180 and -190
            // becomes 170.
            for (; currentValue > 180; currentValue -= 360) { }
            for (; currentValue < (-180); currentValue += 360) { }
            return currentValue;
        }

        protected float CalculateNeedleValue(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            // Takes the magnitude before clamping, so a reading of -30 shows like 30, and values
            // outside the needle's range pin to its ends.
            return Mathf.Clamp(Mathf.Abs(value()), needle.MinValue, needle.MaxValue);
        }

        void Close()
        {
            // Stops the needle coroutines before the subclass hook unsubscribes from the bus.
            coroutineService.StopAllCoroutines(this);
            UnsubscribeToBus();
        }

        /// <summary>
        /// Unity calls this when the object is destroyed; afterwards sprites is null until
        /// AddSprite recreates it.
        /// </summary>
        void OnDestroy()
        {
            Close();
            foreach (DataBusKey key in sprites.Keys.ToList())
            {
                sprites[key].Clear();
                sprites[key] = null;
            }
            sprites.Clear();
            sprites = null;
        }

        protected void DrawBar(DataBusObject dataBusObject, AbstractHComponentDescriptor.Bar bar)
        {
            float barValue = (float)dataBusObject.Value;
            float minValue = bar.MinValue;
            float maxValue = bar.MaxValue;
            for(int i = 0; i < bar.BarComponents.Length; i++)
            {
                // Segment i lights when value >= min + (max - min) / n * i: with a range of 0 to
                // 100 and four segments the thresholds are 0, 25, 50 and 75, so 60 lights the
                // first three.
                SetActive(bar.BarComponents[i], barValue >= (((maxValue - minValue) / bar.BarComponents.Length * i) + minValue));
            }
        }
    }
}
