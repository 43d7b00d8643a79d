using System;

namespace topdf
{
    /// <summary>
    /// The OS name and bitness that GetOffice prints in its support message.
    /// </summary>
    class GetOsInfo
    {
        public string getOSLegacy()
        {
            return Environment.OSVersion.VersionString;
        }

        public int getOSArchitectureLegacy()
        {
            return Environment.Is64BitOperatingSystem ? 64 : 32;
        }
    }
}
