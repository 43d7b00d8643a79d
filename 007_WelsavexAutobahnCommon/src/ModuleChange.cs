/*
 * Holds the process-wide licensed-module state as one lazily built instance loaded from the
 * license XML file, and validates license keys through the imported license manager.
 * CreateModuleChange builds the instance and calls ReadModuleState, which copies root child
 * elements into properties; setters for the core, OCR, job manager and extended OCR values raise
 * their ModuleEnable events. WorkStationKeyValidate and ServerKeyValidate each define a product on
 * a fresh manager, validate the key and turn status flags into a message. The server path also
 * refreshes the Iris, IHQC and multicore feature flags, which HasParallelJob reads when a job asks
 * for more than one core.
 */
using System;
using System.Xml;
using IsLicense40;
using System.Windows.Forms;

namespace Welsavex.Autobahn.Common
{
	/// <summary>
	/// Summary description for ModuleChange.
	/// </summary>
	public class ModuleChange
	{
		/// <summary>
		/// Product id, name, version, encryption and persistence strings are passed unchanged to
		/// DefineProduct; each validate method picks the set for its own product.
		/// </summary>
		protected readonly int AutobahnWorkStationId = 2;
		protected readonly int AutobahnServerId = 3;
		protected readonly int AutobahnNetWorkServerId = 4;
		protected readonly string AutobahnWorkStationName = "Autobahn DX Workstation";
		protected readonly string AutobahnServerName = "Autobahn DX Server";
		protected readonly string AutobahnNetWorkServerName = "Autobahn DX Network Server";
		protected readonly int AutobahnMajorVersion = 3;
		protected readonly int AutobahnMinorVersion = 0;
        protected readonly int AutobahnMinorVersion4Core = 14;
		protected readonly string AutobahnWorkStationEcryptionKey = "dxws";
		protected readonly string AutobahnServerEcryptionKey = "dxsv";
		protected readonly string AutobahnNetWorkServerEcryptionKey = "dxns";
		protected readonly string AutobahnWorkStationPersistenceKey = "2A8C46EC-8475-47D8-8AD1-CAB69976477F";
		protected readonly string AutobahnServerPersistenceKey = "34C97619-9853-474F-9B52-8369E958DFFF";
		protected readonly string AutobahnServerPersistenceKey4Core = "84465202-72F9-4066-9A0A-9DC7A33F7BE4";
		protected readonly string AutobahnNetWorkServerPersistenceKey = "EDB698CE-A39B-4163-92EA-A0E383C47F2E";
		/// <summary>
		/// Raised by both the Core_Enabled and the Core_License_Key setters, so a handler receives
		/// either the enabled value or the key string and cannot tell which from the argument
		/// alone.
		/// </summary>
		public event ModuleEnable EVE_Core_Enabled;

		private string core_enabled = string.Empty;
		public string Core_Enabled
		{
			get{ return core_enabled; }
			set
			{
				// The setter raises the event on every assignment, even when the value is
				// unchanged; ReadModuleState compares before assigning to avoid redundant
				// notifications.
				core_enabled = value;
				if (EVE_Core_Enabled!=null)
					this.EVE_Core_Enabled(this.Core_Enabled);
			}
		}
		private string core_license_key = string.Empty;
		public string Core_License_Key
		{
			get{ return core_license_key; }
			set
			{
				core_license_key = value;
				if (null!=this.EVE_Core_Enabled)
					this.EVE_Core_Enabled(this.Core_License_Key);
			}
		}
		public event ModuleEnable EVE_Ocr_Enabled;
		private string ocr_enabled = string.Empty;
		public string Ocr_Enabled
		{
			get{ return ocr_enabled; }
			set
			{
				ocr_enabled = value;
				if (null!=this.EVE_Ocr_Enabled)
					this.EVE_Ocr_Enabled(this.Ocr_Enabled);
			}
		}
		private string ocr_license_key = string.Empty;
		public string Ocr_License_Key
		{
			get{ return ocr_license_key; }
			set
			{
				ocr_license_key = value;
				if (null!=this.EVE_Ocr_Enabled)
					this.EVE_Ocr_Enabled(this.Ocr_License_Key);
			}
		}

