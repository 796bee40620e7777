/*
 * Indexed set of doors split into one main door and the secondary doors. Their state can be read
 * per index or as a bool array, and doors can be switched singly, by group or all together.
 */
using System;

namespace VehicleDynamics
{
    public interface IDoorCollection
    {
        event Action<int, Door> OnDoorToggled;

        int Count { get; }

        bool IsMainDoorOpen();

        bool IsSecondaryDoorsOpen();

        bool IsOpen(int index);
        bool[] DoorsState {get;}

        void SetMainDoor(bool isOpen);

        void SetDoor(int index, bool isOpen);

        void SetSecondaryDoors(bool isOpen);

        void OpenAll();

        void CloseAll();

        void ToogleAll();

        void ToogleMainDoor();

        void ToogleDoor(int index);

        void ToogleSecondaryDoors();
    }
}
