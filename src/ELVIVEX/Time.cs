using System;

namespace ELVIVEX
{
    /// <summary>
    /// The game server's clock as the client sees it, in seconds since the Unix epoch (UTC), the
    /// unit of the save's timestamps. It starts from the machine's UTC time when first read and then
    /// advances with the engine's game time (UnityEngine.Time.unscaledTime), so waiting frames
    /// lets timed things (production, events, progress bars) run out as they would on a device.
    /// UnityEngine.Engine.Reset sets it back to the machine's clock.
    /// </summary>
    public static class Time
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Machine UTC seconds at the first read, less the game time already run then.
        /// </summary>
        private static double? _origin;

        static Time()
        {
            UnityEngine.Engine.ResetHooks.Add(() => _origin = null);
        }

        public static double CurrentTimeServer
        {
            get
            {
                if (_origin == null)
                {
                    _origin = (DateTime.UtcNow - Epoch).TotalSeconds - UnityEngine.Time.unscaledTime;
                }
                return _origin.Value + UnityEngine.Time.unscaledTime;
            }
        }
    }
}
