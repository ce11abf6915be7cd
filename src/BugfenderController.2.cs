using UnityEngine;
using System;

/*! \brief Unity Interface implementation of Bugfender E2E logging sdk.
\n Provides automatic crash detection and logging, session based logging, manual remote log sending and issue tagging
\n <para>For more information please visit <see href="https://bugfender.com/sdk/unity">the SDK docs</see>.</para>

\sa https://bugfender.com/sdk/unity



*/
public class BugfenderController : MonoBehaviour
{
    /// <summary>
    /// Initialize reads this key during Awake, so it must hold the real value before the object
    /// wakes.
    /// </summary>
    public string APP_KEY = "YOUR_BUGFENDER_APP_KEY";
    
    /// <summary>
    /// Stays null until Initialize runs; every setter, SendIssue and LogExt check it and do nothing
    /// while it is null.
    /// </summary>
    private AndroidJavaClass bugfenderAndroid;
	
    static BugfenderController instance = null;
	/// <summary>
	/// Gets a static singleton instance
	/// </summary>
    public static BugfenderController Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        // Only the first instance survives. Later duplicates destroy their own GameObject and
        // return before Initialize, so the native SDK is set up once.
        if(instance != null)
        {
            UnityEngine.Object.Destroy(gameObject);            

            return;
        }

        instance = this;
        // Kept across scene loads so Instance stays valid for the whole session.
        DontDestroyOnLoad(gameObject);

