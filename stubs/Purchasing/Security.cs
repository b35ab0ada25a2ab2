// Stand-in for Unity IAP's receipt validation: there are no store keys, so every receipt is refused.
using System;

namespace UnityEngine.Purchasing.Security
{
    /// <summary>
    /// Imitates Unity IAP receipt validation; here Validate always throws IAPSecurityException, so
    /// no receipt passes.
    /// </summary>
    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("Receipt refused: no store key to check its signature.");
        }
    }
}