		public event ModuleEnable EVE_Job_Manager_Enabled;
		private string job_manager_enabled = string.Empty;
		public string Job_Manager_Enabled
		{
			get{ return job_manager_enabled; }
			set
			{
				job_manager_enabled = value;
				if (null!=this.EVE_Job_Manager_Enabled)
					this.EVE_Job_Manager_Enabled(this.Job_Manager_Enabled);
			}
		}
		private string job_manager_license_key = string.Empty;
		public string Job_Manager_License_Key
		{
			get{ return job_manager_license_key; }
			set
			{
				job_manager_license_key = value;
				if (null!=this.EVE_Job_Manager_Enabled)
					this.EVE_Job_Manager_Enabled(this.Job_Manager_License_Key);
			}
		}
		/// <summary>
		/// Unlike the other module values, this setter raises no event; HasParallelJob reads the
		/// backing field directly after reloading.
		/// </summary>
		private string core_module_key = string.Empty;
		public string Job_Core_Module_Key
		{
			get{ return core_module_key; }
			set
			{
				core_module_key = value;
			}
		}

        public event ModuleEnable EVE_ExtendedOcr_Enabled;
        private string extendedocr_enabled = string.Empty;
        public string ExtendedOcr_Enabled
        {
            get { return extendedocr_enabled; }
            set
            {
                extendedocr_enabled = value;
                if (null != this.EVE_ExtendedOcr_Enabled)
                    this.EVE_ExtendedOcr_Enabled(this.ExtendedOcr_Enabled);
            }
        }
        private string extendedocr_license_key = string.Empty;
        public string ExtendedOcr_License_Key
        {
            get { return extendedocr_license_key; }
            set
            {
                extendedocr_license_key = value;
                if (null != this.EVE_ExtendedOcr_Enabled)
                    this.EVE_ExtendedOcr_Enabled(this.ExtendedOcr_License_Key);
            }
        }


        /// <summary>
        /// ReadModuleState does not fill the transmitter values; they change only through these
        /// setters.
        /// </summary>
        private string transmitter_enabled = string.Empty;
        public string Transmitter_Enabled
        {
            get { return transmitter_enabled; }
            set { transmitter_enabled = value; }
        }
        private string transmitter_license_key = string.Empty;
        public string Transmitter_License_Key
        {
            get { return transmitter_license_key; }
            set { transmitter_license_key = value; }
        }

        /// <summary>
        /// Set as a side effect of the feature helpers during ServerKeyValidate; it stays false
        /// until a server key has been validated.
        /// </summary>
        private bool irisEnabled = false;
        public bool IrisEnabled
        {
            get { return irisEnabled; }
            set { irisEnabled = value; }
        }


        private bool ihqcEnabled = false;
        public bool IHQCEnabled
        {
            get { return ihqcEnabled; }
            set { ihqcEnabled = value; }
        }


        private bool multicoreEnabled = false;
        public bool MulticoreEnabled
        {
            get { return multicoreEnabled; }
            set { multicoreEnabled = value; }
        }





		/// <summary>
		/// Shared instance, created on the first CreateModuleChange call and then reused for the
		/// life of the process.
		/// </summary>
		static ModuleChange ModuleSingle = null;
		/// <summary>
		/// Manager from the latest validate call. The private feature helpers query it, so they
		/// work only after WorkStationKeyValidate or ServerKeyValidate has assigned it.
		/// </summary>
		IsLicenseMgrClass license = null;
		/// <summary>
		/// Private so that instances come only from CreateModuleChange.
		/// </summary>
		private ModuleChange()
		{
			
		}

		public static ModuleChange CreateModuleChange()
		{
			// ModuleSingle must be assigned before ReadModuleState runs, because that method
			// writes through ModuleSingle rather than this. If loading throws, the instance is
			// already stored with empty values, so a later call returns it without reloading.
			if(null==ModuleSingle)
			{
				ModuleSingle = new ModuleChange();
				ModuleSingle.ReadModuleState(ConfigSetting.GetLicenseXmlFile());
			}
			return ModuleSingle;
		}
		
		#region module function
		/// <summary>
		/// Names of elements read as direct children of the license file's root element.
		/// </summary>
		public const string XML_CORE_ENABLED = "core_enabled";
		public const string XML_CORE_LICENSE_KEY = "core_license_key";
		public const string XML_OCR_ENABLED = "ocr_enabled";
		public const string XML_OCR_LICENSE_KEY = "ocr_license_key";
		public const string XML_JOB_MANAGER_ENABLE = "job_manager_enabled";
		public const string XML_JOB_MANAGER_LICENSE_KEY = "job_manager_license_key";
        public const string XML_CORE_MODULE_KEY = "core_module_key";

