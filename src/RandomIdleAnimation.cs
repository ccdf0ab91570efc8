/*
 * On entering the state machine it picks IdleIndex 0 or 1 and an exit time of 2 to 5 loops, then
 * fires ExitIdle once when the idle state's normalized time reaches that exit time.
 */
using UnityEngine;

public class RandomIdleAnimation : StateMachineBehaviour
{
    bool exited;
    float exitTime = 3f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The flag is re-armed between loops 1 and 2, which is always before any exit time, so
        // each fresh pass can fire again.
        if (stateInfo.normalizedTime > 1 && stateInfo.normalizedTime < 2)
            exited = false;

        if (stateInfo.normalizedTime >= exitTime && !exited)
        {
            exited = true;
            animator.SetTrigger("ExitIdle");
        }
    }

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        int index = Random.Range(0, 2);
        animator.SetInteger("IdleIndex", index);
        exitTime = Random.Range(2f, 5f);
    }
}
