using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Welsavex.Autobahn.Administration
{
	/// <summary>
	/// Summary description for FrmAbout.
	/// </summary>
	public class FrmAbout : System.Windows.Forms.Form
	{
		protected readonly int AutobahnId						= 4;
		protected readonly string AutobahnName					= "Autobahn";
		protected readonly int AutobahnMajorVersion	 			= 1;
		protected readonly int AutobahnMinorVersion 			= 0;
		protected readonly string AutobahnEcryptionKey			= "<encryption-key>";
		protected readonly string AutobahnPersistenceKey		= "<persistence-key>";		
		private string mKeyFile = string.Empty;

		private System.Windows.Forms.GroupBox grpProductInfomation;
		private System.Windows.Forms.Label labProductName;
		private System.Windows.Forms.Label labProductVersion;
		private System.Windows.Forms.Label labCopyright;
		private System.Windows.Forms.LinkLabel url;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FrmAbout()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose; the base call runs in
			// both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAbout));
			this.grpProductInfomation = new System.Windows.Forms.GroupBox();
			this.url = new System.Windows.Forms.LinkLabel();
			this.labCopyright = new System.Windows.Forms.Label();
			this.labProductVersion = new System.Windows.Forms.Label();
			this.labProductName = new System.Windows.Forms.Label();
			this.grpProductInfomation.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpProductInfomation
			// 
			this.grpProductInfomation.Controls.Add(this.url);
			this.grpProductInfomation.Controls.Add(this.labCopyright);
			this.grpProductInfomation.Controls.Add(this.labProductVersion);
			this.grpProductInfomation.Controls.Add(this.labProductName);
			this.grpProductInfomation.ForeColor = System.Drawing.Color.Blue;
			this.grpProductInfomation.Location = new System.Drawing.Point(10, 8);
			this.grpProductInfomation.Name = "grpProductInfomation";
			this.grpProductInfomation.Size = new System.Drawing.Size(363, 132);
			this.grpProductInfomation.TabIndex = 0;
			this.grpProductInfomation.TabStop = false;
			this.grpProductInfomation.Text = "Product Information";
			// 
			// url
			// 
			this.url.LinkVisited = true;
			this.url.Location = new System.Drawing.Point(16, 97);
			this.url.Name = "url";
			this.url.Size = new System.Drawing.Size(186, 22);
			this.url.TabIndex = 4;
			this.url.TabStop = true;
			this.url.Text = "http://www.welsavex.com";
			this.url.Click += new EventHandler(linkLabel1_LinkClicked);
			// 
			// labCopyright
			// 
			this.labCopyright.AutoSize = true;
			this.labCopyright.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labCopyright.Location = new System.Drawing.Point(16, 76);
			this.labCopyright.Name = "labCopyright";
			this.labCopyright.Size = new System.Drawing.Size(210, 13);
			this.labCopyright.TabIndex = 2;
			this.labCopyright.Text = "Copyright (c) Welsavex Limited 2005-2013";

			this.labProductVersion.AutoSize = true;
			this.labProductVersion.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labProductVersion.Location = new System.Drawing.Point(16, 50);
			this.labProductVersion.Name = "labProductVersion";
			this.labProductVersion.Size = new System.Drawing.Size(82, 13);
			this.labProductVersion.TabIndex = 1;
			this.labProductVersion.Text = "3.03.130201.01";
			this.labProductVersion.Click += new EventHandler(labProductVersion_Click);
			// 
			// labProductName
			// 
			this.labProductName.AutoSize = true;
			this.labProductName.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labProductName.Location = new System.Drawing.Point(16, 24);
			this.labProductName.Name = "labProductName";
			this.labProductName.Size = new System.Drawing.Size(107, 13);
			this.labProductName.TabIndex = 0;
			this.labProductName.Text = "Welsavex Autobahn";
			// 
			// FrmAbout
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(385, 153);
			this.Controls.Add(this.grpProductInfomation);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmAbout";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About Autobahn DX";
			this.grpProductInfomation.ResumeLayout(false);
			this.grpProductInfomation.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Wired to the label's Click event in InitializeComponent. The catch takes every exception
		/// from VisitLink, so a failed launch shows a message and the dialog stays open.
		/// </summary>
		private void linkLabel1_LinkClicked(object sender, System.EventArgs e)
		{
			try
			{
				VisitLink();
			}
			catch
			{
				MessageBox.Show ( "Unable to open link that was clicked." );
			}
		}

		/// <summary>
		/// Marks the link visited before the launch. Any exception from Process.Start propagates to
		/// the click handler, which reports it.
		/// </summary>
		private void VisitLink()
		{
			url.LinkVisited = true;

			// Navigate to a URL.
			System.Diagnostics.Process.Start(url.Text);
		}

		private void labProductVersion_Click(object sender, System.EventArgs e)
		{
		}
	}
}
