// Stand-in for UnityEngine.EventSystems' EventSystem: there is no pointer, so nothing is ever under it
// (IsPointerOverGameObject false, RaycastAll finds nothing). current is the last enabled EventSystem;
// when the scene has none, a hidden one is made on first use so callers never meet null.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        public int pixelDragThreshold = 10;

        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    var go = new GameObject("EventSystem");
                    s_Current = go.AddComponent<EventSystem>();
                }
                return s_Current;
            }
            set { s_Current = value; }
        }

        void OnEnable()
        {
            s_Current = this;
        }

        void OnDisable()
        {
            if (ReferenceEquals(s_Current, this)) s_Current = null;
        }

        public bool IsPointerOverGameObject() { return false; }

        public bool IsPointerOverGameObject(int pointerId) { return false; }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }
}
