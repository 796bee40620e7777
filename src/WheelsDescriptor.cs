/*
 * Describes a vehicle's wheels as an ordered list of axles, each holding either one unique wheel
 * or a left and right pair. GetAllTransformWheels flattens the axles into wheel transforms in list
 * order. Validation requires a non-empty list, a valid wheel setup on every axle, and each axle's
 * index equal to its position. OnValidate logs an editor error whenever validation fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[DisallowMultipleComponent]
public class WheelsDescriptor : BaseVehicleDescriptor
{
    #region Public fields

    public List<Axle> axles = new List<Axle>();

    #endregion

    #region Public methods

    public Transform[] GetAllTransformWheels()
    {
        var transformsFromWheels = new List<Transform>();

        foreach (var axle in axles)
        {
            // A set unique wheel takes priority and the side wheels are skipped. For example,
            // axles [unique A] and [left B, right C] give A, B, C.
            if (axle.uniqueWheel.IsValid())
            {
                transformsFromWheels.Add(axle.uniqueWheel.wheel);
            }
            else
            {
                // Both side wheels are added even when unset, so an axle that fails IsValid can
                // put nulls into the result.
                transformsFromWheels.Add(axle.leftWheel.wheel);
                transformsFromWheels.Add(axle.rightWheel.wheel);
            }
        }

        return transformsFromWheels.ToArray();
    }

    #endregion

    #region Override/ Unity methods

    public override bool ValidateDescriptor()
    {
        int axleCount = axles.Count;

        if (axleCount == 0)
        {
            ValidateMsg = "Axle list is in Wheels descriptor is empty. Please fill";
            return false;
        }

        foreach (Axle axle in axles)
        {
            if (!axle.IsValid())
            {
                ValidateMsg = $"Null or Duplicated wheel in axle: {axle.index}. Please check";
                return false;
            }
        }

        // Each index must equal its position: 0,1,2 passes; 0,2 fails at position 1, and a
        // repeated 0,0 fails the same way.
        for (int i = 0; i < axleCount; i++)
        {
            int axleIndex = axles[i].index;
            if (axleIndex != i)
            {
                ValidateMsg = $"Axle index:{axleIndex} is incorrect. Maybe is duplicated. Index needs to be [0, Count of Axles - 1]";
                return false;
            }
        }

        return base.ValidateDescriptor();
    }

    private void OnValidate()
    {
        if (!ValidateDescriptor()) Debug.LogError($"Wheels Descriptor error in: {gameObject.name} .Please check.", gameObject);
    }

    #endregion

    #region Classes

    [Serializable]
    public class Axle : IComparable<Axle>
    {
        #region Members

        public int index;
        public WheelDescriptor uniqueWheel;
        public WheelDescriptor leftWheel;
        public WheelDescriptor rightWheel;

        #endregion

        #region Constructor

        public Axle()
        {
            // A new axle's unique wheel is empty, so it needs both side wheels until one is set.
            index = 0;
            uniqueWheel = new WheelDescriptor();
            leftWheel = new WheelDescriptor();
            rightWheel = new WheelDescriptor();
        }

        #endregion

        #region Interface

        /// <summary>
        /// Orders axles by index alone; a null other throws.
        /// </summary>
        public int CompareTo(Axle other)
        {
            return index.CompareTo(other.index);
        }

        #endregion

        #region Methods

        public bool IsValid()
        {
            // A set unique wheel is enough. Otherwise both side wheels must be set and be
            // different transforms.
            if (uniqueWheel.IsValid()) return true;
            else if (leftWheel.IsValid() && rightWheel.IsValid() && leftWheel.wheel != rightWheel.wheel)
            {
                return true;
            }

            return false;
        }

        #endregion
    }

    [Serializable]
    public class WheelDescriptor
    {
        #region Members

        public Transform suspension;
        public Transform caliper;
        [NotNull] public Transform wheel;

        #endregion

        public bool IsValid()
        {
            return wheel != null;
        }
    }

    #endregion
}
