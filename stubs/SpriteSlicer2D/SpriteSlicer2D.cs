// Replacement for the SpriteSlicer2D package (working; compiled into the game assembly because it uses game types):
// SliceAllSprites cuts the collider polygons of every sliceable object that the line crosses into the pieces on
// either side of the line (Clipper2), takes each piece from CustomGameManager.SlicedSpritePrefab (the slices pool),
// calls the SliceableObject callbacks, raises OnSpriteSliced and fills the slice infos.
using System;
using System.Collections.Generic;
using Clipper2Lib;
using UnityEngine;

public static class SpriteSlicer2D
{
    /// <summary>Decimal places kept by the polygon clipping.</summary>
    private const int Precision = 5;

    /// <summary>A side of the line holding less than this share of the area means the line only grazed the object.</summary>
    private const double MinSideShare = 0.001;

    public static event Action<SpriteSlicer2DSliceInfo> OnSpriteSliced;

    static SpriteSlicer2D()
    {
        // A restart of the app drops the listeners of the objects that are gone.
        Engine.OnReset += () => OnSpriteSliced = null;
    }

    /// <summary>
    /// Cuts every active sliceable object on a layer of layerMask whose collider the segment lineStart-lineEnd
    /// passes through, along the whole line. The source is returned to its pool when a pool spawned it, otherwise
    /// destroyed (destroySource) or deactivated.
    /// </summary>
    public static void SliceAllSprites(Vector3 lineStart, Vector3 lineEnd, bool destroySource, ref List<SpriteSlicer2DSliceInfo> slicedObjectInfo, LayerMask layerMask)
    {
        if (slicedObjectInfo == null)
        {
            slicedObjectInfo = new List<SpriteSlicer2DSliceInfo>();
        }
        Vector2 start = lineStart, end = lineEnd;
        if ((end - start).sqrMagnitude < 1e-10f)
        {
            return;
        }

        // The list is taken before cutting, so the new pieces are not cut again by the same line.
        SliceableObject[] candidates = UnityEngine.Object.FindObjectsOfType<SliceableObject>();
        List<GameObject> sources = new List<GameObject>();
        for (int i = 0; i < candidates.Length; i++)
        {
            SliceableObject sliceable = candidates[i];
            if (sliceable == null || !sliceable.gameObject.activeInHierarchy
                || (layerMask.value & (1 << sliceable.gameObject.layer)) == 0)
            {
                continue;
            }
            SpriteSlicer2DSliceInfo info = Slice(sliceable, start, end);
            if (info == null)
            {
                continue;
            }
            sources.Add(info.SlicedObject);
            Debug.Log("[slice] " + sliceable.name + " cut into " + info.ChildObjects.Count + " pieces");
            slicedObjectInfo.Add(info);
            if (OnSpriteSliced != null)
            {
                OnSpriteSliced(info);
            }
        }

        // Sources leave only now, so the pool cannot hand a source out again as a piece of this same cut.
        for (int i = 0; i < sources.Count; i++)
        {
            RemoveSource(sources[i], destroySource);
        }
    }

    private static SpriteSlicer2DSliceInfo Slice(SliceableObject source, Vector2 start, Vector2 end)
    {
        PolygonCollider2D collider = source.Polygon2D;
        if (collider == null || !collider.enabled)
        {
            return null;
        }
        Vector2 enter, exit;
        if (!Crosses(WorldPaths(collider), start, end, out enter, out exit) || Split(WorldPaths(collider), start, end) == null)
        {
            return null;
        }

        // The source's callback runs first: it ends its wobble (restoring its scale) and reads its own polygon,
        // speed and contacts before the pieces replace it.
        source.OnSliced();
        List<PathD> pieces = Split(WorldPaths(collider), start, end);
        if (pieces == null)
        {
            return null;
        }

        SpriteSlicer2DSliceInfo info = new SpriteSlicer2DSliceInfo();
        info.SlicedObject = source.gameObject;
        info.SliceEnterWorldPosition = enter;
        info.SliceExitWorldPosition = exit;
        for (int i = 0; i < pieces.Count; i++)
        {
            GameObject child = CreatePiece(source, pieces[i]);
            if (child != null)
            {
                info.ChildObjects.Add(child);
            }
        }

        return info;
    }

