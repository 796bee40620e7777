using HutongGames.PlayMaker;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// Base of the logic camera's behaviour actions: the camera object they move and the behaviour
    /// data the camera handed to its FSM.
    /// </summary>
    public abstract class BaseCameraBehaviourAction : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        public FsmObject cameraBehaviourData;
    }
}
