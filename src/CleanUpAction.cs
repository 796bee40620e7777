/*
 * Frees memory when its state is entered: a coroutine waits a frame, collects garbage, unloads
 * unused assets, collects again, waits another frame and then finishes the action.
 */
using System;
using System.Collections;
using UnityEngine;
using HutongGames.PlayMaker;
using TellaDor.Log;
using Zenject;


[ActionCategory("JALTALOR Configuration")]
public class CleanUpAction : FsmStateAction
{
    /// <summary>
    /// Only executed once in the state
    /// </summary>
    public override void OnEnter()
   {
        base.OnEnter();
        StartCoroutine(CleanUp());
   }

   IEnumerator CleanUp()
   {
        yield return null;
        System.GC.Collect();
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();
        yield return null;
        Finish();
   }
}
