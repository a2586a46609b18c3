/*
 * Squash-and-stretch feedback for a piece: a vertical scale punch when it is created, and a random
 * punch on collisions hard enough to pass a threshold, up to a hit limit. Each new punch first
 * kills the last one. KillTween puts back the scale recorded before the punch if the scale has
 * drifted far. CopyParameters takes another instance's settings but resets the hit count.
 */
using UnityEngine;
using DG.Tweening;

public class WiggleModule : MonoBehaviour
{
    /// <summary>
    /// Passed to DOPunchScale as elasticity: how far the punch swings back past the start scale.
    /// </summary>
    [Range(0, 1)]
    [SerializeField]
    private float onCollisionElasticity;
    private int hitCount;
    [SerializeField]
    private bool enableOnCreate = true;

    [SerializeField]
    private Vector2 punchScaleOnCreate = new Vector2(0, -0.2f);
    [SerializeField]
    private float onCreatePunchDuration = 0.5f;

    [SerializeField]
    private Vector2 randomXOnCollision = new Vector2(0.5f, 1);

    [SerializeField]
    private Vector2 randomYOnCollision = new Vector2(0.5f, 1);

    [SerializeField]
    private bool enableOnCollision = true;

    [SerializeField]
    private float collisionVelocityTreshold = 2;

    [SerializeField]
    private float onCollisionPunchDuration = 0.5f;

    /// <summary>
    /// Vibrato for collision punches; more means more oscillations within the duration.
    /// </summary>
    [SerializeField]
    private int onCollisionVibratio = 3;

    [Tooltip("How many times piece should wobble? -1 = always")]
    [SerializeField]
    private int wobbleHitLimit = 2;

    private Tween currentTween;
    /// <summary>
    /// Zero means no scale has been recorded yet, which turns off the scale check in KillTween.
    /// </summary>
    private Vector3 prevScale = Vector3.zero;

    public void CopyParameters(WiggleModule other)
    {
        this.enableOnCreate = other.enableOnCreate;
        this.enableOnCollision = other.enableOnCollision;
        this.punchScaleOnCreate = other.punchScaleOnCreate;
        this.onCreatePunchDuration = other.onCreatePunchDuration;
        this.randomXOnCollision = other.randomXOnCollision;
        this.randomYOnCollision = other.randomYOnCollision;
        this.onCollisionPunchDuration = other.onCollisionPunchDuration;
        this.onCollisionVibratio = other.onCollisionVibratio;
        this.onCollisionElasticity = other.onCollisionElasticity;
        this.collisionVelocityTreshold = other.collisionVelocityTreshold;
        this.prevScale = other.prevScale;
        // Reset instead of copied, so the copy gets its full wobble allowance.
        this.hitCount = 0;
        this.wobbleHitLimit = other.wobbleHitLimit;
    }

    public void OnCollision(float velocityMagnitude)
    {
        if (!enableOnCollision) return;
        if (velocityMagnitude < collisionVelocityTreshold) return;

        // With a limit of 2, the first two qualifying hits wobble and later ones return here; -1
        // skips counting.
        if (wobbleHitLimit != -1)
        {
            if (hitCount >= wobbleHitLimit) return;
            hitCount++;
        }

        KillTween();
    
        // Range(0, 2) is 0 or 1, which maps to -1 or +1.
        int xSign = Random.Range(0, 2) * 2 - 1;
        int ySign = Random.Range(0, 2) * 2 - 1;
        prevScale = this.transform.localScale;
        // OnComplete calls KillTween so the scale check also runs when the punch ends on its own.
        currentTween = this.transform.DOPunchScale(new Vector3(Random.Range(randomXOnCollision.x, randomXOnCollision.y) * xSign, Random.Range(randomYOnCollision.x, randomYOnCollision.y) * ySign, 0), onCollisionPunchDuration, onCollisionVibratio, onCollisionElasticity).OnComplete(KillTween);
    }

    public void OnCreated()
    {
        if (!enableOnCreate) return;

        KillTween();
        prevScale = this.transform.localScale;
        // The create punch uses a fixed vibrato of 10 and elasticity of 1, and moves only y.
        currentTween = this.transform.DOPunchScale(new Vector3(0, Random.Range(punchScaleOnCreate.x, punchScaleOnCreate.y), 0), onCreatePunchDuration, 10, 1).OnComplete(KillTween);
    }

    public void KillTween()
    {
        if (currentTween != null)
        {
            // Completing a punch brings the scale back to where it started before the tween is
            // dropped.
            currentTween.Kill(true);
            currentTween = null;
        }
        if (prevScale != Vector3.zero)
        {
            //Return to prev scale for same piece
            if (Mathf.Abs(this.transform.localScale.magnitude - prevScale.magnitude) > 1)
            {
                this.transform.localScale = prevScale;
                Debug.LogWarning("Different scales, fixing!");
            }
        }
    }

    void OnDestroy()
    {
        // Stops any running punch so it does not keep a reference to this object's transform.
        KillTween();
    }
}
