// Stand-in for UnityEngine.Events' UnityAction and UnityEvent: listeners called in the order added by
// Invoke (Button.onClick is one). Listeners added at run time are not copied by Instantiate (as in Unity).
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        // A delegate field: the cloner leaves it out, so a clone starts with no run-time listeners.
        UnityAction m_Calls;

        public void AddListener(UnityAction call) { m_Calls += call; }

        public void RemoveListener(UnityAction call) { m_Calls -= call; }

        public void RemoveAllListeners() { m_Calls = null; }

        public void Invoke()
        {
            UnityAction calls = m_Calls;
            if (calls != null) calls();
        }
    }
}
