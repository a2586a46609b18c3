using UnityEngine.Events;

/// <summary>
/// Serialized event raised with the element a carousel selects.
/// </summary>
[System.Serializable]
public class ScrollableEvent : UnityEvent<IScrollableElement>
{
}
