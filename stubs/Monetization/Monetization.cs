// Stand-in for UnityEngine.Monetization.Monetization (Unity Ads / Monetization SDK): there is no ad
// network here. After Initialize every placement is ready at once and serves a rewarded video that
// the player watches to the end (ShowAdPlacementContent). StandIn.Engine.Reset un-initialises it.
namespace UnityEngine.Monetization
{
    public static class Monetization
    {
        private static bool initialized;

        static Monetization()
        {
            StandIn.Engine.OnReset += () => initialized = false;
        }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = !string.IsNullOrEmpty(gameId);
        }

        /// <summary>True once the SDK is initialised, for any placement.</summary>
        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        /// <summary>The placement's video, or null while the SDK is not initialised.</summary>
        public static PlacementContent GetPlacementContent(string placementId)
        {
            return initialized ? new ShowAdPlacementContent() : null;
        }
    }
}
