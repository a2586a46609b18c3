/*
 * Small extension methods that rebuild or reduce Unity vectors, each returning a new value and
 * leaving the vector passed in unchanged.
 */
using UnityEngine;

/// <summary>
/// Vector helpers.
/// </summary>
public static class VectorExtensions
{
    public static Vector2 WithY(this Vector2 vector, float y)
    {
        return new Vector2(vector.x, y);
    }

    public static Vector3 ToVec3(this Vector2 vector)
    {
        // Example: (2, 5) becomes (2, 5, 0).
        return new Vector3(vector.x, vector.y, 0);
    }

    /// <summary>
    /// The smaller component.
    /// </summary>
    public static float Min(this Vector2 vector)
    {
        return Mathf.Min(vector.x, vector.y);
    }
}
