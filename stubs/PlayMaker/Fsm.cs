// Stand-in for PlayMaker's (HutongGames.PlayMaker) Fsm, FsmState and FsmTransition: a state
// machine of named states, each with actions and transitions (event name -> state). The game's FSM
// graphs are Unity assets that are not in the tree, so the graph is built by the host, in code
// (AddState, AddTransition, StartState) or in a prefab file (the PlayMakerFSM field "fsm":
// {"startState": "...", "states": [{"name": "...", "transitions": [{"eventName": "...", "toState": "..."}]}]}).
// Running: the start state is entered when the PlayMakerFSM starts (or at its first event).
// Entering a state runs its actions' OnEnter in order; the unfinished ones get OnUpdate each frame;
// when every action has called Finish() the FSM sends itself FINISHED. An event moves along the
// active state's transition of that name (OnExit on the old state's actions, then the new state is
// entered); a state without such a transition ignores it.
using System;
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class Fsm
    {
        /// <summary>The event an FSM sends itself when every action of the active state has finished.</summary>
        public const string FinishedEvent = "FINISHED";

        public string startState;
        public FsmState[] states = new FsmState[0];

        [NonSerialized] PlayMakerFSM owner;
        [NonSerialized] FsmState activeState;
        [NonSerialized] FsmState previousActiveState;
        [NonSerialized] bool started;
        [NonSerialized] int eventDepth;

        /// <summary>The name of the state entered first; when unset, the first state added.</summary>
        public string StartState
        {
            get { return startState; }
            set { startState = value; }
        }

        public FsmState ActiveState
        {
            get { return activeState; }
        }

        public string ActiveStateName
        {
            get { return activeState != null ? activeState.Name : ""; }
        }

        public FsmState[] States
        {
            get { return states ?? (states = new FsmState[0]); }
        }

        internal PlayMakerFSM Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        // ---- building the graph (host) ----

        /// <summary>Adds a state with its actions (run in the order given). The first state added is the start state unless StartState says otherwise.</summary>
        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            var state = new FsmState { name = name, actions = actions ?? new FsmStateAction[0] };
            var list = new List<FsmState>(States) { state };
            states = list.ToArray();
            if (string.IsNullOrEmpty(startState)) startState = name;
            return state;
        }

        /// <summary>Adds a transition: in state fromState, event eventName leads to state toState.</summary>
        public FsmTransition AddTransition(string fromState, string eventName, string toState)
        {
            var state = GetState(fromState);
            if (state == null) throw new ArgumentException("no state named " + fromState);
            var transition = new FsmTransition { eventName = eventName, toState = toState };
            var list = new List<FsmTransition>(state.Transitions) { transition };
            state.Transitions = list.ToArray();
            return transition;
        }

        public FsmState GetState(string name)
        {
            foreach (var s in States)
            {
                if (s != null && s.name == name) return s;
            }
            return null;
        }

        // ---- running ----

        /// <summary>
        /// Readies the FSM when its PlayMakerFSM wakes: it starts afresh (a clone copies every field of
        /// the stand-in, run state included), and actions that another FSM already uses (a clone shares
        /// its template's action objects) are replaced by copies of their own.
        /// </summary>
        internal void Prepare()
        {
            started = false;
            activeState = null;
            previousActiveState = null;
            eventDepth = 0;
            foreach (var s in States)
            {
                if (s == null) continue;
                var actions = (FsmStateAction[])s.Actions.Clone();
                for (int i = 0; i < actions.Length; i++)
                {
                    var a = actions[i];
                    if (a == null) continue;
                    if (a.User != null && a.User != this) actions[i] = a = a.Copy();
                    a.User = this;
                }
                s.Actions = actions;
            }
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null || string.IsNullOrEmpty(fsmEvent.Name)) return;
            PlayMakerFSM.SentEvents.Add(fsmEvent.Name);
            ProcessEvent(fsmEvent.Name);
        }

        public void GotoPreviousState()
        {
            Begin();
            if (previousActiveState != null) SwitchState(previousActiveState);
        }

        /// <summary>Enters the start state, once.</summary>
        internal void Begin()
        {
            if (started) return;
            started = true;
            var first = GetState(startState);
            if (first == null && States.Length > 0) first = States[0];
            if (first != null) EnterState(first);
        }

        internal void ProcessEvent(string eventName)
        {
            Begin();
            if (activeState == null) return;
            FsmState to = null;
            foreach (var t in activeState.Transitions)
            {
                if (t != null && t.EventName == eventName)
                {
                    to = GetState(t.ToState);
                    break;
                }
            }
            if (to == null) return;
            if (eventDepth > 100)
            {
                UnityEngine.Debug.LogError("FSM " + OwnerName() + ": too many transitions in one go at " + activeState.Name + " (" + eventName + ")");
                return;
            }
            eventDepth++;
            try
            {
                SwitchState(to);
            }
            finally
            {
                eventDepth--;
            }
        }

        /// <summary>OnUpdate for the unfinished actions of the active state (each frame, from PlayMakerFSM.Update).</summary>
        internal void Update()
        {
            var state = activeState;
            if (state == null) return;
            foreach (var a in state.Actions)
            {
                if (a == null || a.Finished) continue;
                a.OnUpdate();
                if (activeState != state) return;
            }
            CheckFinished(state);
        }

        void SwitchState(FsmState to)
        {
            var from = activeState;
            if (from != null)
            {
                foreach (var a in from.Actions)
                {
                    if (a != null) a.OnExit();
                }
                previousActiveState = from;
            }
            EnterState(to);
        }

        void EnterState(FsmState state)
        {
            activeState = state;
            foreach (var a in state.Actions)
            {
                if (a == null) continue;
                a.Fsm = this;
                a.User = this;
                a.Finished = false;
            }
            foreach (var a in state.Actions)
            {
                if (a == null) continue;
                a.OnEnter();
                if (activeState != state) return;
            }
            CheckFinished(state);
        }

        void CheckFinished(FsmState state)
        {
            if (activeState != state) return;
            foreach (var a in state.Actions)
            {
                if (a != null && !a.Finished) return;
            }
            ProcessEvent(FinishedEvent);
        }

        string OwnerName()
        {
            return owner != null ? owner.name : "?";
        }
    }

    [Serializable]
    public class FsmState
    {
        public string name;
        public FsmTransition[] transitions = new FsmTransition[0];
        public FsmStateAction[] actions = new FsmStateAction[0];

        public string Name
        {
            get { return name; }
        }

        public FsmTransition[] Transitions
        {
            get { return transitions ?? (transitions = new FsmTransition[0]); }
            set { transitions = value; }
        }

        public FsmStateAction[] Actions
        {
            get { return actions ?? (actions = new FsmStateAction[0]); }
            set { actions = value; }
        }
    }

    [Serializable]
    public class FsmTransition
    {
        public string eventName;
        public string toState;

        public string EventName
        {
            get { return eventName; }
            set { eventName = value; }
        }

        public string ToState
        {
            get { return toState; }
            set { toState = value; }
        }
    }
}
