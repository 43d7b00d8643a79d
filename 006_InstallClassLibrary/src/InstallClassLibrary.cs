/*
 * Installer custom actions that set up and tear down a Windows service and its files, run by
 * InstallUtil through the Installer overrides. Install runs a queue-cleaning helper exe, registers
 * the service with installutil.exe if GetAutobahnService finds none, fills missing appSettings
 * keys in config/Autobahn.config, writes the install root to the LocalMachine registry, starts the
 * service if it is stopped, and merges the template folder into the root. Every path comes from
 * this assembly's location: its folder is the bin folder, and that folder's parent is the install
 * root. Uninstall and Rollback stop and unregister the service the same way. OldVersionCheck
 * separately moves job files and license settings between an earlier install root read from the
 * registry and a fixed staging folder.
 */
using System;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using System.IO;
using System.Xml;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using ServiceController = ServiceManager.ServiceController;

namespace InstallClassLibrary
{
    /// <summary>
    /// RunInstaller(true) lets InstallUtil find and run this class as an installer for the
    /// assembly.
    /// </summary>
    [RunInstaller(true)]
    public class AutobahnInstallClass : Installer
	{

		private const int MAX_PATH = 256;

		[DllImport("mscoree.dll", CharSet=CharSet.Unicode, ExactSpelling = true)]
		public static extern int GetCORSystemDirectory(StringBuilder buf,
			int cchBuf,  /* size of buf  in number of chars */
			ref int cchRequired);  /*actual buffer size required*/

		public AutobahnInstallClass()
		{

		}

        // Override Install method
        // Runs after 'InstallUtil.exe' is executed.
        public override void Install(IDictionary stateSaver)
        {
            // The base class runs first, so any nested installers finish before the service and
            // config steps below.
            base.Install(stateSaver);
            // Every exception in the steps below is caught and only shown in a message box, so a
            // failed step does not propagate to the installer framework and ends the remaining
            // steps.
            try
            {
                // The queue helper runs before the service is touched, on both install and
                // uninstall.
                CleanEasyPDFPrinterQueue();
                
                // A null result means no service with the exact name was found, so installutil is
                // run to register it; an existing registration is left as it is.
                var autobahnService = GetAutobahnService();
                if (null == autobahnService)
                {
                    // Install Autobahn Windows Service if it's not installed
                    InstallAutobahnService();
                }
                // ConfigureApplication must run before the service starts, so the service reads a
                // config file that already holds the install paths and the chosen port.
                ConfigureApplication();
                ConfigureRegistry();
                // The service is looked up again, because the earlier lookup returned null
                // whenever the service was registered only just now.
                autobahnService = GetAutobahnService();
                if (null != autobahnService)
                {
                    // Only a stopped service is asked to start; a running or pending one is left
                    // alone.
                    if (autobahnService.Status.Equals(ServiceControllerStatus.Stopped))
                    {
                        autobahnService.Start();
                    }
                }

                // The template copy runs last and only adds files that are missing, so files that
                // already exist under the root are kept.
                Assembly assem = Assembly.GetExecutingAssembly();
                string binPath = Directory.GetParent(assem.Location).FullName;
                string rootPath = Directory.GetParent(binPath).FullName;
                // With the assembly at <root>\bin\x.dll, binPath is <root>\bin and copyPath is
                // <root>\template/, whose contents are merged into <root>.
                string copyPath = Path.Combine(rootPath, "template/");
                CopyDir(copyPath, rootPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Autobahn Administration", MessageBoxButtons.OK);
            }
        }

        // Override Uninstall method
        // Runs when custom action is uninstalled
        public override void Uninstall(IDictionary savedState)
        {
            // The queue is cleaned and the service removed after the base uninstall;
            // UninstallAutobahnService handles its own errors, so this override never surfaces
            // them.
            base.Uninstall(savedState);
            CleanEasyPDFPrinterQueue();
            UninstallAutobahnService();
        }

        // Override Commit method
        // Runs after Install successfully completed
        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
        }

        // Runs after Install failed

        public override void Rollback(IDictionary savedState)
        {
            // Rollback removes the service whether or not this install registered it, because
            // UninstallAutobahnService only checks that a service with that name exists.
            base.Rollback(savedState);

            UninstallAutobahnService();
        }

        //
        // Helpers
        //
        static private ServiceController GetAutobahnService()
        {
            // The lookup is a linear scan with an exact, case-sensitive match on the service name;
            // null means no match.
            ServiceController autobahn = null;

            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController service in services)
            {
                if (service.ServiceName == "Autobahn DX")
                {
                    autobahn = service;
                    break;
                }
            }

