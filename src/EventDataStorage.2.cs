using System;
using UnityEngine;
using Cheftown2;

public class EventDataStorage{

    // static initializer
    static EventDataStorage()
    {
        MobileLanguage = GetMobileLanguage();
        OS_Version = GetOS_Version();
        Platform = GetPlatform();
        Model = GetModel();
        // GetBuild also writes a console log, here once during type initialization.
        Build = GetBuild();
    }

	public static string GetAppVersion()
	{
		string version = Garvolix.Utility.GetVersion();

		return version;
	}

	public static string GetGameLanguage()
	{
		string language = LocalizationController.currentLangage;
		return language;
	}

	public static string GetMobileLanguage()
	{
        return Application.systemLanguage.ToString();
	}

	public static string GetOS_Version()
	{
		return SystemInfo.operatingSystem;
	}

	public static string GetPlatform()
	{
		return Application.platform.ToString();
	}

	public static string GetCountry()
	{
        return Application.systemLanguage.ToCountryCode();
		
	}

	public static string GetModel()
	{
		return SystemInfo.deviceModel;
	}

	public static string GetDeviceTimeZone()
	{
		var currentTimeZone = System.TimeZone.CurrentTimeZone;
		// This is the standard-time name even while daylight saving is in effect.
		String timeZone = currentTimeZone.StandardName.ToString();
		return timeZone; 
	}

	public static string GetUDID()
	{
        return Garvolix.Identifier.UDID.ToString();
	}

	public static string GetDeviceTime()
	{
		// Formatted with the current culture, so the text varies with the device locale.
		return System.DateTime.Now.ToString();
	}

	public static String GetIFA()
	{
		// Can return null, so callers must handle a missing identifier.
		string ifa = null;
        ifa = Garvolix.Identifier.IFA;

		if(ifa == "00000000-0000-0000-0000-000000000000" ||
		   ifa == String.Empty) {
			ifa = null;
		}

		return ifa;
	}

	public static String GetDeviceUniqueIdentifier()
	{
        return SystemInfo.deviceUniqueIdentifier.ToString();
	}

    public static BuildEnum GetBuild()
    {
        var isNotStore = Garvolix.Utility.GetIsNotStore();

        Debug.Log("GetIsNotStore " + isNotStore);

        // Every non-store build maps to TestFlight; no other value comes from here.
        if (isNotStore)
        {
            return BuildEnum.TestFlight;
        }
        else
        {
            return BuildEnum.Store;
        }
    }

    public static bool GetIsConnectedToFacebook()
    {
        return FacebookManager.IsUserLoggedIn;
    }

    public static bool GetIsDeviceSettingsPushNotificationsEnabled()
    {
        var result = Garvolix.Utility.GetIsDeviceSettingsPushNotificationsEnabled();

        return result;
    }

    // properties to grab data
    public static string MobileLanguage { get; private set; }

    public static string OS_Version { get; private set;}

    public static string Platform { get; private set; }

    public static string Model { get; private set; }

    public static BuildEnum Build { get; private set; }
}
