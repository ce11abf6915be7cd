/*
 * Shows a door: it loads the door prefab named by the profile and textures it with two materials
 * built from one shader. It opens the animator on its first child while any character controller
 * is inside its trigger. Entering characters are tracked in a list. The door closes when the last
 * one leaves, or when Update finds a destroyed entry. Raycast supports picking by returning the
 * nearest box-collider hit among its children.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoorController : MonoBehaviour {

	private GameObject meshNode;
	/// <summary>
	/// Created lazily as an empty child named after the profile's prefab size. Setting it destroys
	/// any previous node first. Both paths parent without keeping world position, so the node's
	/// local transform is preserved. This needs State, so InitDoor must run first.
	/// </summary>
	private GameObject MeshNode {
		get {
			if (meshNode == null) {
				meshNode = new GameObject();
				meshNode.transform.SetParent(transform, false);
				meshNode.name = State.Profile.PrefabSize;
			}
			return meshNode;
		}
		set {
			if (meshNode != null) {
				Destroy(meshNode);
			}
			meshNode = value;
			meshNode.transform.SetParent(transform, false);
			meshNode.name = State.Profile.PrefabSize;
		}
	}

	public Shader shader;

	public DoorState State { get; private set; }

	public DoorProfile Profile { get; private set; }

	private Material doorMaterial;
	private Material frameMaterial;

	List<CharacterController> passingThroughCustomers = new List <CharacterController> ();

	/// <summary>
	/// Must be called before any code that reads State or Profile. Each call loads the model again
	/// and replaces the mesh node.
	/// </summary>
	public void InitDoor(DoorState state) {

		this.State = state;
		this.Profile = State.Profile;

		LoadModel();
	}

	private void LoadModel() {

		GameObject doorPrefab = NanoResources.Load(Profile.GetDoorPrefabPath(), typeof(GameObject)) as GameObject;

		MeshNode = Instantiate(doorPrefab);

		Texture doorTexture = Profile.GetMainTexture();

		if (doorTexture == null) {
			Debug.Log("Door texture is null");
		}

		SetDoorMaterialParameter(doorTexture);
		SetMeshesMaterial();
	}

	private void SetDoorMaterialParameter(Texture texture) {
		// Both materials are created once and reused across calls. A null texture makes both
		// clear, and a cutoff of 0 keeps every pixel the alpha test would otherwise drop.
		if(doorMaterial == null) {
			doorMaterial = new Material(shader);
		}
		if(frameMaterial == null) {
			frameMaterial = new Material(shader);
		}


		if(texture == null) {
			doorMaterial.color = Color.clear;
			frameMaterial.color = Color.clear;
		}
		else {
			doorMaterial.SetTexture("_MainTex", texture);
			doorMaterial.SetFloat("_Cutoff", 0f);

			frameMaterial.SetTexture("_MainTex", texture);
			frameMaterial.SetFloat("_Cutoff", 0f);
		}
	}

	private void SetMeshesMaterial() {
		// Only renderers named exactly "Door" and "Door_frame" are assigned. Other renderers keep
		// their own materials.
		Renderer[] renderers = MeshNode.GetComponentsInChildren<Renderer>();

		foreach(Renderer renderer in renderers) {
			if(renderer.name.Equals("Door")) {
				renderer.sharedMaterial = doorMaterial;
			}
			if(renderer.name.Equals("Door_frame")) {
				renderer.sharedMaterial = frameMaterial;
			}
		}
	}

	/// <summary>
	/// Tests only colliders whose exact type is BoxCollider and keeps the nearest hit. With no hit,
	/// it returns false with a default hit and a null object.
	/// </summary>
	public bool Raycast(Ray ray, out RaycastHit bestHit, out GameObject objectClicked, float maxDistance = 200f) {

		bool hasHit = false;

		bestHit = new RaycastHit();
		objectClicked = null;

		// for all colliders of current prefab
		foreach (Collider collider in GetComponentsInChildren<Collider>()) {
			RaycastHit hit;
			if (collider.GetType() != typeof(BoxCollider)) {
				continue;
			}
			if (collider.Raycast(ray, out hit, maxDistance)) {
				if (!hasHit || hit.distance < bestHit.distance) {
					bestHit = hit;
					objectClicked = collider.gameObject;
					hasHit = true;
				}
			}
		} 
		return hasHit;
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.GetComponent<CharacterController>() != null) {
			// Each enter adds an entry, so the list counts entries, not distinct characters.
			passingThroughCustomers.Add (other.gameObject.GetComponent<CharacterController> ());
			transform.GetChild(0).GetComponent<Animator> ().SetBool ("open", true);
		}

	}


	void OnTriggerExit(Collider other) {
		if (other.gameObject.GetComponent<CharacterController>() != null) {
			// Remove drops one matching entry, and the door closes only once the list is empty.
			passingThroughCustomers.Remove (other.gameObject.GetComponent<CharacterController> ());
			if (passingThroughCustomers.Count == 0) {
				transform.GetChild(0).GetComponent<Animator> ().SetBool ("open", false);
			}
		}
	}

	/// <summary>
	/// Entries whose character has been destroyed close the door; one such entry is removed per
	/// frame. The lookups use the engine's null test, which a destroyed character passes.
	/// </summary>
	void Update() {

		// Only one destroyed entry is removed per frame, so several destroyed characters take
		// several frames to clear.
		if (passingThroughCustomers.Exists (c => c == null)) {
			transform.GetChild(0).GetComponent<Animator> ().SetBool ("open", false);
			passingThroughCustomers.Remove (passingThroughCustomers.Find (c => c == null));
		}
	}


	public bool IsOpen() 
		{

				// Reports the animator's "open" parameter, not whether the opening animation has
				// finished.
				return	transform.GetChild (0).GetComponent<Animator> ().GetBool ("open");
		}

}
