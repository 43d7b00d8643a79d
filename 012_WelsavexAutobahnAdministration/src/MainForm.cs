/*
 * Application entry point and main window. Main shows the splash, points the app domain at the
 * configured config file, then runs the form. The constructor makes sure the job status and job
 * definition folders exist, closes the splash, and publishes the job tip label through the shared
 * globals table. It then fills the window with the admin tab. The label is kept pinned to the
 * tab's top right corner.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Collections;

using Welsavex.Autobahn.Administration.Globals;
using Welsavex.Autobahn.Common;

namespace Welsavex.Autobahn.Administration
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private AdminTab	mAdminTab;
		private System.Windows.Forms.Label mCurrentJob;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private ModuleChange SingleModule = null;

		public MainForm(String[] args)
		{
			// The folders are created before any control exists, so code run later can assume both
			// are present.
			if(!Directory.Exists(ConfigSetting.GetJobStatusDir())) Directory.CreateDirectory(ConfigSetting.GetJobStatusDir());
			if(!Directory.Exists(ConfigSetting.GetJobDefineDir())) Directory.CreateDirectory(ConfigSetting.GetJobDefineDir());
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Splash.Status = "State:Loading...";

			// Holds the splash for one second so its status text can be seen before it is closed.
			System.Threading.Thread.Sleep(1000);
			Splash.Close();
			Hashtable globals = AdministrationGlobals.GetSharedProperties();
			// Other code can reach this label through the shared table under this key and write
			// the current job text into it.
			globals[ AdministrationGlobals.KeyCurrentTipLabel] = this.mCurrentJob;

			if(args.Length > 0) 
			{
				// The first argument becomes the static test model with every slash removed, so
				// "/demo" becomes "demo"; further arguments are ignored.
				Common.ShareObjects.JobExecutionStatusEventArgs.mTestModel = args[0].Replace("/","");
			}
			// set up the controls

			this.mAdminTab = new AdminTab();
			Debug.Assert(null != this.mAdminTab);
			this.mAdminTab.Dock = DockStyle.Fill;
			// The label was added in InitializeComponent before the tab, so it sits in front of
			// the filled tab rather than behind it.
			this.Controls.Add(this.mAdminTab);
			// Places the label 4 pixels in from the tab's right edge; the resize handler later
			// uses no margin.
			mCurrentJob.Left = this.mAdminTab.Right - mCurrentJob.Width - 4;
			mCurrentJob.Top = this.ClientRectangle.Top;
			// Turns off the runtime check, so other threads can touch these controls without an
			// exception.
			Control.CheckForIllegalCrossThreadCalls = false;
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
        #region INITIALIZERS
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mCurrentJob = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mCurrentJob
            // 
            this.mCurrentJob.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.mCurrentJob.BackColor = System.Drawing.SystemColors.Control;
            this.mCurrentJob.Location = new System.Drawing.Point(466, 0);
            this.mCurrentJob.Name = "mCurrentJob";
            this.mCurrentJob.Size = new System.Drawing.Size(420, 17);
            this.mCurrentJob.TabIndex = 0;
            this.mCurrentJob.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1208, 864);
            this.Controls.Add(this.mCurrentJob);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1226, 909);
            this.Name = "MainForm";
            this.Text = "Autobahn DX 3.03";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);

		}
        #endregion INITIALIZERS 
		[STAThread]
		static void Main(string[] args)
		{
			try
			{
				Application.EnableVisualStyles();
				Splash.Show();
				// Set before the form is built, so configuration reads made during construction
				// use this file.
				AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", ConfigSetting.GetConfigFilePath());
				Application.Run(new MainForm(args));
				Splash.Close();	
			}
			catch(Exception Ex)
			{
				// Showing the exception is wrapped again so that a failure here still ends in a
				// plain message rather than an unhandled crash.
				try 
				{
					MessageBox.Show(Ex.ToString(),"Autobahn.exe", MessageBoxButtons.OK);
				}
				catch (Exception)
				{
					MessageBox.Show("Cannot write the system log. You might not have permission to use this.");
				}
			}
		}

		/// <summary>
		/// Aligns the label's right edge with the tab's right edge and keeps it at the top of the
		/// client area; it ignores both arguments, which lets Load call it with nulls.
		/// </summary>
		private void MainForm_SizeChanged(object sender, System.EventArgs e)
		{
			this.mCurrentJob.Left = this.mAdminTab.Right - mCurrentJob.Width;
			this.mCurrentJob.Top = this.ClientRectangle.Top;
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			this.SingleModule = ModuleChange.CreateModuleChange();

			MainForm_SizeChanged(null, null);

		}
	}
}
