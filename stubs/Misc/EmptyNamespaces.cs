// Stand-in for namespaces the game imports but never uses: DarkTonic.MasterAudio,
// UnityEngine.Advertisements, the game server's namespace and DG.Tweening.Core. A `using` needs
// the namespace to exist, and a namespace exists only when it holds a type, so each gets one
// internal placeholder class that nothing uses. (GoogleMobileAds, the root namespace, exists
// already through stubs/GoogleMobileAds' GoogleMobileAds.Api types.)
namespace DarkTonic.MasterAudio
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Advertisements
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Starlight.SpaceCruiserServer
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace DG.Tweening.Core
{
    internal static class NamespacePlaceholder
    {
    }
}
