// Stand-in for the IsLicense50 COM licence manager (the other version of IsLicense40), a commercial
// component that can't be had here. Only the members topdf calls; it ALWAYS REFUSES: no key is ever
// valid, so no licensed bit (2 permanent, 4 temporary) is ever set in the status it reports.
namespace IsLicense50
{
    public class IsLicenseMgr
    {
        /// <summary>Status of a refused key: non-zero, with the licensed bits clear.</summary>
        public const int StatusInvalid = 1;
        private int status = StatusInvalid;

        public void DefineProduct(int productId, string productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey)
        {
            status = StatusInvalid;
        }

        public string ValidateLicense(string licenseKey)
        {
            status = StatusInvalid;
            return "Invalid License";
        }

        public int GetStatus()
        {
            return status;
        }
    }
}