    /// <summary>The collider's outline in world space, one path per collider path.</summary>
    private static PathsD WorldPaths(PolygonCollider2D collider)
    {
        Transform t = collider.transform;
        PathsD paths = new PathsD();
        for (int p = 0; p < collider.pathCount; p++)
        {
            Vector2[] points = collider.GetPath(p);
            if (points.Length < 3)
            {
                continue;
            }
            PathD path = new PathD(points.Length);
            for (int i = 0; i < points.Length; i++)
            {
                Vector3 w = t.TransformPoint(points[i] + collider.offset);
                path.Add(new PointD(w.x, w.y));
            }
            paths.Add(path);
        }
        return paths;
    }

    /// <summary>
    /// Whether the segment passes through the outline; enter and exit are the first and last points of the segment
    /// on the outline (an end inside the outline counts as its own crossing).
    /// </summary>
    private static bool Crosses(PathsD paths, Vector2 a, Vector2 b, out Vector2 enter, out Vector2 exit)
    {
        double tMin = double.MaxValue, tMax = double.MinValue;
        double dx = b.x - a.x, dy = b.y - a.y;
        foreach (PathD path in paths)
        {
            for (int i = 0; i < path.Count; i++)
            {
                PointD p = path[i], q = path[(i + 1) % path.Count];
                double ex = q.x - p.x, ey = q.y - p.y;
                double den = dx * ey - dy * ex;
                if (Math.Abs(den) < 1e-12)
                {
                    continue;
                }
                double t = ((p.x - a.x) * ey - (p.y - a.y) * ex) / den;
                double u = ((p.x - a.x) * dy - (p.y - a.y) * dx) / den;
                if (t >= 0 && t <= 1 && u >= 0 && u <= 1)
                {
                    tMin = Math.Min(tMin, t);
                    tMax = Math.Max(tMax, t);
                }
            }
        }
        if (Inside(paths, a))
        {
            tMin = 0;
            tMax = Math.Max(tMax, 0);
        }
        if (Inside(paths, b))
        {
            tMax = 1;
            tMin = Math.Min(tMin, 1);
        }
        enter = a + (b - a) * (float)Math.Max(tMin, 0);
        exit = a + (b - a) * (float)Math.Min(tMax, 1);
        return tMin <= tMax && tMax - tMin > 1e-9;
    }

    private static bool Inside(PathsD paths, Vector2 point)
    {
        PointD pt = new PointD(point.x, point.y);
        int count = 0;
        foreach (PathD path in paths)
        {
            if (Clipper.PointInPolygon(pt, path) == PointInPolygonResult.IsInside)
            {
                count++;
            }
        }
        return count % 2 == 1;
    }

    /// <summary>
    /// The pieces of the outline on both sides of the line through a and b, or null when one side keeps (nearly)
    /// nothing. The areas of the pieces add up to the area of the outline.
    /// </summary>
    private static List<PathD> Split(PathsD paths, Vector2 a, Vector2 b)
    {
        double whole = Math.Abs(Clipper.Area(paths));
        if (whole <= 0)
        {
            return null;
        }
        RectD box = Clipper.GetBounds(paths);
        double reach = Math.Max(box.right - box.left, box.top - box.bottom) + (b - a).magnitude + Math.Abs(a.x) + Math.Abs(a.y) + 1;
        double dx = b.x - a.x, dy = b.y - a.y, len = Math.Sqrt(dx * dx + dy * dy);
        dx /= len;
        dy /= len;
        List<PathD> pieces = new List<PathD>();
        for (int side = -1; side <= 1; side += 2)
        {
            double nx = -dy * side * reach, ny = dx * side * reach;
            PathD half = new PathD
            {
                new PointD(a.x - dx * reach, a.y - dy * reach),
                new PointD(a.x + dx * reach, a.y + dy * reach),
                new PointD(a.x + dx * reach + nx, a.y + dy * reach + ny),
                new PointD(a.x - dx * reach + nx, a.y - dy * reach + ny)
            };
            PathsD part = Clipper.Intersect(paths, new PathsD { half }, FillRule.EvenOdd, Precision);
            double sideArea = 0;
            foreach (PathD path in part)
            {
                double area = Clipper.Area(path);
                if (Math.Abs(area) > whole * 1e-6)
                {
                    sideArea += area;
                    pieces.Add(path);
                }
            }
            if (Math.Abs(sideArea) < whole * MinSideShare)
            {
                return null;
            }
        }
        return pieces;
    }

