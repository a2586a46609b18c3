/*
 * Plays a MasterAudio sound when a 2D collision's relative speed exceeds minimumActivationForce.
 * The volume comes from a curve of that speed, and InitFromParent copies all four settings from
 * another instance.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class CollisonForceDependentSFX : MonoBehaviour
{
    [SoundGroup] public string collisionSound = default;
    [SerializeField]private float minimumActivationForce = default;
    [SerializeField] private float maximumForce = default;
    [SerializeField] private AnimationCurve soundVolumeOnForce = default;

    #region Unity Functions

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.relativeVelocity.magnitude > minimumActivationForce)
        {
            // Speed is divided by maximumForce before the curve lookup, so with maximumForce 10 a
            // hit at speed 5 samples the curve at 0.5, and faster hits sample past 1.
            MasterAudio.PlaySound(collisionSound, soundVolumeOnForce.Evaluate(collision.relativeVelocity.magnitude / maximumForce));
        }
    }

    #endregion

    #region External Functions

    public void InitFromParent(CollisonForceDependentSFX soundScript)
    {
        collisionSound = soundScript.collisionSound;
        minimumActivationForce = soundScript.minimumActivationForce;
        maximumForce = soundScript.maximumForce;
        soundVolumeOnForce = soundScript.soundVolumeOnForce;
    }
    #endregion
}
