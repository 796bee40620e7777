/*
 * Serializable settings that pair a value range and a rotation range with a UI Image mask.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct FilledBar
{
    public float MinValue;
    public float MaxValue;
    public float MinRotationValue;
    public float MaxRotationValue;
    public Image BarMask;
}
