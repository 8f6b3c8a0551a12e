// Stand-in for UnityEngine.Analytics' Analytics and AnalyticsResult: nothing is sent; each call is
// recorded in Analytics.StandInTransactions (stand-in only; cleared by StandIn.Engine.Reset) and
// answers Ok.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2, TooManyItems = 3, SizeLimitReached = 4,
        TooManyRequests = 5, InvalidData = 6, UnsupportedPlatform = 7,
    }

    public static class Analytics
    {
        /// <summary>Stand-in only: the transactions recorded, in order.</summary>
        public static readonly List<string> StandInTransactions = new List<string>();

        static Analytics()
        {
            StandIn.Engine.OnReset += () => StandInTransactions.Clear();
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            StandInTransactions.Add(productId + " " + amount + " " + currency);
            return AnalyticsResult.Ok;
        }
    }
}