    /// <summary>Takes a piece from the slices pool, shapes it to one outline and hands it the source's state.</summary>
    private static GameObject CreatePiece(SliceableObject source, PathD outline)
    {
        SlicedSprite piece = CustomGameManager.Instance.SlicedSpritePrefab;
        if (piece == null)
        {
            return null;
        }
        GameObject child = piece.gameObject;
        Transform sourceTransform = source.transform;
        child.layer = source.gameObject.layer;
        child.tag = source.gameObject.tag;

        // The piece sits at its outline's centroid, turned like the source.
        double cx = 0, cy = 0, area2 = 0;
        for (int i = 0; i < outline.Count; i++)
        {
            PointD p = outline[i], q = outline[(i + 1) % outline.Count];
            double cross = p.x * q.y - q.x * p.y;
            area2 += cross;
            cx += (p.x + q.x) * cross;
            cy += (p.y + q.y) * cross;
        }
        Vector3 centre = new Vector3((float)(cx / (3 * area2)), (float)(cy / (3 * area2)), sourceTransform.position.z);
        child.transform.position = centre;
        child.transform.rotation = sourceTransform.rotation;

        SliceableObject sliceable = child.GetComponent<SliceableObject>();
        if (sliceable != null)
        {
            // Copies the source's settings and scale.
            sliceable.InitSliceableObject(source);
        }
        else
        {
            child.transform.localScale = sourceTransform.localScale;
        }

        // The outline in the piece's own space. A piece given no size (a source cut before its Start stored its
        // scale) keeps the outline in the source's units, so its points stay finite.
        Vector3 scale = child.transform.lossyScale;
        bool flat = Mathf.Abs(scale.x) < 1e-6f || Mathf.Abs(scale.y) < 1e-6f;
        Transform frame = flat ? sourceTransform : child.transform;
        Vector3 origin = flat ? frame.InverseTransformPoint(centre) : Vector3.zero;
        PolygonCollider2D collider = piece.Polygon2D;
        Vector2[] points = new Vector2[outline.Count];
        for (int i = 0; i < outline.Count; i++)
        {
            points[i] = frame.InverseTransformPoint(new Vector3((float)outline[i].x, (float)outline[i].y, centre.z)) - origin;
        }
        collider.offset = Vector2.zero;
        collider.pathCount = 1;
        collider.points = points;
        piece.ParentInstanceID = source.gameObject.GetInstanceID();
        piece.CopyLook(source.gameObject);

        Rigidbody2D sourceBody = source.Rg2d;
        Rigidbody2D body = piece.Rg2d;
        if (sourceBody != null && body != null)
        {
            body.velocity = sourceBody.velocity;
            body.angularVelocity = sourceBody.angularVelocity;
        }

        if (sliceable != null)
        {
            sliceable.OnCreated();
        }
        return child;
    }

    private static void RemoveSource(GameObject source, bool destroySource)
    {
        if (Lean.LeanPool.AllLinks.ContainsKey(source))
        {
            Lean.LeanPool.Despawn(source);
        }
        else if (destroySource)
        {
            UnityEngine.Object.Destroy(source);
        }
        else
        {
            source.SetActive(false);
        }
    }
}
