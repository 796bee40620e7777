// Stand-in for PlayMaker's HutongGames.PlayMaker.Fsm: a state machine of states, each running its
// list of actions, with transitions on named events and global transitions (from any state).
//
// Rules kept here:
// - Start enters the start state; events sent before Start wait and are delivered, in order,
//   right after the start state has been entered.
// - Entering a state calls OnEnter on each action in order. An event sent meanwhile (by an action
//   or from outside) is handled at once: the state is left (OnExit on each action entered so far)
//   and the next one entered, and the remaining actions of the left state are not entered.
// - Each frame (Update, FixedUpdate, LateUpdate) the unfinished actions of the active state get
//   OnUpdate, OnFixedUpdate or OnLateUpdate, in order, until one of them changes state.
// - When every action of the active state has finished (a state without actions at once), the
//   FSM sends itself FINISHED, once per visit of the state.
// - An event goes through the active state's own transition for its name, else through a global
//   transition for it; with neither it is dropped. Events sent while a state is being left are
//   dropped.
// - RestartOnEnable (PlayMaker's "Reset On Disable", on by default): when its component is disabled
//   the started FSM leaves its state (OnExit) and stops; enabled again, it starts at its start state.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class Fsm
    {
        /// <summary>Nested state changes allowed within one call, against states that loop on FINISHED.</summary>
        private const int MaxNestedTransitions = 1000;

        private readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();
        private readonly List<FsmEvent> pendingEvents = new List<FsmEvent>();
        private int entryCount;
        private int nestedTransitions;
        private bool exiting;
        private bool finishedSent;

        public Fsm()
        {
            Name = "FSM";
            StartState = string.Empty;
            States = new FsmState[0];
            GlobalTransitions = new FsmTransition[0];
            Variables = new FsmVariables();
        }

        internal string Name { get; set; }

        internal string StartState { get; set; }

        public FsmState[] States { get; internal set; }

        internal FsmTransition[] GlobalTransitions { get; set; }

        public FsmVariables Variables { get; }

        /// <summary>The component that runs this FSM (null for an FSM run by code).</summary>
        internal PlayMakerFSM Owner { get; private set; }

        internal GameObject GameObject
        {
            get { return Owner == null ? null : Owner.gameObject; }
        }

        internal FsmState ActiveState { get; private set; }

        public string ActiveStateName
        {
            get { return ActiveState == null ? string.Empty : ActiveState.Name; }
        }

        internal bool Started { get; private set; }

        public bool RestartOnEnable { get; set; } = true;

        /// <summary>This FSM's event of that name (one instance per name).</summary>
        internal FsmEvent GetEvent(string eventName)
        {
            FsmEvent fsmEvent;
            if (!events.TryGetValue(eventName, out fsmEvent))
            {
                fsmEvent = new FsmEvent(eventName);
                events.Add(eventName, fsmEvent);
            }
            return fsmEvent;
        }

        internal FsmState GetState(string stateName)
        {
            foreach (FsmState state in States)
            {
                if (state.Name == stateName)
                    return state;
            }
            return null;
        }

        /// <summary>Ties the states and actions to this FSM and its owner, then calls each action's Awake.</summary>
        internal void Init(PlayMakerFSM owner)
        {
            Owner = owner;
            foreach (FsmState state in States)
            {
                state.Fsm = this;
                foreach (FsmStateAction action in state.Actions)
                    action.Fsm = this;
            }
            foreach (FsmState state in States)
            {
                foreach (FsmStateAction action in state.Actions)
                    action.Awake();
            }
        }

        internal void Start()
        {
            if (Started)
                return;
            Started = true;
            FsmState start = GetState(StartState);
            if (start == null && States.Length > 0)
                start = States[0];
            if (start != null)
                SwitchState(start);
            while (pendingEvents.Count > 0)
            {
                FsmEvent fsmEvent = pendingEvents[0];
                pendingEvents.RemoveAt(0);
                Event(fsmEvent);
            }
        }

        /// <summary>Leaves the active state (OnExit) and stops, so Start enters the start state again.</summary>
        internal void Stop()
        {
            if (!Started)
                return;
            ExitActiveState();
            ActiveState = null;
            Started = false;
        }

        internal void Update()
        {
            RunActions(UpdateCall);
        }

        internal void FixedUpdate()
        {
            RunActions(FixedUpdateCall);
        }

        internal void LateUpdate()
        {
            RunActions(LateUpdateCall);
        }

        internal void Event(string eventName)
        {
            if (!string.IsNullOrEmpty(eventName))
                Event(GetEvent(eventName));
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (FsmEvent.IsNullOrEmpty(fsmEvent))
                return;
            if (!Started)
            {
                pendingEvents.Add(fsmEvent);
                return;
            }
            if (exiting)
                return;
            FsmTransition transition = FindTransition(fsmEvent.Name);
            if (transition == null)
                return;
            FsmState next = GetState(transition.ToState);
            if (next == null)
            {
                Debug.LogError("FSM " + Name + ": no state " + transition.ToState + " for event " + fsmEvent.Name);
                return;
            }
            SwitchState(next);
        }

        /// <summary>Leaves the active state for the named one at once, as PlayMaker's Fsm.SetState.</summary>
        public void SetState(string stateName)
        {
            FsmState state = GetState(stateName);
            if (state != null)
                SwitchState(state);
        }

        /// <summary>Sends the event to this FSM, the FSMs of a GameObject, or every enabled FSM (a null target is this FSM).</summary>
        public void Event(FsmEventTarget eventTarget, FsmEvent fsmEvent)
        {
            if (eventTarget == null || eventTarget.target == FsmEventTarget.EventTarget.Self)
            {
                Event(fsmEvent);
                return;
            }
            if (FsmEvent.IsNullOrEmpty(fsmEvent))
                return;
            List<PlayMakerFSM> receivers = new List<PlayMakerFSM>();
            if (eventTarget.target == FsmEventTarget.EventTarget.BroadcastAll)
            {
                foreach (PlayMakerFSM fsm in PlayMakerFSM.EnabledFsms)
                {
                    if (fsm != null && !(eventTarget.excludeSelf && fsm == Owner))
                        receivers.Add(fsm);
                }
            }
            else
            {
                GameObject target = GetOwnerDefaultTarget(eventTarget.gameObject);
                if (target == null)
                    return;
                PlayMakerFSM[] found = eventTarget.sendToChildren
                    ? target.GetComponentsInChildren<PlayMakerFSM>()
                    : target.GetComponents<PlayMakerFSM>();
                foreach (PlayMakerFSM fsm in found)
                {
                    if (eventTarget.target == FsmEventTarget.EventTarget.GameObject || fsm.FsmName == eventTarget.fsmName)
                        receivers.Add(fsm);
                }
            }
            foreach (PlayMakerFSM fsm in receivers)
                fsm.Fsm.Event(fsmEvent.Name);
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner)
                return GameObject;
            return ownerDefault.GameObject == null ? null : ownerDefault.GameObject.Value;
        }

        private FsmTransition FindTransition(string eventName)
        {
            if (ActiveState != null)
            {
                foreach (FsmTransition transition in ActiveState.Transitions)
                {
                    if (transition.FsmEvent != null && transition.FsmEvent.Name == eventName)
                        return transition;
                }
            }
            foreach (FsmTransition transition in GlobalTransitions)
            {
                if (transition.FsmEvent != null && transition.FsmEvent.Name == eventName)
                    return transition;
            }
            return null;
        }

        private void SwitchState(FsmState next)
        {
            if (nestedTransitions >= MaxNestedTransitions)
            {
                Debug.LogError("FSM " + Name + ": more than " + MaxNestedTransitions
                    + " state changes in a row, stopped before entering " + next.Name);
                return;
            }
            nestedTransitions++;
            try
            {
                ExitActiveState();
                ActiveState = next;
                EnterState(next);
            }
            finally
            {
                nestedTransitions--;
            }
        }

        private void ExitActiveState()
        {
            if (ActiveState == null)
                return;
            exiting = true;
            try
            {
                foreach (FsmStateAction action in ActiveState.Actions)
                {
                    if (!action.Entered)
                        continue;
                    action.Entered = false;
                    action.OnExit();
                }
            }
            finally
            {
                exiting = false;
            }
        }

        private void EnterState(FsmState state)
        {
            int entry = ++entryCount;
            finishedSent = false;
            foreach (FsmStateAction action in state.Actions)
            {
                action.Finished = false;
                action.Entered = false;
            }
            foreach (FsmStateAction action in state.Actions)
            {
                action.Entered = true;
                action.OnEnter();
                if (entryCount != entry)
                    return;
            }
            SendFinishedIfDone(entry);
        }

        private void RunActions(Action<FsmStateAction> call)
        {
            if (!Started || ActiveState == null)
                return;
            int entry = entryCount;
            foreach (FsmStateAction action in ActiveState.Actions)
            {
                if (action.Finished)
                    continue;
                call(action);
                if (entryCount != entry)
                    return;
            }
            SendFinishedIfDone(entry);
        }

        private void SendFinishedIfDone(int entry)
        {
            if (entryCount != entry || finishedSent)
                return;
            foreach (FsmStateAction action in ActiveState.Actions)
            {
                if (!action.Finished)
                    return;
            }
            finishedSent = true;
            Event(GetEvent(FsmEvent.FinishedName));
        }

        private static void UpdateCall(FsmStateAction action)
        {
            action.OnUpdate();
        }

        private static void FixedUpdateCall(FsmStateAction action)
        {
            action.OnFixedUpdate();
        }

        private static void LateUpdateCall(FsmStateAction action)
        {
            action.OnLateUpdate();
        }
    }
}
