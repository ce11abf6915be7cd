// Stand-in for Garvolix's device identifiers: a fixed device id (the GAME_DEVICE_ID environment
// variable, else "local-device") and an advertising id that is all zeros, as on a device that
// limits ad tracking (GAME_IFA overrides it).
using System;

namespace Garvolix
{
    public static class Identifier
    {
        public static string UDID => Environment.GetEnvironmentVariable("GAME_DEVICE_ID") is string id && id.Length > 0 ? id : "local-device";
        public static string IFA => Environment.GetEnvironmentVariable("GAME_IFA") is string ifa && ifa.Length > 0 ? ifa : "00000000-0000-0000-0000-000000000000";
    }
}
