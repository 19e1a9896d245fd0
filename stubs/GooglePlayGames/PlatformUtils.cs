// Stand-in for the Google Play Games plugin's GooglePlayGames.OurUtils.PlatformUtils: Play Games is not supported here (GPGS 0.9/0.10 API; SDK stand-in, see README).
namespace GooglePlayGames.OurUtils
{
    public static class PlatformUtils
    {
        public static bool Supported
        {
            get { return false; }
        }
    }
}
