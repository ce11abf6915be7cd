/*
 * Whether the OS allows notifications, or has not decided yet.
 */
using UnityEngine;

/// <summary>
/// OS Notification permission.
/// All the possible notification permissions on the OS.
/// </summary>
public enum OSNotificationPermission
{
    NotDetermined, 
    Authorized,
    Denied
}
