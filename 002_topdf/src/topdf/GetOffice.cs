/*
 * Reports which Outlook version and bitness are installed, along with the Windows version and
 * architecture, as a readable message. GetSytemInfo is the entry point. It asks a GetOsInfo object
 * for the OS name and architecture. On a 64-bit OS it reads Outlook's bitness from the registry
 * through Is32Bits. Otherwise it finds outlook.exe through the App Paths registry keys with
 * GetComponentPath and maps the file's major version to a release name with GetMajorVersion. Every
 * registry and file read swallows its exceptions, so a failure shows up as an empty string or zero
 * rather than an error.
 */
using System;
using System.Linq;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;

namespace topdf
{
    class GetOffice
    {


        /// <summary>
        /// Must return the path of the Component.
        /// </summary>
        /// <param name="_component">The Office component.</param>
        /// <returns>The path of the component's executable.</returns>
        private string GetComponentPath(OfficeComponent _component)
        {
            // An empty path is the not-found signal that both registry lookups and the final
            // fallback test.
            string path = string.Empty;
            string component = string.Empty;

            // The executable name serves both as the App Paths subkey and as the suffix appended
            // to the folder below.
            switch (_component)
            {
                case OfficeComponent.Word:
                    component = "winword.exe";
                    break;
                case OfficeComponent.Excel:
                    component = "excel.exe";
                    break;
                case OfficeComponent.PowerPoint:
                    component = "powerpnt.exe";
                    break;
                case OfficeComponent.Outlook:
                    component = "outlook.exe";
                    break;
            }

            // The per-user App Paths entry is tried first, and its default (unnamed) value is
            // taken as the path.
            RegistryKey regKey = Registry.CurrentUser;
            try
            {
                regKey = regKey.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\" + component, false);

                if (regKey != null)
                {
                    // If the key has no default value, GetValue returns null and ToString throws;
                    // the empty catch swallows that and leaves path empty, so the machine-wide
                    // lookup runs.
                    path = regKey.GetValue(string.Empty).ToString();
                }
            }
            catch { }

            regKey = Registry.LocalMachine;

            // The machine-wide key is consulted only when the per-user lookup produced nothing,
            // and here the value named "path" is read instead of the default value.
            if (string.IsNullOrEmpty(path))
            {
                try
                {
                    regKey = regKey.OpenSubKey(
                        "Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\" +
                         component,
                         false);
                    if (regKey != null)
                    {
                        path = regKey.GetValue("path").ToString();
                    }
                }
                catch { }
            }
            if (regKey != null)
                regKey.Close();

            // A path that already ends in the name is kept as is; otherwise the name is appended
            // with no separator, so the stored folder must end in a backslash. The failure text is
            // never an existing file, so a File.Exists check treats it as not found.
            if (path == string.Empty)
                path = "Cannot run application on a 32 bit app";
            else if (!path.EndsWith(component, StringComparison.OrdinalIgnoreCase))
                path += component;

            return path;
        }

        /// <summary>
        /// Turns a file's major version into a release name, for example 12 gives "2007" and 14
        /// gives "2010". A missing or unreadable file leaves major at 0, and any major not listed
        /// returns an empty string.
        /// </summary>
        private string GetMajorVersion(string _path)
        {
            int major = 0;
            string versionNumber = string.Empty;

            if (File.Exists(_path))
            {
                try
                {
                    FileVersionInfo fileVersion =
                        FileVersionInfo.GetVersionInfo(_path);
                    major = fileVersion.FileMajorPart;
                }
                catch { }
            }

            switch (major)
            {
                case 9:
                    versionNumber = "2000";
                    break;
                case 10:
                    versionNumber = "XP";
                    break;
                case 11:
                    versionNumber = "2003";
                    break;
                case 12:
                    versionNumber = "2007";
                    break;
                case 14:
                    versionNumber = "2010";
                    break;
            }
            return versionNumber;
        }


