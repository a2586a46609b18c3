// Replacement for the SpriteSlicer2D package's FadeAndDestroy (working; compiled into the game assembly): after a
// delay, optionally once the piece has come to rest, fades the piece's sprite out and returns the piece to its pool.
using System;
using UnityEngine;

public class FadeAndDestroy : MonoBehaviour
{
    /// <summary>Speed under which a piece counts as resting.</summary>
    private const float RestSpeed = 0.1f;

    /// <summary>Longest wait for a piece to rest (a piece falling off the table never does).</summary>
    private const float MaxRestWait = 3f;

    /// <summary>Seconds added to the delay given to Fade.</summary>
    public float m_FadeDelay = 0f;

    /// <summary>Seconds the fade-out takes.</summary>
    public float m_FadeTime = 1f;

    /// <summary>When set, the delay counts only once the piece rests.</summary>
    public bool m_WaitUntilStationary = false;

    [NonSerialized] private SliceableObject parentObject;
    [NonSerialized] private bool counting;
    [NonSerialized] private bool fading;
    [NonSerialized] private float delayLeft;
    [NonSerialized] private float restWait;
    [NonSerialized] private float fadeElapsed;
    [NonSerialized] private bool colorStored;
    [NonSerialized] private Color startColor;

    /// <summary>The piece's game script, whose body tells whether it rests.</summary>
    public SliceableObject ParentObject
    {
        get
        {
            if (parentObject == null)
            {
                parentObject = GetComponent<SliceableObject>();
            }
            return parentObject;
        }
        set { parentObject = value; }
    }

    /// <summary>Resets the piece for a new use: no fade pending, full colour.</summary>
    public void Init()
    {
        StopFade();
        m_WaitUntilStationary = false;
    }

    /// <summary>Starts the fade after time + m_FadeDelay seconds.</summary>
    public void Fade(float time)
    {
        if (counting)
        {
            return;
        }
        StoreColor();
        counting = true;
        fading = false;
        delayLeft = time + m_FadeDelay;
        restWait = 0f;
        fadeElapsed = 0f;
    }

    /// <summary>Cancels a pending or running fade and restores the colour.</summary>
    public void StopFade()
    {
        counting = false;
        fading = false;
        RestoreColor();
    }

    /// <summary>Stops any fade and returns the piece to its pool at once (destroys it when no pool spawned it).</summary>
    public void ClearAndDestroy()
    {
        Init();
        GameObject go = gameObject;
        if (Lean.LeanPool.AllLinks.ContainsKey(go))
        {
            Lean.LeanPool.Despawn(go);
        }
        else if (go.activeSelf)
        {
            Destroy(go);
        }
    }

    private void Update()
    {
        if (!counting)
        {
            return;
        }
        float dt = Time.deltaTime;
        if (!fading)
        {
            if (m_WaitUntilStationary && restWait < MaxRestWait && !IsResting())
            {
                restWait += dt;
                return;
            }
            delayLeft -= dt;
            if (delayLeft > 0f)
            {
                return;
            }
            fading = true;
        }
        fadeElapsed += dt;
        float left = m_FadeTime > 0f ? 1f - fadeElapsed / m_FadeTime : 0f;
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null && colorStored)
        {
            Color c = startColor;
            c.a = startColor.a * Mathf.Clamp01(left);
            sr.color = c;
        }
        if (left <= 0f)
        {
            ClearAndDestroy();
        }
    }

    private bool IsResting()
    {
        SliceableObject owner = ParentObject;
        Rigidbody2D body = owner != null ? owner.Rg2d : GetComponent<Rigidbody2D>();
        return body == null || body.velocity.magnitude < RestSpeed;
    }

    private void StoreColor()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null && !colorStored)
        {
            startColor = sr.color;
            colorStored = true;
        }
    }

    private void RestoreColor()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null && colorStored)
        {
            sr.color = startColor;
        }
        colorStored = false;
    }
}
