using UnityEngine;

/// <summary>
/// Holds the quest guide: the QuestGuideManager that GameController's object carries.
/// </summary>
public class QuestController : MonoBehaviour
{
	public static QuestController Instance { get; private set; }

	public QuestGuideManager GuideManager { get; private set; }

	void Awake()
	{
		Instance = this;
		GuideManager = gameObject.AddComponent<QuestGuideManager>();
	}
}
