/*
 * Icon choices for Android notifications, implicitly numbered from Bell at 0.
 */
namespace Assets.SimpleAndroidNotifications
{
	/// <summary>
	/// Notification icon.
	/// Available notification icons
	/// </summary>
	public enum NotificationIcon
	{
		Bell,
		Clock, 
		Event,
		Heart,
		Message,
		Star
	}

}
