/*
 * Performs a blade cut across sliceable sprites and reacts to the result. Cut flattens both points
 * to z = 0, snaps the line to the x found by the blade's cast when that cast hits, slices every
 * sprite on layerToCut, and for each sliced object ends the game if it is bad, runs combo checks,
 * counts cuts and collects its child pieces. AddForcesToPieces then pushes those pieces apart and
 * OnCut fires; if nothing was sliced, OnNothingWasHit handles the miss. The firstCheck flag limits
 * several combo checks to the first sliced object and its first piece.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using AdvancedInspector;
using MyUtilities;

public class CutModule : MonoBehaviour {

    public static Action OnCut;
    public static Action<SliceableObject> OnPerfectCut = null;

    bool m_FadeFragments;

    [SerializeField, Tooltip("Layers for raycasting to cut")]
    protected LayerMask layerToCut;
    [Tooltip("Initial cut transform. Initial cut made for initialization and better performance.")]
    [SerializeField]
    Transform initCiachStart;
    [SerializeField, Tooltip("Initial cut transform. Initial cut made for initialization and better performance.")]
    Transform initCiachEnd;

    /// <summary>
    /// Static and public; once set, InitCut does nothing on any CutModule until something resets
    /// it.
    /// </summary>
    public static bool firstCutDone = false;
    [SerializeField]
    bool ignoreMissHit;

    public enum CutType
    {
        GOOD,
        EMPTY
    }

    CutType previousCut;
    public CutType PreviousCut
    {
        get { return previousCut; }
    }

    [Tooltip("Force given to parent (bigger) slice")]
    [SerializeField]
    float parentForce = 100f;
    [Tooltip("Force given to child (smaller) slice"), SerializeField]
    float childForce = 100f;
    [Tooltip("Torque given to child (smaller) slice"), SerializeField]
    float childTorque = 50f;

    [SerializeField]
    int pointsForCut = 1;

    /// <summary>
    /// True until the first child piece of a cut has been processed; Cut sets it back to true at
    /// the end.
    /// </summary>
    bool firstCheck = true;
    List<SpriteSlicer2DSliceInfo> m_SlicedSpriteInfo = new List<SpriteSlicer2DSliceInfo>();

    /// <summary>
    /// Child pieces of the sliced object being processed; AddForcesToPieces consumes and clears it.
    /// </summary>
    List<SliceableObject> tmpCurrentCuts = new List<SliceableObject>();

    public void InitCut()
    {
        if (firstCutDone) return;

        // Spawns the first unlocked sliceable midway between the two init transforms, then cuts
        // through it with initCut set so no snapping, combos or scoring apply.
        Vector3 position = Vector3.Lerp(initCiachStart.position, initCiachEnd.position, 0.5f);
        Instantiate(LevelManager.Instance.CurrentGameMode.GetUnlockedSliceables[0], position, Quaternion.identity);
        Cut(initCiachStart.position, initCiachEnd.position, true);

        firstCutDone = true;
    }

    public bool CheckCutCast(Vector3 startPos, Vector3 endPos, out Vector3 cutPosFinal)
    {
        return CustomGameManager.Instance.CurrentBlade.CheckCutCast(startPos, endPos, layerToCut, out cutPosFinal);
    }

    public virtual void Cut(Vector3 startPos, Vector3 endPos, bool initCut = false)
    {
        startPos.z = 0f;
        endPos.z = 0f;

        m_SlicedSpriteInfo.Clear();

        //adjusting cut to sliceable object
        Vector3 cutPosFinal;
        // Snapping turns the swipe into a vertical line at the cast's x, keeping the original y
        // values: (2, 5)→(3, -5) with a hit at x = 2.4 becomes (2.4, 5)→(2.4, -5). previousCut
        // becomes GOOD only here; a slice without a cast hit leaves it unchanged.
        if (!initCut && CheckCutCast(startPos, endPos, out cutPosFinal))
        {
            previousCut = CutType.GOOD;
            startPos = new Vector3(cutPosFinal.x, startPos.y, startPos.z);
            endPos = new Vector3(cutPosFinal.x, endPos.y, endPos.z);
        }

        SpriteSlicer2D.SliceAllSprites(startPos, endPos, false, ref m_SlicedSpriteInfo, layerToCut);
        MoveSlicesOnZAxis();

        //Add forces
        if (m_SlicedSpriteInfo.Count > 0)
        {
            for (int i = 0; i < m_SlicedSpriteInfo.Count; i++)
            {
                SliceableObject sliceableObject, sObj = m_SlicedSpriteInfo[i].SlicedObject.GetComponent<SliceableObject>();

                // A bad object requests game end, but the loop still processes the rest of this
                // cut.
                if(sObj.IsBad)
                {
                    CustomGameManager.Instance.GameShouldEnd(CustomGameManager.EndCause.UNSPECIFIED);
                }

                float sObj_size = sObj.BoundsSize;

                if (!initCut)
                {
                    CheckFinalDestinationCut(sObj, endPos);
                    CheckMoving(sObj);
                    CheckSmallCut(sObj);
                    CheckMatrix(sObj);
                    CheckAirborne(sObj);
                }

                if (!initCut)
                {
                    // A slice into n pieces counts as n − 1 cuts, e.g. two children add one cut.
                    AddCutsToGlobalManager(m_SlicedSpriteInfo[i].ChildObjects.Count-1);
                }

                for (int j = 0; j < m_SlicedSpriteInfo[i].ChildObjects.Count; j++)
                {
                    try
                    {
                        sliceableObject = m_SlicedSpriteInfo[i].ChildObjects[j].GetComponent<SliceableObject>();
                        float sliceableObject_size = sliceableObject.BoundsSize;

                        if (!initCut)
                        {
                            CheckPerfectCut(sliceableObject, sliceableObject_size, sObj_size);
                        }

                        tmpCurrentCuts.Add(sliceableObject);
                        
                    }
                    catch (IndexOutOfRangeException ex)
                    {
                        // Logs the error and pauses the editor through Debug.Break instead of
                        // rethrowing.
                        Debug.LogError("index out of range " + ex);
                        Debug.Break();
                    }
                    firstCheck = false;
                }
                // Forces are applied per sliced object, using only the pieces collected for it in
                // the loop above.
                AddForcesToPieces(startPos);
            }

            if(OnCut != null)
            {
                OnCut();
            }
        }

        else
        {
            OnNothingWasHit();
        }


        // Combos are joined after every cut, hit or miss.
        if (CustomGameManager.Instance.ComboManager != null)
        {
            CustomGameManager.Instance.ComboManager.JoinCombos();
        }
        firstCheck = true;
    }

    void CheckPerfectCut(SliceableObject _object, float childSize, float parentSize)
    {
        if(CustomGameManager.Instance.ComboManager == null)
        {
            return;
        }
        // Child-to-parent size ratio; 0.45 < sizeRatio < 0.55 counts as a half cut, e.g. 2.5 / 5 = 0.5.
        float sizeRatio = childSize / parentSize;
        if (firstCheck && sizeRatio > 0.45f && sizeRatio < 0.55f)
        {
            CustomGameManager.Instance.ComboManager.OnCombo(ComboInfo.ComboType.HALF_CUT, _object.Position);
        }

        // Unlike the half-cut test, this applies to every child piece, not only the first.
        if (childSize <= 1f)
        {
            CustomGameManager.Instance.ComboManager.OnCombo(ComboInfo.ComboType.PERFECT_III, _object.Position);
        }
    }

    void CheckFinalDestinationCut(SliceableObject _object, Vector3 endPos)
    {
        if (CustomGameManager.Instance.ComboManager == null)
        {
            return;
        }

        // Combo when the object sits below the end point of the swipe.
        if (_object.Position.y < endPos.y)
        {
            CustomGameManager.Instance.ComboManager.OnCombo(ComboInfo.ComboType.FINAL_DESTINATION, _object.Position);
        }
    }

    void CheckSmallCut(SliceableObject _object)
    {
        if (CustomGameManager.Instance.ComboManager == null)
        {
            return;
        }

        if (_object.BoundsSize < 1.5f)
        {
            CustomGameManager.Instance.ComboManager.OnCombo(ComboInfo.ComboType.SMALL_CUT, _object.Position);
        }
    }

    void CheckMoving(SliceableObject _object)
    {
        if (CustomGameManager.Instance.ComboManager == null)
        {
            return;
        }
        if (!firstCheck)
        {
            return;
        }

        // Objects that cannot collide yet are skipped; the rest count only when LastKnownVelocity
        // exceeds 5.
        if (!_object.CanCollide)
        {
            return;
        }

        if (_object.LastKnownVelocity > 5.0f)
        {
            CustomGameManager.Instance.ComboManager.OnCombo(ComboInfo.ComboType.MOVING, _object.Position);
        }
    }

    void CheckAirborne(SliceableObject _object)
    {
        if (CustomGameManager.Instance.ComboManager == null)
        {
            return;
        }
        if (!firstCheck)
        {
            return;
        }

        if (_object.WasAirborneOnCut)
        {
            CustomGameManager.Instance.ComboManager.OnCombo(ComboInfo.ComboType.AIRBORNE, _object.Position);
        }
    }

    protected virtual void CheckMatrix(SliceableObject _object)
    {
        if (CustomGameManager.Instance.ComboManager == null)
        {
            return;
        }
        if (!firstCheck)
        {
            return;
        }

        if (Bullettime.IsBulletTime)
        {
            CustomGameManager.Instance.ComboManager.OnCombo(ComboInfo.ComboType.MATRIX, _object.Position);
        }
    }

    protected virtual void OnNothingWasHit()
    {
        previousCut = CutType.EMPTY;

        // With ignoreMissHit off, any miss ends the game. With it on, the game still ends when
        // health minus 40 is at most zero (health 30 gives −10 and ends it, health 50 gives 10 and
        // plays the miss effect); either way the combo is broken and MissRemoveHealth is
        // subtracted.
        if (!ignoreMissHit)
        {
            CustomGameManager.Instance.GameShouldEnd(CustomGameManager.EndCause.EMPTY_CUT);
        }

        else
        {
            if((CustomGameManager.Instance.PointsManager.Health - 40f <= 0f))
            {
                CustomGameManager.Instance.GameShouldEnd(CustomGameManager.EndCause.EMPTY_CUT);
            }
            else
            {
                CustomGameManager.Instance.MissEffect(0.5f);
            }
            CustomGameManager.Instance.PointsManager.ComboCombinator.BreakCombo();
            CustomGameManager.Instance.PointsManager.RemoveHealth(BladesManager.Instance.MissRemoveHealth);
        }
    }

    protected virtual void AddCutsToGlobalManager(int amount = 1)
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.AddCuts(amount);
        }

        if (CustomGameManager.Instance != null)
        {
            CustomGameManager.Instance.CurrentGameStats.totalCuts += amount;
            CustomGameManager.Instance.PointsManager.AddPoints(amount, true);
        }
    }

    protected virtual void AddForcesToPieces(Vector2 cutStart)
    {
        // Expects at least one piece from the current sliced object; the one with the largest
        // polygon bounds diagonal gets parentForce, pushed right if it lies right of the cut start
        // and left otherwise.
        SliceableObject biggerPart = tmpCurrentCuts[0];

        for (int i = 0; i < tmpCurrentCuts.Count; i++)
        {
            if(biggerPart.SlicedSprite.Polygon2D.bounds.size.magnitude < tmpCurrentCuts[i].SlicedSprite.Polygon2D.bounds.size.magnitude)
            {
                biggerPart = tmpCurrentCuts[i];
            }
        }

        tmpCurrentCuts.Remove(biggerPart);

        Vector2 cutDir = Vector2.zero;
        if (biggerPart.Position.x > cutStart.x)
        {
            cutDir = Vector2.right;
        }
        else
        {
            cutDir = Vector2.left;
        }
        AddForce(biggerPart.Rg2d, cutDir, parentForce);
        OnBiggerPart(biggerPart);

        for (int k = 0; k < tmpCurrentCuts.Count; k++)
        {
            // Each smaller piece goes up and horizontally away from the bigger part, with torque
            // of matching sign: bigger at x = 1 and piece at x = −0.5 give direction (−1, 1),
            // force (−100, 100) and torque −50 with the default values.
            cutDir = new Vector2(biggerPart.Position.x > tmpCurrentCuts[k].Position.x ? -1 : 1,1);
            AddForce(tmpCurrentCuts[k].Rg2d, cutDir, childForce, cutDir.x * childTorque);
           
            // Collisions are switched on only for the smaller pieces.
            tmpCurrentCuts[k].CanCollide = true;
            OnSmallerPart(tmpCurrentCuts[k]);
        }

        // Cleared so the next sliced object starts with an empty list.
        tmpCurrentCuts.Clear();
    }

    /// <summary>
    /// Hooks for subclasses, called after each part has received its force.
    /// </summary>
    protected virtual void OnBiggerPart(SliceableObject biggerPart) { }
    protected virtual void OnSmallerPart(SliceableObject smallerPart) { }

    protected virtual void AddForce(Rigidbody2D _rg2d, Vector2 direction, float power, float torque = 0, bool useMass = false)
    {
        // With useMass false, as in both calls in AddForcesToPieces, mass stays 1 and the force is
        // direction × power; torque is added only when non-zero.
        float mass = 1f;
        if (useMass)
        {
            mass = _rg2d.mass;
        }
        _rg2d.AddForce(direction * power * mass);
        if (torque != 0)
            _rg2d.AddTorque(torque);
    }

    /// <summary>
    /// Places every new child piece at z = −1 after slicing, leaving x and y unchanged.
    /// </summary>
    private void MoveSlicesOnZAxis()
    {
        for (int i = 0; i < m_SlicedSpriteInfo.Count; i++)
        {
            for (int j = 0; j < m_SlicedSpriteInfo[i].ChildObjects.Count; j++)
            {
                Vector3 position = m_SlicedSpriteInfo[i].ChildObjects[j].transform.position;
                position.z = -1;
                m_SlicedSpriteInfo[i].ChildObjects[j].transform.position = position;
            }
        }
    }
}
