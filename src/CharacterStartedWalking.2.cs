using UnityEngine;

public class CharacterStartedWalking : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		// StartMoving is called by name through Invoke after 0.1 s, so renaming it breaks this
		// without a compile error.
		animator.gameObject.GetComponent<CharacterController>().Invoke("StartMoving", .1f);
	}
	
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		animator.gameObject.GetComponent<CharacterController>().SetDestination();
	}
}
