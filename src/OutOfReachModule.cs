/*
 * Watches the pieces produced by sprite slicing and reports when none of them remains inside a
 * bounding box. StartModule subscribes to slice events, which add each child piece to the tracked
 * list, and starts a per-frame coroutine; StopModule undoes both. Init must run first so that the
 * box is cached from the collider. Each frame, small or outside pieces are allowed to fade, and
 * once no tracked piece overlaps the box for timeDelay seconds the game manager's SlicesOutOfReach
 * is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OutOfReachModule : MonoBehaviour
{   
    [SerializeField]
    private bool fadeFragments;
    [SerializeField]
    private BoxCollider2D bounds;
    private Bounds boundingBox;
    [SerializeField]
    private const float fadeDelay = 0.5f;

    bool gameShouldEnd;
    [Tooltip("How long module has to wait (after all transforms (slices) left the boundingBox) to stop the game.")]
    const float timeDelay = 0.4f;
    WaitForFixedUpdate waitForFixed = new WaitForFixedUpdate();

    public List<SliceableObject> SlicesTransforms
    {
        get
        {
            return slicesTransforms;
        }
    }
    List<SliceableObject> slicesTransforms = new List<SliceableObject>();

    public void Init()
    {
        if (bounds == null)
            bounds = GetComponent<BoxCollider2D>();

        // The box is copied once, so moving the collider later does not move it.
        boundingBox = bounds.bounds;
    }

    Coroutine checkIfOutOfReachCoroutine;
    void StopCoroutine()
    {
        if (checkIfOutOfReachCoroutine != null)
        {
            StopCoroutine(checkIfOutOfReachCoroutine);
            checkIfOutOfReachCoroutine = null;
        }
    }

    public void StopModule()
    {
        StopCoroutine();
        SpriteSlicer2D.OnSpriteSliced -= OnSlice;
    }

    public void StartModule()
    {
        // Stopping first keeps a repeated start from running two coroutines or subscribing twice.
        StopModule();
        checkIfOutOfReachCoroutine = StartCoroutine(CheckIFOutOfReach());
        SpriteSlicer2D.OnSpriteSliced += OnSlice;
    }

    /// <summary>
    /// Cheks if the game should end regarding the intersection between given Collider and the boundingBox
    /// </summary>
    public bool Intersects(Collider2D col)
    {
        var intersectingBounds = col.bounds;
        var center = intersectingBounds.center;
        // The z value is copied from the box so that only x and y decide the overlap.
        center.z = boundingBox.center.z;
        intersectingBounds.center = center;

        return boundingBox.Intersects(intersectingBounds);
    }

    private void OnSlice(SpriteSlicer2DSliceInfo info)
    {
        GameObject item;
        for (int i = 0; i < info.ChildObjects.Count; i++)
        {
            item = info.ChildObjects[i];
            AddSlicedObject(item.GetComponent<SliceableObject>());
        }

        gameShouldEnd = false;
    }

    void AddSlicedObject(SliceableObject _slice)
    {
        slicesTransforms.Add(_slice);
    }

    protected virtual IEnumerator CheckIFOutOfReach()
    {

        float timeElapsed = 0;
        bool gameIsEnding = true;

        while (true)
        {

            gameShouldEnd = true;
            gameIsEnding = true;

            // The loop runs backwards so that RemoveAt does not skip the next piece.
            for (int i = SlicesTransforms.Count - 1; i >= 0; --i)
            {
                if (SlicesTransforms[i] == null || !SlicesTransforms[i].gameObject.activeSelf)
                {
                    SlicesTransforms.RemoveAt(i);
                    continue;
                }

                // Pieces smaller than 0.7 are set to fade once stationary and are dropped from
                // tracking, so they no longer keep the game going.
                if (SlicesTransforms[i].BoundsSize < 0.7f)
                {
                    SlicesTransforms[i].FadeScript.m_WaitUntilStationary = true;

                    SlicesTransforms[i].FadeDelay = fadeDelay;

                    SlicesTransforms[i].CanFade = true;
                    SlicesTransforms.RemoveAt(i);
                }
            }


            for (int i = 0; i < SlicesTransforms.Count; i++)
            {
                // Any piece overlapping the box blocks the end and is kept from fading; pieces
                // outside fade only if fadeFragments is set.
                if (Intersects(slicesTransforms[i].Polygon2D))
                {
                    SlicesTransforms[i].CanFade = false;
                    gameShouldEnd = false;
                    continue;
                }

                SlicesTransforms[i].FadeScript.m_WaitUntilStationary = true;

                SlicesTransforms[i].MyLog("Fade by outOfReach");

                SlicesTransforms[i].CanFade = fadeFragments;

            }

            // Time accumulates only over consecutive frames with nothing inside, and an empty list
            // counts as nothing inside. At 60 frames per second, about 24 such frames reach 0.4
            // seconds, and one frame with a piece inside resets the count. After firing, the timer
            // restarts, so the call repeats every 0.4 seconds while the condition holds.
            if (gameShouldEnd)
            {
                timeElapsed += Time.deltaTime;

                if (timeElapsed >= timeDelay)
                {
                    SlicesOutOfReach();
                    timeElapsed = 0;
                }
            }

            else
            {
                if (gameIsEnding && timeElapsed > 0)
                {
                    gameIsEnding = false;
                }
                
                timeElapsed = 0;
            }

            yield return null;
        }

    }

    protected void SlicesOutOfReach()
    {
        CustomGameManager.Instance.SlicesOutOfReach();
    }

    private void OnDrawGizmos()
    {

        if (bounds == null)
            return;

        Gizmos.color = Color.blue;
        // Draws the cached box size at the collider's current position.
        Gizmos.DrawWireCube(bounds.transform.position, boundingBox.extents * 2);

    }

}
