// Part of the stand-in for Unity IAP (no such type in the library): the switch that says whether
// the stand-in store takes payment. It is false, so every purchase fails as not paid; only a test's
// own code may set it true (nothing in the host or the game sets it). Even a paid purchase still
// meets the receipt check (CrossPlatformValidator), which refuses every receipt. StandIn.Engine.Reset
// sets it back to false.
namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        /// <summary>True: InitiatePurchase is paid and runs the listener's ProcessPurchase. Tests only.</summary>
        public static bool Paid;

        static StandInStore()
        {
            StandIn.Engine.OnReset += () => Paid = false;
        }
    }
}
