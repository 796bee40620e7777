/*
 * Base class for the input modules that a BaseInput drives. It holds the vehicle, its VehicleBase
 * and the input service given in Init. It also offers helpers that read Rewired actions and write
 * integer values into the VehicleBase data table on channel 0. Subclasses override Update,
 * FixedUpdate, IsReady and Dispose as needed, and BaseInput calls them from its own Unity
 * callbacks.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using Training.Input;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// To rewired input
    /// </summary>
    public abstract class BaseInputModule 
    {
        protected VehiclePhysics.VehicleBase vehicleBase;
        protected Vehicle vehicle;
        protected IInputService inputService;
        protected bool isReady;

        /// <summary>
        /// BaseInput keeps only modules with this flag set when it collects them, so clearing it in
        /// the inspector leaves the module out entirely.
        /// </summary>
        public bool enabled = true;

        public virtual void Init(Vehicle v, IInputService inputService)
        {
            vehicle = v;
            vehicleBase = v.VehicleBase;
            this.inputService = inputService;
        }

        public virtual void FixedUpdate()
        {
        }

        public virtual void Update()
        {
        }

        /// <summary>
        /// Once true the result is cached; until then it becomes true only after Init has supplied
        /// both the VehicleBase and the input service.
        /// </summary>
        public virtual bool IsReady()
        {
            if (!isReady)
            {
                isReady = ObjectUtil.IsNotNull(vehicleBase) && ObjectUtil.IsNotNull(inputService);
            }
            return isReady;
        }

        /// <summary>
        /// The first entry whose action went down this frame wins and later entries are not
        /// checked, so list order sets priority when several are pressed together.
        /// </summary>
        protected void SetListValue(List<InputToValue> inputList, int id)
        {
            foreach (var e in inputList)
            {
                if (IsButtonDown(e.actionId))
                {
                    SetValue(id, e.value);
                    break;
                }
            }
        }

        protected void SetListValue(List<InputToValue> inputList, Action<int> doWithValue)
        {
            foreach (var e in inputList)
            {
                if (IsButtonDown(e.actionId))
                {
                    doWithValue(e.value);
                    break;
                }
            }
        }

        [Serializable]
        public class InputToValue
        {
            public string name;

            [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
            public int actionId;
            public int value;

            public InputToValue(string name, int value, int actionId)
            {
                this.name = name;
                this.value = value;
                this.actionId = actionId;
            }
        }

        /// <summary>
        /// Several action ids sharing one value; the multi-action form of InputToValue.
        /// </summary>
        [Serializable]
        public class SeveralInputToValue
        {
            public string name;

            [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
            public int[] actionsId;
            public int value;
        }

        /// <summary>
        /// The first argument is a Rewired action id and the second is the data slot; the axis is
        /// converted with Utils.Float2ODBII at a scale of 10000 before being stored.
        /// </summary>
        protected void SetAxisValue(int axisId, int idValue)
        {
            var axisRaw = inputService.GetAxis(axisId);
            var input = Utils.Float2ODBII(axisRaw, 10000f);
            SetValue(idValue, input);
        }

        /// <summary>
        /// Writes 0 whenever the Clutch action's axis is below 0.5, otherwise the converted axisId
        /// reading: a clutch axis of 0.3 stores 0, and one of 0.7 stores the converted value.
        /// </summary>
        protected void SetReversedClutch(int axisId, int idValue)
        {
            var axisRaw = inputService.GetAxis(axisId);
            var input = Utils.Float2ODBII(axisRaw, 10000f);
            if (inputService.GetAxis((int)Training.Input.RewiredActions.Clutch) < 0.5f)
            {
                SetValue(idValue, 0);
            }
            else
            {
                SetValue(idValue, input);
            }
        }

        protected void SetValue(int idValue, int value)
        {
            vehicleBase.data.Set(0, idValue, value);
        }

        protected int GetData(int idValue)
        {
            return GetData(0, idValue);
        }

        protected int GetData(int idChannel, int idValue)
        {
            return vehicleBase.data.Get(idChannel, idValue);
        }

        protected bool IsButtonDown(int actionId)
        {
            return inputService.GetButtonDown(actionId);
        }

        protected bool IsButton(int actionId)
        {
            return inputService.GetButton(actionId);
        }

        public virtual void Dispose()
        {
        }
    }
}
