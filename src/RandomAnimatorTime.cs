using UnityEngine;

public class RandomAnimatorTime : StateMachineBehaviour
{
    [SerializeField]
    private float Min = 0.5f;
    [SerializeField]
    private float Max = 1.5f;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // This sets the speed of the whole animator, not just this state, to a random value
        // between Min and Max each time the state is entered.
        animator.speed = Random.Range(Min, Max);
    }
}
