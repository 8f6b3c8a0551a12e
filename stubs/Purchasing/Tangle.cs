// Stand-in for UnityEngine.Purchasing.Security.GooglePlayTangle and AppleTangle (the obfuscated
// billing keys that Unity IAP's obfuscator generates into a project): the key data is the store
// account's secret and is not in the tree, so the stand-in holds no key: Data() is empty.
using System;

namespace UnityEngine.Purchasing.Security
{
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return Array.Empty<byte>();
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return Array.Empty<byte>();
        }
    }
}
