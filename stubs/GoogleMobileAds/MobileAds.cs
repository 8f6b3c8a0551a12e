// Stand-in for GoogleMobileAds.Api.MobileAds (Google Mobile Ads plug-in): there is no ad network
// here and the stand-in ads need no set-up, so initialising the SDK does nothing.
namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }
}
