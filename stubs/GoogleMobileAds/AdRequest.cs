// Stand-in for GoogleMobileAds.Api.AdRequest and its Builder (Google Mobile Ads plug-in): a request
// carries nothing; the stand-in ads serve every request.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest() { }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
