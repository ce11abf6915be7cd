/// <summary>
/// One objective of a quest, known by the quest's profile id and its index in the quest.
/// </summary>
public class QuestObjective : Objective
{
	public int QuestId { get; private set; }
	public int ObjectiveIndex { get; private set; }

	public QuestObjective(int questId, int objectiveIndex, ObjectiveProfile profile, int currentCount = 0)
		: base(profile.Quantity, currentCount, profile.TargetId, profile.TargetInfo, profile.Type)
	{
		QuestId = questId;
		ObjectiveIndex = objectiveIndex;
	}
}
