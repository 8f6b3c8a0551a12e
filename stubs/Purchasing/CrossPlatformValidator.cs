// Stand-in for UnityEngine.Purchasing.Security.CrossPlatformValidator, IPurchaseReceipt and
// IAPSecurityException (Unity IAP receipt validation): there is no billing key here (see
// GooglePlayTangle/AppleTangle), so no receipt can be verified: Validate refuses every receipt by
// throwing IAPSecurityException, as the library does for a receipt it cannot verify.
using System;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        string transactionID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("Receipt not validated: the stand-in store holds no billing key.");
        }
    }
}
