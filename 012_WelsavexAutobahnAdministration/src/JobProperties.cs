/*
 * A Windows Forms user control for editing one job's settings. Each setting is a property backed
 * by a control, and the Input Files and Filter Files drop-downs translate between their display
 * text and short codes such as "archive" or "include". Clicking a folder or file icon raises
 * SelectPathEventHandler with a path kind, so the host can ask the user for that path. Most edits
 * set the mChanged flag, and some edits force "Always Use Work Folders" on. Reset clears every
 * field, and a size change stretches the fields to the control's width.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Welsavex.Autobahn.Administration.Events;

namespace Welsavex.Autobahn.Administration
{
	public class JobProperties : System.Windows.Forms.UserControl
	{

        #region Events
        /// <summary>
        /// Raised by each icon click with a SelectPathEventArgs whose PathType names the field the
        /// path is for; this control only reports the request and does not fill the field itself.
        /// </summary>
        public event Welsavex.Autobahn.Administration.Events.SelectFolderEvent SelectPathEventHandler;
        #endregion

        private System.Windows.Forms.GroupBox mGroupBox;
		private System.Windows.Forms.Label mLogFileLabel;
		private System.Windows.Forms.Label mErrorFolderLabel;
		private System.Windows.Forms.Label mWorkFolderLabel;
		private System.Windows.Forms.Label mTargetFolderLabel;
		private System.Windows.Forms.Label mArchiveFolderLabel;
		private System.Windows.Forms.Label mSourceFolderLabel;
		private System.Windows.Forms.Label mJobNameLable;
		private System.Windows.Forms.Label mJobIDLabel;
		private System.Windows.Forms.OpenFileDialog mOpenFileDialog;
		private System.Windows.Forms.FolderBrowserDialog mFolderBrowserDialog;
		private System.Windows.Forms.PictureBox mPicBoxSF;
		private System.Windows.Forms.PictureBox mPicBoxTF;
		private System.Windows.Forms.PictureBox mPicBoxWF;
		private System.Windows.Forms.PictureBox mPicBoxEF;
		private System.Windows.Forms.TextBox mJobID;
		private System.Windows.Forms.TextBox mJobName;
		private System.Windows.Forms.TextBox mSourceFolder;
		private System.Windows.Forms.TextBox mWorkFolder;
		private System.Windows.Forms.TextBox mErrorFolder;
		private System.Windows.Forms.CheckBox mProcessSubFolders;
		private System.Windows.Forms.TextBox mTargetFolder;
		private System.Windows.Forms.PictureBox mPicBoxLF;
		private System.Windows.Forms.TextBox mArchiveFolder;
		private System.Windows.Forms.PictureBox mPicBoxAF;
		private System.Windows.Forms.ComboBox mInputFile;
		private System.Windows.Forms.Label mInputFileLabel;
		private System.Windows.Forms.Label mRenameLable;
		private System.Windows.Forms.TextBox mRename;
        private System.Windows.Forms.TextBox mLogFile;
        private System.Windows.Forms.PictureBox mPicBoxCSVLF;
        private System.Windows.Forms.Label mCSVLog;
        private System.Windows.Forms.TextBox mCSVLogFile;
        private System.Windows.Forms.Label mFilterlabel;
        private System.Windows.Forms.ComboBox mFilter;
        private System.Windows.Forms.PictureBox mPicBoxTempF;
        private System.Windows.Forms.TextBox mTempFolder;
        private System.Windows.Forms.Label mTempFolderLable;
        private System.Windows.Forms.Label mFilterTypeLabel;
        private System.Windows.Forms.TextBox mFilterType;
        private System.Windows.Forms.CheckBox mUseWorkFolder;
        private GroupBox groupBox2;
        private GroupBox gbLogFiles;
        private ComboBox mInError;
        private CheckBox mReturnStructure;
        private Label Error;
        private CheckBox mFileLengthSkip;
        /// <summary>
        /// Dirty flag set by nearly every edit handler and cleared only by Reset or the Changed
        /// setter; values pushed in through the property setters also fire those handlers, so
        /// loading a job leaves it true unless the caller clears it afterward.
        /// </summary>
        private bool mChanged = false;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #region Events
        /// <summary>
        /// Raised only for Job Name edits, with the mJobName text box as sender; other fields just
        /// set mChanged.
        /// </summary>
        public event System.EventHandler EditEventHandler;
        #endregion

        public string JobID
        {
            get
            {
                return mJobID.Text;
            }
            set
            {
                mJobID.Text = value;
            }
        }

        public string JobName
        {
            get
            {
                return mJobName.Text;
            }
            set
            {
                mJobName.Text = value;
            }
        }

        public Boolean ProcessSubFolders
        {
            get
            {
                return mProcessSubFolders.Checked;
            }
            set
            {
                mProcessSubFolders.Checked = value;
            }
        }

        /// <summary>
        /// Trimmed on read, so "  C:\in " comes back as "C:\in"; the work-folder checks in the
        /// TextChanged handlers compare the untrimmed Text instead.
        /// </summary>
        public string SourceFolder
        {
            get
            {
                return mSourceFolder.Text.Trim();
            }
            set
            {
                mSourceFolder.Text = value;
            }
        }

        /// <summary>
        /// Maps between the drop-down's display text and the short code used elsewhere; both the
        /// match and the fallback are exact-text, so renaming an item in InitializeComponent
        /// without updating both switches makes it read back as "leave".
        /// </summary>
        public string InputFile
        {
            get
            {
                switch (mInputFile.Text)
                {
                    case "Copy to Archive after Processing":
                        return "archivecopy";
                    case "Move to Archive after Processing":
                        return "archive";
                    case "Leave input files after Processing":
                        return "leave";
                    case "Move input files to target folder after Processing":
                        return "target";
                    case "Delete Input Files":
                        return "delete";
                }
                // Any unmatched text, including the empty text left by Reset, reads as "leave".
                return "leave";
            }
            set
            {
                // An unknown or null code shows the "Leave input files" item rather than leaving
                // the previous selection.
                switch (value)
                {
                    case "archive":
                        mInputFile.Text = "Move to Archive after Processing";
                        break;
                    case "archivecopy":
                        mInputFile.Text = "Copy to Archive after Processing";
                        break;
                    case "leave":
                        mInputFile.Text = "Leave input files after Processing";
                        break;
                    case "target":
                        mInputFile.Text = "Move input files to target folder after Processing";
                        break;
                    case "delete":
                        mInputFile.Text = "Delete Input Files";
                        break;
                    default:
                        mInputFile.Text = "Leave input files after Processing";
                        break;
                }
            }
        }
        /// <summary>
        /// Same display-text/code mapping as InputFile for the filter drop-down; the case texts
        /// must match the Items list exactly, for example the lowercase "files" in "Exclude files
        /// Matching".
        /// </summary>
        public string FilterFile
        {
            get
            {
                switch (mFilter.Text)
                {
                    case "Include Files Matching":
                        return "include";
                    case "Exclude files Matching":
                        return "exclude";
                    case "Include with Document Count Limit":
                        return "includelimit";
                    case "Include Unprocessed PDFs Only":
                        return "unprocessedpdf";
                    case "Include Unprocessed PDFs Only - with Document Count Limit":
                        return "unprocessedpdflimit";
                    case "Exclude files unchanged since last run":
                        return "unchanged";
                    case "Exclude Text PDFs":
                        return "text";

                }
                // Unmatched text, such as after Reset, reads as "include".
                return "include";
            }
            set
            {
                switch (value)
                {
                    case "include":
                        mFilter.Text = "Include Files Matching";
                        break;
                    case "exclude":
                        mFilter.Text = "Exclude files Matching";
                        break;
                    case "unchanged":
                        mFilter.Text = "Exclude files unchanged since last run";
                        break;
                    case "text":
                        mFilter.Text = "Exclude Text PDFs";
                        break;
                    case "includelimit":
                        mFilter.Text = "Include with Document Count Limit";
                        break;
                    case "unprocessedpdf":
                        mFilter.Text = "Include Unprocessed PDFs Only";
                        break;
                    case "unprocessedpdflimit":
                        mFilter.Text = "Include Unprocessed PDFs Only - with Document Count Limit";
                        break;
                    default:
                        mFilter.Text = "Include Files Matching";
                        break;
                }
            }
        }

        public string Rename
        {
            get
            {
                return mRename.Text;
            }
            set
            {
                mRename.Text = value;
            }
        }

        /// <summary>
        /// Unlike InputFile, this stores and returns the drop-down's display text itself, including
        /// the trailing space in "Take no Action ".
        /// </summary>
        public string InError
        {
            get
            {
                return mInError.Text;
            }
            set
            {
                // Null, empty or all-blank input falls back to "Copy to Error Folder", which is
                // how Reset gets a default selection.
                if (value != null && value.Trim().Length > 0)
                {
                    mInError.Text = value;
                }
                else
                {
                    mInError.Text = "Copy to Error Folder";
                }
            }
        }

        public Boolean ReturnStructure
        {
            get
            {
                return mReturnStructure.Checked;
            }
            set
            {
                mReturnStructure.Checked = value;
            }
        }

        public Boolean FileLength
        {
            get
            {
                return mFileLengthSkip.Checked;
            }
            set
            {
                mFileLengthSkip.Checked = value;
            }
        }

        #region Paths

        /// <summary>
        /// Trimmed on read, like SourceFolder; the remaining path properties return Text as typed.
        /// </summary>
        public string TargetFolder
        {
            get
            {
                return mTargetFolder.Text.Trim();
            }
            set
            {
                mTargetFolder.Text = value;
            }
        }

        public string ArchiveFolder
        {
            get
            {
                return mArchiveFolder.Text;
            }
            set
            {
                mArchiveFolder.Text = value;
            }
        }

        public string WorkFolder
        {
            get
            {
                return mWorkFolder.Text;
            }
            set
            {
                mWorkFolder.Text = value;
            }
        }
        public string ErrorFolder
        {
            get
            {
                return mErrorFolder.Text;
            }
            set
            {
                mErrorFolder.Text = value;
            }
        }
        public string TempFolder
        {
            get
            {
                return mTempFolder.Text;
            }
            set
            {
                mTempFolder.Text = value;
            }
        }
        public string LogFile
        {
            get
            {
                return mLogFile.Text;
            }
            set
            {
                mLogFile.Text = value;
            }
        }
        public string CSVLogFile
        {
            get
            {
                return mCSVLogFile.Text;
            }
            set
            {
                mCSVLogFile.Text = value;
            }
        }
        #endregion

        #region FilterType

        public string FilterType
        {
            get
            {
                return mFilterType.Text;
            }
            set
            {
                mFilterType.Text = value;
            }
        }

        #endregion

        public bool IsUseWorkFolder
        {
            get
            {
                return mUseWorkFolder.Checked;
            }
            set
            {
                mUseWorkFolder.Checked = value;
            }
        }

        /// <summary>
        /// Lets the host clear the flag after loading values or saving, since the setters above
        /// mark it dirty.
        /// </summary>
        public bool Changed
        {
            get { return mChanged; }
            set { mChanged = value; }
        }

		public JobProperties()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // Handlers are attached only after InitializeComponent has created the controls; the
            // CSV log icon's Click is already wired inside InitializeComponent, so adding it here
            // too would raise the event twice per click.
            mPicBoxEF.Click += new System.EventHandler(mPicBoxEF_Click);
            mPicBoxLF.Click += new System.EventHandler(mPicBoxLF_Click);
            mPicBoxSF.Click += new System.EventHandler(mPicBoxSF_Click);
            mPicBoxTF.Click += new System.EventHandler(mPicBoxTF_Click);
            mPicBoxAF.Click += new System.EventHandler(mPicBoxAF_Click);
            mPicBoxWF.Click += new System.EventHandler(mPicBoxWF_Click);
            mPicBoxTempF.Click += new System.EventHandler(mPicBoxTempF_Click);
            mInputFile.TextChanged += new System.EventHandler(mInputFile_TextChanged);
            mRename.TextChanged += new System.EventHandler(mRename_TextChanged);
            // These four sources share a handler that does nothing but set mChanged.
            mCSVLogFile.TextChanged += new System.EventHandler(mDeleteFilesOnSuccess_CheckedChanged);
            mFilter.SelectedIndexChanged += new System.EventHandler(mDeleteFilesOnSuccess_CheckedChanged);
            mReturnStructure.CheckedChanged += new System.EventHandler(mDeleteFilesOnSuccess_CheckedChanged);
            mFileLengthSkip.CheckedChanged += new System.EventHandler(mDeleteFilesOnSuccess_CheckedChanged);

			// Resizes the fields whenever the control's size changes.
			this.SizeChanged += new System.EventHandler(JobProperties_SizeChanged);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the container's components are disposed here; the child controls are released
			// through base.Dispose.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobProperties));
			this.mGroupBox = new System.Windows.Forms.GroupBox();
            this.mFileLengthSkip = new System.Windows.Forms.CheckBox();
            this.Error = new System.Windows.Forms.Label();
            this.mReturnStructure = new System.Windows.Forms.CheckBox();
            this.mInError = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.mErrorFolder = new System.Windows.Forms.TextBox();
            this.mArchiveFolderLabel = new System.Windows.Forms.Label();
            this.mWorkFolderLabel = new System.Windows.Forms.Label();
            this.mErrorFolderLabel = new System.Windows.Forms.Label();
            this.mTempFolderLable = new System.Windows.Forms.Label();
            this.mWorkFolder = new System.Windows.Forms.TextBox();
            this.mTempFolder = new System.Windows.Forms.TextBox();
            this.mPicBoxWF = new System.Windows.Forms.PictureBox();
            this.mPicBoxEF = new System.Windows.Forms.PictureBox();
            this.mPicBoxTempF = new System.Windows.Forms.PictureBox();
            this.mPicBoxAF = new System.Windows.Forms.PictureBox();
            this.mArchiveFolder = new System.Windows.Forms.TextBox();
            this.gbLogFiles = new System.Windows.Forms.GroupBox();
            this.mLogFile = new System.Windows.Forms.TextBox();
            this.mLogFileLabel = new System.Windows.Forms.Label();
            this.mPicBoxLF = new System.Windows.Forms.PictureBox();
            this.mCSVLog = new System.Windows.Forms.Label();
            this.mCSVLogFile = new System.Windows.Forms.TextBox();
            this.mPicBoxCSVLF = new System.Windows.Forms.PictureBox();
            this.mUseWorkFolder = new System.Windows.Forms.CheckBox();
            this.mFilterTypeLabel = new System.Windows.Forms.Label();
            this.mFilter = new System.Windows.Forms.ComboBox();
            this.mRename = new System.Windows.Forms.TextBox();
            this.mRenameLable = new System.Windows.Forms.Label();
            this.mFilterlabel = new System.Windows.Forms.Label();
            this.mInputFileLabel = new System.Windows.Forms.Label();
            this.mInputFile = new System.Windows.Forms.ComboBox();
            this.mPicBoxTF = new System.Windows.Forms.PictureBox();
            this.mPicBoxSF = new System.Windows.Forms.PictureBox();
            this.mFilterType = new System.Windows.Forms.TextBox();
            this.mTargetFolder = new System.Windows.Forms.TextBox();
            this.mProcessSubFolders = new System.Windows.Forms.CheckBox();
            this.mSourceFolder = new System.Windows.Forms.TextBox();
            this.mJobName = new System.Windows.Forms.TextBox();
            this.mJobID = new System.Windows.Forms.TextBox();
            this.mTargetFolderLabel = new System.Windows.Forms.Label();
            this.mSourceFolderLabel = new System.Windows.Forms.Label();
            this.mJobNameLable = new System.Windows.Forms.Label();
            this.mJobIDLabel = new System.Windows.Forms.Label();
            this.mFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.mOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.mGroupBox.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxWF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxEF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxTempF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxAF)).BeginInit();
            this.gbLogFiles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxLF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxCSVLF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxTF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxSF)).BeginInit();
            this.SuspendLayout();
            // 
            // mGroupBox
            // 
            this.mGroupBox.Controls.Add(this.mFileLengthSkip);
            this.mGroupBox.Controls.Add(this.Error);
            this.mGroupBox.Controls.Add(this.mReturnStructure);
            this.mGroupBox.Controls.Add(this.mInError);
            this.mGroupBox.Controls.Add(this.groupBox2);
            this.mGroupBox.Controls.Add(this.gbLogFiles);
            this.mGroupBox.Controls.Add(this.mUseWorkFolder);
            this.mGroupBox.Controls.Add(this.mFilterTypeLabel);
            this.mGroupBox.Controls.Add(this.mFilter);
            this.mGroupBox.Controls.Add(this.mRename);
            this.mGroupBox.Controls.Add(this.mRenameLable);
            this.mGroupBox.Controls.Add(this.mFilterlabel);
            this.mGroupBox.Controls.Add(this.mInputFileLabel);
            this.mGroupBox.Controls.Add(this.mInputFile);
            this.mGroupBox.Controls.Add(this.mPicBoxTF);
            this.mGroupBox.Controls.Add(this.mPicBoxSF);
            this.mGroupBox.Controls.Add(this.mFilterType);
            this.mGroupBox.Controls.Add(this.mTargetFolder);
            this.mGroupBox.Controls.Add(this.mProcessSubFolders);
            this.mGroupBox.Controls.Add(this.mSourceFolder);
            this.mGroupBox.Controls.Add(this.mJobName);
            this.mGroupBox.Controls.Add(this.mJobID);
            this.mGroupBox.Controls.Add(this.mTargetFolderLabel);
            this.mGroupBox.Controls.Add(this.mSourceFolderLabel);
            this.mGroupBox.Controls.Add(this.mJobNameLable);
            this.mGroupBox.Controls.Add(this.mJobIDLabel);
            this.mGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mGroupBox.Location = new System.Drawing.Point(0, 0);
            this.mGroupBox.Name = "mGroupBox";
            this.mGroupBox.Size = new System.Drawing.Size(644, 436);
            this.mGroupBox.TabIndex = 0;
            this.mGroupBox.TabStop = false;
            this.mGroupBox.Text = "Job Properties";
            // 
            // mFileLengthSkip
            // 
            this.mFileLengthSkip.AutoSize = true;
            this.mFileLengthSkip.Location = new System.Drawing.Point(464, 223);
            this.mFileLengthSkip.Name = "mFileLengthSkip";
            this.mFileLengthSkip.Size = new System.Drawing.Size(129, 17);
            this.mFileLengthSkip.TabIndex = 23;
            this.mFileLengthSkip.Text = "Skip Long File Names";
            this.mFileLengthSkip.UseVisualStyleBackColor = true;
            // 
            // Error
            // 
            this.Error.Location = new System.Drawing.Point(45, 224);
            this.Error.Name = "Error";
            this.Error.Size = new System.Drawing.Size(91, 16);
            this.Error.TabIndex = 18;
            this.Error.Text = "Files in Error";
            this.Error.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mReturnStructure
            // 
            this.mReturnStructure.AutoSize = true;
            this.mReturnStructure.Location = new System.Drawing.Point(324, 222);
            this.mReturnStructure.Name = "mReturnStructure";
            this.mReturnStructure.Size = new System.Drawing.Size(135, 17);
            this.mReturnStructure.TabIndex = 20;
            this.mReturnStructure.Text = "Retain Folder Structure";
            // 
            // mInError
            // 
            this.mInError.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mInError.DropDownWidth = 176;
            this.mInError.Items.AddRange(new object[] {
            "Move to Error Folder",
            "Copy to Error Folder",
            "Take no Action "});
            this.mInError.Location = new System.Drawing.Point(137, 220);
            this.mInError.Name = "mInError";
            this.mInError.Size = new System.Drawing.Size(176, 21);
            this.mInError.TabIndex = 19;
            this.mInError.SelectedIndexChanged += new System.EventHandler(this.mInError_SelectedIndexChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.mErrorFolder);
            this.groupBox2.Controls.Add(this.mArchiveFolderLabel);
            this.groupBox2.Controls.Add(this.mWorkFolderLabel);
            this.groupBox2.Controls.Add(this.mErrorFolderLabel);
            this.groupBox2.Controls.Add(this.mTempFolderLable);
            this.groupBox2.Controls.Add(this.mWorkFolder);
            this.groupBox2.Controls.Add(this.mTempFolder);
            this.groupBox2.Controls.Add(this.mPicBoxWF);
            this.groupBox2.Controls.Add(this.mPicBoxEF);
            this.groupBox2.Controls.Add(this.mPicBoxTempF);
            this.groupBox2.Controls.Add(this.mPicBoxAF);
            this.groupBox2.Controls.Add(this.mArchiveFolder);
            this.groupBox2.Location = new System.Drawing.Point(2, 326);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(637, 106);
            this.groupBox2.TabIndex = 22;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Processing Folders";
            // 
            // mErrorFolder
            // 
            this.mErrorFolder.BackColor = System.Drawing.Color.White;
            this.mErrorFolder.Location = new System.Drawing.Point(135, 58);
            this.mErrorFolder.Name = "mErrorFolder";
            this.mErrorFolder.Size = new System.Drawing.Size(176, 20);
            this.mErrorFolder.TabIndex = 5;
            this.mErrorFolder.TextChanged += new System.EventHandler(this.mErrorFolder_TextChanged);
            // 
            // mArchiveFolderLabel
            // 
            this.mArchiveFolderLabel.Location = new System.Drawing.Point(39, 18);
            this.mArchiveFolderLabel.Name = "mArchiveFolderLabel";
            this.mArchiveFolderLabel.Size = new System.Drawing.Size(95, 16);
            this.mArchiveFolderLabel.TabIndex = 0;
            this.mArchiveFolderLabel.Text = "Archive Folder";
            this.mArchiveFolderLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mWorkFolderLabel
            // 
            this.mWorkFolderLabel.Location = new System.Drawing.Point(35, 39);
            this.mWorkFolderLabel.Name = "mWorkFolderLabel";
            this.mWorkFolderLabel.Size = new System.Drawing.Size(99, 16);
            this.mWorkFolderLabel.TabIndex = 2;
            this.mWorkFolderLabel.Text = "Work Folder";
            this.mWorkFolderLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mErrorFolderLabel
            // 
            this.mErrorFolderLabel.Location = new System.Drawing.Point(35, 61);
            this.mErrorFolderLabel.Name = "mErrorFolderLabel";
            this.mErrorFolderLabel.Size = new System.Drawing.Size(99, 19);
            this.mErrorFolderLabel.TabIndex = 4;
            this.mErrorFolderLabel.Text = "Error Folder";
            this.mErrorFolderLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mTempFolderLable
            // 
            this.mTempFolderLable.Location = new System.Drawing.Point(38, 81);
            this.mTempFolderLable.Name = "mTempFolderLable";
            this.mTempFolderLable.Size = new System.Drawing.Size(96, 21);
            this.mTempFolderLable.TabIndex = 6;
            this.mTempFolderLable.Text = "Temp Folder";
            this.mTempFolderLable.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mWorkFolder
            // 
            this.mWorkFolder.BackColor = System.Drawing.Color.White;
            this.mWorkFolder.Location = new System.Drawing.Point(135, 36);
            this.mWorkFolder.Name = "mWorkFolder";
            this.mWorkFolder.Size = new System.Drawing.Size(176, 20);
            this.mWorkFolder.TabIndex = 3;
            this.mWorkFolder.TextChanged += new System.EventHandler(this.mWorkFolder_TextChanged);
            // 
            // mTempFolder
            // 
            this.mTempFolder.BackColor = System.Drawing.Color.White;
            this.mTempFolder.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.mTempFolder.Location = new System.Drawing.Point(135, 80);
            this.mTempFolder.Name = "mTempFolder";
            this.mTempFolder.Size = new System.Drawing.Size(176, 20);
            this.mTempFolder.TabIndex = 7;
            this.mTempFolder.TextChanged += new System.EventHandler(this.mTempFolder_TextChanged);
            // 
            // mPicBoxWF
            // 
            this.mPicBoxWF.Image = ((System.Drawing.Image)(resources.GetObject("mPicBoxWF.Image")));
            this.mPicBoxWF.Location = new System.Drawing.Point(313, 39);
            this.mPicBoxWF.Name = "mPicBoxWF";
            this.mPicBoxWF.Size = new System.Drawing.Size(16, 16);
            this.mPicBoxWF.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.mPicBoxWF.TabIndex = 2;
            this.mPicBoxWF.TabStop = false;
            // 
            // mPicBoxEF
            // 
            this.mPicBoxEF.Image = ((System.Drawing.Image)(resources.GetObject("mPicBoxEF.Image")));
            this.mPicBoxEF.Location = new System.Drawing.Point(313, 61);
            this.mPicBoxEF.Name = "mPicBoxEF";
            this.mPicBoxEF.Size = new System.Drawing.Size(16, 16);
            this.mPicBoxEF.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.mPicBoxEF.TabIndex = 1;
            this.mPicBoxEF.TabStop = false;
            // 
            // mPicBoxTempF
            // 
            this.mPicBoxTempF.Image = ((System.Drawing.Image)(resources.GetObject("mPicBoxTempF.Image")));
            this.mPicBoxTempF.Location = new System.Drawing.Point(313, 83);
            this.mPicBoxTempF.Name = "mPicBoxTempF";
            this.mPicBoxTempF.Size = new System.Drawing.Size(16, 16);
            this.mPicBoxTempF.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.mPicBoxTempF.TabIndex = 1;
            this.mPicBoxTempF.TabStop = false;
            // 
            // mPicBoxAF
            // 
            this.mPicBoxAF.Image = ((System.Drawing.Image)(resources.GetObject("mPicBoxAF.Image")));
            this.mPicBoxAF.Location = new System.Drawing.Point(313, 17);
            this.mPicBoxAF.Name = "mPicBoxAF";
            this.mPicBoxAF.Size = new System.Drawing.Size(16, 16);
            this.mPicBoxAF.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.mPicBoxAF.TabIndex = 17;
            this.mPicBoxAF.TabStop = false;
            // 
            // mArchiveFolder
            // 
            this.mArchiveFolder.BackColor = System.Drawing.Color.White;
            this.mArchiveFolder.Location = new System.Drawing.Point(135, 14);
            this.mArchiveFolder.Name = "mArchiveFolder";
            this.mArchiveFolder.Size = new System.Drawing.Size(176, 20);
            this.mArchiveFolder.TabIndex = 1;
            this.mArchiveFolder.TextChanged += new System.EventHandler(this.mArchiveFolder_TextChanged);
            // 
            // gbLogFiles
            // 
            this.gbLogFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbLogFiles.Controls.Add(this.mLogFile);
            this.gbLogFiles.Controls.Add(this.mLogFileLabel);
            this.gbLogFiles.Controls.Add(this.mPicBoxLF);
            this.gbLogFiles.Controls.Add(this.mCSVLog);
            this.gbLogFiles.Controls.Add(this.mCSVLogFile);
            this.gbLogFiles.Controls.Add(this.mPicBoxCSVLF);
            this.gbLogFiles.Location = new System.Drawing.Point(3, 261);
            this.gbLogFiles.Name = "gbLogFiles";
            this.gbLogFiles.Size = new System.Drawing.Size(636, 68);
            this.gbLogFiles.TabIndex = 21;
            this.gbLogFiles.TabStop = false;
            this.gbLogFiles.Text = "Log Files";
            // 
            // mLogFile
            // 
            this.mLogFile.BackColor = System.Drawing.Color.White;
            this.mLogFile.Location = new System.Drawing.Point(134, 15);
            this.mLogFile.Name = "mLogFile";
            this.mLogFile.Size = new System.Drawing.Size(176, 20);
            this.mLogFile.TabIndex = 1;
            this.mLogFile.TextChanged += new System.EventHandler(this.mLogFile_TextChanged);
            this.mLogFile.Leave += new System.EventHandler(this.mLogFile_Leave);
            // 
            // mLogFileLabel
            // 
            this.mLogFileLabel.Location = new System.Drawing.Point(38, 18);
            this.mLogFileLabel.Name = "mLogFileLabel";
            this.mLogFileLabel.Size = new System.Drawing.Size(95, 19);
            this.mLogFileLabel.TabIndex = 0;
            this.mLogFileLabel.Text = "Log File";
            this.mLogFileLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mPicBoxLF
            // 
            this.mPicBoxLF.Image = ((System.Drawing.Image)(resources.GetObject("mPicBoxLF.Image")));
            this.mPicBoxLF.Location = new System.Drawing.Point(311, 17);
            this.mPicBoxLF.Name = "mPicBoxLF";
            this.mPicBoxLF.Size = new System.Drawing.Size(13, 16);
            this.mPicBoxLF.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.mPicBoxLF.TabIndex = 0;
            this.mPicBoxLF.TabStop = false;
            // 
            // mCSVLog
            // 
            this.mCSVLog.Location = new System.Drawing.Point(36, 40);
            this.mCSVLog.Name = "mCSVLog";
            this.mCSVLog.Size = new System.Drawing.Size(98, 17);
            this.mCSVLog.TabIndex = 2;
            this.mCSVLog.Text = "CSV Log File";
            this.mCSVLog.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mCSVLogFile
            // 
            this.mCSVLogFile.BackColor = System.Drawing.SystemColors.Window;
            this.mCSVLogFile.ForeColor = System.Drawing.SystemColors.WindowText;
            this.mCSVLogFile.Location = new System.Drawing.Point(134, 40);
            this.mCSVLogFile.Name = "mCSVLogFile";
            this.mCSVLogFile.Size = new System.Drawing.Size(176, 20);
            this.mCSVLogFile.TabIndex = 3;
            this.mCSVLogFile.Leave += new System.EventHandler(this.mCSVLogFile_Leave);
            // 
            // mPicBoxCSVLF
            // 
            this.mPicBoxCSVLF.Image = ((System.Drawing.Image)(resources.GetObject("mPicBoxCSVLF.Image")));
            this.mPicBoxCSVLF.Location = new System.Drawing.Point(311, 42);
            this.mPicBoxCSVLF.Name = "mPicBoxCSVLF";
            this.mPicBoxCSVLF.Size = new System.Drawing.Size(13, 16);
            this.mPicBoxCSVLF.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.mPicBoxCSVLF.TabIndex = 0;
            this.mPicBoxCSVLF.TabStop = false;
            this.mPicBoxCSVLF.Click += new System.EventHandler(this.mPicBoxCSVLF_Click);
            // 
            // mUseWorkFolder
            // 
            this.mUseWorkFolder.AutoSize = true;
            this.mUseWorkFolder.Checked = true;
            this.mUseWorkFolder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mUseWorkFolder.Location = new System.Drawing.Point(306, 106);
            this.mUseWorkFolder.Name = "mUseWorkFolder";
            this.mUseWorkFolder.Size = new System.Drawing.Size(147, 17);
            this.mUseWorkFolder.TabIndex = 9;
            this.mUseWorkFolder.Text = "Always Use Work Folders";
            this.mUseWorkFolder.UseVisualStyleBackColor = true;
            this.mUseWorkFolder.CheckedChanged += new System.EventHandler(this.mUseWorkFolder_CheckedChanged);
            // 
            // mFilterTypeLabel
            // 
            this.mFilterTypeLabel.Location = new System.Drawing.Point(5, 196);
            this.mFilterTypeLabel.Name = "mFilterTypeLabel";
            this.mFilterTypeLabel.Size = new System.Drawing.Size(131, 23);
            this.mFilterTypeLabel.TabIndex = 16;
            this.mFilterTypeLabel.Text = "Filter Expression";
            this.mFilterTypeLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mFilter
            // 
            this.mFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mFilter.DropDownWidth = 200;
            this.mFilter.Items.AddRange(new object[] {
            "Include Files Matching",
            "Exclude files Matching",
            "Include with Document Count Limit",
            "Include Unprocessed PDFs Only",
            "Include Unprocessed PDFs Only - with Document Count Limit",
            "Exclude files unchanged since last run",
            "Exclude Text PDFs"});
            this.mFilter.Location = new System.Drawing.Point(137, 174);
            this.mFilter.Name = "mFilter";
            this.mFilter.Size = new System.Drawing.Size(176, 21);
            this.mFilter.TabIndex = 15;
            // 
            // mRename
            // 
            this.mRename.Location = new System.Drawing.Point(137, 152);
            this.mRename.Name = "mRename";
            this.mRename.Size = new System.Drawing.Size(176, 20);
            this.mRename.TabIndex = 13;
            // 
            // mRenameLable
            // 
            this.mRenameLable.Location = new System.Drawing.Point(2, 151);
            this.mRenameLable.Name = "mRenameLable";
            this.mRenameLable.Size = new System.Drawing.Size(134, 18);
            this.mRenameLable.TabIndex = 12;
            this.mRenameLable.Text = " Rename Input Files";
            this.mRenameLable.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mFilterlabel
            // 
            this.mFilterlabel.Location = new System.Drawing.Point(45, 174);
            this.mFilterlabel.Name = "mFilterlabel";
            this.mFilterlabel.Size = new System.Drawing.Size(91, 16);
            this.mFilterlabel.TabIndex = 14;
            this.mFilterlabel.Text = "Filter Files";
            this.mFilterlabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mInputFileLabel
            // 
            this.mInputFileLabel.Location = new System.Drawing.Point(45, 128);
            this.mInputFileLabel.Name = "mInputFileLabel";
            this.mInputFileLabel.Size = new System.Drawing.Size(91, 16);
            this.mInputFileLabel.TabIndex = 10;
            this.mInputFileLabel.Text = "Input Files";
            this.mInputFileLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mInputFile
            // 
            this.mInputFile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mInputFile.DropDownWidth = 200;
            this.mInputFile.Items.AddRange(new object[] {
            "Copy to Archive after Processing",
            "Move to Archive after Processing",
            "Leave input files after Processing",
            "Move input files to target folder after Processing",
            "Delete Input Files"});
            this.mInputFile.Location = new System.Drawing.Point(137, 128);
            this.mInputFile.Name = "mInputFile";
            this.mInputFile.Size = new System.Drawing.Size(176, 21);
            this.mInputFile.TabIndex = 11;
            // 
            // mPicBoxTF
            // 
            this.mPicBoxTF.Image = ((System.Drawing.Image)(resources.GetObject("mPicBoxTF.Image")));
            this.mPicBoxTF.Location = new System.Drawing.Point(315, 84);
            this.mPicBoxTF.Name = "mPicBoxTF";
            this.mPicBoxTF.Size = new System.Drawing.Size(16, 16);
            this.mPicBoxTF.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.mPicBoxTF.TabIndex = 3;
            this.mPicBoxTF.TabStop = false;
            // 
            // mPicBoxSF
            // 
            this.mPicBoxSF.Image = ((System.Drawing.Image)(resources.GetObject("mPicBoxSF.Image")));
            this.mPicBoxSF.Location = new System.Drawing.Point(315, 62);
            this.mPicBoxSF.Name = "mPicBoxSF";
            this.mPicBoxSF.Size = new System.Drawing.Size(16, 16);
            this.mPicBoxSF.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.mPicBoxSF.TabIndex = 4;
            this.mPicBoxSF.TabStop = false;
            // 
            // mFilterType
            // 
            this.mFilterType.BackColor = System.Drawing.SystemColors.Window;
            this.mFilterType.Location = new System.Drawing.Point(137, 197);
            this.mFilterType.Name = "mFilterType";
            this.mFilterType.Size = new System.Drawing.Size(176, 20);
            this.mFilterType.TabIndex = 17;
            this.mFilterType.TextChanged += new System.EventHandler(this.mFilterType_TextChanged);
            // 
            // mTargetFolder
            // 
            this.mTargetFolder.BackColor = System.Drawing.Color.White;
            this.mTargetFolder.Location = new System.Drawing.Point(137, 80);
            this.mTargetFolder.Name = "mTargetFolder";
            this.mTargetFolder.Size = new System.Drawing.Size(176, 20);
            this.mTargetFolder.TabIndex = 7;
            this.mTargetFolder.TextChanged += new System.EventHandler(this.mTargetFolder_TextChanged);
            // 
            // mProcessSubFolders
            // 
            this.mProcessSubFolders.AutoSize = true;
            this.mProcessSubFolders.Location = new System.Drawing.Point(137, 105);
            this.mProcessSubFolders.Name = "mProcessSubFolders";
            this.mProcessSubFolders.Size = new System.Drawing.Size(123, 17);
            this.mProcessSubFolders.TabIndex = 8;
            this.mProcessSubFolders.Text = "Process Sub-Folders";
            this.mProcessSubFolders.CheckedChanged += new System.EventHandler(this.mProcessSubFolders_CheckedChanged);
            // 
            // mSourceFolder
            // 
            this.mSourceFolder.BackColor = System.Drawing.Color.White;
            this.mSourceFolder.Location = new System.Drawing.Point(137, 58);
            this.mSourceFolder.Name = "mSourceFolder";
            this.mSourceFolder.Size = new System.Drawing.Size(176, 20);
            this.mSourceFolder.TabIndex = 5;
            this.mSourceFolder.TextChanged += new System.EventHandler(this.mSourceFolder_TextChanged);
            // 
            // mJobName
            // 
            this.mJobName.BackColor = System.Drawing.Color.White;
            this.mJobName.Location = new System.Drawing.Point(137, 37);
            this.mJobName.MaxLength = 256;
            this.mJobName.Name = "mJobName";
            this.mJobName.Size = new System.Drawing.Size(176, 20);
            this.mJobName.TabIndex = 3;
            this.mJobName.TextChanged += new System.EventHandler(this.mJobName_TextChanged);
            // 
            // mJobID
            // 
            this.mJobID.Location = new System.Drawing.Point(137, 15);
            this.mJobID.Name = "mJobID";
            this.mJobID.ReadOnly = true;
            this.mJobID.Size = new System.Drawing.Size(176, 20);
            this.mJobID.TabIndex = 1;
            // 
            // mTargetFolderLabel
            // 
            this.mTargetFolderLabel.Location = new System.Drawing.Point(45, 83);
            this.mTargetFolderLabel.Name = "mTargetFolderLabel";
            this.mTargetFolderLabel.Size = new System.Drawing.Size(91, 19);
            this.mTargetFolderLabel.TabIndex = 6;
            this.mTargetFolderLabel.Text = "Target Folder";
            this.mTargetFolderLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mSourceFolderLabel
            // 
            this.mSourceFolderLabel.Location = new System.Drawing.Point(45, 60);
            this.mSourceFolderLabel.Name = "mSourceFolderLabel";
            this.mSourceFolderLabel.Size = new System.Drawing.Size(91, 16);
            this.mSourceFolderLabel.TabIndex = 4;
            this.mSourceFolderLabel.Text = "Source Folder";
            this.mSourceFolderLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mJobNameLable
            // 
            this.mJobNameLable.Location = new System.Drawing.Point(45, 37);
            this.mJobNameLable.Name = "mJobNameLable";
            this.mJobNameLable.Size = new System.Drawing.Size(91, 16);
            this.mJobNameLable.TabIndex = 2;
            this.mJobNameLable.Text = "Job Name";
            this.mJobNameLable.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mJobIDLabel
            // 
            this.mJobIDLabel.Location = new System.Drawing.Point(45, 15);
            this.mJobIDLabel.Name = "mJobIDLabel";
            this.mJobIDLabel.Size = new System.Drawing.Size(91, 16);
            this.mJobIDLabel.TabIndex = 0;
            this.mJobIDLabel.Text = "Job ID";
            this.mJobIDLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // JobProperties
            // 
            this.Controls.Add(this.mGroupBox);
            this.Name = "JobProperties";
            this.Size = new System.Drawing.Size(644, 436);
            this.mGroupBox.ResumeLayout(false);
            this.mGroupBox.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxWF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxEF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxTempF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxAF)).EndInit();
            this.gbLogFiles.ResumeLayout(false);
            this.gbLogFiles.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxLF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxCSVLF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxTF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mPicBoxSF)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Clears every field for a new job. The Text assignments fire the TextChanged handlers,
        /// which set mChanged, so the flag is cleared as the final step.
        /// </summary>
        public void Reset()
        {
            mJobID.Text = string.Empty;
            mJobName.Text = string.Empty;
            mSourceFolder.Text = string.Empty;
            mTargetFolder.Text = string.Empty;
            mArchiveFolder.Text = string.Empty;
            mWorkFolder.Text = string.Empty;
            mErrorFolder.Text = string.Empty;
            mLogFile.Text = string.Empty;
            mFilter.Text = string.Empty;
            mTempFolder.Text = string.Empty;
            mProcessSubFolders.Checked = false;
            mRename.Text = string.Empty;
			mInputFile.Text = string.Empty;
            mCSVLogFile.Text = string.Empty;
            mFilterType.Text = string.Empty;
            // Goes through the property so the empty value turns into the "Copy to Error Folder"
            // default.
            InError = string.Empty;
            mReturnStructure.Checked = false;
            mFileLengthSkip.Checked = false;
            // Restores the checkbox's initial checked state as set in InitializeComponent.
            mUseWorkFolder.Checked = true;
            mChanged = false;
        }

        /// <summary>
        /// Each icon handler below builds a new SelectPathEventArgs, tags it with the field's path
        /// kind and raises SelectPathEventHandler with this control as sender.
        /// </summary>
        private void mPicBoxSF_Click(object sender, System.EventArgs e)
        {
            SelectPathEventArgs evt = new SelectPathEventArgs();
            evt.PathType = SelectPathEventArgs.PathTypeValue.SourceFolder;
            SelectPathEventHandler(this, evt);
        }

        private void mPicBoxTF_Click(object sender, System.EventArgs e)
        {
            SelectPathEventArgs evt = new SelectPathEventArgs();
            evt.PathType = SelectPathEventArgs.PathTypeValue.TargetFolder;
            SelectPathEventHandler(this, evt);
        }

        private void mPicBoxAF_Click(object sender, System.EventArgs e)
        {
            SelectPathEventArgs evt = new SelectPathEventArgs();
            evt.PathType = SelectPathEventArgs.PathTypeValue.ArchiveFolder;
            SelectPathEventHandler(this, evt);
        }

        private void mPicBoxWF_Click(object sender, System.EventArgs e)
        {
            SelectPathEventArgs evt = new SelectPathEventArgs();
            evt.PathType = SelectPathEventArgs.PathTypeValue.WorkFolder;
            SelectPathEventHandler(this, evt);
        }

        private void mPicBoxEF_Click(object sender, System.EventArgs e)
        {
            SelectPathEventArgs evt = new SelectPathEventArgs();
            evt.PathType = SelectPathEventArgs.PathTypeValue.ErrorFolder;
            SelectPathEventHandler(this, evt);
        }

        private void mPicBoxLF_Click(object sender, System.EventArgs e)
        {
            SelectPathEventArgs evt = new SelectPathEventArgs();
            evt.PathType = SelectPathEventArgs.PathTypeValue.LogFile;
            SelectPathEventHandler(this, evt);
        }

        private void mPicBoxCSVLF_Click(object sender, EventArgs e)
        {
            SelectPathEventArgs evt = new SelectPathEventArgs();
            evt.PathType = SelectPathEventArgs.PathTypeValue.CSVLogFile;
            SelectPathEventHandler(this, evt);
        }

        private void mPicBoxTempF_Click(object sender, EventArgs e)
        {
            SelectPathEventArgs evt = new SelectPathEventArgs();
            evt.PathType = SelectPathEventArgs.PathTypeValue.TempFolder;
            SelectPathEventHandler(this, evt);
        }

		private void Form1_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// The handler fires EditEventHandler before setting the flag, so a subscriber that reads
		/// Changed during the event sees the old value.
		/// </summary>
		private void mJobName_TextChanged(object sender, System.EventArgs e)
		{
            if (null != EditEventHandler)
			{
				EditEventHandler.Invoke(mJobName, e);
			}
			mChanged = true;
		}

		/// <summary>
		/// Sizes every field from the control width. For example, mSourceFolderLabel spans 45 plus
		/// 91, so its Right is 136, and at the designer width of 644 each box becomes 644 - 136 -
		/// 50 = 458 wide. Each icon's Left then becomes 137 + 458 + 5 = 600. Boxes and icons inside
		/// the two nested group boxes reuse these numbers relative to their group box.
		/// </summary>
		private void JobProperties_SizeChanged(object sender, System.EventArgs e)
		{
			mJobID.Width = (this.Width - mSourceFolderLabel.Right - 50);
			mJobName.Width = mJobID.Width;
			mSourceFolder.Width = mJobID.Width;
			mPicBoxSF.Left = mSourceFolder.Right + 5;
			mTargetFolder.Width = mSourceFolder.Width;
			mPicBoxTF.Left = mPicBoxSF.Left;
			mArchiveFolder.Width = mSourceFolder.Width;
			mPicBoxAF.Left = mPicBoxSF.Left;
			mWorkFolder.Width = mSourceFolder.Width;
			mPicBoxWF.Left = mPicBoxSF.Left;
			mErrorFolder.Width = mSourceFolder.Width;
			mPicBoxEF.Left = mPicBoxSF.Left;
			mLogFile.Width = mSourceFolder.Width;
			// Overwritten by the last assignment in this method, so the log file icon ends at the
			// same Left as the others.
			mPicBoxLF.Left = mPicBoxSF.Left + 2;
			mInputFile.Width = mSourceFolder.Width;
			mRename.Width = mSourceFolder.Width;
			mFilter.Width = mSourceFolder.Width;
			mFilterType.Width = mSourceFolder.Width;
            mCSVLogFile.Width = mSourceFolder.Width;
            mTempFolder.Width = mSourceFolder.Width;
            mPicBoxCSVLF.Left = mPicBoxSF.Left;
            mPicBoxTempF.Left = mPicBoxSF.Left;
            mPicBoxLF.Left = mPicBoxSF.Left;
		}

		private void mProcessSubFolders_CheckedChanged(object sender, System.EventArgs e)
		{
			mChanged = true;
		}

		/// <summary>
		/// Editing the source so that it equals the target text forces the work folder on. Both
		/// fields empty also counts as equal, so clearing both checks the box.
		/// </summary>
		private void mSourceFolder_TextChanged(object sender, System.EventArgs e)
		{
			mChanged = true;

			if (mSourceFolder.Text == mTargetFolder.Text)
			{
				mUseWorkFolder.Checked = true;
			}

		}

		/// <summary>
		/// Mirror of the source handler, so the rule holds whichever of the two fields is edited
		/// last.
		/// </summary>
		private void mTargetFolder_TextChanged(object sender, System.EventArgs e)
		{
			mChanged = true;
			if (mTargetFolder.Text == mSourceFolder.Text)
			{
				mUseWorkFolder.Checked = true;
			}
		}

		private void mArchiveFolder_TextChanged(object sender, System.EventArgs e)
		{
			mChanged = true;
		}

		private void mWorkFolder_TextChanged(object sender, System.EventArgs e)
		{
			mChanged = true;
		}

		private void mInputFile_TextChanged(object sender, System.EventArgs e)
		{
			mChanged = true;
		}

		private void mRename_TextChanged(object sender, System.EventArgs e)
		{
			mChanged = true;
		}

		private void mErrorFolder_TextChanged(object sender, System.EventArgs e)
		{
			mChanged = true;
		}
        private void mTempFolder_TextChanged(object sender, EventArgs e)
        {
            mChanged = true;
        }
		
		private void mLogFile_TextChanged(object sender, System.EventArgs e)
		{
			mChanged = true;
		}

		private void mDeleteFilesOnSuccess_CheckedChanged(object sender, EventArgs e)
		{
			mChanged = true;
		}

        /// <summary>
        /// Any non-empty filter expression forces the work folder on; clearing the expression
        /// leaves the box as it is.
        /// </summary>
        private void mFilterType_TextChanged(object sender, EventArgs e)
        {
            mChanged = true;
            if (mFilterType.Text != string.Empty)             mUseWorkFolder.Checked = true;
        }

        /// <summary>
        /// Prevents unchecking while source and target text match. Re-checking here raises
        /// CheckedChanged once more, but that nested call finds the box already checked, so the
        /// recursion stops after one level.
        /// </summary>
        private void mUseWorkFolder_CheckedChanged(object sender, EventArgs e)
        {
            mChanged = true;
            if (mSourceFolder.Text == mTargetFolder.Text)                mUseWorkFolder.Checked = true;
        }

        /// <summary>
        /// Runs when focus leaves the CSV log box and accepts only names ending in TXT or CSV,
        /// compared case-insensitively. Other names show a warning and clear the box, and the clear
        /// marks the job changed through the shared handler.
        /// </summary>
        private void mCSVLogFile_Leave(object sender, EventArgs e)
        {
            if (mCSVLogFile.Text != null && mCSVLogFile.Text.Length > 0)
            {
                // Takes everything after the last dot. With no dot, LastIndexOf gives -1, so the
                // whole text is kept; "log" becomes "LOG" and is rejected, while "run.csv" yields
                // "csv" and passes.
                string ext = mCSVLogFile.Text.Substring(mCSVLogFile.Text.LastIndexOf('.') + 1);
                if (ext.Trim().ToUpper() != "TXT" && ext.Trim().ToUpper() != "CSV")
                {
                    MessageBox.Show("Please select a *.csv file", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    mCSVLogFile.Text = null;
                }
            }
        }

        /// <summary>
        /// Same extension check as the CSV log box, run when focus leaves the log file box. A
        /// rejected name is cleared, which fires mLogFile_TextChanged and sets mChanged.
        /// </summary>
        private void mLogFile_Leave(object sender, EventArgs e)
        {
            if (mLogFile.Text != null && mLogFile.Text.Length > 0)
            {
                // A dot in a folder name counts too: for "C:\logs.v2\run", the text after the last
                // dot is "v2\run", so the name is rejected.
                string ext = mLogFile.Text.Substring(mLogFile.Text.LastIndexOf('.') + 1);
                if (ext.Trim().ToUpper() != "TXT" && ext.Trim().ToUpper() != "CSV")
                {
                    MessageBox.Show("Please select a *.txt file", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    mLogFile.Text = null;
                }
            }
        }

        /// <summary>
        /// Index 2 is "Take no Action ", which greys out Retain Folder Structure; any other choice
        /// enables it again. The checkbox's Checked value is left untouched either way.
        /// </summary>
        private void mInError_SelectedIndexChanged(object sender, EventArgs e)
        {
            mChanged = true;
            if (mInError.SelectedIndex==2)
                mReturnStructure.Enabled = false;                   
            else
                mReturnStructure.Enabled = true;   
        }

	}
}
