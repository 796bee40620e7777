using System;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// For rewired input: each press of a door button opens or closes the main door or the
    /// secondary doors.
    /// </summary>
    [Serializable]
    public class DoorsInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int mainDoor = (int)Training.Input.RewiredActions.MainDoor;
        [Rewired.ActionIdProperty(typeof(Training.Input.RewiredActions))]
        public int secondaryDoors = (int)Training.Input.RewiredActions.SecondaryDoors;

        private IDoorCollection doors;

        public override void Init(Vehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            doors = v.GetInteriorComponent<IDoorCollection>();
        }

        public override void Update()
        {
            if (IsButtonDown(mainDoor))
            {
                doors.ToogleMainDoor();
            }
            if (IsButtonDown(secondaryDoors))
            {
                doors.ToogleSecondaryDoors();
            }
        }
    }
}
