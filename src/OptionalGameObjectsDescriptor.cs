/*
 * Holds a list of optional GameObjects that must be disabled in the editor and are switched on by
 * Apply when a condition holds. The condition is a shared field that defaults to always true.
 * Apply(Func) replaces it and then runs the parameterless Apply, which subclasses can override to
 * install their own condition first. Validation rejects a null or empty list, null entries, and
 * entries active in the hierarchy outside play mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OptionalGameObjectsDescriptor : BaseVehicleDescriptor
{
    public List<GameObject> optionalGameObjects;

    protected Func<bool> condition = () => true;

    public void Apply(Func<bool> condition)
    {
        // The new condition stays stored, so later calls to Apply() reuse it.
        this.condition = condition;
        Apply();
    }

    public virtual void Apply()
    {
        // When the condition is false nothing changes; objects already active are not switched
        // off.
        if (condition.Invoke())
        {
            ActiveAll();
        }
    }

    protected void ActiveAll()
    {
        optionalGameObjects.ForEach(go => go.SetActive(true));
    }

    protected void DeactiveAll()
    {
        optionalGameObjects.ForEach(go => go.SetActive(false));
    }

    protected void ActiveOnly(int index)
    {
        // Disables every entry first so that only the one at index ends active. An index outside
        // the list throws after everything has already been disabled.
        DeactiveAll();
        optionalGameObjects[index].SetActive(true);
    }

    public override bool ValidateDescriptor()
    {
        if (ObjectUtil.IsNull(optionalGameObjects) || optionalGameObjects.Count == 0)
        {
            ValidateMsg = "Optional Game Object List can not be 0";
            return false;
        }

        for (int i = 0; i < optionalGameObjects.Count; i++)
        {
            var optionalGameObject = optionalGameObjects[i];

            if (optionalGameObject == null)
            {
                ValidateMsg = $"Element: {i} can not be null";
                return false;
            }

            // When we are in edditor the game object need to be disable. Not necesary when in play mode.
            if (!Application.isPlaying && optionalGameObject.activeInHierarchy)
            {
                ValidateMsg = $"Element: {i}. Name: {optionalGameObject.name} is active. Disable the GameObject";
                return false;
            }
        }

        return base.ValidateDescriptor();
    }
}
