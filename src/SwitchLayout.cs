/*
 * Switches the LayoutGroup, and optionally the ContentSizeFitter, on this GameObject off or on.
 * Both are looked up lazily, so either method works before any other setup.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Sorting layouts for childs instantiated dynamically
/// </summary>
public class SwitchLayout :MonoBehaviour {
    LayoutGroup layout;
    ContentSizeFitter contentSizeFitter;
    public bool disableContentSizeFitter;
    public void DisableLayout()
    {
        GetLayout ();
        if (contentSizeFitter && disableContentSizeFitter) {
            contentSizeFitter.enabled = false;
        }
        layout.enabled = false;
      


    }
    public void EnableLayout()
    {
        GetLayout ();
        if (contentSizeFitter && disableContentSizeFitter) {
            contentSizeFitter.enabled = true;
        }

        layout.enabled = true;

    }
    /// <summary>
    /// Caches each lookup once it succeeds; a missing component stays null and is searched for
    /// again on every call.
    /// </summary>
    void GetLayout()
    {
        if (contentSizeFitter == null) {
            contentSizeFitter = GetComponent<ContentSizeFitter> ();
        }

        if (layout == null) {
            layout = GetComponent <LayoutGroup>();
        }

    }
}
