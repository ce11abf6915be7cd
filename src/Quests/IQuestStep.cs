namespace Quests
{
    /// <summary>
    /// Quest step interface. Should be used by all steps.
    /// </summary>
    public interface IQuestStep
    {
        /// <summary>
        /// Loads a quest step from the JSON
        /// </summary>
        /// <returns><c>true</c>, if quest step was loaded, <c>false</c> otherwise.</returns>
        /// <param name="rootNode">Root node.</param>
        bool Load(JSONObject rootNode);
    }
}
