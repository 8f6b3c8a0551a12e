// Stand-in for GoogleMobileAds.Api.InterstitialAd (Google Mobile Ads plug-in): a full-screen ad for
// one unit id. A load succeeds at once (IsLoaded is true when LoadAd returns, OnAdLoaded follows on
// the next frame tick); Show opens and closes it at once (OnAdOpening, OnAdClosed); an ad shows once.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public bool IsLoaded()
        {
            return loaded;
        }

        public void LoadAd(AdRequest request)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            loaded = true;
            AdFrame.Post(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>Shows the loaded ad and closes it. Does nothing when no ad is loaded.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
