/*
 * Base for DOTween-driven effects, keeping one active tween that subclasses kill before starting
 * another.
 */
using UnityEngine;

using DG.Tweening;

public class TweenBase : MonoBehaviour
{
    protected Tween _tween;

    protected virtual void OnEnable()
    {

    }

    protected virtual void OnDisable()
    {

    }

    protected virtual void Execute()
    {

    }


    protected virtual void KillTween(bool complete = false)
    {
        // Kill(true) jumps the tween to its end state first; false leaves the target where it is.
        if (_tween != null)
            _tween.Kill(complete);
    }

}
