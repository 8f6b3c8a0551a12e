// Stand-in for UnityEngine.Monetization.PlacementContent (Unity Ads / Monetization SDK): what a
// placement serves; the game casts it to ShowAdPlacementContent.
namespace UnityEngine.Monetization
{
    public class PlacementContent
    {
        internal PlacementContent()
        {
        }
    }
}
