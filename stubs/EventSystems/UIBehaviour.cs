// Stand-in for the Unity engine's UnityEngine.EventSystems.UIBehaviour (plain: base of the UI components).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        // Unity calls this when the RectTransform's size changes; the stand-in never resizes on its own.
        protected virtual void OnRectTransformDimensionsChange()
        {
        }
    }
}
