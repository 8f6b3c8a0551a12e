// Stand-in for PlayMaker's (HutongGames.PlayMaker) FsmStateAction, the base of the game's custom
// actions: OnEnter when its state is entered, OnUpdate each frame until it calls Finish(), OnExit
// when the state is left; Reset and ErrorCheck are the editor's hooks (never called at run time);
// Fsm is the state machine running it.
using System;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmStateAction
    {
        [NonSerialized] Fsm fsm;
        [NonSerialized] bool finished;
        [NonSerialized] Fsm user;

        /// <summary>The FSM this action object belongs to (see Fsm.Prepare).</summary>
        internal Fsm User
        {
            get { return user; }
            set { user = value; }
        }

        public Fsm Fsm
        {
            get { return fsm; }
            set { fsm = value; }
        }

        /// <summary>True once Finish() was called in the current visit of its state.</summary>
        public bool Finished
        {
            get { return finished; }
            set { finished = value; }
        }

        internal FsmStateAction Copy()
        {
            var copy = (FsmStateAction)MemberwiseClone();
            copy.fsm = null;
            copy.user = null;
            copy.finished = false;
            return copy;
        }

        public void Finish()
        {
            finished = true;
        }

        public virtual void Reset()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual string ErrorCheck()
        {
            return string.Empty;
        }
    }
}
