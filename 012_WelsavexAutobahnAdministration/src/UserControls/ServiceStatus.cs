/*
 * User control that shows and switches the "Autobahn DX" Windows service. While the control is
 * built, the arrow image is picked from whether the service can be stopped now. The Start and Stop
 * buttons each open a new controller and act only in the matching state, and on success they swap
 * the arrow image. Images load from the configured image folder, and a missing file throws.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.ServiceProcess;
using ServiceController = ServiceManager.ServiceController;
using System.Diagnostics;
using System.IO;

using Welsavex.Autobahn.Common;

namespace Welsavex.Autobahn.Administration.UserControls
{
	public class ServiceStatus : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.GroupBox mGroupBox;
		private System.Windows.Forms.Button mStopService;
		private System.Windows.Forms.Button mStartService;

		private string mServiceName = string.Empty;
		public string ServiceName
		{
			get{return this.mServiceName;}
			set{this.mServiceName = value;}
		}
		private System.Windows.Forms.PictureBox mPictureBox;

		/// <summary>
		/// A field initializer runs before the constructor body, so the folder is already set when
		/// InitializeComponent loads the first image.
		/// </summary>
		private string mServicePicPath = Welsavex.Autobahn.Common.ConfigSetting.GetImageDir();


		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ServiceStatus()
		{
			// This call is required by the Windows.Forms Designer.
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
		#region INITIALIZER
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mGroupBox = new System.Windows.Forms.GroupBox();
			this.mPictureBox = new System.Windows.Forms.PictureBox();
			this.mStartService = new System.Windows.Forms.Button();
			this.mStopService = new System.Windows.Forms.Button();
			this.mGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// mGroupBox
			// 
			this.mGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.mGroupBox.Controls.Add(this.mPictureBox);
			this.mGroupBox.Controls.Add(this.mStartService);
			this.mGroupBox.Controls.Add(this.mStopService);
			this.mGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.mGroupBox.Location = new System.Drawing.Point(0, 0);
			this.mGroupBox.Name = "mGroupBox";
			this.mGroupBox.Size = new System.Drawing.Size(240, 120);
			this.mGroupBox.TabIndex = 0;
			this.mGroupBox.TabStop = false;
			this.mGroupBox.Text = "Service Status";
			// 
			// mPictureBox
			// 
			this.mPictureBox.Location = new System.Drawing.Point(96, 32);
			this.mPictureBox.Name = "mPictureBox";
			this.mPictureBox.Size = new System.Drawing.Size(40, 32);
			this.mPictureBox.TabIndex = 2;
			this.mPictureBox.TabStop = false;
			this.mPictureBox.Image = Image.FromFile(Path.Combine(mServicePicPath, GetServicePic()));
			// 
			// mStartService
			// 
			this.mStartService.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.mStartService.Location = new System.Drawing.Point(128, 72);
			this.mStartService.Name = "mStartService";
			this.mStartService.Size = new System.Drawing.Size(96, 23);
			this.mStartService.TabIndex = 1;
			this.mStartService.Text = "Start Service";
			this.mStartService.Click += new System.EventHandler(this.mStartService_Click);
			// 
			// mStopService
			// 
			this.mStopService.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.mStopService.Location = new System.Drawing.Point(16, 72);
			this.mStopService.Name = "mStopService";
			this.mStopService.Size = new System.Drawing.Size(88, 23);
			this.mStopService.TabIndex = 0;
			this.mStopService.Text = "Stop Service";
			this.mStopService.Click += new System.EventHandler(this.mStopService_Click);
			// 
			// ServiceStatus
			// 
			this.Controls.Add(this.mGroupBox);
			this.Name = "ServiceStatus";
			this.Size = new System.Drawing.Size(240, 120);
			this.mGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void mStopService_Click(object sender, System.EventArgs e)
		{
			StopService();
		}

		private void mStartService_Click(object sender, System.EventArgs e)
		{
			StartService();
		}

		/// <summary>
		/// Starts only from Stopped. Any other status, pending ones included, shows the "already
		/// running" warning.
		/// </summary>
		public void StartService()
		{
			try
			{
				ServiceController controller = new ServiceController("Autobahn DX");
				Debug.Assert(null != controller);
				if(controller.Status.Equals(ServiceControllerStatus.Stopped))
				{
					controller.Start();
					mPictureBox.Enabled = true;
					mPictureBox.Image = Image.FromFile(Path.Combine(mServicePicPath, "on_arr.gif"));
				} 
				else 
				{
					MessageBox.Show("The Service is already running.","Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			} 
			catch (Exception Ex) 
			{
				// The user sees only the message. The full source, message and stack trace go to
				// the event log under the "Autobahn DX" source.
				MessageBox.Show(Ex.Message,"Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
				string strOutput = string.Format("Error starting service.\nSource: {0}\nMessage: {1}\nStackTrace: {2}", Ex.Source, Ex.Message, Ex.StackTrace);
				EventLog.WriteEntry("Autobahn DX", strOutput, EventLogEntryType.Error);
			}
		}

		public void StopService()
		{
			try
			{
				ServiceController controller = new ServiceController("Autobahn DX");
				Debug.Assert(null != controller);
				// Uses CanStop rather than status, so any state that cannot be stopped shows the
				// "already stopped" warning.
				if (controller.CanStop)
				{
					controller.Stop();
					mPictureBox.Enabled = true;
					mPictureBox.Image = Image.FromFile(Path.Combine(mServicePicPath, "off_arr.gif"));
				} 
				else
				{
					MessageBox.Show("The service has already stopped.","Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			} 
			catch (Exception) 
			{
				// The exception details are dropped here; only a fixed message is shown.
				MessageBox.Show("Error stopping service.","Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Called from InitializeComponent, so constructing the control queries the service.
		/// Example: a stoppable service shows "on_arr.gif", and anything else shows "off_arr.gif".
		/// </summary>
		private string GetServicePic()
		{
			ServiceController myController = new ServiceController("Autobahn DX");
			if(myController.CanStop)
			{
				return "on_arr.gif";
			}
			return "off_arr.gif";
		}
	}
}
