/*
 * Fires the table animator's wobble trigger on every CutModule cut event.
 */
using UnityEngine;

public class TableWobble : MonoBehaviour
{

    [SerializeField]
    private Animator tableAnimator;
    [SerializeField]
    private string wobbleTrigger;
    private int wobbleAnimId;

    // Use this for initialization
    void Start()
    {
        wobbleAnimId = Animator.StringToHash(wobbleTrigger);
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means a disabled table gets no cut
        // events.
        CutModule.OnCut += Wobble;
    }

    void OnDisable()
    {
        CutModule.OnCut -= Wobble;
    }

    void Wobble()
    {
        tableAnimator.SetTrigger(wobbleTrigger);
    }
}
