using UnityEngine;
using MEC;
using UnityEngine.Experimental.Director;

public class EyesBlink : MonoBehaviour
{
    [SerializeField]
    UnityEngine.Animator _anim = null;

    // Use this for initialization
    void Start()
    {
        // Triggers a blink every five seconds with no end time.
        Timing.CallPeriodically(float.PositiveInfinity, 5f, Blink);
    }
    void Blink()
    {
        if (_anim)
            _anim.SetTrigger("blink");
    }
}
