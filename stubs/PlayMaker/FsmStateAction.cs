// Stand-in for PlayMaker's HutongGames.PlayMaker.FsmStateAction: base of the actions a state runs.
// The FSM calls Awake once when it is built, OnEnter when the state is entered, OnUpdate,
// OnFixedUpdate and OnLateUpdate each frame until the action calls Finish, and OnExit when the
// state is left.
using System.Collections;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        /// <summary>The FSM running this action.</summary>
        public Fsm Fsm { get; internal set; }

        /// <summary>The GameObject of the FSM's component.</summary>
        public GameObject Owner
        {
            get { return Fsm == null ? null : Fsm.GameObject; }
        }

        /// <summary>Set by Finish, cleared when the state is entered.</summary>
        internal bool Finished { get; set; }

        /// <summary>OnEnter was called in the current visit of the state, so OnExit is due.</summary>
        internal bool Entered { get; set; }

        /// <summary>Sets the defaults of the fields; the definition loader calls it before it applies field values.</summary>
        public virtual void Reset()
        {
        }

        /// <summary>Called once when the FSM is built, after its owner is known.</summary>
        public virtual void Awake()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnFixedUpdate()
        {
        }

        public virtual void OnLateUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        /// <summary>Editor check of the field values; empty when they are fine.</summary>
        public virtual string ErrorCheck()
        {
            return string.Empty;
        }

        /// <summary>Runs a coroutine on the FSM's component.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Fsm.Owner.StartCoroutine(routine);
        }

        /// <summary>Stops the per-frame calls; when every action of the state has finished, the FSM sends FINISHED.</summary>
        public void Finish()
        {
            Finished = true;
        }
    }
}
