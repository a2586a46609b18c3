// Stand-in for the Unity UI Extensions package (UnityEngine.UI.Extensions): HorizontalScrollSnap, UIParticleSystem (plain).
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : UIBehaviour
    {
        [System.NonSerialized] private int initCount;

        // Re-reads the pages after a size change; the stand-in only counts the calls.
        public void Init()
        {
            initCount++;
        }
    }

    public class UIParticleSystem : MaskableGraphic
    {
        [System.NonSerialized] private bool initialized;

        public bool Initialize()
        {
            initialized = true;
            return true;
        }
    }
}
