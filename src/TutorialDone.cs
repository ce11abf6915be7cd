/// <summary>
/// Published when the initial tutorial has finished.
/// </summary>
public class TutorialDone : BaseGameEvent
{
}
