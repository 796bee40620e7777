/*
 * Pushes the isInfraction flag into the InfractionFSM component on the owning game object, once on
 * entry or on every update when everyFrame is set.
 */
using HutongGames.PlayMaker;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Infraction")]
    public class Infraction : FsmStateAction
    {
        private InfractionFSM infractionFsm;

        public FsmBool isInfraction;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        public override void Awake()
        {
            // Looked up once in Awake; the owner must carry an InfractionFSM, or DoSetInfraction
            // will fail on null.
            infractionFsm = this.Owner.GetComponent<InfractionFSM>();
        }

        public override void OnEnter()
        {
            DoSetInfraction();

            if (!everyFrame)
            {
                Finish();
            }
        }


        public override void OnUpdate()
        {
            DoSetInfraction();
        }

        private void DoSetInfraction()
        {
            infractionFsm.SetInfraction(isInfraction.Value);
        }

    }

}
