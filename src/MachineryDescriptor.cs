/*
 * Abstract base for machinery descriptors. It supplies serializable rig types that subclasses
 * expose as inspector fields: three-transform hydraulic cylinders, bellcranks with two lengths,
 * and telescopic cylinders made of pistons.
 */
using System;
using UnityEngine;

public abstract class MachineryDescriptor : BaseVehicleDescriptor
{
    #region Inner Classes

    [Serializable]
    public class Cylinder
    {
        [NotNull] public Transform axis;
        [NotNull] public Transform piston;
        [NotNull] public Transform link;
    }

    [Serializable]
    public class Bellcrank
    {
        [NotNull] public Transform axis;
        [NotNull] public Transform front;
        [NotNull] public Transform bucketAxis;
        [NotNull] public Transform bucketLink;

        [NotNull] public float bellcrankLength;
        [NotNull] public float bellcrankBucketLength;
    }

    [Serializable]
    public class Piston
    {
        /// <summary>
        /// One telescope stage with its transform and length; canShift is true on every newly
        /// constructed instance.
        /// </summary>
        public Transform t;
        public float    length;
        public bool     canShift = true;
    }

    [Serializable]
    public class TelescopicCylinder
    {
        public Transform axis;
        public Piston[] pistons;
        public Transform link;
    }

    #endregion
}
