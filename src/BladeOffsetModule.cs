using UnityEngine;

/// <summary>
/// The four margins of the blade's path: it sweeps between LeftMargin and RightMargin at the
/// height of TopMargin and drops to the height of BottomMargin. RecalculateMargins fits them
/// around the object on the table; without one they stay where they are.
/// </summary>
public class BladeOffsetModule : MonoBehaviour
{
    [SerializeField]
    private Transform topMargin;
    [SerializeField]
    private Transform bottomMargin;
    [SerializeField]
    private Transform leftMargin;
    [SerializeField]
    private Transform rightMargin;

    [Tooltip("Room left and right of the object for the sweep.")]
    [SerializeField]
    private float sidePadding = 1f;

    [Tooltip("Height of the sweep above the object's top.")]
    [SerializeField]
    private float topPadding = 2f;

    [Tooltip("Where the drop stops, from the object's bottom (negative is lower).")]
    [SerializeField]
    private float bottomOffset = 0f;

    public Transform TopMargin { get { return topMargin; } }
    public Transform BottomMargin { get { return bottomMargin; } }
    public Transform LeftMargin { get { return leftMargin; } }
    public Transform RightMargin { get { return rightMargin; } }

    public void RecalculateMargins(SliceableObject currentObject)
    {
        if (currentObject == null)
            return;

        Bounds bounds = currentObject.SpriteBounds;

        SetX(leftMargin, bounds.min.x - sidePadding);
        SetX(rightMargin, bounds.max.x + sidePadding);
        SetY(topMargin, bounds.max.y + topPadding);
        SetY(bottomMargin, bounds.min.y + bottomOffset);
    }

    static void SetX(Transform margin, float x)
    {
        Vector3 position = margin.position;
        position.x = x;
        margin.position = position;
    }

    static void SetY(Transform margin, float y)
    {
        Vector3 position = margin.position;
        position.y = y;
        margin.position = position;
    }
}
