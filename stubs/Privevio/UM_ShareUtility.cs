// Stand-in for the native share utility of the mobile plugin (UM_ShareUtility; plain: logs and keeps the media shared).
using System.Collections.Generic;
using UnityEngine;

public static class UM_ShareUtility
{
    /// <summary>Every share, as logged (host and tests read it).</summary>
    public static readonly List<string> Shared = new List<string>();

    public static void ShareMedia(string caption, string message, Texture2D texture)
    {
        string media = texture == null ? "no image" : "image " + texture.width + "x" + texture.height;
        string line = "share \"" + caption + "\" \"" + message + "\" " + media;
        Shared.Add(line);
        Debug.Log("[share] " + line);
    }
}
