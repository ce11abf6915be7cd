/// <summary>
/// Published when the server's save arrives; EventManager.Savegame holds the latest one.
/// </summary>
public class OnlineSavegameReceived : BaseGameEvent
{
    public readonly JSONObject serverSavegame;

    public OnlineSavegameReceived(JSONObject serverSavegame)
    {
        this.serverSavegame = serverSavegame;
    }
}
