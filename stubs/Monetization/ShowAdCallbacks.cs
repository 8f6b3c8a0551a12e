// Stand-in for UnityEngine.Monetization.ShowAdCallbacks, ShowAdFinishCallback and ShowResult
// (Unity Ads / Monetization SDK): the callback a shown video reports its end to, and the results.
namespace UnityEngine.Monetization
{
    public delegate void ShowAdFinishCallback(ShowResult finishState);

    public class ShowAdCallbacks
    {
        public ShowAdFinishCallback finishCallback;
    }

    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }
}
