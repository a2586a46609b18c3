/*
 * Drives slow motion and full time freezes by writing Time.timeScale and Time.fixedDeltaTime, then
 * easing both back to normal each frame. The state lives in static fields, so the lazily created
 * Instance and the static IsBulletTime and TimeSinceLastBulletTime read the same values.
 * StartBulletTime drops the scale to 0.2 and lets Update ease it up; FreezeTimeForDuration sets it
 * to 0 and Update holds it there for the given real seconds before releasing it. Between effects
 * Update counts real time since the last one, which StartBulletTime resets.
 */
using UnityEngine;

public class Bullettime : MonoBehaviour 
{
    const float initScale = 0.2f;
    const float endScale = 1;

    static Bullettime instance;

    static float timeSinceLastBulletTime;
    static float currentDuration;
    static float scaleStep;
    static float wholeDuration;
    static bool bulletTime;
    static Coroutine updateCoroutine;

    static float startingFixedTime;
    static float currentFixedTime;

    bool freeze;
    bool smoothUnfreeze;

    /// <summary>
    /// Creates a GameObject named BulletTime with this component on first access, so callers get an
    /// instance even when none was placed in the scene.
    /// </summary>
    public static Bullettime Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject { name = "BulletTime" }.AddComponent<Bullettime>();
            }

            return instance;
        }
    }

    public static bool IsBulletTime
    {
        get { return bulletTime; }
    }

    public static float TimeSinceLastBulletTime
    {
        get { return timeSinceLastBulletTime; }
    }

    public bool IsFreezed { get { return freeze; } }

    public void StartBulletTime(float duration)
    {
        timeSinceLastBulletTime = 0;
        freeze = false;
        smoothUnfreeze = false;

        currentDuration = 0;
        wholeDuration = duration;
        startingFixedTime = 0.02f;
        // Physics steps at a quarter of the normal 0.02 seconds during slow motion: 0.005 seconds.
        currentFixedTime = startingFixedTime / 4;
        // The step grows as the duration shrinks: duration 2 gives (1 - 0.2) / 2 * 10 = 4, and the
        // 0.1 seconds after a freeze give 80.
        scaleStep = (endScale - initScale) / duration;
        scaleStep *= 10; //faster!

        Time.timeScale = initScale;
        Time.fixedDeltaTime = currentFixedTime;
        bulletTime = true;
    }

    /// <summary>
    /// Does not reset TimeSinceLastBulletTime and leaves fixedDeltaTime as it is; Update measures
    /// the wait in unscaled time because the scale is 0.
    /// </summary>
    public void FreezeTimeForDuration(float duration, bool _smoothUnfreeze = true)
    {
        currentDuration = 0;
        wholeDuration = duration;
        smoothUnfreeze = _smoothUnfreeze;

        Time.timeScale = 0;
        freeze = true;
        bulletTime = true;
    }

    void Update ()
    {
        // While no effect runs, only the real time since the last effect accumulates and nothing
        // else is touched.
        if(bulletTime == false)
        {
            timeSinceLastBulletTime += Time.unscaledDeltaTime;
            return;
        }

        // A paused game keeps its time scale of 0 until it resumes.
        if (GameManager.CurrentGameState == GameManager.GameState.PAUSED)
            return;

        if(freeze == true)
        {
            currentDuration += Time.unscaledDeltaTime;

            if (currentDuration >= wholeDuration)
            {
                // When the freeze ends, a 0.1 second slow motion eases back to normal speed, or
                // without smoothUnfreeze the speed is normal at once.
                if (smoothUnfreeze)
                    StartBulletTime(0.1f);
                else
                {
                    freeze = false;
                    Time.timeScale = endScale;
                }
            }
        }
        else
        {
            // Tracked in scaled time outside a freeze; the effect ends when the time scale reaches
            // 1, not by this value.
            currentDuration += Time.deltaTime;
        }
        // A freeze that StartBulletTime just replaced reaches this in the same frame, so its first
        // easing step runs at once.
        if(freeze == false)
        {
            Time.timeScale = ExpEase.In(Time.timeScale, endScale, scaleStep);
            // The fixed step eases back toward 0.02 with the same step as the time scale.
            Time.fixedDeltaTime = ExpEase.In(Time.fixedDeltaTime, startingFixedTime, scaleStep);
        }
           
        
        // Snaps to exactly 1 and ends the effect, so the ease cannot overshoot. A freeze that a
        // resume already brought back to normal speed ends with it.
        if(Time.timeScale >= endScale)
        {
            Time.timeScale = endScale;
            bulletTime = false;
            freeze = false;
        }
    }

    /// <summary>
    /// Clearing the static reference lets the next Instance access build a new object.
    /// </summary>
    void OnDestroy ()
    {
        instance = null;
    }
}
