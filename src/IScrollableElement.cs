using UnityEngine;

/// <summary>
/// An element of a SnappingScroll carousel: the one brought forward is the selected one.
/// </summary>
public interface IScrollableElement
{
    GameObject GameObject { get; }

    bool IsEnabled { get; }

    void Refresh();

    void BringForward(float lerpValue = 1);

    void SendToBack(float lerpValue = 1);
}
