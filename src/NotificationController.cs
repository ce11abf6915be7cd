/// <summary>
/// Local and push notifications. Only the PlayerPrefs key of the stored push token is used here
/// (cleared with the save).
/// </summary>
public static class NotificationController
{
    public const string PUSH_TOKEN_PREF_KEY = "PP_Push_Token";
}
