/*
 * Knocks an object on cut events, but only once CutModule's first cut is done: hard for combos,
 * soft for plain slices. With a Rigidbody2D it applies an impulse; without one it plays a punch
 * rotation around the z axis.
 */
using UnityEngine;

using DG.Tweening;

[ExecuteInEditMode]
public class TweenRotate : TweenBase
{
    private Rigidbody2D rg2d;

    protected override void OnEnable()
    {
        // Cached once; this also runs in edit mode because of ExecuteInEditMode.
        if (rg2d == null)
            rg2d = GetComponent<Rigidbody2D>();
    }

    protected override void OnDisable()
    {
    }

    void ComboFired(ComboObject comboObject, ComboInfo.ComboType comboType)
    {
        if (CutModule.firstCutDone)
            HardRotate();
    }

    void SpriteSliced(SpriteSlicer2DSliceInfo sliceInfo)
    {
        if (CutModule.firstCutDone)
            SoftRotate();
    }

    void HardRotate()
    {
        if (rg2d)
        {
            // The integer Random.Range excludes its maximum, so the sideways push is a whole
            // number from -10 to 9 along the object's right axis.
            rg2d.AddForce(Vector2.up * 10 + (Vector2)this.rg2d.transform.right * Random.Range(-10, 10), ForceMode2D.Impulse);
        }
        else
        {
            KillTween();

            int direction = 1;
            if (Random.value > 0.5f)
                direction = -1;

            // Integer Range(5, 10) gives 5 to 9 degrees.
            Vector3 shakeDegree = Vector3.forward * Random.Range(5, 10) * direction;

            _tween = this.transform.DOPunchRotation(shakeDegree, 1, 5);
        }
    }

    void SoftRotate()
    {
        if (rg2d)
        {
            rg2d.AddForce(Vector2.up * 3 + Vector2.left * Random.Range(-3, 3), ForceMode2D.Impulse);
        }
        else
        {
            // Unlike HardRotate, this snaps the previous punch to its end before starting the new
            // one.
            KillTween(true);

            int direction = 1;
            if (Random.value > 0.5f)
                direction = -1;

            // Range(0, 2) yields 0 or 1, so a soft punch is at most one degree and sometimes zero.
            Vector3 shakeDegree = Vector3.forward * Random.Range(0, 2) * direction;

            _tween = this.transform.DOPunchRotation(shakeDegree, 0.75f, 5);
        }
    }

}