        Initialize(); 
    }
    
    /// <summary>
    /// Prepares and initializes the sdk for use. It has to be called before using any other functionality. Automatically called in Awake()   
    /// </summary>
    public void Initialize()
    {
        // Repeat calls skip native init, but the two device info strings below are sent again on
        // every call.
        if(bugfenderAndroid == null)
        {
            UnityEngine.Debug.Log("*** INITIALIZING BUGFENDER ***");          

            using( var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer") )
            {
                // The current Android activity is the context handed to the SDK's init.
                var activity = actClass.GetStatic<AndroidJavaObject>("currentActivity");
                bugfenderAndroid = new AndroidJavaClass("com.bugfender.sdk.Bugfender");

                if(bugfenderAndroid != null)
                {
                    // The third argument passes whether this is a debug build.
                    bugfenderAndroid.CallStatic("init", new object[]{ activity, APP_KEY, UnityEngine.Debug.isDebugBuild });
                }
            }      
        }

        // Both identifiers are attached as device info, so they travel with each log session.
        SetDeviceInfoString("UDID", Garvolix.Identifier.UDID);
        SetDeviceInfoString("IFA", Garvolix.Identifier.IFA);

	}

    /// <summary>
    /// Gets the unique device identifier used by the SDK.
    /// Such identifier should be used to prevent abuse or create issues on the dashboard.
    /// </summary>
    /// <returns>
    /// The device identifier.
    /// </returns>
    public string GetDeviceIdentifier()
    {
        string deviceId = "[Only available on iOS/Android]";
        
        deviceId = bugfenderAndroid.CallStatic<string>("getDeviceIdentifier");
        
        return deviceId;
    }


	/// <summary>
	/// Sets the string type information to the device for each log session. It is useful to recognize the device i.e. provide username or ID for the device etc. Key must not be empty.
	/// </summary>
	/// <param name='key'>
	/// Key.
	/// </param>
	/// <param name='value'>
	/// Value.
	/// </param>
	public void SetDeviceInfoString(string key, string value)
    {
        if(bugfenderAndroid != null)
            bugfenderAndroid.CallStatic("setDeviceString", new object[] { key, value });
    }

    /// <summary>
    /// Sets the bool type information to the device for each log session. It is useful to recognize the device i.e. provide username or ID for the device etc. Key must not be empty.
    /// </summary>
    /// <param name='key'>
    /// Key.
    /// </param>
    /// <param name='value'>
    /// Value.
    /// </param>
    public void SetDeviceInfoBool(string key, bool value)
    {
        if (bugfenderAndroid != null)
            bugfenderAndroid.CallStatic("setDeviceBoolean", new object[] { key, value });
    }

    /// <summary>
    /// Sets the double type information to the device for each log session. It is useful to recognize the device i.e. provide username or ID for the device etc. Key must not be empty.
    /// </summary>
    /// <param name='key'>
    /// Key.
    /// </param>
    /// <param name='value'>
    /// Value.
    /// </param>
    public void SetDeviceInfoDouble(string key, double value)
    {
        // The double goes through the SDK's float setter.
        if (bugfenderAndroid != null)
            bugfenderAndroid.CallStatic("setDeviceFloat", new object[] { key, value });
    }

    /// <summary>
    /// Sets the int type information to the device for each log session. It is useful to recognize the device i.e. provide username or ID for the device etc. Key must not be empty.
    /// </summary>
    /// <param name='key'>
    /// Key.
    /// </param>
    /// <param name='value'>
    /// Value.
    /// </param>
    public void SetDeviceInfoInteger(string key, int value)
    {
        if (bugfenderAndroid != null)
            bugfenderAndroid.CallStatic("setDeviceInteger", new object[] { key, value });
    }

    
    /// <summary>
    /// Removes a key and associated value from the device information that is set with this log session key.
    /// </summary>
    /// <param name='key'>
    /// Key.
    /// </param>
    public void RemoveDeviceInfo(string key)
    {
        if (bugfenderAndroid != null)
            bugfenderAndroid.CallStatic("removeDeviceKey", new object[] { key });
    }
    
    /// <summary>
    /// Sets the log buffer size of the SDK.
    /// It defines number of bytes which is available for each log session to be stored before being sent to the server.
    /// Default setting is 5MB.
    /// Min value is 1MB.
    /// Max value is 20MB.
    /// </summary>
    /// <param name='sizeInKilobytes'>
    /// Size in kilobytes. It should be 1024 multiple.
    /// </param>
    public void SetLogBufferSize(int sizeInKilobytes = 5120)
    {
        // The value is in kilobytes: the default 5120 equals 5 * 1024, the 5 MB default described
        // above.
        if (bugfenderAndroid != null)
            bugfenderAndroid.CallStatic("setMaximumLocalStorageSize", new object[] { sizeInKilobytes });
    }
    
    /// <summary>
    /// Sends an issue to be tagged.
    /// Only issues are tagged on the server.
    /// </summary>
    /// <remarks>
    /// This is useful to create issue entries without setting user settings. For every sent issue server creates an issue tag for easy look up at server dashboard. It
    ///  is useful for later reports on so that developer can search on issues. In similar way logging functionality c...(string key, string message) function can be used to
    ///  create issues for later reference, but then it will need to add user tags by hand to the bugfender dashboard
    /// </remarks>
    /// <example><code>
    /// 	 BugFender.SendIssue("init_fail", "Application failed to initialize SDK due to network.Adapter is null");  
    /// </code></example>
    /// <param name='issueTitle'>
    /// Issue Title.
    /// </param>
    /// <param name='text'>
    /// Text of that log.
    /// </param>
    public void SendIssue(string issueTitle, string text)
    {
        if (bugfenderAndroid != null)
            bugfenderAndroid.CallStatic("sendIssue", new object[] { issueTitle, text });
    }

    /// <summary>
    /// Sends logs to the server.
    /// </summary>
    /// <example><code>
    /// 	// sends a debug log with tag 'mytag'
    /// 	Bugfender.LogExt(BFLogType.BFLogTypeDebug, "mytag", "%@", string.Format("Sensor reports {0}:{1} unit on standby > 5 minutes", station, sensor));
    ///  
    /// 	// sends a log for warning
    /// 	string token = "{a: \"abcde\"}";
    /// 	Bugfender.LogExt(BFLogType.BFLogTypeWarning, "network", "Using token %@", token);
    /// 	
    /// 	// sends a log for error depending on conditions
    /// 	if(crash)
    ///         Bugfender.LogExt(BFLogType.BFLogTypeError, "error", "Unexpected error %@", "crash");
    /// </code></example>
    /// 
    /// For types of logs available, BFLogType.
    /// 
    /// <param name='tag'>
    /// Tag.
    /// </param>
    /// <param name='format'>
    /// Format.
    /// </param>
    /// <param name='args'>
    /// Arguments.
    /// </param>
    public void LogExt(BFLogType type, string tag, string format, params object[] args)
    {

        string logMessage = string.Empty;
        // Braces with no args are taken verbatim, so literal text such as JSON does not make
        // string.Format throw. With args, any braces must be valid placeholders.
        if(format.Contains("{") && format.Contains("}") && args.Length == 0)
        {
            logMessage = format;
        }
        else
        {
            logMessage = string.Format(format, args);
        }

        // Formatting happens on the calling thread. The native call is queued to Unity's main
        // thread through the UniRx dispatcher.
        UniRx.MainThreadDispatcher.Post((_) =>
        {
            if(bugfenderAndroid != null)
            {
                // Log types other than Debug, Warning and Error are not sent.
                if(type == BFLogType.Debug)
                    bugfenderAndroid.CallStatic("d", new object[] { tag, logMessage });
                else if(type == BFLogType.Warning)
                    bugfenderAndroid.CallStatic("w", new object[] { tag, logMessage });
                else if(type == BFLogType.Error)
                    bugfenderAndroid.CallStatic("e", new object[] { tag, logMessage });
            }
        }, null);
		
    }
    
}
