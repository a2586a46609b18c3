using UnityEngine;

public static class ExpEase
{
    /// <summary>
    /// Moves the value toward the target by the share step times the unscaled frame time of what is
    /// left, so it eases in exponentially, also while time is slowed; once close it snaps to the
    /// target.
    /// </summary>
    public static float In(float value, float target, float step)
    {
        float t = Mathf.Clamp01(step * Time.unscaledDeltaTime);
        float result = value + (target - value) * t;

        if (Mathf.Abs(target - result) <= 0.0001f)
            result = target;

        return result;
    }
}
