using UnityEngine;

/// <summary>
/// A character walking on the map (customers, the chef, the waiter). WalkTo sets a destination;
/// the character moves towards it at Speed units a second and stops there, calling
/// OnDestinationReached. An Animator on the character gets "IsWalking" while it moves.
/// </summary>
public class CharacterController : MonoBehaviour {

	private const string AK_IS_WALKING = "IsWalking";

	public float Speed = 3f;

	public Vector3 Destination { get; private set; }

	public bool IsMoving { get; private set; }

	/// <summary>
	/// Walks to a world position, starting at once.
	/// </summary>
	public void WalkTo(Vector3 destination) {
		Destination = destination;
		StartMoving();
	}

	/// <summary>
	/// Starts moving towards the destination (also called by the walking animation state).
	/// </summary>
	public void StartMoving() {
		IsMoving = true;
		SetWalking(true);
	}

	/// <summary>
	/// Checks the walk against the destination; on arrival the character stops.
	/// </summary>
	public void SetDestination() {
		if (IsMoving && Vector3.Distance(transform.position, Destination) < 0.01f) {
			transform.position = Destination;
			IsMoving = false;
			SetWalking(false);
			OnDestinationReached();
		}
	}

	public void StopMoving() {
		IsMoving = false;
		SetWalking(false);
	}

	protected virtual void Update() {
		if (!IsMoving) {
			return;
		}
		transform.position = Vector3.MoveTowards(transform.position, Destination, Speed * Time.deltaTime);
		SetDestination();
	}

	protected virtual void OnDestinationReached() {
	}

	private void SetWalking(bool walking) {
		Animator animator = GetComponent<Animator>();
		if (animator != null) {
			animator.SetBool(AK_IS_WALKING, walking);
		}
	}
}
