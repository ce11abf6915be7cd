/*
 * Bridges Unity to an Android remote logging SDK through JNI. A single persistent instance creates
 * the SDK's Java class with the current activity and the app key, then forwards device metadata,
 * issues and log lines to it. Every call except GetDeviceIdentifier first checks that the Java
 * class exists, and does nothing when it does not. LogExt builds its message on the calling thread
 * and posts the Java call to Unity's main thread.
 */
using System;
using UnityEngine;
using UniRx;

public class BugfenderController : MonoBehaviour 
{
	#region member variables

	/// <summary>
	/// Null until Initialize creates the Java class; every forwarding method tests it before
	/// calling into Java.
	/// </summary>
	private AndroidJavaClass bugfenderAndroid;

	private static BugfenderController instance;
	/// <summary>
	/// Read only when Initialize first creates the Java class, so a later change does not affect
	/// the running SDK.
	/// </summary>
	public string APP_KEY = "YOUR_BUGFENDER_APP_KEY";

	#endregion

	#region properties

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static BugfenderController Instance
	{
		get { return instance; }
	}

	#endregion

	#region public functions

	/// <summary>
	/// Raises the awake event.
	/// </summary>
	private void Awake()
	{
		// A second copy destroys itself, so the first instance survives scene loads and keeps
		// serving Instance.
		if (instance != null)
		{
			GameObject.Destroy(gameObject);
		}
		else
		{
			instance = this;
			GameObject.DontDestroyOnLoad(gameObject);
			Initialize();
		}
	}

	/// <summary>
	/// Initializes the Bugfender SDK.
	/// </summary>
	public void Initialize()
	{
		// The null check makes SDK setup run once; the device strings below are still sent on
		// every call.
		if(bugfenderAndroid == null)
		{
			Debug.Log("*** INITIALIZING BUGFENDER ***");
			using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				// The SDK's init call needs the Android activity, which is read from
				// UnityPlayer.currentActivity.
				AndroidJavaObject mainActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
				bugfenderAndroid  = new AndroidJavaClass("com.bugfender.sdk.Bugfender");
				if (bugfenderAndroid != null)
				{
					// Debug.isDebugBuild is passed through, so the SDK knows whether this is a
					// development build.
					bugfenderAndroid.CallStatic("init", mainActivity, APP_KEY, Debug.isDebugBuild);
				}
			}
		}

		SetDeviceInfoString("UDID", Garvolix.Identifier.UDID);
		SetDeviceInfoString("IFA", Garvolix.Identifier.IFA);

	}

	/// <summary>
	/// Gets the device identifier.
	/// </summary>
	/// <returns>The device identifier.</returns>
	public string GetDeviceIdentifier()
	{
		string deviceIdentifier = "[Only available on iOS/Android]";

		// The placeholder is always overwritten by the Java result.
		deviceIdentifier = bugfenderAndroid.CallStatic<string>("getDeviceIdentifier");

		return deviceIdentifier;
	}

	/// <summary>
	/// Sets the device info string. This only works on Android
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void SetDeviceInfoString(string key, string value)
	{
		if(bugfenderAndroid != null)
		{
			bugfenderAndroid.CallStatic("setDeviceString", key, value);
		}
	}
	
	/// <summary>
	/// Sets the device info bool. This only works on Android
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void SetDeviceInfoBool(string key, bool value)
	{
		if(bugfenderAndroid != null)
		{
			bugfenderAndroid.CallStatic("setDeviceBoolean", key, value);
		}
	}

	/// <summary>
	/// Sets the device info double. This only works on Android.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void SetDeviceInfoDouble(string key, double value)
	{
		if(bugfenderAndroid != null)
		{
			// Narrowed to the float that the SDK's setDeviceFloat takes.
			bugfenderAndroid.CallStatic("setDeviceFloat", key, (float)value);
		}
	}

	/// <summary>
	/// Sets the device info integer. This only works on Android
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void SetDeviceInfoInteger(string key, int value)
	{
		if(bugfenderAndroid != null)
		{
			bugfenderAndroid.CallStatic("setDeviceInteger", key, value);
		}
	}

	/// <summary>
	/// Removes the device info. This only works on Android
	/// </summary>
	/// <param name="key">Key.</param>
	public void RemoveDeviceInfo(string key)
	{
		if(bugfenderAndroid != null)
		{
			bugfenderAndroid.CallStatic("removeDeviceKey", key);
		}
	}

	/// <summary>
	/// Sets the size of the log buffer. This only works on Android
	/// </summary>
	/// <param name="sizeInKilobytes">Size in kilobytes.</param>
	public void SetLogBufferSize(int sizeInKilobytes = 5 * 1024)
	{
		if(bugfenderAndroid != null)
		{
			// With the default argument this is 5 * 1024 = 5120 kilobytes.
			bugfenderAndroid.CallStatic("setMaximumLocalStorageSize", sizeInKilobytes);
		}
	}

	/// <summary>
	/// Sends the issue. This only works on Android
	/// </summary>
	/// <param name="issueTitle">Issue title.</param>
	/// <param name="text">Text.</param>
	public void SendIssue(string issueTitle, string text)
	{
		if(bugfenderAndroid != null)
		{
			bugfenderAndroid.CallStatic("sendIssue", issueTitle, text);
		}
	}

    /// <summary>
    /// Logs the ext.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="tag">Tag.</param>
    /// <param name="format">Format.</param>
    /// <param name="args">Arguments.</param>
    public void LogExt(BFLogType type, string tag, string format, params object[] args)
	{
		string logMessage = string.Empty;

		// A format that has braces but no args is used verbatim, because string.Format would throw
		// a FormatException on a placeholder such as "{0}" with nothing to fill it.
		if(format.Contains("{") && format.Contains("}") &&
		    args.Length == 0)
		{
			logMessage = format;
		}
		else
		{
			logMessage = string.Format(format, args);
		}

		// The message is already built, so only the Java call waits for the main thread.
		MainThreadDispatcher.Post(_ => {
		    if (bugfenderAndroid != null)
		    {

		        // Log, Warning and Error map to the SDK's d, w and e calls; any other BFLogType is
		        // dropped.
		        if (type == BFLogType.Log)
		        {
		            bugfenderAndroid.CallStatic("d", tag, logMessage);
		        }
		        else if (type == BFLogType.Warning)
		        {
		            bugfenderAndroid.CallStatic("w", tag, logMessage);
		        }
		        else if (type == BFLogType.Error)
                {
                    bugfenderAndroid.CallStatic("e", tag, logMessage);
                }
            }
        }, null);
	    
    }

	#endregion
}
