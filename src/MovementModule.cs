/*
 * Decides when physics in the scene has settled. Init records the camera's visible edges and
 * gathers the active, non-kinematic Rigidbody2D bodies on the chosen layers, and AddNewRigidbody2D
 * adds later ones. Each read of HasFinished scans the bodies until none moves faster than the
 * threshold, then latches the finished flag and closes the tapToEnd window. While a check is
 * running, any key press also forces the finished state.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovementModule : MonoBehaviour
{
    private static MovementModule instance;

    public static MovementModule Instance
    {
        get
        {
            return instance;
        }
    }

    [SerializeField]
    private Window tapToEnd;
    [SerializeField]
    private float movementTreshold = 0.01f;
    [SerializeField]
    LayerMask layersToCheck;

    List<Rigidbody2D> rigidbodies = new List<Rigidbody2D>();

    bool hasFinished, isChecking;
    float EdgeRight, EdgeLeft, EdgeTop, EdgeBottom;

    /// <summary>
    /// Callers are expected to poll this, since each read scans the bodies again while the flag is
    /// false.
    /// </summary>
    public bool HasFinished
    {
        get
        {
            if (!hasFinished)
            {
                CheckMovement();
            }

            return hasFinished;
        }
        set
        {
            hasFinished = value;
        }
    }

    /// <summary>
    /// The scan stops at the first body faster than movementTreshold, so one moving body keeps the
    /// result false. A moving body that has dropped below the bottom edge or passed a side edge is
    /// removed, so it stops blocking later polls.
    /// </summary>
    void CheckMovement()
    {
        isChecking = true;

        for (int i = 0; i < rigidbodies.Count; i++)
        {
            if (hasFinished)
            {
                return;
            }
            // A destroyed body is removed and the scan ends for this poll; only when the removed
            // entry was the first one does the scan restart at once.
            if (rigidbodies[i] == null)
            {
                rigidbodies.RemoveAt(i);
                i--;
                if (i < 0)
                {
                    CheckMovement();
                }
                return;
            }
            if (i >= rigidbodies.Count)
            {
                Debug.Break();
            }
            if (rigidbodies[i].velocity.magnitude > movementTreshold)
            {
                if (rigidbodies[i].transform.position.y < EdgeBottom || rigidbodies[i].transform.position.x < EdgeLeft || rigidbodies[i].transform.position.x > EdgeRight)
                {
                    rigidbodies.RemoveAt(i);
                }
                hasFinished = false;
                return;
            }

        }

        // Reached only when no tracked body is moving, which includes an empty list.
        hasFinished = true;
        this.tapToEnd.Close(false);
    }

    public void Init()
    {
        instance = this;

        // These are the visible world extents of an orthographic camera. With size 5 on a
        // 1920x1080 screen, height is 10 and width about 17.78, so EdgeRight is about 8.89 and
        // EdgeBottom is -5.
        Camera cam = Camera.main;
        float pixelWidth = cam.pixelWidth;
        float pixelHeight = cam.pixelHeight;
        float aspectRatio = pixelWidth / pixelHeight;

        float height = cam.orthographicSize*2;
        float width = height * aspectRatio;

        EdgeRight = width/2;
        EdgeLeft = -EdgeRight;
        EdgeTop = height/2;
        EdgeBottom = -EdgeTop;

        isChecking = false;

        // Bodies are filtered in place, and each removal steps the index back so the next element
        // is not skipped.
        rigidbodies.AddRange(FindObjectsOfType<Rigidbody2D>());

        for (int i = 0; i < rigidbodies.Count; i++)
        {
            if (rigidbodies[i] == null)
                continue;

            if (!rigidbodies[i].gameObject.activeInHierarchy || rigidbodies[i].isKinematic)
            {
                rigidbodies.RemoveAt(i);
                i--;
                continue;
            }

            if (!layersToCheck.HasLayer(rigidbodies[i].gameObject.layer))
            {
                rigidbodies.RemoveAt(i);
                i--;
            }
        }
    }

    private void Update()
    {
        // Lets the player skip the wait once a check has begun.
        if (isChecking && Input.anyKeyDown)
        {
            hasFinished = true;
        }

    }

    public void AddNewRigidbody2D(Rigidbody2D _rg2d)
    {
        rigidbodies.Add(_rg2d);
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void OnDrawGizmos()
    {
        if (isChecking)
        {
            foreach (var item in rigidbodies)
            {
                if (item == null)
                    continue;

                if (item.velocity.magnitude > movementTreshold)
                {
                    Gizmos.color = Color.red;
                    Gizmos.DrawCube(item.position, Vector3.one * 2f);
                }
            }
        }
        
    }



}
