/*
 * Missed cuts are ignored: no game end, health loss or EMPTY mark.
 */
using UnityEngine;

public class CutScript_leftRight : CutModule
{
    protected override void OnNothingWasHit()
    {
    }
}
