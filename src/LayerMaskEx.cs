using UnityEngine;

/// <summary>
/// Layer mask helpers, also as extension methods of LayerMask.
/// </summary>
public static class LayerMaskEx
{
    /// <summary>
    /// Whether the mask contains the layer; layers outside 0..31 (an unknown name gives -1) never.
    /// </summary>
    public static bool HasLayer(this LayerMask mask, int layer)
    {
        return layer >= 0 && layer < 32 && (mask.value & (1 << layer)) != 0;
    }

    public static LayerMask EnableLayer(this LayerMask mask, int layer)
    {
        if (layer >= 0 && layer < 32)
            mask.value |= 1 << layer;

        return mask;
    }

    public static LayerMask DisableLayer(this LayerMask mask, int layer)
    {
        if (layer >= 0 && layer < 32)
            mask.value &= ~(1 << layer);

        return mask;
    }
}
