/*
 * Player blade behaviour that loads stats from the selected blade, detects cuts with 2D physics
 * casts and spawns pooled slice effects. CheckCutCast first tries a line between the two points.
 * If that misses, it sweeps a box as wide as the cutLeft to cutRight span downward, and it plays
 * the cut sound on a hit. Update runs the overridable BladeMovement each frame and shows the cut
 * point effect only while Bullettime is frozen.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Blade : MonoBehaviour
{
    public Rigidbody2D rg2d;

    [SerializeField]
    private BladeStats bladeStats;

    private bool cut = false;


    [SerializeField]
    private Transform cutCenter;

    [SerializeField]
    private Transform cutLeft;

    [SerializeField]
    private Transform cutRight;

    [SerializeField]
    GameObject cutPointEffect;

    [SerializeField]
    Lean.LeanPool sliceEffectPool;

    [SerializeField]
    Transform menuCameraPosition;

    [SoundGroup]
    [SerializeField]
    private string cutSound = MasterAudio.NoGroupName;

    public BladeStats BladeStats
    {
        get
        {
            return bladeStats;
        }
    }

    public Transform CutTransform
    {
        get
        {
            return cutCenter;
        }
    }

    public Transform MenuCameraPosition
    {
        get
        {
            return menuCameraPosition;
        }
    }

    /// <summary>
    /// Copies move and drop times and max health from the selected blade.
    /// </summary>
    public virtual void InitBlade()
    {
        if (BladesManager.Instance)
        {
            bladeStats.Load(BladesManager.Instance.CurrentBlade.Stats);
        }

        // The rigidbody object moves to the blade's parent and keeps its world position; it is
        // switched off and back on around the reparent.
        if (rg2d)
        {
            rg2d.gameObject.SetActive(false);
            rg2d.transform.SetParent(transform.parent, true);
            rg2d.gameObject.SetActive(true);
        }
    }

    public void EmitGoodTrail()
    {
        var emision = sliceEffectPool.FastSpawn(cutCenter.position, sliceEffectPool.Prefab.transform.rotation);

        if(emision)
        {
            emision.GetComponent<SliceEffect>().GoodCut();
            // Despawn delays of 1 and 2 seconds match the GoodCut and BadCut fade durations.
            sliceEffectPool.FastDespawn(emision, 1);
        }
    }

    public void EmitBadTrail()
    {
        var emision = sliceEffectPool.FastSpawn(cutCenter.position, sliceEffectPool.Prefab.transform.rotation);

        if (emision)
        {
            emision.GetComponent<SliceEffect>().BadCut(2);
            sliceEffectPool.FastDespawn(emision, 2);
        }
    }

    public void HideTrail()
    {

    }

    public void Cut()
    {

        if (!cut)
        {
            cut = true;
        }
    }

    protected virtual void BladeMovement()
    {

    }

    /// <summary>
    /// One-slot buffer shared by both casts; it avoids allocation but keeps only the first hit.
    /// </summary>
    RaycastHit2D[] hits = new RaycastHit2D[1];

    public bool CheckCutCast(Vector3 initPos, Vector3 endPos, LayerMask _mask, out Vector3 cutPos)
    {
        int count = Physics2D.LinecastNonAlloc(initPos, endPos, hits, _mask.value);

        if (count > 0)
        {
            cutPos = initPos;
            PlayCutSound();
            return true;
        }

        Vector3 finalBoxPos = cutRight.position;
        // The box centre x is the midpoint of cutLeft and cutRight: with left x -1 and right x 3,
        // x becomes 3 - 4 / 2 = 1 and the width is 4.
        finalBoxPos.x -= (cutRight.position.x - cutLeft.position.x) / 2;

        Vector2 finalBoxSize = new Vector2(Vector2.Distance(cutRight.position, cutLeft.position), 1);
        finalBoxPos.y += finalBoxSize.y / 2;
        // Raising the box by half its height puts its bottom edge at cutRight's y. It then sweeps
        // down by endPos.y minus initPos.y.
        count = Physics2D.BoxCastNonAlloc(finalBoxPos, finalBoxSize, 0, Vector2.down, hits, endPos.y - initPos.y, _mask.value);
        Debug.DrawLine(finalBoxPos, finalBoxPos + Vector3.down * (endPos.y - initPos.y), Color.green, 3);
        Debug.DrawLine(cutRight.position, cutLeft.position, Color.green, 3);

        if (count > 0)
        {
            cutPos = initPos;
            // A box hit keeps initPos's y and z and takes only the hit point's x.
            cutPos.x = hits[0].point.x;
            PlayCutSound();
            return true;
        }

        // A miss reports a zero position along with false.
        cutPos = Vector3.zero;

        return false;
    }

    private void PlayCutSound()
    {
        if(cutSound != MasterAudio.NoGroupName)
            MasterAudio.PlaySound(cutSound);
    }

    void Update()
    {
        BladeMovement();

        if (!cutPointEffect.activeSelf && Bullettime.Instance.IsFreezed)
            cutPointEffect.SetActive(true);

        if (cutPointEffect.activeSelf && !Bullettime.Instance.IsFreezed)
            cutPointEffect.SetActive(false);
    }

    void OnDestroy()
    {
        // The rigidbody object was detached in InitBlade and is no longer a child, so it is
        // destroyed here together with the blade.
        if (rg2d)
            Destroy(rg2d.gameObject);
    }

    private void OnDrawGizmos()
    {
        // Draws the cut span at cutCenter's height between the left and right x, with 10-unit
        // vertical lines rising from each end.
        Gizmos.color = Color.blue;
        Vector3 leftPos = cutCenter.position;
        leftPos.x = cutLeft.position.x;
        Vector3 rightPos = cutCenter.position;
        rightPos.x = cutRight.position.x;
        Gizmos.DrawLine(leftPos, rightPos);
        Gizmos.DrawLine(leftPos, leftPos + Vector3.up * 10);
        Gizmos.DrawLine(rightPos, rightPos + Vector3.up * 10);
    }
}
