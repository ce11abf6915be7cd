using UnityEngine;

namespace Cheftown2
{
    /// <summary>
    /// Interface to ensure we log the game event type and all extras.
    /// </summary>
    public interface ILogEvent
    {
        /// <summary>
        /// Gets a value indicating whether this instance should log event.
        /// </summary>
        /// <value><c>true</c> if should log event; otherwise, <c>false</c>.</value>
        bool ShouldLogEvent { get; }
    }
}
