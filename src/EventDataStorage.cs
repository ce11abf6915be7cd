/*
 * Supplies device, build and player facts for analytics as static getters. The static constructor
 * fills five properties once, on first use of the type; every other getter reads its value afresh
 * on each call.
 */
using UnityEngine;
using System;

public class EventDataStorage
{

	#region Public static

	public static string MobileLanguage {get; private set;}
	public static string OS_Version {get; private set;}
	public static string Platform {get; private set;}
	public static string Model {get; private set;}
	public static BuildEnum Build {get; private set;}

    #endregion

    #region Constructor

    static EventDataStorage()
    {
        MobileLanguage = GetMobileLanguage();
        OS_Version = GetOS_Version();
        Platform = GetPlatform();
        Model = GetModel();
        // GetBuild logs its flag, so that log line appears once when the cache is filled.
        Build = GetBuild();
    }

    #endregion

    #region Get functions

    public static string GetAppVersion()
	{
		return Garvolix.Utility.GetVersion();
	}

	public static string GetGameLanguage()
	{
		return LocalizationController.currentLanguage;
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
		// The country code is derived from the system language, not from location.
		return Application.systemLanguage.ToCountryCode();
	}

	public static string GetModel()
	{
		return SystemInfo.deviceModel;
	}

	public static string GetDeviceTimeZone()
	{
		// StandardName gives the standard-time name even while daylight saving is in effect.
		return System.TimeZone.CurrentTimeZone.StandardName;
	}

	public static string GetUDID()
	{
		return Garvolix.Identifier.UDID.ToString();
	}

	public static string GetDeviceTime()
	{
		// Local time, formatted in the current culture.
		return DateTime.Now.ToString();
	}

	public static string GetIFA()
	{
		string ifa = Garvolix.Identifier.IFA;
		// Returns null when the identifier equals either compared value, so callers check for null
		// only.
		if(ifa == "00000000-0000-0000-0000-000000000000" || ifa == string.Empty)
		{
		    ifa = null;
		}
		return ifa;
	}

	public static string GetDeviceUniqueIdentifier()
	{
		return SystemInfo.deviceUniqueIdentifier.ToString();
	}
	
	public static BuildEnum GetBuild()
	{
		var isNotStore = Garvolix.Utility.GetIsNotStore();
		Debug.Log("GetIsNotStore "+isNotStore);
		// A true flag reports TestFlight and anything else Store.
		if(isNotStore == true)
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
		return Garvolix.Utility.GetIsDeviceSettingsPushNotificationsEnabled();
	}

	#endregion
}
