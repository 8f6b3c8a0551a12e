// Stand-in for UnityEngine.UI's ScrollRect: keeps the scroll velocity the game writes; nothing scrolls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public Vector2 velocity { get; set; }
    }
}
