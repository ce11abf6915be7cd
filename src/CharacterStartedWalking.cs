/*
 * Animator state hook that tells the character's CharacterController to start moving just after
 * the walking state is entered and to update its destination on every update while the state
 * lasts.
 */
using UnityEngine;

/// <summary>
/// Character started walking.
/// </summary>
public class CharacterStartedWalking : StateMachineBehaviour
{
    /// <summary>
    /// Sets the destination.
    /// </summary>
    /// <param name="animator">Animator.</param>
    /// <param name="stateInfo">State info.</param>
    /// <param name="layerIndex">Layer index.</param>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Invoke calls StartMoving by name after 0.1 seconds.
        animator.gameObject.GetComponent<CharacterController>().Invoke("StartMoving", 0.1f);
    }

    /// <summary>
    /// Fixed Update as a means to gurantee that destination checks are done on time.
    /// </summary>
    /// <param name="animator">Animator.</param>
    /// <param name="stateInfo">State info.</param>
    /// <param name="layerIndex">Layer index.</param>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<CharacterController>().SetDestination();
    }
}
