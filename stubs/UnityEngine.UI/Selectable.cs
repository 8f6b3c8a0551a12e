// Stand-in for UnityEngine.UI's Selectable: the interactable flag that gates a control's input.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }
}
