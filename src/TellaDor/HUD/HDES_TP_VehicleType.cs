/*
 * Holds one VehicleGroup per vehicle variant, seventeen in all across trucks, buses and minibuses,
 * along with the trip readouts and the door and lock lamps shown next to them.
 */
using TellaDor.Configuration;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
namespace TellaDor.HUD
{
    public class HDES_TP_VehicleType : AbstractHComponentDescriptor
    {
        public VehicleGroup RigidTruckPlatform;
        public VehicleGroup RigidTruckBox;
        public VehicleGroup RigidTruckBoxVolvo;
        public VehicleGroup ArticulatedTruckBox;
        public VehicleGroup ArticulatedTruckBoxScaniaR440;
        public VehicleGroup ArticulatedTruckBoxKenworth;
        public VehicleGroup ArticulatedTruckTank;
        public VehicleGroup ArticulatedTruckPlatform;
        public VehicleGroup ArticulatedTruckTankDangerous;
        public VehicleGroup ArticulatedTruckBoxLiveSolid;
        public VehicleGroup BiarticulatedTruck;

        public VehicleGroup RigidInterurbanBus;
        public VehicleGroup BiarticulatedUrbanBus;

        public VehicleGroup ArticulatedUrbanBus;
        public VehicleGroup RigidUrbanBus;
        public VehicleGroup MiniBus;
        public VehicleGroup MiniBusVan;

        /// <summary>
        /// Fuel consumption uses two LED litre displays, one for current and one for average.
        /// </summary>
        public LedLitres CurrentFuelConsumption;    
        public LedLitres AverageFuelConsumption;

        /// <summary>
        /// Distance, average distance and autonomy use LED kilometer displays, the odometer uses an
        /// extended kilometer display, and trip time uses an ArrayLedTimer.
        /// </summary>
        public LedKilometer DistanceTraveled;      
        public LedKilometer AverageDistance;

        public ArrayLedTimer TimeTravel;
        public LedKilometer Autonomy;

        public LedExtendedKilometer Odometer;

        public Image OpenningBox;
        public Image TrailerBrake;

        /// <summary>
        /// LockedSubject, UnlockedSubject and LockSubject are three separate Images; BusFrontDoor
        /// and BusBackDoor cover the two bus doors.
        /// </summary>
        public Image LockedSubject;
        public Image UnlockedSubject;

        public Image LockSubject;

        public Image BusFrontDoor;
        public Image BusBackDoor;
    }
}
