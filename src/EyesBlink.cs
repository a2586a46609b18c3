using UnityEngine;
using MEC;
using UnityEngine.Experimental.Director;

public class EyesBlink : MonoBehaviour
{
    [SerializeField]
    UnityEngine.Animator _anim = null;

    CoroutineHandle blinkHandle;

    // Use this for initialization
    void Start()
    {
        // Triggers a blink every five seconds until this object is destroyed.
        blinkHandle = Timing.CallPeriodically(float.PositiveInfinity, 5f, Blink);
    }

    void OnDestroy()
    {
        Timing.KillCoroutines(blinkHandle);
    }
    void Blink()
    {
        if (_anim)
            _anim.SetTrigger("blink");
    }
}
