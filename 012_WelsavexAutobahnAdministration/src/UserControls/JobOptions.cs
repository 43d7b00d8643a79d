/*
 * Edits SMTP settings: the server, port, user name, password and whether authentication is needed.
 * Each setting is a property that reads or writes its control directly. On load, and only outside
 * the designer, the fields are filled from ConfigSetting, with the stored password passed through
 * decode first. The authentication check box decides whether the user name and password boxes are
 * enabled, and unchecking it empties them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Welsavex.Autobahn.Common;

namespace Welsavex.Autobahn.Administration.UserControls
{
    public class JobOptions : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.GroupBox mGroupBox;
        private System.Windows.Forms.TextBox mSmtpPort;
        private System.Windows.Forms.Label mServerLabel;
        private System.Windows.Forms.Label mSmtpPortLabel;
        private System.Windows.Forms.TextBox mPassword;
        private System.Windows.Forms.Label MPasswordLabel;
        private System.Windows.Forms.Label sUsernameLabel;
        private System.Windows.Forms.TextBox mServerName;
        private System.Windows.Forms.TextBox mUsername;
        private string serverName = ConfigSetting.GetJobDefineDir();
        /// <summary>
        /// Gets and sets the job server name value in SMTP .
        /// </summary>
        public string ServerName
        {
            get
            {
                return mServerName.Text;
            }
            set
            {
                mServerName.Text = value;
            }
        }

        /// <summary>
        /// Gets and sets the SMTP port value in SMTP .
        /// </summary>
        public string SmtpPort
        {
            get
            {
                // Returns the text exactly as typed; the port is not checked as a number here.
                return mSmtpPort.Text;
            }
            set
            {
                mSmtpPort.Text = value;
            }
        }

        /// <summary>
        /// Gets and sets the user name value in SMTP .
        /// </summary>
        public string Username
        {
            get
            {
                return mUsername.Text;
            }
            set
            {
                mUsername.Text = value;
            }
        }

        /// <summary>
        /// Gets and sets the password value in SMTP .
        /// </summary>
        public string Password
        {
            get
            {
                return mPassword.Text;
            }
            set
            {
                mPassword.Text = value;
            }
        }


        private System.Windows.Forms.CheckBox ckbAuthentication;
        /// <summary>
        /// Gets and sets whether needs authentication .
        /// </summary>
        public bool Authentication
        {
            get
            {
                // Setting this from true to false also runs ckbAuthentication_CheckedChanged,
                // which clears Username and Password.
                return ckbAuthentication.Checked;
            }
            set
            {
                ckbAuthentication.Checked=value;
            }
        }

        /// <summary>
        /// Decodes the sent string .
        /// </summary>
        /// <param name="str">The string which will be decoded .</param>
        private string decode(string str)
        {
            // Takes the text between two marker strings. start is the position of the first marker
            // plus 13, that marker's length, and end becomes the length of the text in between.
            // When the second marker is absent or does not lie past start, end is zero or negative
            // and an empty string is returned.
            int start = str.IndexOf("Fr55$%*6ggyju") + 13;
            int end = str.IndexOf("l|$5f^@r%rEW|ff") - start;
            string rtn = "";
            if (end > 0)
            {

                string f = System.String.Empty;
                f = str.Substring(start, end);
                for (int i = 0; i < f.Length; i++)
                {
                    // Lowers each character's code by 8 (minus 10, plus 2) and joins the results
                    // in order.
                    rtn = rtn + ((char)((f[i]) - 10 + 2)).ToString();
                }
            }
            return rtn;
        }

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="JobOptions"/> class.
        /// </summary>
        public JobOptions()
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

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mGroupBox = new System.Windows.Forms.GroupBox();
            this.ckbAuthentication = new System.Windows.Forms.CheckBox();
            this.mPassword = new System.Windows.Forms.TextBox();
            this.MPasswordLabel = new System.Windows.Forms.Label();
            this.mUsername = new System.Windows.Forms.TextBox();
            this.sUsernameLabel = new System.Windows.Forms.Label();
            this.mSmtpPort = new System.Windows.Forms.TextBox();
            this.mSmtpPortLabel = new System.Windows.Forms.Label();
            this.mServerName = new System.Windows.Forms.TextBox();
            this.mServerLabel = new System.Windows.Forms.Label();
            this.mGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mGroupBox
            // 
            this.mGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mGroupBox.AutoSize = true;
            this.mGroupBox.Controls.Add(this.ckbAuthentication);
            this.mGroupBox.Controls.Add(this.mPassword);
            this.mGroupBox.Controls.Add(this.MPasswordLabel);
            this.mGroupBox.Controls.Add(this.mUsername);
            this.mGroupBox.Controls.Add(this.sUsernameLabel);
            this.mGroupBox.Controls.Add(this.mSmtpPort);
            this.mGroupBox.Controls.Add(this.mSmtpPortLabel);
            this.mGroupBox.Controls.Add(this.mServerName);
            this.mGroupBox.Controls.Add(this.mServerLabel);
            this.mGroupBox.Location = new System.Drawing.Point(0, 3);
            this.mGroupBox.Name = "mGroupBox";
            this.mGroupBox.Size = new System.Drawing.Size(595, 173);
            this.mGroupBox.TabIndex = 0;
            this.mGroupBox.TabStop = false;
            this.mGroupBox.Text = "SMTP Settings";
            // 
            // ckbAuthentication
            // 
            this.ckbAuthentication.AutoSize = true;
            this.ckbAuthentication.Checked = true;
            this.ckbAuthentication.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbAuthentication.Location = new System.Drawing.Point(383, 34);
            this.ckbAuthentication.Name = "ckbAuthentication";
            this.ckbAuthentication.Size = new System.Drawing.Size(123, 17);
            this.ckbAuthentication.TabIndex = 8;
            this.ckbAuthentication.Text = "Need Authentication";
            this.ckbAuthentication.UseVisualStyleBackColor = true;
            this.ckbAuthentication.CheckedChanged += new System.EventHandler(this.ckbAuthentication_CheckedChanged);
            // 
            // mPassword
            // 
            this.mPassword.Location = new System.Drawing.Point(121, 104);
            this.mPassword.Name = "mPassword";
            this.mPassword.PasswordChar = '*';
            this.mPassword.Size = new System.Drawing.Size(251, 20);
            this.mPassword.TabIndex = 3;
            // 
            // MPasswordLabel
            // 
            this.MPasswordLabel.Location = new System.Drawing.Point(10, 104);
            this.MPasswordLabel.Name = "MPasswordLabel";
            this.MPasswordLabel.Size = new System.Drawing.Size(100, 23);
            this.MPasswordLabel.TabIndex = 7;
            this.MPasswordLabel.Text = "Password";
            this.MPasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // mUsername
            // 
            this.mUsername.Location = new System.Drawing.Point(121, 80);
            this.mUsername.Name = "mUsername";
            this.mUsername.Size = new System.Drawing.Size(251, 20);
            this.mUsername.TabIndex = 2;
            // 
            // sUsernameLabel
            // 
            this.sUsernameLabel.Location = new System.Drawing.Point(10, 80);
            this.sUsernameLabel.Name = "sUsernameLabel";
            this.sUsernameLabel.Size = new System.Drawing.Size(100, 23);
            this.sUsernameLabel.TabIndex = 6;
            this.sUsernameLabel.Text = "Username";
            this.sUsernameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // mSmtpPort
            // 
            this.mSmtpPort.Location = new System.Drawing.Point(121, 56);
            this.mSmtpPort.Name = "mSmtpPort";
            this.mSmtpPort.Size = new System.Drawing.Size(251, 20);
            this.mSmtpPort.TabIndex = 1;
            // 
            // mSmtpPortLabel
            // 
            this.mSmtpPortLabel.Location = new System.Drawing.Point(10, 56);
            this.mSmtpPortLabel.Name = "mSmtpPortLabel";
            this.mSmtpPortLabel.Size = new System.Drawing.Size(100, 23);
            this.mSmtpPortLabel.TabIndex = 5;
            this.mSmtpPortLabel.Text = "SMTP Port";
            this.mSmtpPortLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // mServerName
            // 
            this.mServerName.Location = new System.Drawing.Point(121, 32);
            this.mServerName.Name = "mServerName";
            this.mServerName.Size = new System.Drawing.Size(251, 20);
            this.mServerName.TabIndex = 0;
            // 
            // mServerLabel
            // 
            this.mServerLabel.Location = new System.Drawing.Point(10, 32);
            this.mServerLabel.Name = "mServerLabel";
            this.mServerLabel.Size = new System.Drawing.Size(100, 23);
            this.mServerLabel.TabIndex = 4;
            this.mServerLabel.Text = "Server";
            this.mServerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // JobOptions
            // 
            this.Controls.Add(this.mGroupBox);
            this.Name = "JobOptions";
            this.Size = new System.Drawing.Size(595, 176);
            this.Load += new System.EventHandler(this.JobOptions_Load);
            this.mGroupBox.ResumeLayout(false);
            this.mGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Loads the SMTP groupbox .
        /// </summary>
        private void JobOptions_Load(object sender, System.EventArgs e)
        {
            // Skipped in the designer, so ConfigSetting is not read there.
            if(!this.DesignMode)
            {
                //read config/admin settings
                mServerName.Text =  ConfigSetting.GetServerName();
                mSmtpPort.Text = ConfigSetting.GetServerPort();
                mUsername.Text = ConfigSetting.GetUserName();
                // The text fields are filled before the check box is set. Setting it to false from
                // its checked designer default fires CheckedChanged, which empties the user name
                // and password just loaded.
                mPassword.Text = this.decode(ConfigSetting.GetPassword());
                // Only the text true, in any case, checks the box; any other value unchecks it.
                if (ConfigSetting.GetAuthentication().ToLower() == "true")
                {
                    ckbAuthentication.Checked = true;
                }
                else
                {
                    ckbAuthentication.Checked = false;
                }
            }
        }

        /// <summary>
        /// Enables or disables the session user and user password input area .
        /// </summary>
        private void ckbAuthentication_CheckedChanged(object sender, System.EventArgs e)
        {
            // Checking the box again enables both boxes but does not bring back the text cleared
            // when it was unchecked.
            if (!ckbAuthentication.Checked)
            {
                this.mUsername.Enabled = false;
                this.mPassword.Enabled = false;
                this.mUsername.Text = string.Empty;
                this.mPassword.Text = string.Empty;
            }
            else
            {
                this.mUsername.Enabled = true;
                this.mPassword.Enabled = true;
            }
        }
    }
}