        public const string XML_EXTENDEDOCR_ENABLED = "extendedocr_enabled";
        public const string XML_EXTENDEDOCR_LICENSE_KEY = "extendedocr_license_key";

		public void ReadModuleState(string xmlPath)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(xmlPath);
			XmlNode xnode = doc.DocumentElement;
			// Each property is assigned only when the file value differs, so events fire only for
			// real changes. Every lookup throws XmlException if its element is missing, which
			// stops the load partway with the earlier properties already updated.
			if (ModuleSingle.Core_Enabled!=this.GetNodeInnerText(xnode,XML_CORE_ENABLED))
				ModuleSingle.Core_Enabled=this.GetNodeInnerText(xnode,XML_CORE_ENABLED);
			if (ModuleSingle.Core_License_Key!=this.GetNodeInnerText(xnode,XML_CORE_LICENSE_KEY))
				ModuleSingle.Core_License_Key=this.GetNodeInnerText(xnode,XML_CORE_LICENSE_KEY);
			//OCR module
			if (ModuleSingle.Ocr_Enabled!=this.GetNodeInnerText(xnode,XML_OCR_ENABLED))
				ModuleSingle.Ocr_Enabled=this.GetNodeInnerText(xnode,XML_OCR_ENABLED);
			if (ModuleSingle.Ocr_License_Key!=this.GetNodeInnerText(xnode,XML_OCR_LICENSE_KEY))
				ModuleSingle.Ocr_License_Key=this.GetNodeInnerText(xnode,XML_OCR_LICENSE_KEY);
			//Job Manager module
			if (ModuleSingle.Job_Manager_Enabled!=this.GetNodeInnerText(xnode,XML_JOB_MANAGER_ENABLE))
				ModuleSingle.Job_Manager_Enabled=this.GetNodeInnerText(xnode,XML_JOB_MANAGER_ENABLE);
			if (ModuleSingle.Job_Manager_License_Key!=this.GetNodeInnerText(xnode,XML_JOB_MANAGER_LICENSE_KEY))
				ModuleSingle.Job_Manager_License_Key=this.GetNodeInnerText(xnode,XML_JOB_MANAGER_LICENSE_KEY);
			//Core module key
			if (ModuleSingle.core_module_key!=this.GetNodeInnerText(xnode,XML_CORE_MODULE_KEY))
				ModuleSingle.core_module_key = this.GetNodeInnerText(xnode,XML_CORE_MODULE_KEY);