        /// <summary>
        /// Reads Outlook's bitness from the Office 14.0 registry keys and returns "64", "32", or an
        /// empty string when neither is recognised.
        /// </summary>
        private string Is32Bits()
        {
            string path = string.Empty;
            string component = "InstallRoot";


            RegistryKey regKey = Registry.CurrentUser;
            try
            {
                // The per-user attempt reads the default value of the InstallRoot subkey; a
                // missing key or value leaves path empty.
                regKey = regKey.OpenSubKey("SOFTWARE\\Microsoft\\Office\\14.0\\Outlook\\" + component, false);

                if (regKey != null)
                {
                    path = regKey.GetValue(string.Empty).ToString();


                }
            }
            catch { }

            regKey = Registry.LocalMachine;

            if (string.IsNullOrEmpty(path))
            {
                try
                {
                    // The fallback reads the "bitness" value on the machine-wide Outlook key,
                    // whose text is then tested only for substrings.
                    regKey = regKey.OpenSubKey("SOFTWARE\\Microsoft\\Office\\14.0\\Outlook",
                         false);
                    if (regKey != null)
                    {
                        path = regKey.GetValue("bitness").ToString();
                    }
                }
                catch { }
            }
            if (regKey != null)
                regKey.Close();

            // These are substring checks made in this order, so "x64" yields "64" and "x86" yields
            // "32", and text containing both would give "64".
            if (path.Contains("64"))
                return "64";

            if (path.Contains("86"))
                return "32";

            return String.Empty;

        }


        /// <summary>
        /// Returns the major file version of the file at the given path, or 0 if it cannot be read.
        /// </summary>
        private int MajorVersion(string _path)
        {
            int retval = 0;
            if (File.Exists(_path))
            {
                try
                {
                    FileVersionInfo fileVersion =
                        FileVersionInfo.GetVersionInfo(_path);
                    retval = fileVersion.FileMajorPart;
                }
                catch { }
            }
            return retval;
        }
        

        /// <summary>
        /// Builds the report; the architecture number from GetOsInfo is both compared to 64 and
        /// printed, so 64 reads as "... 64 bits".
        /// </summary>
        public string GetSytemInfo()
        {

            GetOsInfo LegacyMethods = new GetOsInfo();

            string osVersion = "Windows " + LegacyMethods.getOSLegacy() + " "
            +  LegacyMethods.getOSArchitectureLegacy() + " bits";

            string Bitness = Is32Bits();

            // On a 64-bit OS the answer rests only on the registry bitness value, so every message
            // on this branch names 2010.
            if (LegacyMethods.getOSArchitectureLegacy() == 64)
            {
                
                if (Bitness.Equals("32"))
                    return "Your version of outlook is 2010 32 bits.\n" + "Your OS Version Is " + osVersion;
                else if (Bitness.Equals("64"))
                    return "Your version of outlook is 2010 64 bits.\n" + "Your OS Version Is " + osVersion;
                else
                    return "Your system Does not have Outlook 2010 intalled on it\n Your OS version Is " + osVersion;

            }
            else
            {
                // Otherwise outlook.exe is located through App Paths, and the path must also exist
                // on disk before its version is read.
                string path = GetComponentPath(OfficeComponent.Outlook);

                if (path != String.Empty && File.Exists(path))
                {
                    return "Your version of outlook is " + GetMajorVersion(path) + " 32 bits.\n"
                    + "Your OS Version Is " + osVersion;

                }
                else
                    return "Your system Does not have Outlook 2010 intalled on it\n Your OS version Is " + osVersion;
            }
        }


        /// <summary>
        /// Joins the runtime's version string and the platform enum name with a single space.
        /// </summary>
        private string GetOSVersion()
        {
            OperatingSystem os = Environment.OSVersion;
            string osInfo = os.VersionString + " " + os.Platform.ToString();

            return osInfo;
        }

    }
}
