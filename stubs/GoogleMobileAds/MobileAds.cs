// Stand-in for Google's mobile ads SDK (GoogleMobileAds.Api): the SDK set-up calls. No ad service,
// no network; they do nothing.
namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }

        public static void SetiOSAppPauseOnBackground(bool pause)
        {
        }
    }
}
