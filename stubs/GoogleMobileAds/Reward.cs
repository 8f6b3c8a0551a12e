// Stand-in for GoogleMobileAds.Api.Reward (Google Mobile Ads plug-in): the argument of the
// rewarded event that a watched-to-the-end rewarded video raises. The game reads none of its values.
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
    }
}
