/*
 * Shows a fixed-size dialog with a read-only command line that starts autobahndx.exe, with the
 * current job's details passed as switches, and lets the user copy that line. On Load, GetPath
 * reads the job-details XML through FilesGet and turns each non-empty child element into a
 * /Name="value" switch. It puts the quoted executable path, under the configured root directory,
 * in front of those switches. The Copy button puts the text on the clipboard, confirms, and closes
 * the form.
 */
namespace Welsavex.Autobahn.Administration
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Welsavex.Autobahn.Common;
	using System.Xml;
	using Welsavex.Autobahn.Administration.Globals;
	using Welsavex.Autobahn.Administration.UserControls;
	using Welsavex.Autobahn.Administration.Events;
	
	public class FrmCommanLine : System.Windows.Forms.Form
	{
		#region Windows Form Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#region Variable & Propertities
		private string jobFilePath = string.Empty;
		private string CommandlineContent = string.Empty;
		private string JobDetails = "JobDetails";
		/// <summary>
		/// Double-quote character placed around the executable path and around each switch value,
		/// so that a value containing spaces stays a single command-line argument.
		/// </summary>
		private string sign = "\"";

		public string JobFilePath
		{
			get
			{
				return jobFilePath;
			}
			set
			{
				jobFilePath = value;
			}
		}
		#endregion 
		#region CommandLine Button Event Handler
		public FrmCommanLine()
		{
			
			InitializeComponent();
		}
		
		
		public FrmCommanLine(string jobFilePath)
		{
			InitializeComponent();
			this.jobFilePath = jobFilePath;
		}
		#endregion
		private System.Windows.Forms.Button btnCopy;
		private System.Windows.Forms.TextBox txtCommandLine;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCommanLine));
			this.btnCopy = new System.Windows.Forms.Button();
			this.txtCommandLine = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// btnCopy
			// 
			this.btnCopy.Location = new System.Drawing.Point(604, 41);
			this.btnCopy.Margin = new System.Windows.Forms.Padding(4);
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Size = new System.Drawing.Size(100, 28);
			this.btnCopy.TabIndex = 0;
			this.btnCopy.Text = "Copy";
			this.btnCopy.UseVisualStyleBackColor = true;
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
			// 
			// txtCommandLine
			// 
			this.txtCommandLine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)); 
			this.txtCommandLine.Location = new System.Drawing.Point(11, 9);
			this.txtCommandLine.Margin = new System.Windows.Forms.Padding(4);
			this.txtCommandLine.Name = "txtCommandLine";
			this.txtCommandLine.ReadOnly = true;
			this.txtCommandLine.Size = new System.Drawing.Size(692, 22);
			this.txtCommandLine.TabIndex = 1;
			// 
			// FrmCommanLine
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(715, 77);
			this.Controls.Add(this.txtCommandLine);
			this.Controls.Add(this.btnCopy);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmCommanLine";
			this.Text = "Command Line";
			this.Load += new System.EventHandler(this.FrmCommanLine_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion

		/// <summary>
		/// The text is built once, when the form loads, so it shows the job details as they were at
		/// that moment.
		/// </summary>
		private void FrmCommanLine_Load(object sender, System.EventArgs e)
		{
			txtCommandLine.Text = GetPath();
		}

	
		#region 
		private void btnCopy_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Clipboard.Clear();
			System.Windows.Forms.Clipboard.SetText(txtCommandLine.Text);
			CommonOperation.ShowSimpleMessage("Text Copied.");
			this.Close();
		}

		#endregion
		#region 
		public string GetPath()
		{
			#region Get the list of the currently job's parameters
			/*Add the Job Details with concluding Information*/
			XmlDocument JobDetailsInformationXmlDoc = new XmlDocument(); 
			JobDetailsInformationXmlDoc.LoadXml(FilesGet.GetJobDetails(JobDetails));
			// Only the children of the first node are scanned; if it has none, the result is just
			// the quoted executable path.
			XmlNode root = JobDetailsInformationXmlDoc.FirstChild;
          	if(root.HasChildNodes)
			{
				for(int i =0;i<root.ChildNodes.Count;i++)
				{
					// Elements with empty text are left out, so no switch is emitted with an empty
					// value.
					if(root.ChildNodes[i].InnerText!=string.Empty)
					{
						// For example, a child <Input>C:\in</Input> appends a space followed by
						// /Input="C:\in".
						CommandlineContent = CommandlineContent+" "+"/"+root.ChildNodes[i].Name+"="+sign+root.ChildNodes[i].InnerText+sign+"";
					}
				}
			}
			#endregion 
			// The result has the shape "<root>/bin/autobahndx.exe" /A="x" /B="y", with the root
			// from ConfigSetting joined by a forward slash.
			return sign+ConfigSetting.GetRootDir()+"/bin/autobahndx.exe"+sign+CommandlineContent;
		}
		#endregion
	}
}
