// Stand-in for UnityEngine.Behaviour: a component that can be enabled/disabled (OnEnable/OnDisable follow enabled and activeInHierarchy).
using StandIn;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken;
        /// <summary>OnEnable has run and OnDisable has not run since.</summary>
        internal bool m_EnabledState;
        internal bool m_Started;
        internal bool m_StartQueued;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                World.RefreshBehaviour(this);
            }
        }

        public bool isActiveAndEnabled => m_EnabledState;
    }
}
