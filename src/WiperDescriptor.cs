/*
 * Vehicle descriptor that lists the wiper objects, each paired with a dummy, plus an animator
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[DisallowMultipleComponent]
public class WiperDescriptor : BaseVehicleDescriptor
{
    public RuntimeAnimatorController animatorController;

    public List<Wiper> wipers = new List<Wiper>();

    public override bool ValidateDescriptor()
    {
        // A null or empty list fails validation with a message before the base checks run.
        if (ObjectUtil.IsNull(wipers) || !wipers.Any())
        {
            ValidateMsg = "There is no wipers attached to Wiper Descriptor. Please fill";
            return false;
        }
        return base.ValidateDescriptor();
    }

    [Serializable]
    public class Wiper
    {
        public GameObject wiper;
        public GameObject wiperDummy;
    }
}
