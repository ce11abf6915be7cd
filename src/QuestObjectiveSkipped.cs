/// <summary>
/// Published when the player skips a quest objective; it counts as completing it.
/// </summary>
public class QuestObjectiveSkipped : BaseGameEvent
{
    public readonly QuestObjective QuestObjective;

    public QuestObjectiveSkipped(QuestObjective questObjective)
    {
        QuestObjective = questObjective;
    }
}
