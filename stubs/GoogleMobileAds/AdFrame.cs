// Part of the stand-in for the Google Mobile Ads plug-in (no such type in the plug-in): runs a
// callback on the next tick of the stand-in frame loop, as the plug-in reports a finished load
// after LoadAd has returned (AdmobHandler sets its "load pending" flag after LoadAd, and relies on
// the loaded event coming later). StandIn.Engine.Reset drops the callbacks still waiting.
using System;
using System.Collections.Generic;
using StandIn;

namespace GoogleMobileAds.Api
{
    internal static class AdFrame
    {
        private static readonly List<Action> waiting = new List<Action>();

        static AdFrame()
        {
            Engine.OnReset += () =>
            {
                foreach (Action once in waiting) Engine.OnFrame -= once;
                waiting.Clear();
            };
        }

        public static void Post(Action action)
        {
            Action once = null;
            once = () =>
            {
                Engine.OnFrame -= once;
                waiting.Remove(once);
                action();
            };
            waiting.Add(once);
            Engine.OnFrame += once;
        }
    }
}
