// Stand-in for the IsLicense40 COM licence manager, a commercial component that can't be had here.
// It holds only the members the suite calls and ALWAYS REFUSES: no key is ever valid, so no
// licensed bit (2 permanent, 4 temporary) is ever set in the status it reports.
namespace IsLicense40
{
    public interface IsLicenseMgr
    {
        void DefineProduct(int productId, string productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey);
        string ValidateLicense(string licenseKey);
        string ValidateLicenseEx(string licenseKey, string computerName);
        int GetStatus();
        string ExpiryDate { get; }
        int DaysLeft { get; }
        bool IsFeatureEnabled(int featureSet, int feature);
    }

    public class IsLicenseMgrClass : IsLicenseMgr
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

        public string ValidateLicenseEx(string licenseKey, string computerName)
        {
            return ValidateLicense(licenseKey);
        }

        public int GetStatus()
        {
            return status;
        }

        public string ExpiryDate
        {
            get { return string.Empty; }
        }

        public int DaysLeft
        {
            get { return 0; }
        }

        public bool IsFeatureEnabled(int featureSet, int feature)
        {
            return false;
        }
    }
}
