/*
 * Hosts the SMTP options editor as a tab. The JobOptions control is plugged into the tab base, a
 * Save menu item is added with its image, and user requests are routed to this class. Saving
 * validates the entered fields and then rewrites the matching appSettings entries in
 * Autobahn.config, which sits beside the application folder. Returning loads the job currently
 * being edited from the shared properties and hands its id back to the base tab.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Reflection;
using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Administration.UserControls;
using Welsavex.Autobahn.Administration.Events;
using Welsavex.Autobahn.Administration.Globals;
using Welsavex.Autobahn.JobDefinition;

namespace Welsavex.Autobahn.Administration
{
	public class Options : TabBase
	{
		/// <summary>
		/// Serves as the Save menu item's name and text and as the request value matched in
		/// OnUserRequestEvent, so the menu and the handler stay in step.
		/// </summary>
		private const string CmdSaveOptions = "Save Options";
		/// <summary>
		/// The options editor control; it becomes the tab's user control and supplies every value
		/// that is validated and saved.
		/// </summary>
		private JobOptions mJobOptions = new JobOptions();
		/// <summary>
		/// Rebuilt on each return and holds the loaded job only long enough to read its id.
		/// </summary>
		private Welsavex.Autobahn.Common.JobDefinition mJobDef = null;
        private const string MenuSave = "Save";

		/// <summary>
		/// Sets Name and Text and wires the resize handler that keeps the right panel filling the
		/// space beside the left panel.
		/// </summary>
		public Options()
		{
            this.SizeChanged += new System.EventHandler(Options_SizeChanged);
            this.Name = "Options";
			this.Text = "Options";
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

        /// <summary>
        /// Designer composition path: registers the tab with the container and runs only
        /// InitializeComponent, so Name is not set and no resize handler is attached here.
        /// </summary>
        public Options(IContainer container)
		{
			/// <summary>
			/// Required for Windows.Forms Class Composition Designer support
			/// </summary>
			container.Add(this);
			InitializeComponent();
		}
		
		protected override void InitializeUserControl()
		{
			// Must be assigned before the base call, because the base adds whatever mUserControl
			// holds to the panel.
			mUserControl = mJobOptions;
			// allways make sure to call the base class
			// DoInit will add the user control to the panel and create the handler
			base.InitializeUserControl();
		}

		protected override string mTaskName
		{
			get
			{
				return "Options";
			}
		}
		
		protected override string mTaskTitle
		{
			get
			{
				return "Options";
			}
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// Options
			// 
			this.Text = "Options";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Save and return are handled here and stop; any other request text falls through to the
		/// shared menu handler.
		/// </summary>
		protected override void OnUserRequestEvent(object sender, UserRequestEventArgs args)
		{
			switch (args.UserRequest)
			{
				case CmdSaveOptions:
					SaveOptions();
					return;

				case "Return to Job Manager":
					DoReturn();
					return;
			}
			TabHelper.HandleMenuClick(args.UserRequest);
		}

        private void Options_SizeChanged(object sender, System.EventArgs e)
        {
            // The right panel takes the remaining width less a 2-pixel gap; for example, an
            // 800-wide tab with a 200-wide left panel gives 598.
            RightPanel.Width = this.Width - LeftPanel.Width - 2;
            mExplorer.SetHeight(LeftPanel.Height);
        }

		public void LoadJobSchedule()
		{
		}

		protected override void AddTaskImages(string imageDir)
		{
			// Stored under MenuSave so that AddTaskMenus can fetch it by the same key;
			// Image.FromFile throws if save.gif is missing from imageDir.
			mImageList.Images.Add(Options.MenuSave, Image.FromFile(Path.Combine(imageDir, "save.gif")));
		}

		protected override void AddTaskMenus()
		{
			// add save to menu
			AutobahnMenuItem2 Am1 = new AutobahnMenuItem2(CmdSaveOptions, CmdSaveOptions, mImageList.Images[Options.MenuSave]);
			Debug.Assert(null != Am1);
			mTasks.AddItem(Am1);
		}

		protected override void DoReturn()
		{
			// find job definition being edited
			Hashtable sharedProperties = AdministrationGlobals.GetSharedProperties();
			// A new definition is created each time; if no job is marked as being edited, the id
			// passed back is whatever a fresh JobDefinition reports.
			mJobDef= new Welsavex.Autobahn.Common.JobDefinition();
			Debug.Assert(null != mJobDef);
			if(sharedProperties.ContainsKey(AdministrationGlobals.KeyJobBeingEdited))
			{
				mJobDef.Load(sharedProperties[AdministrationGlobals.KeyJobBeingEdited].ToString());
			}
			base.DoReturn(mJobDef.JobId);
		}

		private string GetXmlJobDefinition()
		{
			return string.Empty;
		}

		/// <summary>
		/// Checks the fields in order and stops at the first blank one, showing a message for it.
		/// Server name and SMTP port are required either way, while username and password are
		/// required only when authentication is on. Values are trimmed first, so input made only of
		/// whitespace counts as blank.
		/// </summary>
		private bool SaveValidate()
		{
			bool bRet = true;
            			
         	if(mJobOptions.Authentication == false)
            {
                if(string.Empty == mJobOptions.ServerName.Trim())
				{
                    bRet = false;
					MessageBox.Show("Server Name cannot be blank.  Cannot save options.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return bRet;
				}
                else if(string.Empty == mJobOptions.SmtpPort.Trim())
				{
                    bRet = false;
					MessageBox.Show("SMTP Port cannot be blank.  Cannot save options.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return bRet;
				}
                else
			        return bRet;
            }
            else
            {
                if(string.Empty == mJobOptions.ServerName.Trim())
				{
                    bRet = false;
					MessageBox.Show("Server Name cannot be blank.  Cannot save options.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return bRet;
				}
                else if(string.Empty == mJobOptions.SmtpPort.Trim())
				{
                    bRet = false;
					MessageBox.Show("SMTP Port cannot be blank.  Cannot save options.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return bRet;
				}
                else if (string.Empty == mJobOptions.Username.Trim())
				{
                    bRet = false;
					MessageBox.Show("Username Cannot be blank.  Cannot save options.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return bRet;
				}
                else if (string.Empty == mJobOptions.Password.Trim())
				{
                    bRet = false;
					MessageBox.Show("Password Cannot be blank.  Cannot save options.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return bRet;
				}
                else
                {
                    return bRet;
                }
            }
		}


		/// <summary>
		/// Opens the guide through the shell's open verb, so its associated viewer handles it.
		/// Nothing happens when the file is absent, and a message appears if the launch fails.
		/// </summary>
		private void OpenReferenceGuide()
		{
			string path = ConfigSetting.GetReferenceFile();
			if (File.Exists(path))
			{
				try
				{
					// Disposing releases only this Process object; the launched viewer keeps
					// running.
					using(Process p = new Process())
					{
						Debug.Assert(null != p);
						p.StartInfo.FileName = path;
						p.StartInfo.Verb = "open";
						p.Start();
					}
				}
				catch(Exception)
				{
					MessageBox.Show("Cannot open the Reference Guide!", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		/// <summary>
		/// Writes nothing unless SaveValidate passes. Any exception while loading, editing or
		/// saving the config shows one generic error, and if the exception comes before Save, the
		/// file on disk is left as it was.
		/// </summary>
		private void SaveOptions()
		{
			
			bool boolRet = false;
			string strXmlResponse = string.Empty;
            string jobSchedXml = string.Empty;

			boolRet=SaveValidate();
			if (false == boolRet)
			{
				// do nothing - validation returned false
			}
			else
			{
					//modify the autobahn config file
				try
				{
				Assembly assembly = Assembly.GetExecutingAssembly();

				// The config lives under the parent of the assembly's folder; an assembly in
				// C:\App\bin gives C:\App\config\Autobahn.config.
				string tempDir = Directory.GetParent(assembly.Location).FullName;
				string adminDir=Directory.GetParent(tempDir).FullName;

				adminDir = Path.Combine(adminDir, "config", "Autobahn.config");

				XmlDocument doc = new XmlDocument();
				Debug.Assert(null != doc);
				doc.Load(adminDir);

				// Only entries already present are updated; a missing key is skipped and is not
				// added.
				XmlNode servername = doc.SelectSingleNode("/configuration/appSettings/add[@key='servername']");
				if (servername != null)
				{
					servername.Attributes["value"].Value = mJobOptions.ServerName;
				}

				XmlNode smtpport = doc.SelectSingleNode("/configuration/appSettings/add[@key='smtpport']");
				if (smtpport != null)
				{
					smtpport.Attributes["value"].Value = mJobOptions.SmtpPort;
				}        

				XmlNode username= doc.SelectSingleNode("/configuration/appSettings/add[@key='username']");
				if (username != null)
				{
					username.Attributes["value"].Value = mJobOptions.Username;
				}

				XmlNode password= doc.SelectSingleNode("/configuration/appSettings/add[@key='password']");
				if (password != null)
				{
					// The password is stored in the form produced by encode, not as typed.
					password.Attributes["value"].Value = encode(mJobOptions.Password);
				}  

				XmlNode authentication= doc.SelectSingleNode("/configuration/appSettings/add[@key='authentication']");
				if (authentication != null)
				{
					// Written with bool.ToString, so the stored value is True or False.
					authentication.Attributes["value"].Value = mJobOptions.Authentication.ToString();
				} 
				doc.Save(adminDir);

				MessageBox.Show("Options Saved. Please restart the application before using the options.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				catch
				{
					MessageBox.Show("Error saving options.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		// a simple hack to encode sensitive information stored in config files
		private string encode(string str)
		{
			// Builds leading padding, a marker, the shifted text, a second marker and trailing
			// padding. Each input character is shifted up by 8 (10 - 2), so ab becomes ij. The
			// leading padding is the first 15 to 24 letters of charPool shifted the same way,
			// because Random.Next excludes its upper bound.
			string sRet = "";
			int i = 0;
			Random rn = new Random();
			string charPool = "asdfghjklmnbvcxzqwertyuiop";
			// charPool has 26 letters, so any count up to 24 stays within range.
			i = rn.Next(15, 25);
			for(int j=0; j<i; j++)
			{
				sRet += (char)(charPool[j] + 10 - 2) ;
			}
			sRet += "Fr55$%*6ggyju";//append rand string
			for(int j=0; j<str.Length; j++)
			{
				//get random amount
				i = rn.Next(0, 25);
				sRet +=  (char)(str[j] + 10 - 2);
			}
			sRet += "l|$5f^@r%rEW|ff";
			i = rn.Next(12, 25);
			// The trailing padding length comes from this draw and is again 15 to 24 letters.
			i = rn.Next(15, 25);
			for(int j=0; j<i; j++)
			{
				sRet += (char)(charPool[j] + 10 - 2) ;
			}
			return sRet;
		}
		/// <summary>
		/// Creates an add element with key and value attributes in the given document and appends
		/// it under appSettings, the same shape of entry that SaveOptions looks up.
		/// </summary>
		private void AddSettings(ref XmlDocument doc, ref XmlElement appSettings, string key, string val)
		{
			XmlElement el = doc.CreateElement("add");
			XmlAttribute aKey = doc.CreateAttribute("key");
			aKey.Value = key;
			XmlAttribute aVal = doc.CreateAttribute("value");
			aVal.Value = val;

			el.Attributes.Append(aKey);
			el.Attributes.Append(aVal);

			appSettings.AppendChild(el);
		}
	}
}