            return autobahn;
        }

		/// <summary>
		/// The runtime directory of the running CLR is where installutil.exe is looked up by the
		/// two methods that register and unregister the service.
		/// </summary>
		private string GetNetFrameworkDirectory()
		{
			return System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory();
		}

        /// <summary>
        /// Registers the service executable found next to this assembly by running installutil /i
        /// on it and waiting for it to exit; any failure only shows a message box.
        /// </summary>
        private void InstallAutobahnService()
        {
            try
            {
                Assembly assem = Assembly.GetExecutingAssembly();
                string binPath = Directory.GetParent(assem.Location).FullName;

                string installerPath = Path.Combine(GetNetFrameworkDirectory(), "installutil.exe");

                Process proc = new Process();
                System.Diagnostics.Debug.Assert(null != proc);

                proc.StartInfo.FileName = installerPath;
                // The executable path is wrapped in quotes so that an install folder with spaces
                // stays one argument.
                proc.StartInfo.Arguments = "/i \"" + Path.Combine(binPath, "Autobahn.Service.exe") + "\"";

                proc.StartInfo.Verb = "open";

                // Shell execute is turned off because output redirection needs it off; the child
                // gets no window.
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.CreateNoWindow = true;
                // Standard output is redirected and drained before waiting, so the child cannot
                // block on a full pipe.
                proc.StartInfo.RedirectStandardOutput = true;

                proc.Start();
                // The child's output is read only to drain the pipe and is then discarded, so
                // installutil errors are not reported here.
                proc.StandardOutput.ReadToEnd();

                // Let the process run to completion
                proc.WaitForExit();
            }
            catch (Exception)
            {
                MessageBox.Show("An error occurred while installing the service.", "Autobahn Installer", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Runs CleanPrinterQueue.exe from the bin folder and waits for it to exit; the bare catch
        /// shows one message box for any failure, including a missing executable.
        /// </summary>
        private void CleanEasyPDFPrinterQueue()
        {
            try
            {
                Assembly assem = Assembly.GetExecutingAssembly();
                string binPath = Directory.GetParent(assem.Location).FullName;

                Process proc = new Process();
                System.Diagnostics.Debug.Assert(null != proc);

                proc.StartInfo.FileName = Path.Combine(binPath, "CleanPrinterQueue.exe");
                proc.StartInfo.Verb = "open";

                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.CreateNoWindow = true;
                proc.StartInfo.RedirectStandardOutput = true;

                proc.Start();
                proc.StandardOutput.ReadToEnd();

                // Let the process run to completion
                proc.WaitForExit();
            }
            catch
            {
                MessageBox.Show("An error occurred while cleaning the Easy PDF queue.", "Autobahn Installer", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Stops the service if needed, then runs installutil /u on the same executable path used
        /// for install; when no service matches, nothing is run.
        /// </summary>
        private void UninstallAutobahnService()
        {
            try
            {
                ServiceController autobahnService = GetAutobahnService();

                if (null != autobahnService)
                {
                    // If the service is running, we need to stop the service
                    // before we uninstall it
                    if (ServiceControllerStatus.Stopped == autobahnService.Status ||
                        ServiceControllerStatus.StopPending == autobahnService.Status)
                    {
                    }
                    else
                    {
                        // Stop is only requested here, and installutil /u starts right after it.
                        autobahnService.Stop();
                    }

                    Assembly assem = Assembly.GetExecutingAssembly();
                    string binPath = Directory.GetParent(assem.Location).FullName;

                    string installerPath = Path.Combine(GetNetFrameworkDirectory(), "installutil.exe");

                    Process proc = new Process();
                    System.Diagnostics.Debug.Assert(null != proc);

                    proc.StartInfo.FileName = installerPath;
                    proc.StartInfo.Arguments = "/u \"" + Path.Combine(binPath, "Autobahn.Service.exe") + "\"";

                    proc.StartInfo.Verb = "open";

                    proc.StartInfo.UseShellExecute = false;
                    proc.StartInfo.CreateNoWindow = true;
                    proc.StartInfo.RedirectStandardOutput = true;

                    proc.Start();
                    proc.StandardOutput.ReadToEnd();

                    // Let the process run to completion
                    proc.WaitForExit();
                }
            }
            catch (Exception)
            {
                MessageBox.Show("There was an error uninstalling the service. ", "Autobahn Installer", MessageBoxButtons.OK);
            }
        }
        
        /// <summary>
        /// Probes ports upward from 51234 by binding a TcpClient to that local port on every
        /// address; the first bind that succeeds is taken as a free port and returned as a string.
        /// </summary>
        private string getADXPort()
        {
            int port = 51234;
            int maxPort = 59999;
            // The loop stops below maxPort, so 59998 is the highest port tried.
            for (port = 51234; port < maxPort; port++)
            {
                try
                {
                    System.Net.Sockets.TcpClient tcpClient = new System.Net.Sockets.TcpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Any, port));
                    tcpClient.Close();
                    return port.ToString();
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    // Each busy port writes an entry to the Windows event log under the service
                    // name before the next port is tried.
                    System.Diagnostics.EventLog.WriteEntry("Autobahn DX", "ADX Port: " + ex.Message + " " + ex.StackTrace);
                    continue;
                }
            }
            // If no port could be bound, the result is "51233", one below the first port tried.
            return (51234 - 1).ToString();
        }

        /// <summary>
        /// Fills the appSettings section of &lt;root&gt;/config/Autobahn.config with install paths
        /// and defaults, then saves the file in place.
        /// </summary>
        private void ConfigureApplication()
        {
            Assembly assem = Assembly.GetExecutingAssembly();
            string binPath = Directory.GetParent(assem.Location).FullName;
            string rootPath = Directory.GetParent(binPath).FullName;

            // A missing or malformed config file throws from Load, and the exception goes up to
            // the catch in Install.
            string filename = Path.Combine(rootPath, "config/Autobahn.config");

            XmlDocument doc = new XmlDocument();
            System.Diagnostics.Debug.Assert(null != doc);
			doc.Load(filename);

            XmlNode root = doc.DocumentElement;
            // The indexer returns the root's first child element named appSettings; if there is
            // none, the AppendChild call in AddSettings throws.
            XmlElement appSettings = (XmlElement)root["appSettings"];

            // This value is the same install root as rootPath above; each directory setting below
            // is a fixed subfolder of it.
            string welsavexrootNew = Directory.GetParent(binPath).FullName;
            AddSettings(ref doc, ref appSettings, "autobahnroot", welsavexrootNew);
            AddSettings(ref doc, ref appSettings, "pdfjunctiondir", Path.Combine(welsavexrootNew, @"pj"));
            AddSettings(ref doc, ref appSettings, "tiffjunctiondir", Path.Combine(welsavexrootNew, @"tj"));
            AddSettings(ref doc, ref appSettings, "autobahntemp", Path.Combine(welsavexrootNew, @"temp"));
            AddSettings(ref doc, ref appSettings, "autobahnwork", Path.Combine(welsavexrootNew, @"work"));

            AddSettings(ref doc, ref appSettings, "jobdefdir", Path.Combine(welsavexrootNew, @"jobdef"));
            AddSettings(ref doc, ref appSettings, "steptypedefdir", Path.Combine(welsavexrootNew, @"steptype"));
            AddSettings(ref doc, ref appSettings, "jobstatusdir", Path.Combine(welsavexrootNew, @"jobstatus"));
            AddSettings(ref doc, ref appSettings, "imgdir", Path.Combine(welsavexrootNew, @"img"));
            AddSettings(ref doc, ref appSettings, "inputdelay", "0");
            AddSettings(ref doc, ref appSettings, "logsdir", Path.Combine(welsavexrootNew, @"logs"));
            AddSettings(ref doc, ref appSettings, "referencefile", Path.Combine(welsavexrootNew, @"docs/Autobahn.pdf"));
            AddSettings(ref doc, ref appSettings, "licensefile", Path.Combine(welsavexrootNew, @"license/key.txt"));

            AddSettings(ref doc, ref appSettings, "remote.host", "localhost");
            // getADXPort runs on every install, even when remote.port already exists and
            // AddSettings then keeps the old value.
            AddSettings(ref doc, ref appSettings, "remote.port", getADXPort());
            AddSettings(ref doc, ref appSettings, "remote.objectname", "AutobahnRemoteObject");

            AddSettings(ref doc, ref appSettings, "servername", "");
            AddSettings(ref doc, ref appSettings, "smtpport", "25");
            AddSettings(ref doc, ref appSettings, "username", "");
            AddSettings(ref doc, ref appSettings, "password", "");
            AddSettings(ref doc, ref appSettings, "authentication", "false");
            AddSettings(ref doc, ref appSettings, "version", "3.03.130201.01");
            AddSettings(ref doc, ref appSettings, "licensexmlfile", Path.Combine(welsavexrootNew, @"license/LicenseConfig.xml"));
            
            AddSettings(ref doc, ref appSettings, "mergeflag", "");
            
            // Save writes the whole document back to the same file.
            doc.Save(filename);
        }

        /// <summary>
        /// Adds an add element with the given key and value only when no add element with that key
        /// exists under /configuration/appSettings, so rerunning install never changes an existing
        /// value.
        /// </summary>
        private void AddSettings(ref XmlDocument doc, ref XmlElement appSettings, string key, string val)
        {
            // Avoid adding duplicate entries
            XmlNode addNode;
            try
            {
                // The key is placed inside single quotes in the XPath text; if the query throws,
                // for example on a key with a quote in it, the empty catch lets the element be
                // added anyway.
                addNode = doc.SelectSingleNode(string.Format("/configuration/appSettings/add[@key='{0}']", key));
                if (null != addNode)
                {
                    return;
                }
            }
            catch { }

            XmlElement addElement = doc.CreateElement("add");
            XmlAttribute addAttribute1 = doc.CreateAttribute("key");
            XmlAttribute addAttribute2 = doc.CreateAttribute("value");

            addAttribute1.Value = key;
            addAttribute2.Value = val;
            addElement.Attributes.Append(addAttribute1);
            addElement.Attributes.Append(addAttribute2);

            // The new element goes under the appSettings element passed in, not under the node the
            // XPath query searched.
            appSettings.AppendChild(addElement);
        }

        /// <summary>
        /// Writes the install root as the Root value under SOFTWARE\Welsavex\Autobahn in
        /// LocalMachine, creating the key if needed.
        /// </summary>
        private void ConfigureRegistry()
        {
            string rootPath = string.Empty;
            try
            {
                Assembly assem = Assembly.GetExecutingAssembly();
                string binPath = Directory.GetParent(assem.Location).FullName;
                rootPath = Directory.GetParent(binPath).FullName;
            }
            catch (Exception)
            {
                MessageBox.Show("Could not update Configuration.", "Autobahn Installer", MessageBoxButtons.OK);
            }

            // Set Root
            Microsoft.Win32.RegistryKey oKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Welsavex\\Autobahn");
            // If the path lookup failed, an empty Root value is written.
            oKey.SetValue("Root", rootPath);
            // Registry errors are not caught here, so they go up to the catch in Install.
            oKey.Close();
        }

        /// <summary>
        /// Copy directory 
        /// </summary>
        /// <param name="srcPath"></param>
        /// <param name="aimPath"></param>
        public void CopyDir(string srcPath, string aimPath)
        {
            // Copies the srcPath tree into aimPath recursively, copying only files that are not
            // already there; all errors are swallowed.
            try
            {
                // A trailing separator is added so that file names can be appended by plain
                // concatenation; an empty aimPath throws here and the copy does nothing.
                if (aimPath[aimPath.Length - 1] != Path.DirectorySeparatorChar)
                    aimPath += Path.DirectorySeparatorChar;
                // The target folder is created at each level before its entries are copied.
                if (!Directory.Exists(aimPath))
                    Directory.CreateDirectory(aimPath);
                // An exception in this loop ends the copy for this folder; because each recursive
                // call has its own catch, a failure in a subfolder does not stop its siblings.
                string[] fileList = Directory.GetFileSystemEntries(srcPath);
                foreach (string file in fileList)
                    // sub folder
                    if (Directory.Exists(file))
                        CopyDir(file, aimPath + Path.GetFileName(file));
                    // copy sub folder file
                    else
                    {
                        // Existing target files are never replaced, so files already under the
                        // root win over the template.
                        if (!File.Exists(aimPath + Path.GetFileName(file)))
                        {
                            File.Copy(file, aimPath + Path.GetFileName(file), true);
                        }
                    }
            }
            catch
            {
            }
        }

    }

    /// <summary>
    /// Moves job definition, job status and license data between an earlier install root and the
    /// fixed staging folder under C:\Welsavex\Autobahn DX 3.03; any exception ends the check
    /// silently.
    /// </summary>
    class OldVersionCheck
    {
        public static void Check()
        {
            try
            {
                MessageBox.Show("Test");
                // The root comes from the LocalMachine hive and the version from the CurrentUser
                // hive; a missing user version becomes "none", so the Contains checks below are
                // false.
                string rootPath = ReadRegistry("root", Microsoft.Win32.Registry.LocalMachine);
                string userVersion = ReadRegistry("version", Microsoft.Win32.Registry.CurrentUser);
                if (string.IsNullOrEmpty(userVersion)) userVersion = "none";

                // The names are appended straight to rootPath, so the stored root must end with a
                // separator for these to be its subfolders.
                string olddef = rootPath + "jobdef";
                string oldstatus = rootPath + "jobstatus";
                string oldlicense = rootPath + "license";

                string newdef = @"C:\Welsavex\Autobahn DX 3.03\jobdef";
                string newstatus = @"C:\Welsavex\Autobahn DX 3.03\jobstatus";
                // License files are staged in license1 rather than license.
                string newlicense = @"C:\Welsavex\Autobahn DX 3.03\license1";

                DialogResult result;
                // This branch runs when an earlier root is registered and the user's version does
                // not contain "3.03"; the old data is then copied into the staging folders.
                if (!string.IsNullOrEmpty(rootPath) && !userVersion.Contains("3.03"))
                {
                    // GetVersion reads the version from the earlier root's config; above 3.01 the
                    // prompt also offers to copy the license key.
                    if (GetVersion(rootPath) > 3.01)
                        result = MessageBox.Show("Another Version of Autobahn has been detected on your machine.\nThis version will be replaced by the new installation. Do you want to copy over your jobs and license key?", "", MessageBoxButtons.YesNo);
                    else
                        result = MessageBox.Show("Another Version of Autobahn has been detected on your machine.\nThis version will be replaced by the new installation.\nYou will need to contact the welsavex sales team for a new license key. Do you want to copy over your jobs?", "", MessageBoxButtons.YesNo);
                    if (result == DialogResult.Yes)
                    {
                        try
                        {
                            // CreateDirectory does nothing for a folder that already exists, so
                            // staging can be repeated.
                            System.IO.Directory.CreateDirectory(newdef);
                            System.IO.Directory.CreateDirectory(newstatus);
                            System.IO.Directory.CreateDirectory(newlicense);
                            string[] files = System.IO.Directory.GetFiles(olddef);
                            foreach (string file in files)
                            {
                                try
                                {
                                    // Copy without overwrite throws for a file already staged, and
                                    // the empty catch keeps the staged copy.
                                    System.IO.File.Copy(file, file.Replace(olddef, newdef));
                                }
                                catch (Exception)
                                {
                                }
                            }
                            files = System.IO.Directory.GetFiles(oldstatus);
                            foreach (string file in files)
                            {
                                try
                                {
                                    System.IO.File.Copy(file, file.Replace(oldstatus, newstatus));
                                }
                                catch (Exception)
                                {
                                }
                            }
                            files = System.IO.Directory.GetFiles(oldlicense);
                            foreach (string file in files)
                            {
                                try
                                {
                                    // The staged license file is deleted first so that the copy
                                    // replaces it; deleting a missing file does not throw.
                                    System.IO.File.Delete(file.Replace(oldlicense, newlicense));
                                    System.IO.File.Copy(file, file.Replace(oldlicense, newlicense));
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else if (result == DialogResult.No)
                    {
                    }
                }
                else
                {
                    // rootPath is read again, this time from the CurrentUser hive.
                    rootPath = ReadRegistry("root", Microsoft.Win32.Registry.CurrentUser);
                    // This branch copies staged data back into the user's root when the version
                    // contains "3.03" and the root is not the staging folder; a null root makes
                    // Equals throw and the outer catch ends the check.
                    if(userVersion.Contains("3.03")&& !rootPath.Equals(@"C:\Welsavex\Autobahn DX 3.03\"))
                    {
                        System.IO.Directory.CreateDirectory(rootPath + "\\jobdef");
                        System.IO.Directory.CreateDirectory(rootPath + "\\jobstatus");
                        string[] files = System.IO.Directory.GetFiles(newdef);
                        foreach (string file in files)
                        {
                            try
                            {
                                // Existing target files are deleted first, so staged files
                                // overwrite what is in the root.
                                if (System.IO.File.Exists(file.Replace(newdef, rootPath + "\\jobdef"))) System.IO.File.Delete(file.Replace(newdef, rootPath + "\\jobdef"));
                                System.IO.File.Copy(file, file.Replace(newdef, rootPath + "\\jobdef"));
                            }
                            catch (Exception)
                            {
                            }
                        }
                        files = System.IO.Directory.GetFiles(newstatus);
                        foreach (string file in files)
                        {
                            try
                            {
                                if (System.IO.File.Exists(file.Replace(newstatus, rootPath + "\\jobstatus"))) System.IO.File.Delete(file.Replace(newstatus, rootPath + "\\jobstatus"));
                                System.IO.File.Copy(file, file.Replace(newstatus, rootPath + "\\jobstatus"));
                            }
                            catch (Exception)
                            {
                            }
                        }
                        files = System.IO.Directory.GetFiles(newstatus);
                        if (GetVersion(rootPath) > 3.01)
                        {
                            // The destination keeps its own LicenseConfig.xml and only gets the
                            // core_module_key value from the staged copy.
                            UpdateLicenseKey(newlicense + "\\LicenseConfig.xml", rootPath + @"license\LicenseConfig.xml");
                        }
                        try
                        {
                            // The staging folder is deleted only when it holds exactly three
                            // subfolders, matching jobdef, jobstatus and license1 created above;
                            // any other subfolder keeps it in place.
                            if (System.IO.Directory.GetDirectories(@"C:\Welsavex\Autobahn DX 3.03").Length == 3)
                                System.IO.Directory.Delete(@"C:\Welsavex\Autobahn DX 3.03", true);
                        }
                        catch (System.IO.IOException)
                        {
                        }
                    }
                    else 
                    {
                        try
                        {
                            // Without a staged copy back, only the license key is updated before
                            // the license1 staging folder is removed.
                            if (GetVersion(rootPath) > 3.01)
                            {
                                UpdateLicenseKey(newlicense + "\\LicenseConfig.xml", rootPath + @"license\LicenseConfig.xml");
                            }
                        }
                        catch (Exception)
                        {
                        }
                        try
                        {
                            System.IO.Directory.Delete(@"C:\Welsavex\Autobahn DX 3.03\license1", true);
                        }
                        catch (System.IO.IOException)
                        {
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Reads a string value from SOFTWARE\Welsavex\Autobahn under the given hive; returns null
        /// when the key or value is missing or the value is not a string.
        /// </summary>
        private static string ReadRegistry(string KeyName, Microsoft.Win32.RegistryKey key)
        {
            // Opening the registry key
            Microsoft.Win32.RegistryKey rk = key.OpenSubKey("SOFTWARE\\Welsavex\\Autobahn");
            if (rk == null)
            {
                return null;
            }
            else
            {
                try
                {
                    // If the RegistrySubKey doesn't exist -> (null)
                    return (string)rk.GetValue(KeyName.ToUpper());
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Copies the core_module_key text from the source license XML into the destination file;
        /// any load, lookup or save failure is swallowed and leaves the destination as it was.
        /// </summary>
        private static void UpdateLicenseKey(string sourcePath, string destinationPath)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(sourcePath);
                XmlElement root = doc.DocumentElement;
                // The source key is the first core_module_key element anywhere under the root; if
                // there is none, the index throws and nothing is changed.
                string lic = root.GetElementsByTagName("core_module_key")[0].InnerText;
                // The trial key NETWORKSERVERTRIAL is written as MULTICORETRIAL; every other key
                // is copied unchanged.
                if (lic.Equals("NETWORKSERVERTRIAL")) lic = "MULTICORETRIAL";
                // The same XmlDocument is reused, so loading the destination drops the source
                // document, whose value is already held in lic.
                doc.Load(destinationPath);
                root = doc.DocumentElement;
                // Only direct children of the destination root are checked, and the file is saved
                // after each matching node.
                foreach (XmlNode node in root.ChildNodes)
                {
                    if (node.Name == "core_module_key")
                    {
                        node.InnerText = lic;
                        string s = node.InnerText;
                        doc.Save(destinationPath);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the first four characters of the version setting in
        /// &lt;str&gt;config\Autobahn.config as a float; "3.03.130201.01" gives "3.03" and 3.03.
        /// </summary>
        private static float GetVersion(string str)
        {
            string filename = str + "config\\Autobahn.config";
            // This sets APP_CONFIG_FILE for the whole current app domain, and the setting stays in
            // place after the method returns.
            System.AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", filename);
            System.Configuration.ExeConfigurationFileMap fileMap = new System.Configuration.ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = filename;
            System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(fileMap, System.Configuration.ConfigurationUserLevel.None);
            System.Configuration.ConfigurationSection appSec = config.GetSection("AppSettings");
            // A missing version key or a value shorter than four characters throws, and callers
            // handle that in their catch blocks.
            string version = config.AppSettings.Settings["version"].Value.Substring(0, 4);
            return float.Parse(version);
        }
    }
}
