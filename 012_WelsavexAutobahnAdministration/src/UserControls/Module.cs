/*
 * Shows and updates the product's module licensing in a user control. On load, the text boxes and
 * check boxes are filled from a ModuleChange object, and the stored core key is checked. The
 * Update button upper-cases and trims the entered key and checks it again. A check either
 * recognises a fixed trial keyword or validates the key as a workstation or server key. It then
 * sets the module check boxes, stores the key through WriteModuleState and rewrites
 * license/key.txt under the root directory. Changes to the OCR, job manager and extended OCR check
 * boxes are written back only when they differ from the stored module state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Management;
using Welsavex.Autobahn.Common;

namespace Welsavex.Autobahn.Administration.UserControls
{
	public class Module : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.GroupBox grpCoreM;
		private System.Windows.Forms.GroupBox grpOCRM;
		private System.Windows.Forms.GroupBox grpJMM;
		private System.Windows.Forms.Button btnCore;
		private System.Windows.Forms.CheckBox cbCore;
		private System.Windows.Forms.Button btnOCR;
		private System.Windows.Forms.CheckBox cbOCR;
		private System.Windows.Forms.Button btnJob;
		private System.Windows.Forms.CheckBox cbJob;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtCore;
		private System.Windows.Forms.TextBox txtOCR;
		private System.Windows.Forms.TextBox txtJob;

		private System.Windows.Forms.Label lblCore;
		private System.Windows.Forms.Label lblOCR;
		private System.Windows.Forms.Label lblJob;

		private System.Windows.Forms.TextBox txtMoule;
		private System.Windows.Forms.Label mModuleLable;
		private System.Windows.Forms.Button btnModule;
        private Label lblModule;
        private Label lblExtendedOcr;
        private Label label6;
        private Button btnExtendedOcr;
        private CheckBox cbExtendedOcr;
        private GroupBox grpExtendedOcrM;
		private System.Windows.Forms.TextBox txtExtendedOcr;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Every read and write of module state in this control goes through this one ModuleChange
        /// instance, created once when the control is constructed.
        /// </summary>
        private ModuleChange SingleModule = ModuleChange.CreateModuleChange();
        /// <summary>
        /// Path of the key file the core key is written to, in the form
        /// &lt;root&gt;/license/key.txt.
        /// </summary>
        private string LicenseKeyDir = ConfigSetting.GetRootDir() + "/license/key.txt";

		public Module()
		{
			
			// The designer code also hooks Module_Load, so the controls are filled from stored
			// state only when the control loads, not here.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void Module_Load(object sender, System.EventArgs e)
		{
			// Order matters: Modules_initialize puts the stored core key into txtMoule, and
			// LicenseCheck then reads it; reversed, the check would run on an empty box.
			Modules_initialize();
			LicenseCheck();
		}

		private void Modules_initialize()
		{
            this.txtOCR.Text = SingleModule.Ocr_License_Key.ToString();
            this.txtCore.Text = SingleModule.Core_License_Key.ToString();
            this.txtJob.Text = SingleModule.Job_Manager_License_Key.ToString();
            this.txtMoule.Text = SingleModule.Job_Core_Module_Key.ToString();
            this.txtExtendedOcr.Text = SingleModule.ExtendedOcr_License_Key.ToString();

            // Each stored enabled flag goes through ToString and Convert.ToBoolean, so it must
            // read True or False in any case. Setting Checked raises CheckedChanged for the OCR,
            // job and extended OCR boxes when the value changes, which runs CheckBox_Changed with
            // the keys loaded just above.
            this.cbOCR.Checked = System.Convert.ToBoolean(SingleModule.Ocr_Enabled.ToString());
            this.cbCore.Checked = System.Convert.ToBoolean(SingleModule.Core_Enabled.ToString());
            this.cbJob.Checked = System.Convert.ToBoolean(SingleModule.Job_Manager_Enabled.ToString());
            this.cbExtendedOcr.Checked = System.Convert.ToBoolean(SingleModule.ExtendedOcr_Enabled.ToString());
            //lable state
            Current_License_State(lblCore, SingleModule.Core_License_Key, txtCore.Text);
            Current_License_State(lblOCR, SingleModule.Ocr_License_Key, txtOCR.Text);
            Current_License_State(lblJob, SingleModule.Job_Manager_License_Key, txtJob.Text);
            Current_License_State(lblExtendedOcr, SingleModule.ExtendedOcr_License_Key, txtExtendedOcr.Text);
        }

		/// <summary>
		/// Sets a label from a stored key. "TRIAL" gives Trial License when the matching text is
		/// also "TRIAL" and Invalid License otherwise. A key longer than 30 characters gives
		/// Permanent License, and any other key leaves the label as it was. Every call here passes
		/// the box just filled from the same key, so a stored "TRIAL" shows Trial License.
		/// </summary>
		private void Current_License_State(Label lblLicenseState, string LicenseValue, string text)
		{
			if (LicenseValue == "TRIAL")
			{
				if(text == "TRIAL")
					lblLicenseState.Text = "Trial License";
				else
					lblLicenseState.Text = "Invalid License";
			}
				
			else if (LicenseValue.Length > 30)
			{
				lblLicenseState.Text = "Permanent License";
			}
		}

		private void btnModule_Click(object sender, System.EventArgs e)
		{
			// Upper-casing and trimming first lets a typed " servertrial " match the exact trial
			// keywords in LicenseCheck, and this normalised text is also what gets stored.
			txtMoule.Text = txtMoule.Text.ToUpper().Trim();
			LicenseCheck();
		}

		/// <param name="moduleType">module type</param>
		/// <param name="keyText">license value</param>
		/// <param name="enabled">enabled status (boolean)</param>
		private void CheckBox_Changed(ModuleType moduleType, string keyText, bool enabled)
		{
            // Looks up the stored state for this module type. The enabled flag and the key are
            // both rewritten when either differs, so an unchanged box and key cause no write. For
            // example, if the stored state is True with key K and the box is now False with key K,
            // the flags differ and both entries are written.
            ModuleBaseClass module = ModuleFactory.CreateModule(moduleType);
			if (enabled != System.Convert.ToBoolean(module.EnabledValue) || keyText != module.Keyvalue)
            {
                SingleModule.WriteModuleState(module.EnabledName, enabled.ToString());
                SingleModule.WriteModuleState(module.KeyName, keyText);
			}
		}
		
		/// <summary>
		/// Also fires when LicenseCheck or Modules_initialize change this box in code, so those
		/// changes are stored along with the current txtOCR text.
		/// </summary>
		private void cbOCR_CheckedChanged(object sender, System.EventArgs e)
		{
            CheckBox_Changed(ModuleType.OCR, txtOCR.Text, cbOCR.Checked);
		}
        
		private void cbJob_CheckedChanged(object sender, System.EventArgs e)
		{
            CheckBox_Changed(ModuleType.JobManager, txtJob.Text, cbJob.Checked);
		}

		private void cbExtendedOcr_CheckedChanged(System.Object sender, System.EventArgs e)
		{
            CheckBox_Changed(ModuleType.ExtendedOcr, txtExtendedOcr.Text, cbExtendedOcr.Checked);
        }

		/// <summary>
		/// Rewrites key.txt from scratch: any old file is deleted and an empty one is created and
		/// closed, then marked NotContentIndexed. It is then opened for append, so it ends up
		/// holding just the upper-cased contents of txtMoule on one line.
		/// </summary>
		private void WriteLicenseKeyFile()
		{
			if (File.Exists(LicenseKeyDir))
			{
				File.Delete(LicenseKeyDir);
			}
			using(FileStream fs = File.Create(LicenseKeyDir))
			{
				if(null != fs)
				{
					fs.Close();
				}
			}
			File.SetAttributes(LicenseKeyDir,FileAttributes.NotContentIndexed);	
			using ( StreamWriter sw = new StreamWriter(LicenseKeyDir, true) )
			{
				sw.WriteLine(this.txtMoule.Text.ToUpper());
				sw.Close();
			}
		}

		/// <summary>
		/// Uses the same rewrite steps for &lt;root&gt;/&lt;whLicense&gt;/license/key.txt, but
		/// writes the fixed line AUTOBAHN instead of the entered key. The folder must already
		/// exist, because File.Create does not create directories.
		/// </summary>
		private void WriteLicenseKeyFile(string whLicense)
		{
			string whLicensedir = ConfigSetting.GetRootDir() + "/" + whLicense + "/license/key.txt"; 
			if (File.Exists(whLicensedir))
			{
				File.Delete(whLicensedir);
			}
			using(FileStream fs = File.Create(whLicensedir))
			{
				if(null != fs)
				{
					fs.Close();
				}
			}
			File.SetAttributes(whLicensedir,FileAttributes.NotContentIndexed);	
			using ( StreamWriter sw = new StreamWriter(whLicensedir, true) )
			{
				sw.WriteLine("AUTOBAHN");
				sw.Close();
			}
		}
		
		/// <summary>
		/// Decides the license from txtMoule: exact trial keywords are matched first, and anything
		/// else is validated as a workstation key and then as a server key. Each accepted path
		/// ticks the module boxes, stores the text as core_module_key, calls ReadModuleState on the
		/// license XML file and rewrites key.txt. Any exception from these steps is reported in
		/// message boxes instead of propagating.
		/// </summary>
		private void LicenseCheck()
		{            
            string licenseKey = string.Empty;
            bool validated = false;
            try
            {
                // Matching is exact and case-sensitive, which is why btnModule_Click upper-cases
                // first; on load, the stored key is compared exactly as it was saved.
                if (txtMoule.Text == "WORKSTATIONTRIAL" )
                {
                    cbCore.Checked = true;

                    cbOCR.Checked = true;
                    cbJob.Checked = false;  //workstation has no job manager module
                    cbExtendedOcr.Checked = false;

                    //--> write back module state
                    SingleModule.WriteModuleState("core_module_key", txtMoule.Text);
                    SingleModule.ReadModuleState(ConfigSetting.GetLicenseXmlFile());
                    //--> write back to file "license"
                    WriteLicenseKeyFile();

                    lblModule.Text = "Workstation Trial License";
                }
                else if (txtMoule.Text == "SERVERTRIAL")
                {
                    // The server trial works like the workstation trial, except that the job
                    // manager is enabled too.
                    cbCore.Checked = true;

                    cbOCR.Checked = true;
                    cbJob.Checked = true;
                    cbExtendedOcr.Checked = false;

                    //--> write back module state
                    SingleModule.WriteModuleState("core_module_key", txtMoule.Text);
                    SingleModule.ReadModuleState(ConfigSetting.GetLicenseXmlFile());
                    //--> write back to file "license"
                    WriteLicenseKeyFile();

                    lblModule.Text = "Server Trial License";
                }
                else if (txtMoule.Text == "EXTENDEDOCRTRIAL")
                {
                    // This branch and the next three keyword branches enable all four modules and
                    // differ only in the label text.
                    cbCore.Checked = true;

                    cbOCR.Checked = true;
                    cbJob.Checked = true;
                    cbExtendedOcr.Checked = true;

                    //--> write back module state
                    SingleModule.WriteModuleState("core_module_key", txtMoule.Text);
                    SingleModule.ReadModuleState(ConfigSetting.GetLicenseXmlFile());
                    //--> write back to file "license"
                    WriteLicenseKeyFile();

                    lblModule.Text = "Server Trial License" + Environment.NewLine + "+ Extended OCR Trial License";
                }
                else if (txtMoule.Text == "EXTENDEDOCRASIANTRIAL")
                {
                    cbCore.Checked = true;

                    cbOCR.Checked = true;
                    cbJob.Checked = true;
                    cbExtendedOcr.Checked = true;

                    //--> write back module state
                    SingleModule.WriteModuleState("core_module_key", txtMoule.Text);
                    SingleModule.ReadModuleState(ConfigSetting.GetLicenseXmlFile());
                    //--> write back to file "license"
                    WriteLicenseKeyFile();

                    lblModule.Text = "Server Trial License" + Environment.NewLine + "+ Extended OCR Asian Trial License";
                }else if (txtMoule.Text == "EXTENDEDOCRIHQCTRIAL")
                {
                    cbCore.Checked = true;

                    cbOCR.Checked = true;
                    cbJob.Checked = true;
                    cbExtendedOcr.Checked = true;

                    //--> write back module state
                    SingleModule.WriteModuleState("core_module_key", txtMoule.Text);
                    SingleModule.ReadModuleState(ConfigSetting.GetLicenseXmlFile());
                    //--> write back to file "license"
                    WriteLicenseKeyFile();

                    lblModule.Text = "Server Trial License" + Environment.NewLine + "+ Extended OCR Trial License" + Environment.NewLine + "+ IHQC Trial Licence";
                }else if (txtMoule.Text == "EXTENDEDOCRASIANIHQCTRIAL")
                {
                    cbCore.Checked = true;

                    cbOCR.Checked = true;
                    cbJob.Checked = true;
                    cbExtendedOcr.Checked = true;

                    //--> write back module state
                    SingleModule.WriteModuleState("core_module_key", txtMoule.Text);
                    SingleModule.ReadModuleState(ConfigSetting.GetLicenseXmlFile());
                    //--> write back to file "license"
                    WriteLicenseKeyFile();

                    lblModule.Text = "Server Trial License" + Environment.NewLine + "+ Extended OCR Asian Trial License" + Environment.NewLine + "+ IHQC Trial Licence";
                }
                else if (txtMoule.Text == "MULTICORETRIAL")
                {
                    // Gives the same module set as SERVERTRIAL; only the label adds the multi-core
                    // line.
                    cbCore.Checked = true;

                    cbOCR.Checked = true;
                    cbJob.Checked = true;
                    cbExtendedOcr.Checked = false;

                    //--> write back module state
                    SingleModule.WriteModuleState("core_module_key", txtMoule.Text);
                    SingleModule.ReadModuleState(ConfigSetting.GetLicenseXmlFile());
                    //--> write back to file "license"
                    WriteLicenseKeyFile();
                    lblModule.Text = "Server Trial License"+ Environment.NewLine + "+ Multi-core Trial License";
                }
                else
                {
                    // A key longer than 30 characters after trimming loses its last 14 characters
                    // before validation, so a 44-character key is checked on its first 30
                    // characters. A key of 30 characters or fewer is validated whole.
                    if (txtMoule.Text.Trim().Length > 30)
                    {
                        licenseKey = txtMoule.Text.Substring(0, txtMoule.Text.Trim().Length - 14).ToUpper().Trim();
                    }
                    else
                    {
                        licenseKey = txtMoule.Text.ToUpper().Trim();
                    }
                    string companyName = "";
                    // Workstation validation is tried before server validation, and the first one
                    // that passes fills companyName, which replaces the license label. A
                    // workstation key leaves the extended OCR box as it was.
                    if (SingleModule.WorkStationKeyValidate(licenseKey, out companyName))
                    {
                        cbCore.Checked = true;
                        cbOCR.Checked = true;
                        cbJob.Checked = false;
                        lblModule.Text = companyName;
                        validated = true;
                    }
                    else if (SingleModule.ServerKeyValidate(licenseKey, out companyName))
                    {
                        cbCore.Checked = true;
                        cbOCR.Checked = true;
                        cbJob.Checked = true;
                        // For a server key, the extended OCR box follows SingleModule.IrisEnabled,
                        // which is read after ServerKeyValidate has run.
                        if (SingleModule.IrisEnabled)
                            cbExtendedOcr.Checked = true;
                        else
                            cbExtendedOcr.Checked = false;
                        lblModule.Text = companyName;
                        validated = true;
                    }
                    else
                    {
                        // An invalid key returns here before anything is stored, so the previous
                        // core_module_key and key.txt stay as they were; the message includes the
                        // machine name.
                        MessageBox.Show("Invalid or Expired License Key (" + System.Environment.MachineName + ")", "Autobahn Administration",
                            MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        return;
                    }
                    //--> write back module state
                    SingleModule.WriteModuleState("core_module_key", txtMoule.Text);
                    SingleModule.ReadModuleState(ConfigSetting.GetLicenseXmlFile());
                    //--> write back to file "license"
                    WriteLicenseKeyFile();
                    if (validated)
                    {
                        // Only a key that passed validation also gets the pj and tj key files; the
                        // trial keyword branches never write them.
                        WriteLicenseKeyFile("pj");
                        WriteLicenseKeyFile("tj");
                    }
                }
            }
            catch (Exception ex)
            {
                // Two message boxes follow: a fixed error text first, then the exception message
                // with its stack trace.
                MessageBox.Show(" Invalid license key (252).", "Autobahn Administration",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                MessageBox.Show(ex.Message + ":" + ex.StackTrace);
            }
        }

		/// <summary>
		/// Returns the first line of key.txt. If the file is missing, it shows a message box and
		/// returns an empty string; an existing but empty file makes ReadLine return null.
		/// </summary>
		private string ReadLicenseKey()
		{
			string value1 = string.Empty;
			FileInfo licenseFile = new FileInfo(this.LicenseKeyDir);
			if (licenseFile.Exists)
			{
				StreamReader sr = licenseFile.OpenText();
				value1 = sr.ReadLine();
			}
			else
			{
				MessageBox.Show("Cannot open Autobahn License Key file");
			}
			return value1;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.grpCoreM = new System.Windows.Forms.GroupBox();
            this.lblModule = new System.Windows.Forms.Label();
            this.btnModule = new System.Windows.Forms.Button();
            this.lblCore = new System.Windows.Forms.Label();
            this.btnCore = new System.Windows.Forms.Button();
            this.txtMoule = new System.Windows.Forms.TextBox();
            this.txtCore = new System.Windows.Forms.TextBox();
            this.mModuleLable = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbCore = new System.Windows.Forms.CheckBox();
            this.grpOCRM = new System.Windows.Forms.GroupBox();
            this.lblOCR = new System.Windows.Forms.Label();
            this.btnOCR = new System.Windows.Forms.Button();
            this.txtOCR = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbOCR = new System.Windows.Forms.CheckBox();
            this.grpJMM = new System.Windows.Forms.GroupBox();
            this.lblJob = new System.Windows.Forms.Label();
            this.btnJob = new System.Windows.Forms.Button();
            this.txtJob = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbJob = new System.Windows.Forms.CheckBox();
            this.lblExtendedOcr = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.btnExtendedOcr = new System.Windows.Forms.Button();
            this.cbExtendedOcr = new System.Windows.Forms.CheckBox();
            this.grpExtendedOcrM = new System.Windows.Forms.GroupBox();
            this.txtExtendedOcr = new System.Windows.Forms.TextBox();
            this.grpCoreM.SuspendLayout();
            this.grpOCRM.SuspendLayout();
            this.grpJMM.SuspendLayout();
            this.grpExtendedOcrM.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpCoreM
            // 
            this.grpCoreM.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpCoreM.AutoSizeMode = ((System.Windows.Forms.AutoSizeMode)((System.Windows.Forms.AutoSizeMode.GrowAndShrink)));
            this.grpCoreM.Controls.Add((this.lblModule));
            this.grpCoreM.Controls.Add((this.btnModule));
            this.grpCoreM.Controls.Add((this.lblCore));
            this.grpCoreM.Controls.Add((this.btnCore));
            this.grpCoreM.Controls.Add((this.txtMoule));
            this.grpCoreM.Controls.Add((this.txtCore));
            this.grpCoreM.Controls.Add((this.mModuleLable));
            this.grpCoreM.Controls.Add((this.label1));
            this.grpCoreM.Controls.Add((this.cbCore));
            this.grpCoreM.Location = new System.Drawing.Point(3, 1);
            this.grpCoreM.Name = "grpCoreM";
            this.grpCoreM.Size = new System.Drawing.Size(575, 749);
            this.grpCoreM.TabIndex = 0;
            this.grpCoreM.TabStop = false;
            this.grpCoreM.Text = "Core Module";
            // 
            // lblModule
            // 
            this.lblModule.AutoSize = true;
            this.lblModule.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblModule.Location = new System.Drawing.Point(112, 71);
            this.lblModule.Name = "lblModule";
            this.lblModule.Size = new System.Drawing.Size(125, 12);
            this.lblModule.TabIndex = 19;
            this.lblModule.Text = "Server Trial License";
            // 
            // btnModule
            // 
            this.btnModule.Location = new System.Drawing.Point(543, 46);
            this.btnModule.Name = "btnModule";
            this.btnModule.Size = new System.Drawing.Size(75, 23);
            this.btnModule.TabIndex = 18;
            this.btnModule.Text = "Update";
            this.btnModule.UseVisualStyleBackColor = true;
            this.btnModule.Click += new System.EventHandler(this.btnModule_Click);
            // 
            // lblCore
            // 
            this.lblCore.AutoSize = true;
            this.lblCore.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblCore.Location = new System.Drawing.Point(297, 259);
            this.lblCore.Name = "lblCore";
            this.lblCore.Size = new System.Drawing.Size(95, 12);
            this.lblCore.TabIndex = 17;
            this.lblCore.Text = "Current License";
            this.lblCore.Visible = false;
            // 
            // btnCore
            // 
            this.btnCore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
            this.btnCore.Location = new System.Drawing.Point(460, 234);
            this.btnCore.Name = "btnCore";
            this.btnCore.Size = new System.Drawing.Size(75, 23);
            this.btnCore.TabIndex = 4;
            this.btnCore.Text = "Update";
            this.btnCore.UseVisualStyleBackColor = true;
            this.btnCore.Visible = false;
            // 
            // txtMoule
            // 
            this.txtMoule.Location = new System.Drawing.Point(114, 48);
            this.txtMoule.Name = "txtMoule";
            this.txtMoule.Size = new System.Drawing.Size(421, 20);
            this.txtMoule.TabIndex = 16;
            // 
            // txtCore
            // 
            this.txtCore.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))));
            this.txtCore.Location = new System.Drawing.Point(268, 236);
            this.txtCore.Name = "txtCore";
            this.txtCore.Size = new System.Drawing.Size(174, 20);
            this.txtCore.TabIndex = 16;
            this.txtCore.Visible = false;
            this.txtCore.WordWrap = false;
            // 
            // mModuleLable
            // 
            this.mModuleLable.AutoSize = true;
            this.mModuleLable.Location = new System.Drawing.Point(39, 51);
            this.mModuleLable.Name = "mModuleLable";
            this.mModuleLable.Size = new System.Drawing.Size(65, 13);
            this.mModuleLable.TabIndex = 12;
            this.mModuleLable.Text = "License Key";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(191, 239);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "License Key";
            this.label1.Visible = false;
            // 
            // cbCore
            // 
            this.cbCore.AutoSize = true;
            this.cbCore.Enabled = false;
            this.cbCore.Location = new System.Drawing.Point(19, 235);
            this.cbCore.Name = "cbCore";
            this.cbCore.Size = new System.Drawing.Size(65, 17);
            this.cbCore.TabIndex = 0;
            this.cbCore.Text = "Enabled";
            this.cbCore.UseVisualStyleBackColor = true;
            this.cbCore.Visible = false;
            // 
            // grpOCRM
            // 
            this.grpOCRM.Controls.Add((this.lblOCR));
            this.grpOCRM.Controls.Add((this.btnOCR));
            this.grpOCRM.Controls.Add((this.txtOCR));
            this.grpOCRM.Controls.Add((this.label2));
            this.grpOCRM.Controls.Add((this.cbOCR));
            this.grpOCRM.Location = new System.Drawing.Point(3, 300);
            this.grpOCRM.Name = "grpOCRM";
            this.grpOCRM.Size = new System.Drawing.Size(561, 144);
            this.grpOCRM.TabIndex = 0;
            this.grpOCRM.TabStop = false;
            this.grpOCRM.Text = "OCR Module";
            this.grpOCRM.Visible = false;
            // 
            // lblOCR
            // 
            this.lblOCR.AutoSize = true;
            this.lblOCR.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblOCR.Location = new System.Drawing.Point(297, 79);
            this.lblOCR.Name = "lblOCR";
            this.lblOCR.Size = new System.Drawing.Size(95, 12);
            this.lblOCR.TabIndex = 20;
            this.lblOCR.Text = "Current License";
            // 
            // btnOCR
            // 
            this.btnOCR.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
            this.btnOCR.Location = new System.Drawing.Point(244, 41);
            this.btnOCR.Name = "btnOCR";
            this.btnOCR.Size = new System.Drawing.Size(75, 23);
            this.btnOCR.TabIndex = 5;
            this.btnOCR.Text = "Update";
            this.btnOCR.UseVisualStyleBackColor = true;
            // 
            // txtOCR
            // 
            this.txtOCR.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))));
            this.txtOCR.Location = new System.Drawing.Point(268, 43);
            this.txtOCR.Name = "txtOCR";
            this.txtOCR.Size = new System.Drawing.Size(0, 20);
            this.txtOCR.TabIndex = 17;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(191, 52);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "License Key";
            // 
            // cbOCR
            // 
            this.cbOCR.AutoSize = true;
            this.cbOCR.Location = new System.Drawing.Point(19, 48);
            this.cbOCR.Name = "cbOCR";
            this.cbOCR.Size = new System.Drawing.Size(65, 17);
            this.cbOCR.TabIndex = 1;
            this.cbOCR.Text = "Enabled";
            this.cbOCR.UseVisualStyleBackColor = true;
            this.cbOCR.CheckedChanged += new System.EventHandler(this.cbOCR_CheckedChanged);
            // 
            // grpJMM
            // 
            this.grpJMM.Controls.Add((this.lblJob));
            this.grpJMM.Controls.Add((this.btnJob));
            this.grpJMM.Controls.Add((this.txtJob));
            this.grpJMM.Controls.Add((this.label3));
            this.grpJMM.Controls.Add((this.cbJob));
            this.grpJMM.Location = new System.Drawing.Point(3, 450);
            this.grpJMM.Name = "grpJMM";
            this.grpJMM.Size = new System.Drawing.Size(561, 144);
            this.grpJMM.TabIndex = 0;
            this.grpJMM.TabStop = false;
            this.grpJMM.Text = "Job Manager Module";
            this.grpJMM.Visible = false;
            // 
            // lblJob
            // 
            this.lblJob.AutoSize = true;
            this.lblJob.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblJob.Location = new System.Drawing.Point(297, 93);
            this.lblJob.Name = "lblJob";
            this.lblJob.Size = new System.Drawing.Size(95, 12);
            this.lblJob.TabIndex = 19;
            this.lblJob.Text = "Current License";
            // 
            // btnJob
            // 
            this.btnJob.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
            this.btnJob.Location = new System.Drawing.Point(244, 55);
            this.btnJob.Name = "btnJob";
            this.btnJob.Size = new System.Drawing.Size(75, 23);
            this.btnJob.TabIndex = 6;
            this.btnJob.Text = "Update";
            this.btnJob.UseVisualStyleBackColor = true;
            // 
            // txtJob
            // 
            this.txtJob.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))));
            this.txtJob.Location = new System.Drawing.Point(268, 55);
            this.txtJob.Name = "txtJob";
            this.txtJob.Size = new System.Drawing.Size(0, 20);
            this.txtJob.TabIndex = 18;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(191, 66);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "License Key";
            // 
            // cbJob
            // 
            this.cbJob.AutoSize = true;
            this.cbJob.Location = new System.Drawing.Point(19, 60);
            this.cbJob.Name = "cbJob";
            this.cbJob.Size = new System.Drawing.Size(65, 17);
            this.cbJob.TabIndex = 2;
            this.cbJob.Text = "Enabled";
            this.cbJob.UseVisualStyleBackColor = true;
            this.cbJob.CheckedChanged += new System.EventHandler(this.cbJob_CheckedChanged);
            // 
            // lblExtendedOcr
            // 
            this.lblExtendedOcr.AutoSize = true;
            this.lblExtendedOcr.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblExtendedOcr.Location = new System.Drawing.Point(297, 87);
            this.lblExtendedOcr.Name = "lblExtendedOcr";
            this.lblExtendedOcr.Size = new System.Drawing.Size(95, 12);
            this.lblExtendedOcr.TabIndex = 18;
            this.lblExtendedOcr.Text = "Current License";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(191, 62);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 13);
            this.label6.TabIndex = 15;
            this.label6.Text = "License Key";
            // 
            // btnExtendedOcr
            // 
            this.btnExtendedOcr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
            this.btnExtendedOcr.Location = new System.Drawing.Point(244, 51);
            this.btnExtendedOcr.Name = "btnExtendedOcr";
            this.btnExtendedOcr.Size = new System.Drawing.Size(75, 23);
            this.btnExtendedOcr.TabIndex = 7;
            this.btnExtendedOcr.Text = "Update";
            this.btnExtendedOcr.UseVisualStyleBackColor = true;
            // 
            // cbExtendedOcr
            // 
            this.cbExtendedOcr.AutoSize = true;
            this.cbExtendedOcr.Location = new System.Drawing.Point(19, 58);
            this.cbExtendedOcr.Name = "cbExtendedOcr";
            this.cbExtendedOcr.Size = new System.Drawing.Size(65, 17);
            this.cbExtendedOcr.TabIndex = 3;
            this.cbExtendedOcr.Text = "Enabled";
            this.cbExtendedOcr.UseVisualStyleBackColor = true;
            this.cbExtendedOcr.CheckedChanged += new System.EventHandler(this.cbExtendedOcr_CheckedChanged);
            // 
            // grpExtendedOcrM
            // 
            this.grpExtendedOcrM.Controls.Add((this.lblExtendedOcr));
            this.grpExtendedOcrM.Controls.Add((this.txtExtendedOcr));
            this.grpExtendedOcrM.Controls.Add((this.label6));
            this.grpExtendedOcrM.Controls.Add((this.btnExtendedOcr));
            this.grpExtendedOcrM.Controls.Add((this.cbExtendedOcr));
            this.grpExtendedOcrM.Location = new System.Drawing.Point(3, 597);
            this.grpExtendedOcrM.Name = "grpExtendedOcrM";
            this.grpExtendedOcrM.Size = new System.Drawing.Size(561, 144);
            this.grpExtendedOcrM.TabIndex = 1;
            this.grpExtendedOcrM.TabStop = false;
            this.grpExtendedOcrM.Text = "ExtendedOcr Module";
            this.grpExtendedOcrM.Visible = false;
            // 
            // txtExtendedOcr
            // 
            this.txtExtendedOcr.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))));
            this.txtExtendedOcr.Location = new System.Drawing.Point(268, 53);
            this.txtExtendedOcr.Name = "txtExtendedOcr";
            this.txtExtendedOcr.Size = new System.Drawing.Size(0, 20);
            this.txtExtendedOcr.TabIndex = 19;
            // 
            // Module
            // 
            this.Controls.Add((this.grpCoreM));
            this.Controls.Add((this.grpExtendedOcrM));
            this.Controls.Add((this.grpJMM));
            this.Controls.Add((this.grpOCRM));
            this.Name = "Module";
            this.Size = new System.Drawing.Size(578, 750);
            this.Load += new System.EventHandler(this.Module_Load);
            this.grpCoreM.ResumeLayout(false);
            this.grpCoreM.PerformLayout();
            this.grpOCRM.ResumeLayout(false);
            this.grpOCRM.PerformLayout();
            this.grpJMM.ResumeLayout(false);
            this.grpJMM.PerformLayout();
            this.grpExtendedOcrM.ResumeLayout(false);
            this.grpExtendedOcrM.PerformLayout();
            this.ResumeLayout(false);
		}
		#endregion
	}
}
