using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The gear preselector of a sequential gearbox: the driver steps a gear (or neutral) in ahead,
    /// from the one preselected or else the one engaged, within the gearbox's gears; the gearbox
    /// engages it when the clutch pedal (input channel of the data bus, scaled by 10000) goes past
    /// engageClutch, and the preselection is spent. Blocked, it takes no preselection.
    /// </summary>
    public class GearPreselector : MonoBehaviour, IGearPreselector, IVehicleReliant
    {
        [SerializeField] private float engageClutch = 0.5f;

        private VehicleBase vehicle;
        private IGearbox gearbox;
        private int preselectedGear;
        private bool hasPreselectedGear;
        private bool isBlocked;

        public void SetVehicle(Vehicle v)
        {
            vehicle = v.VehicleBase;
            gearbox = v.GetInteriorComponent<IGearbox>();
        }

        public int PreselectedGear { get { return preselectedGear; } }

        public bool HasPreselectedGear { get { return hasPreselectedGear; } }

        public void PreselectNeutral()
        {
            Preselect(GEAR._NEUTRAL);
        }

        public void ResetPreseletedGear()
        {
            hasPreselectedGear = false;
        }

        public void PreselectGear(int delta)
        {
            Preselect((hasPreselectedGear ? preselectedGear : gearbox.Gear()) + delta);
        }

        public void SetBlocked(bool isBlocked)
        {
            this.isBlocked = isBlocked;
        }

        private void Preselect(int gear)
        {
            if (isBlocked)
            {
                return;
            }
            preselectedGear = Mathf.Clamp(gear, -gearbox.ReverseGearCount, gearbox.ForwardGearCount);
            hasPreselectedGear = true;
        }

        private void Update()
        {
            if (hasPreselectedGear && vehicle != null && Utils.InputAxis(vehicle, Utils.InputClutch) >= engageClutch
                && gearbox.SetManualGear(preselectedGear))
            {
                ResetPreseletedGear();
            }
        }
    }
}
