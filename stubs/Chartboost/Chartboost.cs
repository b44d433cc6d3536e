// Stand-in for the Chartboost ad SDK (ads are not rebuilt): it only counts the requests.
namespace ChartboostSDK
{
    public class CBLocation
    {
        public static CBLocation Default { get { return new CBLocation(); } }
    }

    public static class Chartboost
    {
        /// <summary>
        /// How many times the more-apps view was asked for.
        /// </summary>
        public static int moreAppsRequests;

        public static void showMoreApps(CBLocation location)
        {
            moreAppsRequests++;
        }
    }
}
