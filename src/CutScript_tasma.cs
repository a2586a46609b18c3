/*
 * Moves each smaller piece onto the "cutIgnoreCollision" layer after it is pushed; the bigger part
 * keeps its layer.
 */
using UnityEngine;

public class CutScript_tasma : CutModule
{    
    protected override void OnBiggerPart(SliceableObject biggerPart)
    {
        base.OnBiggerPart(biggerPart);
    }

    protected override void OnSmallerPart(SliceableObject smallerPart)
    {
        smallerPart.gameObject.layer = LayerMask.NameToLayer("cutIgnoreCollision");
        base.OnSmallerPart(smallerPart);
    }
}
