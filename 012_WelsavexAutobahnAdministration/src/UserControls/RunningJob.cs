/*
 * A panel showing a running job's progress bar and a read-only, append-only log text box inside a
 * group box. Callers add log lines through the TextBoxContent setter and drive the bar with the
 * SetProgressBar methods and ProgressBarPerformStep. Every text change scrolls the log to its
 * current line through CommonOperation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Welsavex.Autobahn.Administration.UserControls
{
	/// <summary>
	/// Summary description for RunningJob.
	/// </summary>
	public class RunningJob : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.GroupBox mGroupBox;
		private System.Windows.Forms.TextBox mTextBox;
		private System.Windows.Forms.ProgressBar mProgressBar;


		/// <summary>
		/// Log output Textbox
		/// </summary>
		public string TextBoxContent
		{
			get { return mTextBox.Text; }
			// The setter appends rather than replaces and adds a newline. Setting "a" and then "b"
			// leaves two lines, and the getter returns the whole log.
			set { mTextBox.AppendText ( value + System.Environment.NewLine ); }
		}

		public void ClearLogBox()
		{
			mTextBox.Clear();
		}

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RunningJob()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.SizeChanged += new EventHandler ( RunningJob_SizeChanged );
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mGroupBox = new System.Windows.Forms.GroupBox();
			this.mProgressBar = new System.Windows.Forms.ProgressBar();
			this.mTextBox = new System.Windows.Forms.TextBox();
			this.mGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// mGroupBox
			// 
			this.mGroupBox.Controls.Add(this.mProgressBar);
			this.mGroupBox.Controls.Add(this.mTextBox);
			this.mGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mGroupBox.Location = new System.Drawing.Point(0, 0);
			this.mGroupBox.Name = "mGroupBox";
			this.mGroupBox.Size = new System.Drawing.Size(584, 544);
			this.mGroupBox.TabIndex = 0;
			this.mGroupBox.TabStop = false;
			this.mGroupBox.Text = "Running Job";
			// 
			// mProgressBar
			// 
			this.mProgressBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.mProgressBar.Location = new System.Drawing.Point(3, 16);
			this.mProgressBar.Name = "mProgressBar";
			this.mProgressBar.Size = new System.Drawing.Size(578, 23);
			this.mProgressBar.TabIndex = 1;
			// 
			// mTextBox
			// 
			this.mTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.mTextBox.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.mTextBox.Location = new System.Drawing.Point(3, 45);
			this.mTextBox.MaxLength = 0;
			this.mTextBox.Multiline = true;
			this.mTextBox.Name = "mTextBox";
			this.mTextBox.ReadOnly = true;
			this.mTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.mTextBox.Size = new System.Drawing.Size(578, 496);
			this.mTextBox.TabIndex = 0;
			this.mTextBox.TextChanged += new EventHandler ( mTextBox_TextChanged );
			// 
			// RunningJob
			// 
			this.Controls.Add(this.mGroupBox);
			this.Name = "RunningJob";
			this.Size = new System.Drawing.Size(584, 544);
			this.mGroupBox.ResumeLayout(false);
			this.mGroupBox.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion


		#region Progress Bar

		public void SetProgressBarMinimum ( int min )
		{
			mProgressBar.Minimum = min;
			// ProgressBar's default Step is 10, so PerformStep advances by one only after this
			// method has been called.
			mProgressBar.Step = 1;
		}

		public void SetProgressBarMaximum ( int max )
		{
			mProgressBar.Maximum = max;
		}

		public void SetProgressBarValue ( int length )
		{
			// ProgressBar throws ArgumentOutOfRangeException for values outside Minimum to
			// Maximum, so the range must be set first.
			mProgressBar.Value = length;
		}

		public void ProgressBarPerformStep()
		{
			mProgressBar.PerformStep();
		}
		#endregion

		private void RunningJob_SizeChanged(object sender, EventArgs e)
		{
			// The text box is docked to the bottom and is not auto-filled, so it is resized here.
			// The extra 20 pixels leave room for the group box caption and borders.
			mTextBox.Height = mGroupBox.Height - mProgressBar.Height - 20;
		}


		private void UpdateLogTextBox ( string val )
		{
			mTextBox.AppendText ( val );

		}


		private void mTextBox_TextChanged(object sender, EventArgs e)
		{

			#region Log Text box insert line
			// Runs after every append, so the newest log line stays in view.
			CommonOperation.ScrollToCurrentLine ( this.mTextBox );
			#endregion
		}
	}
}
