/*
 * Static wrappers over the MovementEffects Timing waits, for yield return in float coroutines.
 * WaitForTheNextFrame simply returns 0 without calling Timing.
 */
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

namespace TellaDor.Services
{
    public class CoroutineUtils
    {
        public static float WaitForSeconds(float waitTime)
        {
            return Timing.WaitForSeconds(waitTime);
        }

        public static float WaitUntilDone(IEnumerator<float> coroutine)
        {
            return Timing.WaitUntilDone(coroutine);
        }
        
        public static float WaitForTheNextFrame()
        {
            return 0;
        }
    }
}
