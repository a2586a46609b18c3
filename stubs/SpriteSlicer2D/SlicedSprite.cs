// Replacement for the SpriteSlicer2D package's SlicedSprite and ISliceable (working; compiled into the game
// assembly): a cut piece with its collider outline, body and renderer, and the id of the object it was cut from.
using System;
using UnityEngine;

/// <summary>An object the slicer cuts: it is told when it is cut and when it is created as a piece.</summary>
public interface ISliceable
{
    void OnSliced();
    void OnCreated();
}

public class SlicedSprite : MonoBehaviour
{
    [NonSerialized] private Rigidbody2D rg2d;
    [NonSerialized] private PolygonCollider2D polygon2D;
    [NonSerialized] private SpriteRenderer spriteRenderer;

    public Rigidbody2D Rg2d
    {
        get
        {
            if (rg2d == null)
            {
                rg2d = GetComponent<Rigidbody2D>();
            }
            return rg2d;
        }
    }

    public PolygonCollider2D Polygon2D
    {
        get
        {
            if (polygon2D == null)
            {
                polygon2D = GetComponent<PolygonCollider2D>();
            }
            return polygon2D;
        }
    }

    /// <summary>World bounds of the piece's outline.</summary>
    public Bounds SpriteBounds
    {
        get { return Polygon2D.bounds; }
    }

    /// <summary>The game's script on this piece (set by SliceableObject.InitSliceableObject).</summary>
    [NonSerialized] public SliceableObject SliceableScript;

    /// <summary>Instance id of the object this piece was cut from.</summary>
    public int ParentInstanceID { get; set; }

    /// <summary>Drops the piece's picture (the slicer's meshes).</summary>
    public void ClearMeshes()
    {
        SpriteRenderer sr = PieceRenderer;
        if (sr != null)
        {
            sr.sprite = null;
        }
    }

    private SpriteRenderer PieceRenderer
    {
        get
        {
            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
            return spriteRenderer;
        }
    }

    /// <summary>Shows the source's sprite and colour on this piece.</summary>
    internal void CopyLook(GameObject source)
    {
        SpriteRenderer from = source.GetComponent<SpriteRenderer>();
        SpriteRenderer to = PieceRenderer;
        if (from == null || to == null)
        {
            return;
        }
        to.sprite = from.sprite;
        to.color = from.color;
        to.sortingOrder = from.sortingOrder;
    }
}
