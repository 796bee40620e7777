using System;
using System.Linq;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The vehicle's doors, all closed at first: door 0 is the main door, the others are the
    /// secondary doors. A door that changes state is told by OnDoorToggled with its index. A group
    /// (all, or the secondary doors) toggles as one: closed if any of its doors is open, else open.
    /// </summary>
    public class DoorCollection : MonoBehaviour, IDoorCollection
    {
        private const int MainDoor = 0;

        [SerializeField] private int doorCount = 1;

        private bool[] doorsState;

        public event Action<int, Door> OnDoorToggled;

        public int Count { get { return DoorsState.Length; } }

        public bool[] DoorsState
        {
            get { return doorsState ?? (doorsState = new bool[doorCount]); }
        }

        public bool IsMainDoorOpen()
        {
            return IsOpen(MainDoor);
        }

        public bool IsSecondaryDoorsOpen()
        {
            return DoorsState.Skip(1).Any(open => open);
        }

        public bool IsOpen(int index)
        {
            return DoorsState[index];
        }

        public void SetMainDoor(bool isOpen)
        {
            SetDoor(MainDoor, isOpen);
        }

        public void SetDoor(int index, bool isOpen)
        {
            if (DoorsState[index] == isOpen)
            {
                return;
            }
            DoorsState[index] = isOpen;
            if (OnDoorToggled != null)
            {
                OnDoorToggled(index, new Door(isOpen));
            }
        }

        public void SetSecondaryDoors(bool isOpen)
        {
            for (int i = 1; i < Count; i++)
            {
                SetDoor(i, isOpen);
            }
        }

        public void OpenAll()
        {
            SetMainDoor(true);
            SetSecondaryDoors(true);
        }

        public void CloseAll()
        {
            SetMainDoor(false);
            SetSecondaryDoors(false);
        }

        public void ToogleAll()
        {
            if (DoorsState.Any(open => open))
            {
                CloseAll();
            }
            else
            {
                OpenAll();
            }
        }

        public void ToogleMainDoor()
        {
            ToogleDoor(MainDoor);
        }

        public void ToogleDoor(int index)
        {
            SetDoor(index, !IsOpen(index));
        }

        public void ToogleSecondaryDoors()
        {
            SetSecondaryDoors(!IsSecondaryDoorsOpen());
        }
    }
}