            // The extended OCR pair follows the same compare-then-assign rule and raises
            // EVE_ExtendedOcr_Enabled.
            if (ModuleSingle.ExtendedOcr_Enabled != this.GetNodeInnerText(xnode, XML_EXTENDEDOCR_ENABLED))
                ModuleSingle.ExtendedOcr_Enabled = this.GetNodeInnerText(xnode, XML_EXTENDEDOCR_ENABLED);
            if (ModuleSingle.ExtendedOcr_License_Key != this.GetNodeInnerText(xnode, XML_EXTENDEDOCR_LICENSE_KEY))
                ModuleSingle.ExtendedOcr_License_Key = this.GetNodeInnerText(xnode, XML_EXTENDEDOCR_LICENSE_KEY);
		}
		/// <summary>
		/// Rewrites only the first direct child of the root whose name equals nodeName, then saves
		/// to the same path. With no match, the file is saved unchanged; in-memory properties are
		/// not touched until ReadModuleState runs again.
		/// </summary>
		public void WriteModuleState(string nodeName, string nodeValue)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(ConfigSetting.GetLicenseXmlFile());
			XmlNode xnode = doc.DocumentElement;
			foreach(XmlNode node in xnode.ChildNodes)
			{
				if (node.Name==nodeName)
				{
					node.InnerText = nodeValue;
					break;
				}
			}
			doc.Save(ConfigSetting.GetLicenseXmlFile());
		}

		public bool WorkStationKeyValidate(string licenseKey, out string licenseStatus)
		{
			bool enabled = false;
			string message = string.Empty;
			int status = 0;
			// A new manager replaces the field on each call, so the feature helpers afterwards see
			// this workstation product, not an earlier server one.
			license = new IsLicenseMgrClass();
			license.DefineProduct(AutobahnWorkStationId,AutobahnWorkStationName,AutobahnMajorVersion,AutobahnMinorVersion,AutobahnWorkStationEcryptionKey, AutobahnWorkStationPersistenceKey);
			// Stays as the result when the status has neither flag 2 nor flag 4.
			licenseStatus = "Invalid License";
            // A 39-character key is treated as bound to this machine and is validated together
            // with the machine name.
            if (isComputerBound(licenseKey))
                message = license.ValidateLicenseEx(licenseKey, Environment.MachineName); else message = license.ValidateLicense(licenseKey);
			status = license.GetStatus();
			// Flag 2 maps to a permanent license, which is disabled again for a machine-bound key
			// when flag 256 is also set. Flag 4 maps to a temporary license, disabled when flag 64
			// is set.
			if (IsTrue(status,2))
			{
				enabled = true;
                licenseStatus = "Permanent Workstation License";
                if (isComputerBound(licenseKey))
                {
                    if (IsTrue(status, 256))
                    {
                        enabled = false;
                        licenseStatus = "License Key is not valid for " + Environment.MachineName;
                    }
                    else
                    {
                        enabled = true;
                        licenseStatus = "Permanent Workstation License for " + Environment.MachineName;
                    }
                }
			}
			else if (IsTrue(status,4))
			{
				if (IsTrue(status,64))
				{
					enabled = false;
					licenseStatus = "Workstation License - EXPIRED " + license.ExpiryDate;
				}
                else
                {
                    enabled = true;
                    // A DaysLeft of -1 shows the expiry date instead of a count; with DaysLeft 12,
                    // the text ends "- 12 days left.".
                    if (license.DaysLeft == -1) licenseStatus = "Temporary Workstation License - Expires " + license.ExpiryDate; else licenseStatus = "Temporary Workstation License - " + license.DaysLeft + " days left.";
                }
			}
			return enabled;
		}

        /// <summary>
        /// Decides only on length, so a null key throws here before any validation.
        /// </summary>
        public bool isComputerBound(string k)
        {
            if (k.Length == 39)
                return true;

            return false;
        }

		/// <summary>
		/// Applies the same flag rules as the workstation check, but the message also appends
		/// enabled extended OCR, IHQC and multicore features, each on its own line, and those
		/// helpers update the feature properties.
		/// </summary>
		public bool ServerKeyValidate(string licenseKey, out string licenseStatus)
		{
			bool enabled = false;
			string message = string.Empty;
			int status = 0;
			// A fresh manager is stored in the field so the feature helpers called below query
			// this server product.
			license = new IsLicenseMgrClass();
			licenseStatus = "Invalid License";
			license.DefineProduct(AutobahnServerId,AutobahnServerName,AutobahnMajorVersion,AutobahnMinorVersion,AutobahnServerEcryptionKey, AutobahnServerPersistenceKey);
            if (isComputerBound(licenseKey))
                message = license.ValidateLicenseEx(licenseKey, Environment.MachineName);
            else
				message = license.ValidateLicense(licenseKey);
			status = license.GetStatus();
			if (IsTrue(status,2))
			{
                enabled = true;
                licenseStatus = "Permanent Server License";
                // With features 1 and 4 enabled, the message reads "Permanent Server License",
                // then "+ Extended OCR License", then "+ Multi-core License", on separate lines.
                licenseStatus += GetExtendedOCRLicenseStatus();
                licenseStatus += GetMultiCoreLicense();
                if (isComputerBound(licenseKey))
                {
                    if (IsTrue(status, 256))
                    {
                        enabled = false;
                        // The mismatch message replaces the feature text, but the feature
                        // properties keep the values just set above.
                        licenseStatus = "License Key is not valid for " + Environment.MachineName;
                    }
                    else
                    {
                        enabled = true;
                        licenseStatus = "Permanent Server License";
                        licenseStatus += GetExtendedOCRLicenseStatus();
                        licenseStatus += GetMultiCoreLicense();
                        licenseStatus += Environment.NewLine + " for " + Environment.MachineName;
                    }
                }
			}
			else if (IsTrue(status,4))
			{
				if (IsTrue(status,64))
				{
					enabled = false;
					licenseStatus = "Server License - EXPIRED " + license.ExpiryDate;
				}
                else
                {
                    // Both temporary branches build the same feature lines and differ only in the
                    // last line: the expiry date or the days left.
                    enabled = true;
                    if (license.DaysLeft == -1)
                    {
                        licenseStatus = "Temporary Server License";
                        licenseStatus += GetExtendedOCRLicenseStatus();
						licenseStatus += GetMultiCoreLicense();
						licenseStatus += Environment.NewLine + " Expires " + license.ExpiryDate;
                    }
                    else
                    {
                        licenseStatus = "Temporary Server License";
                        licenseStatus += GetExtendedOCRLicenseStatus();
                        licenseStatus += GetMultiCoreLicense();
                        licenseStatus += Environment.NewLine + license.DaysLeft + " days left.";
                    }
                }
			}
			return enabled;
		}

        /// <summary>
        /// Feature 2 takes precedence over feature 1 for the text. IHQC is queried only when one of
        /// them is on, so IHQCEnabled keeps its previous value otherwise.
        /// </summary>
        private string GetExtendedOCRLicenseStatus()
        {
            string status = string.Empty;
            this.IrisEnabled = license.IsFeatureEnabled(0,1) || license.IsFeatureEnabled(0,2);

            if (IrisEnabled)
            {
                if (license.IsFeatureEnabled(0,2)) {
                    status = Environment.NewLine + "+ Extended OCR with Asian Languages License";
                } else if (license.IsFeatureEnabled(0,1)) {
                    status = Environment.NewLine + "+ Extended OCR License";
                }
				status += GetIHQCLicense();
            }
            return status;
        }

        /// <summary>
        /// Feature 4 alone decides MulticoreEnabled; HasParallelJob relies on this refresh.
        /// </summary>
        private string GetMultiCoreLicense()
        {
            string status = string.Empty;
            this.MulticoreEnabled = license.IsFeatureEnabled( 0, 4 );

            if ( MulticoreEnabled )
            {
                status = Environment.NewLine + "+ Multi-core License";
            }
            return status;
        }

        private string GetIHQCLicense()
        {
            string status = string.Empty;
            this.IHQCEnabled = license.IsFeatureEnabled(0, 16);

            if (IHQCEnabled)
            {
                status = Environment.NewLine + "+ IHQC License";
            }
            return status;
        }

		/// <summary>
		/// SelectNodes with a bare name matches direct children only; the first match wins, and a
		/// missing element throws XmlException.
		/// </summary>
		private string GetNodeInnerText(XmlNode node, string nodeTag)
		{
			XmlNodeList temp = node.SelectNodes(nodeTag);
			if (null!=temp&&temp.Count>0)
				return temp[0].InnerText;
			else
				throw new XmlException("The tag :"+nodeTag + " does exist.");
		}

		/// <summary>
		/// True when the bitwise AND equals either input, that is, when one value's bits lie within
		/// the other's: status 6 with 2 gives 2, which is true; status 1 with 2 gives 0, which
		/// equals neither, so false.
		/// </summary>
		private bool IsTrue(int nVal1, int nVal2)
		{
			if ((nVal1 & nVal2)==nVal1 || (nVal1 & nVal2)==nVal2)
			{
				return true;
			}
			else
				return false;
		}
		
		
		/// <summary>
		/// Returns false when any jobstep child of the root has a step type from the group for
		/// part: 1 readmailbox or senddocs, 2 the TIFF-to-PDF and OCR image PDF types, 3 their
		/// extended forms. Any other part value, or no match, returns true; a jobstep without a
		/// steptype child throws XmlException.
		/// </summary>
		public bool validateStepEnable(string jobdefPath, int part)
		{
			bool enable = true;
			XmlDocument xmldoc = new System.Xml.XmlDocument();
			xmldoc.Load(jobdefPath);
			XmlNode node = xmldoc.DocumentElement;
			switch(part)
			{
				case 1:
					foreach(object child in node.ChildNodes)
					{
						XmlNode node1 = (XmlNode)child;
						if (node1.Name == "jobstep")
						{
							if (this.GetNodeInnerText(node1,"steptype")=="readmailbox" || this.GetNodeInnerText(node1,"steptype")=="senddocs")
							{
								enable = false;
								break;
							}
						}
					}
					break;
				case 2:
					foreach(XmlNode node2 in node.ChildNodes)
					{
						if (node2.Name == "jobstep")
						{
							if (this.GetNodeInnerText(node2,"steptype")=="tifftopdf" || this.GetNodeInnerText(node2,"steptype")=="mergetifftopdf"
								|| this.GetNodeInnerText(node2,"steptype")=="ocrimagepdf")
							{
								enable = false;
								break;
							}
						}
					}
					break;
                case 3:
                    foreach (XmlNode node2 in node.ChildNodes)
                    {
                        if (node2.Name == "jobstep")
                        {
                            if (this.GetNodeInnerText(node2, "steptype") == "extendedtifftopdf" || this.GetNodeInnerText(node2, "steptype") == "extendedmergetifftopdf"
                                || this.GetNodeInnerText(node2, "steptype") == "extendedocrimagepdf")
                            {
                                enable = false;
                                break;
                            }
                        }
                    }
                    break;
			}
			return enable;
		}


        public bool HasParallelJob(string jobDefPath)
        {
            XmlDocument xmldoc = new System.Xml.XmlDocument();
            xmldoc.Load(jobDefPath);
            XmlNode node = xmldoc.DocumentElement;

            // Matches maxcores elements at any depth. The first one with a value above 1, or
            // exactly -1, decides the result; empty or unparsable values, and any exception inside
            // the check, are swallowed so the next element is tried.
            XmlNodeList maxcoresList = xmldoc.GetElementsByTagName("maxcores");

            if (maxcoresList.Count > 0)
            {
                foreach (XmlNode maxcoreNode in maxcoresList)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(maxcoreNode.InnerText) &&
                            (int.Parse(maxcoreNode.InnerText) > 1 || int.Parse(maxcoreNode.InnerText) == -1))
                        {
                            // Reloads the license file so core_module_key is current; this also
                            // raises events for any property that changed on disk.
                            this.ReadModuleState(ConfigSetting.GetLicenseXmlFile());
                            string license_key = this.core_module_key;
                            // Keys longer than 30 characters after trimming lose their last 14: a
                            // 44-character key keeps its first 30, which are then uppercased and
                            // trimmed.
                            if (license_key.Trim().Length > 30)
                                license_key = license_key.Substring(0, license_key.Trim().Length - 14).ToUpper().Trim();
                            else
                                license_key = license_key.ToUpper().Trim();

                            // Compared against the stored key, not the shortened one, and returns
                            // before any validation.
                            if (core_module_key.ToUpper() == "MULTICORETRIAL")
                                return true;

                            string StatusMessage;
                            // Every branch of ServerKeyValidate that returns true runs
                            // GetMultiCoreLicense first, so MulticoreEnabled reflects this key
                            // when it is read below.
                            if (ServerKeyValidate(license_key, out StatusMessage))
                            {
                                if(MulticoreEnabled)
                                    return true;
                                else
                                {
                                    // Shows a modal warning and falls back to single core by
                                    // returning false.
                                    MessageBox.Show("No multicore license found. Using single core.\n\nPlease contact support@vendor.example for more information regarding Multicore license.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
									return false;
                                }
                            }
                            else
                            {
                                MessageBox.Show("No multicore license found. Using single core.\n\nPlease contact support@vendor.example for more information regarding Multicore license.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
								return false;
                            }
                        }
                    }
                    catch { }
                }
            }
            return false;
        }


        /// <summary>
        /// Uses a local manager instead of the field, so the feature properties and later helper
        /// calls are unaffected. It returns a one-line trace of the machine-bound check, the key,
        /// the validation message and the raw status number.
        /// </summary>
        public string DebugServerKeyValidate(string licenseKey)
        {
            bool enabled = false;
            string message = string.Empty;
            int status = 0;
            IsLicenseMgrClass license = new IsLicenseMgrClass();
            license.DefineProduct(AutobahnServerId, AutobahnServerName, AutobahnMajorVersion, AutobahnMinorVersion, AutobahnServerEcryptionKey, AutobahnServerPersistenceKey);
            if (isComputerBound(licenseKey))
                message = license.ValidateLicenseEx(licenseKey, Environment.MachineName);
            else
                message = license.ValidateLicense(licenseKey);
            
            status += license.GetStatus();

            return "VALIDATING:[Computer Bound]:" + isComputerBound(licenseKey) + ":" + licenseKey + "MESSAGE=" + message + "STATUS=" + status;
        }

        #endregion

	}
}
