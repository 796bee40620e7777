/*
 * Runs finite state machines where each state maps events to next states. The base machine holds
 * the current state and a list of states, and its constructor calls the two abstract hooks before
 * any derived constructor body runs. WrapperStateMachine leaves both hooks empty, so callers add
 * states, wire transitions and set the current state themselves.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace VehicleDynamics
{
    public abstract class SimpleStateMachine<TEvent, TState> where TState : State<TEvent, TState>
    {
        protected TState current;

        protected List<TState> states;

        protected abstract void CreateStatesAndTransitions();
        protected abstract void SetInitialCurrentState();

        /// <summary>
        /// The hooks run here, so overrides cannot use fields that a derived constructor sets.
        /// </summary>
        protected SimpleStateMachine()
        {
            states = new List<TState>();

            current = null;

            CreateStatesAndTransitions();

            SetInitialCurrentState();
        }

        /// <summary>
        /// An event with no transition from the current state leaves the machine where it is.
        /// </summary>
        public void NextState(TEvent e)
        {
            current = current.HandleEvent(e);
        }

        public int StateCount
        {
            get { return states.Count; }
        }

        /// <summary>
        /// Only listed states are disposed; after this the machine has no states and no current
        /// state and cannot handle events.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < StateCount; i++)
            {
                states[i].Dispose();
            }
            states.Clear();
            states = null;
            current = null;
        }
        
    }

    public abstract class State<TEvent, TState> where TState : State<TEvent, TState>
    {
        private Dictionary<TEvent, TState> transitions;

        protected State()
        {
            transitions = new Dictionary<TEvent, TState>();
        }

        /// <summary>
        /// Each event has at most one target per state; a second one for the same event throws
        /// instead of replacing the first.
        /// </summary>
        public void AddTransition(TEvent e, TState s)
        {
            if (transitions.ContainsKey(e))
            {
                throw new InvalidOperationException("Transition already defined");
            }

            transitions[e] = s;
        }


        public TState HandleEvent(TEvent e)
        {
            TState state;
            bool stateFound = transitions.TryGetValue(e, out state);

            if (stateFound)
            {
                return state;
            }

            return this as TState;
        }

        public void Dispose()
        {
            transitions.Clear();
            transitions = null;
        }
    }

    public class WrapperStateMachine<TWrapper, TEvent> : SimpleStateMachine<TEvent, WrapperState<TWrapper, TEvent>>
    {
        public WrapperStateMachine() : base()
        {

        }

        /// <summary>
        /// Reading this before SetCurrentState throws, since current starts as null.
        /// </summary>
        public TWrapper CurrentValue
        {
            get { return current.value; }
        }

        protected override void CreateStatesAndTransitions()
        {
        }

        protected override void SetInitialCurrentState()
        {
        }

        /// <summary>
        /// Listing a state only counts it in StateCount and disposes it with the machine;
        /// transitions may still point to unlisted states.
        /// </summary>
        public void AddState(WrapperState<TWrapper, TEvent> newState)
        {
            states.Add(newState);
        }
        
        public void SetCurrentState(WrapperState<TWrapper, TEvent> newState)
        {
            current = newState;
        }
    }

    public class WrapperState<TWrapper, TEvent> : State<TEvent, WrapperState<TWrapper, TEvent>>
    {
        public TWrapper value;

        public WrapperState(TWrapper v)
        {
            value = v;
        }
    }
}
