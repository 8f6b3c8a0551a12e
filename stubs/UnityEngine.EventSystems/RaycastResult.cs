// Stand-in for UnityEngine.EventSystems' RaycastResult: what a UI raycast reports (the stand-in's
// EventSystem.RaycastAll never reports any).
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
    }
}
