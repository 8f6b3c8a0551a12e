// Stand-in for GoogleMobileAds.Api.RewardBasedVideoAd (Google Mobile Ads plug-in): the one
// rewarded-video slot. A load succeeds at once (IsLoaded is true when LoadAd returns, OnAdLoaded
// follows on the next frame tick); Show plays the video to the end: OnAdOpening, OnAdStarted,
// OnAdRewarded, OnAdClosed, in that order, at once; after that the slot is empty until the next load.
// StandIn.Engine.Reset empties the slot and drops its subscribers.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;

        static RewardBasedVideoAd()
        {
            // A reset world starts with an empty slot and no subscribers.
            StandIn.Engine.OnReset += () => instance = null;
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        private bool loaded;

        private RewardBasedVideoAd() { }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public bool IsLoaded()
        {
            return loaded;
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            loaded = true;
            AdFrame.Post(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>Plays the loaded video to the end. Does nothing when no video is loaded.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
