/*
 * Declares the three bundle load stages and a callback delegate that receives a version result
 * string.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public enum BundleLoadStatus
    {
        STARTED,
        INTERVAL,
        FINISHED
    }
    public delegate void BundleManagerVersion(string result);
}
