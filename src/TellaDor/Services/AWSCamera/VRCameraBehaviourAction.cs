/*
 * Declares a camera behaviour action that adds no members to BaseCameraBehaviourAction.
 */
namespace TellaDor.Services.AWSCamera
{
    using HutongGames.PlayMaker;
    using UnityEngine;

    [ActionCategory("SMK Camera Behaviours")]
    public class VRCameraBehaviourAction : BaseCameraBehaviourAction
    {
    }
}
