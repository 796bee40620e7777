using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The tractor's fifth wheel, coupled to its trailer or open, as last set; the trailer is
    /// coupled when the vehicle is made. The vehicle's button input (the cabin's fifth wheel
    /// button, when the vehicle's input has it on) opens it or couples it again.
    /// </summary>
    public class FifthWheel : MonoBehaviour, IFifthWheel
    {
        [SerializeField] private bool isCoupled = true;

        public bool IsCoupled { get { return isCoupled; } }

        public void Initialize()
        {
        }

        public void Deinitialize()
        {
        }

        public void SetState(bool isCoupled)
        {
            this.isCoupled = isCoupled;
        }

        private void Awake()
        {
            var input = GetComponent<Input.EveryInputController>();
            if (input != null)
            {
                input.buttonInput.SetAction(() => SetState(!isCoupled));
            }
        }
    }
}
