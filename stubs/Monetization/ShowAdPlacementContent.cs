// Stand-in for UnityEngine.Monetization.ShowAdPlacementContent (Unity Ads / Monetization SDK): a
// video that is shown and watched to the end at once, so Show reports ShowResult.Finished through
// the finish callback before it returns.
namespace UnityEngine.Monetization
{
    public class ShowAdPlacementContent : PlacementContent
    {
        internal ShowAdPlacementContent()
        {
        }

        public void Show(ShowAdCallbacks callbacks)
        {
            if (callbacks != null && callbacks.finishCallback != null)
                callbacks.finishCallback(ShowResult.Finished);
        }
    }
}
