/// <summary>
/// Plays the game's sound effects by name. There is no audio output here: each effect played is
/// logged as a line (tag SFX), so what the game would sound is visible in the output.
/// </summary>
public class SoundController
{
    private static SoundController _instance;

    private readonly Log _log = Log.GetLogger("SFX");

    public static SoundController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SoundController();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Plays the named effect, after delay seconds, looping if asked; uiSound marks interface
    /// clicks as opposed to sounds of the restaurant.
    /// </summary>
    public void PlayGlobalSFX(string name, bool loop = false, float delay = 0f, bool uiSound = false)
    {
        _log.D("{0}{1}{2}", name, loop ? " (loop)" : string.Empty, delay > 0f ? string.Format(" after {0}s", delay) : string.Empty);
    }

    /// <summary>
    /// The sound of a collectable reaching its HUD button.
    /// </summary>
    public void PlayCollectSound()
    {
        PlayGlobalSFX("Collect");
    }
}
