// Stand-in for Garvolix's device identifiers: a fixed device id and an advertising id that is all
// zeros, as on a device that limits ad tracking.
namespace Garvolix
{
    public static class Identifier
    {
        public static string UDID => "local-device";
        public static string IFA => "00000000-0000-0000-0000-000000000000";
    }
}
