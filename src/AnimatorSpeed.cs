/*
 * Jumps the Animator on the same object to the serialized start time and sets its playback speed
 * once, on Start.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorSpeed : MonoBehaviour
{
    Animator anim;

    [SerializeField]
    float startAt;

    [SerializeField]
    float animSpeed = 1;

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animator>();
        anim.SetTime(startAt);
        anim.speed = animSpeed;
    }
}
