/*
 * The start. The host adds this component to a new object and nothing else. Awake loads the game
 * profiles and the parameters from Resources/Config, then makes the game from the Scene view: the
 * camera rig, the two directional lights, the UI canvas with its MenuController, and the object
 * holding GameController, which makes and starts the managers; it then starts the Facebook SDK. The
 * remote logging sits on this object, so it lasts for the whole run. ResetApp throws that game away
 * and makes it again, as reloading the scene would. Coming back from the background is announced
 * as GameResume.
 */
using UnityEngine;

public class ApplicationController : MonoBehaviour
{
	private static readonly Log log = Log.GetLogger("AC");

	private const string SCENE_VIEW = "Scene";

	public static ApplicationController Instance { get; private set; }

	public GameProfile GameProfile { get; private set; }

	public Parameters Parameters { get; private set; }

	public IAPController IAPController { get; private set; }

	void Awake()
	{
		Instance = this;
		GameProfile = new GameProfile();
		GameProfile.Load(NanoResources.Load<TextAsset>("Config/GameProfile"));
		Parameters = new Parameters();
		Parameters.Load(NanoResources.Load<TextAsset>("Config/Parameters"));
		IAPController = new IAPController();
		gameObject.AddComponent<BugfenderController>();
		StartGame();
		FacebookManager.Init();
	}

	private void StartGame()
	{
		Instantiate(NanoResources.Load<GameObject>(SCENE_VIEW)).name = SCENE_VIEW;
		log.D("Game started.");
	}

	/// <summary>
	/// Destroys every object of the game at once, as leaving the scene would, and makes the game
	/// again; this object, the profiles and the parameters are kept.
	/// </summary>
	public void ResetApp()
	{
		log.D("Resetting the app.");
		foreach (Transform t in FindObjectsOfType<Transform>())
		{
			if (t != null && t.parent == null && t != transform)
			{
				DestroyImmediate(t.gameObject);
			}
		}
		StartGame();
	}

	/// <summary>
	/// Coming back from the background publishes GameResume.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if (!paused)
		{
			EventManager.EventBus.Publish(new Cheftown2.GameResume());
		}
	}
}
