// Stand-in for UnityEngine.UI's Graphic and MaskableGraphic: the base of Text and Image; keeps its
// colour and draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        /// <summary>Nothing to size from in a Graphic; Image overrides it.</summary>
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
