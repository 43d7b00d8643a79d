namespace Welsavex.Autobahn.Administration.UserControls
{
    partial class QuickJob
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuickJob));
            this.gbOption = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.ckbOcroutputFiles = new System.Windows.Forms.CheckBox();
            this.cmbDespeckle = new System.Windows.Forms.ComboBox();
            this.cmbGraphicsProc = new System.Windows.Forms.ComboBox();
            this.ckbAutorotate = new System.Windows.Forms.CheckBox();
            this.cmbTextFiles = new System.Windows.Forms.ComboBox();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            this.ckbTextFile = new System.Windows.Forms.CheckBox();
            this.ckbDeskew = new System.Windows.Forms.CheckBox();
            this.lbExImage = new System.Windows.Forms.Label();
            this.cmbExtractimages = new System.Windows.Forms.ComboBox();
            this.ckbCreatefolders = new System.Windows.Forms.CheckBox();
            this.lbAdFlags = new System.Windows.Forms.Label();
            this.txtAdvancedFlags = new System.Windows.Forms.TextBox();
            this.ckbContinueonError = new System.Windows.Forms.CheckBox();
            this.ckbPDFA = new System.Windows.Forms.CheckBox();
            this.ss = new System.Windows.Forms.GroupBox();
            this.lbPages = new System.Windows.Forms.Label();
            this.txtSplitrePeatingRange = new System.Windows.Forms.TextBox();
            this.lbReEvery = new System.Windows.Forms.Label();
            this.lbEg = new System.Windows.Forms.Label();
            this.txtSplitrange = new System.Windows.Forms.TextBox();
            this.lbRanges = new System.Windows.Forms.Label();
            this.cmbSplit = new System.Windows.Forms.ComboBox();
            this.txtEdit = new System.Windows.Forms.TextBox();
            this.btnEdit = new System.Windows.Forms.Button();
            this.gbTaskLog = new System.Windows.Forms.GroupBox();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.gbPDFToTiff = new System.Windows.Forms.GroupBox();
            this.txtTIFFResolution = new System.Windows.Forms.TextBox();
            this.lbResolution = new System.Windows.Forms.Label();
            this.cmbTIFFCompression = new System.Windows.Forms.ComboBox();
            this.lbCompression = new System.Windows.Forms.Label();
            this.gbExtractText = new System.Windows.Forms.GroupBox();
            this.txtPageSeparator = new System.Windows.Forms.TextBox();
            this.lbpageSeparator = new System.Windows.Forms.Label();
            this.txtToPage = new System.Windows.Forms.TextBox();
            this.lbTo = new System.Windows.Forms.Label();
            this.txtFromPage = new System.Windows.Forms.TextBox();
            this.lpages = new System.Windows.Forms.Label();
            this.lbSelectTask = new System.Windows.Forms.Label();
            this.lbSource = new System.Windows.Forms.Label();
            this.lbDestination = new System.Windows.Forms.Label();
            this.lbOutputFile = new System.Windows.Forms.Label();
            this.cmbSource = new System.Windows.Forms.ComboBox();
            this.txtTarget = new System.Windows.Forms.TextBox();
            this.txtOutput = new System.Windows.Forms.TextBox();
            this.ckbSource = new System.Windows.Forms.CheckBox();
            this.btnExplor = new System.Windows.Forms.Button();
            this.btnMoreOptions = new System.Windows.Forms.Button();
            this.txtSource = new System.Windows.Forms.TextBox();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnRun = new System.Windows.Forms.Button();
            this.JobDefinition = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.cmbOperation = new System.Windows.Forms.ComboBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pbFolder = new System.Windows.Forms.PictureBox();
            this.pbSource = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pbDestination = new System.Windows.Forms.PictureBox();
            this.gbOtherOptions = new System.Windows.Forms.GroupBox();
            this.ckbMRC = new System.Windows.Forms.CheckBox();
            this.ckbJBIG2 = new System.Windows.Forms.CheckBox();
            this.gbImageOptions = new System.Windows.Forms.GroupBox();
            this.ckbRetainMetadata = new System.Windows.Forms.CheckBox();
            this.ckbRetainBookmarks = new System.Windows.Forms.CheckBox();
            this.cmbPDFDPI = new System.Windows.Forms.ComboBox();
            this.lbPDFDPI = new System.Windows.Forms.Label();
            this.cmbNoImage = new System.Windows.Forms.ComboBox();
            this.lbNoImage = new System.Windows.Forms.Label();
            this.picProgressbar = new System.Windows.Forms.PictureBox();
            this.gbOption.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.ss.SuspendLayout();
            this.gbTaskLog.SuspendLayout();
            this.gbPDFToTiff.SuspendLayout();
            this.gbExtractText.SuspendLayout();
            this.JobDefinition.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbFolder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSource)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDestination)).BeginInit();
            this.gbOtherOptions.SuspendLayout();
            this.gbImageOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picProgressbar)).BeginInit();
            this.SuspendLayout();
            // 
            // gbOption
            // 
            this.gbOption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbOption.Controls.Add(this.tableLayoutPanel2);
            this.gbOption.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.gbOption.Location = new System.Drawing.Point(2, 141);
            this.gbOption.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.gbOption.Name = "gbOption";
            this.gbOption.Padding = new System.Windows.Forms.Padding(7, 3, 7, 3);
            this.gbOption.Size = new System.Drawing.Size(902, 76);
            this.gbOption.TabIndex = 1;
            this.gbOption.TabStop = false;
            this.gbOption.Tag = "";
            this.gbOption.Text = "OCR Options";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 4;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 385F));
            this.tableLayoutPanel2.Controls.Add(this.ckbOcroutputFiles, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.cmbDespeckle, 3, 1);
            this.tableLayoutPanel2.Controls.Add(this.cmbGraphicsProc, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.ckbAutorotate, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.cmbTextFiles, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.cmbLanguage, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.ckbTextFile, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.ckbDeskew, 1, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(7, 15);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(888, 58);
            this.tableLayoutPanel2.TabIndex = 8;
            // 
            // ckbOcroutputFiles
            // 
            this.ckbOcroutputFiles.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ckbOcroutputFiles.AutoSize = true;
            this.ckbOcroutputFiles.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.ckbOcroutputFiles.Location = new System.Drawing.Point(3, 6);
            this.ckbOcroutputFiles.Name = "ckbOcroutputFiles";
            this.ckbOcroutputFiles.Size = new System.Drawing.Size(104, 17);
            this.ckbOcroutputFiles.TabIndex = 0;
            this.ckbOcroutputFiles.Tag = "";
            this.ckbOcroutputFiles.Text = "Searchable PDF";
            this.ckbOcroutputFiles.UseVisualStyleBackColor = true;
            this.ckbOcroutputFiles.CheckedChanged += new System.EventHandler(this.ckbOcroutputFiles_CheckedChanged);
            // 
            // cmbDespeckle
            // 
            this.cmbDespeckle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDespeckle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.cmbDespeckle.FormattingEnabled = true;
            this.cmbDespeckle.Location = new System.Drawing.Point(503, 32);
            this.cmbDespeckle.MaxDropDownItems = 25;
            this.cmbDespeckle.Name = "cmbDespeckle";
            this.cmbDespeckle.Size = new System.Drawing.Size(308, 21);
            this.cmbDespeckle.TabIndex = 7;
            this.cmbDespeckle.Tag = "";
            // 
            // cmbGraphicsProc
            // 
            this.cmbGraphicsProc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGraphicsProc.Enabled = false;
            this.cmbGraphicsProc.FormattingEnabled = true;
            this.cmbGraphicsProc.Location = new System.Drawing.Point(503, 3);
            this.cmbGraphicsProc.Name = "cmbGraphicsProc";
            this.cmbGraphicsProc.Size = new System.Drawing.Size(308, 21);
            this.cmbGraphicsProc.TabIndex = 3;
            // 
            // ckbAutorotate
            // 
            this.ckbAutorotate.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ckbAutorotate.AutoSize = true;
            this.ckbAutorotate.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.ckbAutorotate.Location = new System.Drawing.Point(3, 35);
            this.ckbAutorotate.Name = "ckbAutorotate";
            this.ckbAutorotate.Size = new System.Drawing.Size(83, 17);
            this.ckbAutorotate.TabIndex = 4;
            this.ckbAutorotate.Tag = "";
            this.ckbAutorotate.Text = "Auto Rotate";
            this.ckbAutorotate.UseVisualStyleBackColor = true;
            // 
            // cmbTextFiles
            // 
            this.cmbTextFiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTextFiles.Enabled = false;
            this.cmbTextFiles.FormattingEnabled = true;
            this.cmbTextFiles.Location = new System.Drawing.Point(303, 3);
            this.cmbTextFiles.Name = "cmbTextFiles";
            this.cmbTextFiles.Size = new System.Drawing.Size(182, 21);
            this.cmbTextFiles.TabIndex = 2;
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguage.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.cmbLanguage.FormattingEnabled = true;
            this.cmbLanguage.Location = new System.Drawing.Point(303, 32);
            this.cmbLanguage.MaxDropDownItems = 50;
            this.cmbLanguage.Name = "cmbLanguage";
            this.cmbLanguage.Size = new System.Drawing.Size(182, 21);
            this.cmbLanguage.TabIndex = 6;
            this.cmbLanguage.Tag = "";
            // 
            // ckbTextFile
            // 
            this.ckbTextFile.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ckbTextFile.AutoSize = true;
            this.ckbTextFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.ckbTextFile.Location = new System.Drawing.Point(163, 6);
            this.ckbTextFile.Name = "ckbTextFile";
            this.ckbTextFile.Size = new System.Drawing.Size(101, 17);
            this.ckbTextFile.TabIndex = 1;
            this.ckbTextFile.Tag = "";
            this.ckbTextFile.Text = "OCR to TextFile";
            this.ckbTextFile.UseVisualStyleBackColor = true;
            this.ckbTextFile.CheckedChanged += new System.EventHandler(this.ckbTextFile_CheckedChanged);
            // 
            // ckbDeskew
            // 
            this.ckbDeskew.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ckbDeskew.AutoSize = true;
            this.ckbDeskew.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.ckbDeskew.Location = new System.Drawing.Point(163, 35);
            this.ckbDeskew.Name = "ckbDeskew";
            this.ckbDeskew.Size = new System.Drawing.Size(65, 17);
            this.ckbDeskew.TabIndex = 5;
            this.ckbDeskew.Tag = "";
            this.ckbDeskew.Text = "Deskew";
            this.ckbDeskew.UseVisualStyleBackColor = true;
            // 
            // lbExImage
            // 
            this.lbExImage.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbExImage.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.lbExImage.Location = new System.Drawing.Point(7, 16);
            this.lbExImage.Name = "lbExImage";
            this.lbExImage.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.lbExImage.Size = new System.Drawing.Size(101, 30);
            this.lbExImage.TabIndex = 0;
            this.lbExImage.Tag = "1";
            this.lbExImage.Text = "Image Method";
            // 
            // cmbExtractimages
            // 
            this.cmbExtractimages.Dock = System.Windows.Forms.DockStyle.Left;
            this.cmbExtractimages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExtractimages.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.cmbExtractimages.FormattingEnabled = true;
            this.cmbExtractimages.Location = new System.Drawing.Point(108, 16);
            this.cmbExtractimages.Name = "cmbExtractimages";
            this.cmbExtractimages.Size = new System.Drawing.Size(95, 21);
            this.cmbExtractimages.TabIndex = 1;
            this.cmbExtractimages.Tag = "";
            // 
            // ckbCreatefolders
            // 
            this.ckbCreatefolders.AutoSize = true;
            this.ckbCreatefolders.Checked = true;
            this.ckbCreatefolders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbCreatefolders.Dock = System.Windows.Forms.DockStyle.Left;
            this.ckbCreatefolders.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.ckbCreatefolders.Location = new System.Drawing.Point(7, 15);
            this.ckbCreatefolders.Name = "ckbCreatefolders";
            this.ckbCreatefolders.Size = new System.Drawing.Size(94, 26);
            this.ckbCreatefolders.TabIndex = 0;
            this.ckbCreatefolders.Tag = "";
            this.ckbCreatefolders.Text = "Create Folders";
            this.ckbCreatefolders.UseVisualStyleBackColor = true;
            // 
            // lbAdFlags
            // 
            this.lbAdFlags.AutoSize = true;
            this.lbAdFlags.Dock = System.Windows.Forms.DockStyle.Right;
            this.lbAdFlags.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.lbAdFlags.Location = new System.Drawing.Point(662, 15);
            this.lbAdFlags.Name = "lbAdFlags";
            this.lbAdFlags.Size = new System.Drawing.Size(84, 13);
            this.lbAdFlags.TabIndex = 5;
            this.lbAdFlags.Tag = "1";
            this.lbAdFlags.Text = "Advanced Flags";
            // 
            // txtAdvancedFlags
            // 
            this.txtAdvancedFlags.Dock = System.Windows.Forms.DockStyle.Right;
            this.txtAdvancedFlags.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.txtAdvancedFlags.Location = new System.Drawing.Point(746, 15);
            this.txtAdvancedFlags.Name = "txtAdvancedFlags";
            this.txtAdvancedFlags.Size = new System.Drawing.Size(148, 19);
            this.txtAdvancedFlags.TabIndex = 6;
            this.txtAdvancedFlags.Tag = "";
            // 
            // ckbContinueonError
            // 
            this.ckbContinueonError.AutoSize = true;
            this.ckbContinueonError.Checked = true;
            this.ckbContinueonError.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckbContinueonError.Dock = System.Windows.Forms.DockStyle.Left;
            this.ckbContinueonError.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.ckbContinueonError.Location = new System.Drawing.Point(280, 15);
            this.ckbContinueonError.Name = "ckbContinueonError";
            this.ckbContinueonError.Size = new System.Drawing.Size(108, 26);
            this.ckbContinueonError.TabIndex = 4;
            this.ckbContinueonError.Tag = "";
            this.ckbContinueonError.Text = "Continue on Error";
            this.ckbContinueonError.UseVisualStyleBackColor = true;
            // 
            // ckbPDFA
            // 
            this.ckbPDFA.AutoSize = true;
            this.ckbPDFA.Dock = System.Windows.Forms.DockStyle.Left;
            this.ckbPDFA.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.ckbPDFA.Location = new System.Drawing.Point(101, 15);
            this.ckbPDFA.Name = "ckbPDFA";
            this.ckbPDFA.Size = new System.Drawing.Size(74, 26);
            this.ckbPDFA.TabIndex = 1;
            this.ckbPDFA.Tag = "";
            this.ckbPDFA.Text = "PDF/A-1b";
            this.ckbPDFA.UseVisualStyleBackColor = true;
            // 
            // ss
            // 
            this.ss.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ss.Controls.Add(this.lbPages);
            this.ss.Controls.Add(this.txtSplitrePeatingRange);
            this.ss.Controls.Add(this.lbReEvery);
            this.ss.Controls.Add(this.lbEg);
            this.ss.Controls.Add(this.txtSplitrange);
            this.ss.Controls.Add(this.lbRanges);
            this.ss.Controls.Add(this.cmbSplit);
            this.ss.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.ss.Location = new System.Drawing.Point(2, 318);
            this.ss.Margin = new System.Windows.Forms.Padding(3, 3, 2, 3);
            this.ss.Name = "ss";
            this.ss.Padding = new System.Windows.Forms.Padding(7, 3, 7, 3);
            this.ss.Size = new System.Drawing.Size(902, 45);
            this.ss.TabIndex = 4;
            this.ss.TabStop = false;
            this.ss.Text = "Split Option";
            // 
            // lbPages
            // 
            this.lbPages.AutoSize = true;
            this.lbPages.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbPages.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.lbPages.Location = new System.Drawing.Point(623, 15);
            this.lbPages.Name = "lbPages";
            this.lbPages.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.lbPages.Size = new System.Drawing.Size(36, 16);
            this.lbPages.TabIndex = 6;
            this.lbPages.Tag = "1";
            this.lbPages.Text = "pages";
            // 
            // txtSplitrePeatingRange
            // 
            this.txtSplitrePeatingRange.Dock = System.Windows.Forms.DockStyle.Left;
            this.txtSplitrePeatingRange.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.txtSplitrePeatingRange.Location = new System.Drawing.Point(549, 15);
            this.txtSplitrePeatingRange.Name = "txtSplitrePeatingRange";
            this.txtSplitrePeatingRange.Size = new System.Drawing.Size(74, 19);
            this.txtSplitrePeatingRange.TabIndex = 5;
            this.txtSplitrePeatingRange.Tag = "";
            // 
            // lbReEvery
            // 
            this.lbReEvery.AutoSize = true;
            this.lbReEvery.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbReEvery.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.lbReEvery.Location = new System.Drawing.Point(467, 15);
            this.lbReEvery.Name = "lbReEvery";
            this.lbReEvery.Padding = new System.Windows.Forms.Padding(10, 3, 0, 0);
            this.lbReEvery.Size = new System.Drawing.Size(82, 16);
            this.lbReEvery.TabIndex = 4;
            this.lbReEvery.Tag = "1";
            this.lbReEvery.Text = "Repeat Every";
            // 
            // lbEg
            // 
            this.lbEg.AutoSize = true;
            this.lbEg.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbEg.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.lbEg.Location = new System.Drawing.Point(409, 15);
            this.lbEg.Name = "lbEg";
            this.lbEg.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.lbEg.Size = new System.Drawing.Size(58, 16);
            this.lbEg.TabIndex = 3;
            this.lbEg.Tag = "1";
            this.lbEg.Text = "[eg 1,3-10]";
            // 
            // txtSplitrange
            // 
            this.txtSplitrange.Dock = System.Windows.Forms.DockStyle.Left;
            this.txtSplitrange.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.txtSplitrange.Location = new System.Drawing.Point(293, 15);
            this.txtSplitrange.Name = "txtSplitrange";
            this.txtSplitrange.Size = new System.Drawing.Size(116, 19);
            this.txtSplitrange.TabIndex = 2;
            this.txtSplitrange.Tag = "";
            // 
            // lbRanges
            // 
            this.lbRanges.AutoSize = true;
            this.lbRanges.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbRanges.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.lbRanges.Location = new System.Drawing.Point(239, 15);
            this.lbRanges.Name = "lbRanges";
            this.lbRanges.Padding = new System.Windows.Forms.Padding(10, 3, 0, 0);
            this.lbRanges.Size = new System.Drawing.Size(54, 16);
            this.lbRanges.TabIndex = 1;
            this.lbRanges.Tag = "1";
            this.lbRanges.Text = "Ranges";
            // 
            // cmbSplit
            // 
            this.cmbSplit.Dock = System.Windows.Forms.DockStyle.Left;
            this.cmbSplit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSplit.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.cmbSplit.FormattingEnabled = true;
            this.cmbSplit.Location = new System.Drawing.Point(7, 15);
            this.cmbSplit.Name = "cmbSplit";
            this.cmbSplit.Size = new System.Drawing.Size(232, 21);
            this.cmbSplit.TabIndex = 0;
            this.cmbSplit.Tag = "1";
            this.cmbSplit.SelectedIndexChanged += new System.EventHandler(this.cmbSplit_SelectedIndexChanged);
            // 
            // txtEdit
            // 
            this.txtEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEdit.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.txtEdit.Location = new System.Drawing.Point(8, 418);
            this.txtEdit.Name = "txtEdit";
            this.txtEdit.Size = new System.Drawing.Size(828, 19);
            this.txtEdit.TabIndex = 6;
            this.txtEdit.Tag = "38";
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEdit.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnEdit.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.btnEdit.Location = new System.Drawing.Point(839, 416);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(61, 25);
            this.btnEdit.TabIndex = 7;
            this.btnEdit.Tag = "39";
            this.btnEdit.Text = "Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // gbTaskLog
            // 
            this.gbTaskLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbTaskLog.Controls.Add(this.txtLog);
            this.gbTaskLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.gbTaskLog.Location = new System.Drawing.Point(2, 457);
            this.gbTaskLog.Name = "gbTaskLog";
            this.gbTaskLog.Padding = new System.Windows.Forms.Padding(7, 3, 7, 3);
            this.gbTaskLog.Size = new System.Drawing.Size(902, 329);
            this.gbTaskLog.TabIndex = 8;
            this.gbTaskLog.TabStop = false;
            this.gbTaskLog.Tag = "1";
            this.gbTaskLog.Text = "Task Log";
            // 
            // txtLog
            // 
            this.txtLog.AllowDrop = true;
            this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLog.BackColor = System.Drawing.SystemColors.Window;
            this.txtLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.txtLog.Location = new System.Drawing.Point(12, 18);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtLog.Size = new System.Drawing.Size(879, 298);
            this.txtLog.TabIndex = 0;
            this.txtLog.Tag = "40";
            this.txtLog.TextChanged += new System.EventHandler(this.txtLog_TextChanged);
            // 
            // gbPDFToTiff
            // 
            this.gbPDFToTiff.AutoSize = true;
            this.gbPDFToTiff.Controls.Add(this.txtTIFFResolution);
            this.gbPDFToTiff.Controls.Add(this.lbResolution);
            this.gbPDFToTiff.Controls.Add(this.cmbTIFFCompression);
            this.gbPDFToTiff.Controls.Add(this.lbCompression);
            this.gbPDFToTiff.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.gbPDFToTiff.Location = new System.Drawing.Point(2, 266);
            this.gbPDFToTiff.Name = "gbPDFToTiff";
            this.gbPDFToTiff.Size = new System.Drawing.Size(503, 47);
            this.gbPDFToTiff.TabIndex = 3;
            this.gbPDFToTiff.TabStop = false;
            this.gbPDFToTiff.Text = "PDF to TIFF Options";
            // 
            // txtTIFFResolution
            // 
            this.txtTIFFResolution.AcceptsTab = true;
            this.txtTIFFResolution.Dock = System.Windows.Forms.DockStyle.Left;
            this.txtTIFFResolution.Location = new System.Drawing.Point(392, 15);
            this.txtTIFFResolution.Name = "txtTIFFResolution";
            this.txtTIFFResolution.Size = new System.Drawing.Size(51, 19);
            this.txtTIFFResolution.TabIndex = 25;
            this.txtTIFFResolution.Text = "200";
            // 
            // lbResolution
            // 
            this.lbResolution.AutoSize = true;
            this.lbResolution.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbResolution.Location = new System.Drawing.Point(298, 15);
            this.lbResolution.Name = "lbResolution";
            this.lbResolution.Padding = new System.Windows.Forms.Padding(10, 2, 0, 0);
            this.lbResolution.Size = new System.Drawing.Size(94, 15);
            this.lbResolution.TabIndex = 2;
            this.lbResolution.Text = "Resolution (DPI)";
            // 
            // cmbTIFFCompression
            // 
            this.cmbTIFFCompression.Dock = System.Windows.Forms.DockStyle.Left;
            this.cmbTIFFCompression.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTIFFCompression.FormattingEnabled = true;
            this.cmbTIFFCompression.Location = new System.Drawing.Point(95, 15);
            this.cmbTIFFCompression.Name = "cmbTIFFCompression";
            this.cmbTIFFCompression.Size = new System.Drawing.Size(203, 21);
            this.cmbTIFFCompression.TabIndex = 24;
            // 
            // lbCompression
            // 
            this.lbCompression.AutoSize = true;
            this.lbCompression.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbCompression.Location = new System.Drawing.Point(3, 15);
            this.lbCompression.Name = "lbCompression";
            this.lbCompression.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.lbCompression.Size = new System.Drawing.Size(92, 17);
            this.lbCompression.TabIndex = 0;
            this.lbCompression.Text = "TIFF Compression";
            // 
            // gbExtractText
            // 
            this.gbExtractText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbExtractText.AutoSize = true;
            this.gbExtractText.Controls.Add(this.txtPageSeparator);
            this.gbExtractText.Controls.Add(this.lbpageSeparator);
            this.gbExtractText.Controls.Add(this.txtToPage);
            this.gbExtractText.Controls.Add(this.lbTo);
            this.gbExtractText.Controls.Add(this.txtFromPage);
            this.gbExtractText.Controls.Add(this.lpages);
            this.gbExtractText.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.gbExtractText.Location = new System.Drawing.Point(514, 266);
            this.gbExtractText.Name = "gbExtractText";
            this.gbExtractText.Padding = new System.Windows.Forms.Padding(7, 3, 7, 3);
            this.gbExtractText.Size = new System.Drawing.Size(389, 47);
            this.gbExtractText.TabIndex = 30;
            this.gbExtractText.TabStop = false;
            this.gbExtractText.Text = "Extract Text Options";
            // 
            // txtPageSeparator
            // 
            this.txtPageSeparator.Dock = System.Windows.Forms.DockStyle.Left;
            this.txtPageSeparator.Location = new System.Drawing.Point(238, 15);
            this.txtPageSeparator.Name = "txtPageSeparator";
            this.txtPageSeparator.Size = new System.Drawing.Size(58, 19);
            this.txtPageSeparator.TabIndex = 28;
            // 
            // lbpageSeparator
            // 
            this.lbpageSeparator.AutoSize = true;
            this.lbpageSeparator.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbpageSeparator.Location = new System.Drawing.Point(147, 15);
            this.lbpageSeparator.Name = "lbpageSeparator";
            this.lbpageSeparator.Padding = new System.Windows.Forms.Padding(10, 2, 0, 0);
            this.lbpageSeparator.Size = new System.Drawing.Size(91, 15);
            this.lbpageSeparator.TabIndex = 4;
            this.lbpageSeparator.Text = "Page Separator";
            // 
            // txtToPage
            // 
            this.txtToPage.Dock = System.Windows.Forms.DockStyle.Left;
            this.txtToPage.Location = new System.Drawing.Point(103, 15);
            this.txtToPage.Name = "txtToPage";
            this.txtToPage.Size = new System.Drawing.Size(44, 19);
            this.txtToPage.TabIndex = 27;
            // 
            // lbTo
            // 
            this.lbTo.AutoSize = true;
            this.lbTo.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbTo.Location = new System.Drawing.Point(83, 15);
            this.lbTo.Name = "lbTo";
            this.lbTo.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.lbTo.Size = new System.Drawing.Size(20, 15);
            this.lbTo.TabIndex = 2;
            this.lbTo.Text = "To";
            // 
            // txtFromPage
            // 
            this.txtFromPage.Dock = System.Windows.Forms.DockStyle.Left;
            this.txtFromPage.Location = new System.Drawing.Point(44, 15);
            this.txtFromPage.Name = "txtFromPage";
            this.txtFromPage.Size = new System.Drawing.Size(39, 19);
            this.txtFromPage.TabIndex = 26;
            // 
            // lpages
            // 
            this.lpages.AutoSize = true;
            this.lpages.Dock = System.Windows.Forms.DockStyle.Left;
            this.lpages.Location = new System.Drawing.Point(7, 15);
            this.lpages.Name = "lpages";
            this.lpages.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.lpages.Size = new System.Drawing.Size(37, 15);
            this.lpages.TabIndex = 0;
            this.lpages.Text = "Pages";
            // 
            // lbSelectTask
            // 
            this.lbSelectTask.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbSelectTask.AutoSize = true;
            this.lbSelectTask.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.lbSelectTask.Location = new System.Drawing.Point(3, 8);
            this.lbSelectTask.Name = "lbSelectTask";
            this.lbSelectTask.Size = new System.Drawing.Size(119, 13);
            this.lbSelectTask.TabIndex = 0;
            this.lbSelectTask.Tag = "1";
            this.lbSelectTask.Text = "Select Task";
            this.lbSelectTask.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbSource
            // 
            this.lbSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbSource.AutoSize = true;
            this.lbSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.lbSource.Location = new System.Drawing.Point(3, 38);
            this.lbSource.Name = "lbSource";
            this.lbSource.Size = new System.Drawing.Size(119, 13);
            this.lbSource.TabIndex = 3;
            this.lbSource.Tag = "1";
            this.lbSource.Text = "Source";
            this.lbSource.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbDestination
            // 
            this.lbDestination.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDestination.AutoSize = true;
            this.lbDestination.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.lbDestination.Location = new System.Drawing.Point(3, 68);
            this.lbDestination.Name = "lbDestination";
            this.lbDestination.Size = new System.Drawing.Size(119, 13);
            this.lbDestination.TabIndex = 5;
            this.lbDestination.Tag = "1";
            this.lbDestination.Text = "Destination";
            this.lbDestination.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbOutputFile
            // 
            this.lbOutputFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbOutputFile.AutoSize = true;
            this.lbOutputFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.lbOutputFile.Location = new System.Drawing.Point(3, 100);
            this.lbOutputFile.Name = "lbOutputFile";
            this.lbOutputFile.Size = new System.Drawing.Size(119, 13);
            this.lbOutputFile.TabIndex = 9;
            this.lbOutputFile.Tag = "1";
            this.lbOutputFile.Text = "Output File(s)";
            this.lbOutputFile.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbSource
            // 
            this.cmbSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.cmbSource.FormattingEnabled = true;
            this.cmbSource.Location = new System.Drawing.Point(551, 4);
            this.cmbSource.Name = "cmbSource";
            this.cmbSource.Size = new System.Drawing.Size(164, 21);
            this.cmbSource.TabIndex = 2;
            this.cmbSource.Tag = "";
            this.cmbSource.SelectedIndexChanged += new System.EventHandler(this.cmbSource_SelectedIndexChanged);
            // 
            // txtTarget
            // 
            this.txtTarget.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtTarget.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.txtTarget.Location = new System.Drawing.Point(0, 0);
            this.txtTarget.Name = "txtTarget";
            this.txtTarget.Size = new System.Drawing.Size(417, 19);
            this.txtTarget.TabIndex = 6;
            this.txtTarget.Tag = "";
            this.txtTarget.TextChanged += new System.EventHandler(this.txtTarget_TextChanged);
            // 
            // txtOutput
            // 
            this.txtOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtOutput.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.txtOutput.Location = new System.Drawing.Point(128, 93);
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.Size = new System.Drawing.Size(417, 19);
            this.txtOutput.TabIndex = 10;
            this.txtOutput.Tag = "";
            // 
            // ckbSource
            // 
            this.ckbSource.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ckbSource.AutoSize = true;
            this.ckbSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.ckbSource.Location = new System.Drawing.Point(551, 66);
            this.ckbSource.Name = "ckbSource";
            this.ckbSource.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.ckbSource.Size = new System.Drawing.Size(109, 17);
            this.ckbSource.TabIndex = 7;
            this.ckbSource.Tag = "";
            this.ckbSource.Text = "Same as Source";
            this.ckbSource.UseVisualStyleBackColor = true;
            this.ckbSource.CheckedChanged += new System.EventHandler(this.ckbSource_CheckedChanged);
            // 
            // btnExplor
            // 
            this.btnExplor.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
            this.btnExplor.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.btnExplor.Location = new System.Drawing.Point(743, 63);
            this.btnExplor.Name = "btnExplor";
            this.btnExplor.Size = new System.Drawing.Size(142, 24);
            this.btnExplor.TabIndex = 8;
            this.btnExplor.Tag = "1";
            this.btnExplor.Text = "Explore Destination";
            this.btnExplor.UseVisualStyleBackColor = true;
            this.btnExplor.Click += new System.EventHandler(this.btnExplor_Click);
            // 
            // btnMoreOptions
            // 
            this.btnMoreOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
            this.btnMoreOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.btnMoreOptions.Location = new System.Drawing.Point(743, 94);
            this.btnMoreOptions.Name = "btnMoreOptions";
            this.btnMoreOptions.Size = new System.Drawing.Size(142, 24);
            this.btnMoreOptions.TabIndex = 11;
            this.btnMoreOptions.Tag = "1";
            this.btnMoreOptions.Text = "More Options";
            this.btnMoreOptions.UseVisualStyleBackColor = true;
            this.btnMoreOptions.Click += new System.EventHandler(this.btnMoreOptions_Click);
            // 
            // txtSource
            // 
            this.txtSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.txtSource.Location = new System.Drawing.Point(0, 0);
            this.txtSource.Name = "txtSource";
            this.txtSource.Size = new System.Drawing.Size(417, 19);
            this.txtSource.TabIndex = 4;
            this.txtSource.TextChanged += new System.EventHandler(this.txtSource_TextChanged);
            // 
            // btnStop
            // 
            this.btnStop.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
            this.btnStop.Image = ((System.Drawing.Image)(resources.GetObject("btnStop.Image")));
            this.btnStop.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnStop.Location = new System.Drawing.Point(743, 33);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(142, 24);
            this.btnStop.TabIndex = 13;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnRun
            // 
            this.btnRun.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
            this.btnRun.Image = ((System.Drawing.Image)(resources.GetObject("btnRun.Image")));
            this.btnRun.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnRun.Location = new System.Drawing.Point(743, 3);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(142, 24);
            this.btnRun.TabIndex = 12;
            this.btnRun.Text = "Run";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // JobDefinition
            // 
            this.JobDefinition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.JobDefinition.Controls.Add(this.tableLayoutPanel1);
            this.JobDefinition.Cursor = System.Windows.Forms.Cursors.Default;
            this.JobDefinition.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.JobDefinition.Location = new System.Drawing.Point(2, 0);
            this.JobDefinition.Name = "JobDefinition";
            this.JobDefinition.Padding = new System.Windows.Forms.Padding(7, 3, 7, 3);
            this.JobDefinition.Size = new System.Drawing.Size(902, 141);
            this.JobDefinition.TabIndex = 0;
            this.JobDefinition.TabStop = false;
            this.JobDefinition.Tag = "";
            this.JobDefinition.Text = "Job Definiton";
            this.JobDefinition.VisibleChanged += new System.EventHandler(this.JobDefinition_VisibleChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 125F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 170F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 170F));
            this.tableLayoutPanel1.Controls.Add(this.cmbOperation, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbSource, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lbDestination, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.btnMoreOptions, 3, 3);
            this.tableLayoutPanel1.Controls.Add(this.btnStop, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnExplor, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.btnRun, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbSelectTask, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbOutputFile, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.ckbSource, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.txtOutput, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.cmbSource, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(7, 15);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(888, 123);
            this.tableLayoutPanel1.TabIndex = 18;
            // 
            // cmbOperation
            // 
            this.cmbOperation.CausesValidation = false;
            this.cmbOperation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbOperation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOperation.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.cmbOperation.FormattingEnabled = true;
            this.cmbOperation.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cmbOperation.Location = new System.Drawing.Point(128, 3);
            this.cmbOperation.MaxDropDownItems = 12;
            this.cmbOperation.Name = "cmbOperation";
            this.cmbOperation.Size = new System.Drawing.Size(417, 21);
            this.cmbOperation.TabIndex = 1;
            this.cmbOperation.Tag = "";
            this.cmbOperation.SelectedIndexChanged += new System.EventHandler(this.cmbOperation_SelectedIndexChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.pbFolder);
            this.panel2.Controls.Add(this.pbSource);
            this.panel2.Controls.Add(this.txtSource);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(128, 33);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(417, 24);
            this.panel2.TabIndex = 10;
            // 
            // pbFolder
            // 
            this.pbFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbFolder.Image = ((System.Drawing.Image)(resources.GetObject("pbFolder.Image")));
            this.pbFolder.Location = new System.Drawing.Point(398, 2);
            this.pbFolder.Name = "pbFolder";
            this.pbFolder.Size = new System.Drawing.Size(16, 16);
            this.pbFolder.TabIndex = 16;
            this.pbFolder.TabStop = false;
            this.pbFolder.Click += new System.EventHandler(this.pbFolder_Click);
            // 
            // pbSource
            // 
            this.pbSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbSource.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pbSource.Image = ((System.Drawing.Image)(resources.GetObject("pbSource.Image")));
            this.pbSource.Location = new System.Drawing.Point(398, 2);
            this.pbSource.Name = "pbSource";
            this.pbSource.Size = new System.Drawing.Size(16, 16);
            this.pbSource.TabIndex = 15;
            this.pbSource.TabStop = false;
            this.pbSource.Click += new System.EventHandler(this.pbSource_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pbDestination);
            this.panel1.Controls.Add(this.txtTarget);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(128, 63);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(417, 24);
            this.panel1.TabIndex = 14;
            // 
            // pbDestination
            // 
            this.pbDestination.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbDestination.Image = ((System.Drawing.Image)(resources.GetObject("pbDestination.Image")));
            this.pbDestination.Location = new System.Drawing.Point(398, 2);
            this.pbDestination.Name = "pbDestination";
            this.pbDestination.Size = new System.Drawing.Size(16, 16);
            this.pbDestination.TabIndex = 17;
            this.pbDestination.TabStop = false;
            this.pbDestination.Click += new System.EventHandler(this.pbDestination_Click);
            // 
            // gbOtherOptions
            // 
            this.gbOtherOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbOtherOptions.AutoSize = true;
            this.gbOtherOptions.Controls.Add(this.lbAdFlags);
            this.gbOtherOptions.Controls.Add(this.ckbContinueonError);
            this.gbOtherOptions.Controls.Add(this.ckbMRC);
            this.gbOtherOptions.Controls.Add(this.ckbJBIG2);
            this.gbOtherOptions.Controls.Add(this.ckbPDFA);
            this.gbOtherOptions.Controls.Add(this.ckbCreatefolders);
            this.gbOtherOptions.Controls.Add(this.txtAdvancedFlags);
            this.gbOtherOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.gbOtherOptions.Location = new System.Drawing.Point(2, 368);
            this.gbOtherOptions.Name = "gbOtherOptions";
            this.gbOtherOptions.Padding = new System.Windows.Forms.Padding(7, 3, 7, 3);
            this.gbOtherOptions.Size = new System.Drawing.Size(901, 44);
            this.gbOtherOptions.TabIndex = 5;
            this.gbOtherOptions.TabStop = false;
            this.gbOtherOptions.Text = "Other Options";
            // 
            // ckbMRC
            // 
            this.ckbMRC.AutoSize = true;
            this.ckbMRC.Dock = System.Windows.Forms.DockStyle.Left;
            this.ckbMRC.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.ckbMRC.Location = new System.Drawing.Point(230, 15);
            this.ckbMRC.Name = "ckbMRC";
            this.ckbMRC.Size = new System.Drawing.Size(50, 26);
            this.ckbMRC.TabIndex = 3;
            this.ckbMRC.Tag = "";
            this.ckbMRC.Text = "MRC";
            this.ckbMRC.UseVisualStyleBackColor = true;
            // 
            // ckbJBIG2
            // 
            this.ckbJBIG2.AutoSize = true;
            this.ckbJBIG2.Dock = System.Windows.Forms.DockStyle.Left;
            this.ckbJBIG2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.9F);
            this.ckbJBIG2.Location = new System.Drawing.Point(175, 15);
            this.ckbJBIG2.Name = "ckbJBIG2";
            this.ckbJBIG2.Size = new System.Drawing.Size(55, 26);
            this.ckbJBIG2.TabIndex = 2;
            this.ckbJBIG2.Tag = "";
            this.ckbJBIG2.Text = "JBIG2";
            this.ckbJBIG2.UseVisualStyleBackColor = true;
            // 
            // gbImageOptions
            // 
            this.gbImageOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbImageOptions.AutoSize = true;
            this.gbImageOptions.Controls.Add(this.ckbRetainMetadata);
            this.gbImageOptions.Controls.Add(this.ckbRetainBookmarks);
            this.gbImageOptions.Controls.Add(this.cmbPDFDPI);
            this.gbImageOptions.Controls.Add(this.lbPDFDPI);
            this.gbImageOptions.Controls.Add(this.cmbNoImage);
            this.gbImageOptions.Controls.Add(this.lbNoImage);
            this.gbImageOptions.Controls.Add(this.cmbExtractimages);
            this.gbImageOptions.Controls.Add(this.lbExImage);
            this.gbImageOptions.Location = new System.Drawing.Point(2, 217);
            this.gbImageOptions.Name = "gbImageOptions";
            this.gbImageOptions.Padding = new System.Windows.Forms.Padding(7, 3, 7, 3);
            this.gbImageOptions.Size = new System.Drawing.Size(901, 49);
            this.gbImageOptions.TabIndex = 2;
            this.gbImageOptions.TabStop = false;
            this.gbImageOptions.Text = "PDF OCR Options";
            // 
            // ckbRetainMetadata
            // 
            this.ckbRetainMetadata.AutoSize = true;
            this.ckbRetainMetadata.Dock = System.Windows.Forms.DockStyle.Left;
            this.ckbRetainMetadata.Location = new System.Drawing.Point(638, 16);
            this.ckbRetainMetadata.Name = "ckbRetainMetadata";
            this.ckbRetainMetadata.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.ckbRetainMetadata.Size = new System.Drawing.Size(115, 30);
            this.ckbRetainMetadata.TabIndex = 7;
            this.ckbRetainMetadata.Text = "Retain Metadata";
            this.ckbRetainMetadata.UseVisualStyleBackColor = true;
            // 
            // ckbRetainBookmarks
            // 
            this.ckbRetainBookmarks.AutoSize = true;
            this.ckbRetainBookmarks.Dock = System.Windows.Forms.DockStyle.Left;
            this.ckbRetainBookmarks.Location = new System.Drawing.Point(510, 16);
            this.ckbRetainBookmarks.Name = "ckbRetainBookmarks";
            this.ckbRetainBookmarks.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.ckbRetainBookmarks.Size = new System.Drawing.Size(128, 30);
            this.ckbRetainBookmarks.TabIndex = 6;
            this.ckbRetainBookmarks.Text = "Retain Bookmarks";
            this.ckbRetainBookmarks.UseVisualStyleBackColor = true;
            // 
            // cmbPDFDPI
            // 
            this.cmbPDFDPI.Dock = System.Windows.Forms.DockStyle.Left;
            this.cmbPDFDPI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPDFDPI.Enabled = false;
            this.cmbPDFDPI.FormattingEnabled = true;
            this.cmbPDFDPI.Location = new System.Drawing.Point(436, 16);
            this.cmbPDFDPI.Name = "cmbPDFDPI";
            this.cmbPDFDPI.Size = new System.Drawing.Size(74, 21);
            this.cmbPDFDPI.TabIndex = 5;
            // 
            // lbPDFDPI
            // 
            this.lbPDFDPI.AutoSize = true;
            this.lbPDFDPI.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbPDFDPI.Location = new System.Drawing.Point(401, 16);
            this.lbPDFDPI.Name = "lbPDFDPI";
            this.lbPDFDPI.Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
            this.lbPDFDPI.Size = new System.Drawing.Size(35, 18);
            this.lbPDFDPI.TabIndex = 4;
            this.lbPDFDPI.Text = "DPI";
            // 
            // cmbNoImage
            // 
            this.cmbNoImage.Dock = System.Windows.Forms.DockStyle.Left;
            this.cmbNoImage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNoImage.Enabled = false;
            this.cmbNoImage.FormattingEnabled = true;
            this.cmbNoImage.Location = new System.Drawing.Point(301, 16);
            this.cmbNoImage.Name = "cmbNoImage";
            this.cmbNoImage.Size = new System.Drawing.Size(100, 21);
            this.cmbNoImage.TabIndex = 3;
            // 
            // lbNoImage
            // 
            this.lbNoImage.AutoSize = true;
            this.lbNoImage.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbNoImage.Location = new System.Drawing.Point(203, 16);
            this.lbNoImage.Name = "lbNoImage";
            this.lbNoImage.Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
            this.lbNoImage.Size = new System.Drawing.Size(98, 18);
            this.lbNoImage.TabIndex = 2;
            this.lbNoImage.Text = "Non-Image PDFs";
            // 
            // picProgressbar
            // 
            this.picProgressbar.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.picProgressbar.Image = ((System.Drawing.Image)(resources.GetObject("picProgressbar.Image")));
            this.picProgressbar.InitialImage = ((System.Drawing.Image)(resources.GetObject("picProgressbar.InitialImage")));
            this.picProgressbar.Location = new System.Drawing.Point(330, 443);
            this.picProgressbar.Name = "picProgressbar";
            this.picProgressbar.Size = new System.Drawing.Size(235, 13);
            this.picProgressbar.TabIndex = 1;
            this.picProgressbar.TabStop = false;
            this.picProgressbar.Visible = false;
            // 
            // QuickJob
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.Controls.Add(this.picProgressbar);
            this.Controls.Add(this.gbImageOptions);
            this.Controls.Add(this.gbOtherOptions);
            this.Controls.Add(this.gbExtractText);
            this.Controls.Add(this.gbPDFToTiff);
            this.Controls.Add(this.gbTaskLog);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.txtEdit);
            this.Controls.Add(this.ss);
            this.Controls.Add(this.gbOption);
            this.Controls.Add(this.JobDefinition);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "QuickJob";
            this.Size = new System.Drawing.Size(906, 791);
            this.Load += new System.EventHandler(this.QuickJob_Load);
            this.gbOption.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ss.ResumeLayout(false);
            this.ss.PerformLayout();
            this.gbTaskLog.ResumeLayout(false);
            this.gbTaskLog.PerformLayout();
            this.gbPDFToTiff.ResumeLayout(false);
            this.gbPDFToTiff.PerformLayout();
            this.gbExtractText.ResumeLayout(false);
            this.gbExtractText.PerformLayout();
            this.JobDefinition.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbFolder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSource)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDestination)).EndInit();
            this.gbOtherOptions.ResumeLayout(false);
            this.gbOtherOptions.PerformLayout();
            this.gbImageOptions.ResumeLayout(false);
            this.gbImageOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picProgressbar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox gbOption;
        private System.Windows.Forms.ComboBox cmbExtractimages;
        private System.Windows.Forms.ComboBox cmbDespeckle;
        private System.Windows.Forms.ComboBox cmbLanguage;
        private System.Windows.Forms.GroupBox ss;
        private System.Windows.Forms.TextBox txtSplitrange;
        private System.Windows.Forms.TextBox txtSplitrePeatingRange;
        private System.Windows.Forms.Label lbPages;
        private System.Windows.Forms.Label lbReEvery;
        private System.Windows.Forms.Label lbEg;
        private System.Windows.Forms.Label lbRanges;
        private System.Windows.Forms.ComboBox cmbSplit;
        private System.Windows.Forms.Label lbAdFlags;
        private System.Windows.Forms.Label lbExImage;
        private System.Windows.Forms.TextBox txtAdvancedFlags;
        private System.Windows.Forms.TextBox txtEdit;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.GroupBox gbTaskLog;
        private System.Windows.Forms.TextBox txtLog;
        private System.Windows.Forms.CheckBox ckbContinueonError;
        private System.Windows.Forms.CheckBox ckbAutorotate;
        private System.Windows.Forms.CheckBox ckbPDFA;
        private System.Windows.Forms.CheckBox ckbCreatefolders;
        private System.Windows.Forms.CheckBox ckbTextFile;
        private System.Windows.Forms.CheckBox ckbDeskew;

        private System.Windows.Forms.CheckBox ckbOcroutputFiles;
        private System.Windows.Forms.GroupBox gbPDFToTiff;
        private System.Windows.Forms.TextBox txtTIFFResolution;
        private System.Windows.Forms.Label lbResolution;
        private System.Windows.Forms.ComboBox cmbTIFFCompression;
        private System.Windows.Forms.Label lbCompression;
        private System.Windows.Forms.GroupBox gbExtractText;
        private System.Windows.Forms.Label lpages;
        private System.Windows.Forms.TextBox txtToPage;
        private System.Windows.Forms.Label lbTo;
        private System.Windows.Forms.TextBox txtFromPage;
        private System.Windows.Forms.TextBox txtPageSeparator;
        private System.Windows.Forms.Label lbpageSeparator;
        private System.Windows.Forms.Label lbSelectTask;
        private System.Windows.Forms.Label lbSource;
        private System.Windows.Forms.Label lbDestination;
        private System.Windows.Forms.Label lbOutputFile;
        private System.Windows.Forms.ComboBox cmbSource;
        private System.Windows.Forms.TextBox txtTarget;
        private System.Windows.Forms.TextBox txtOutput;
        private System.Windows.Forms.CheckBox ckbSource;
        private System.Windows.Forms.Button btnExplor;
        private System.Windows.Forms.Button btnMoreOptions;
        private System.Windows.Forms.TextBox txtSource;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnRun;
        private System.Windows.Forms.GroupBox JobDefinition;
        private System.Windows.Forms.PictureBox pbSource;
        private System.Windows.Forms.PictureBox pbDestination;
        private System.Windows.Forms.GroupBox gbOtherOptions;
        private System.Windows.Forms.ComboBox cmbNoImage;
        private System.Windows.Forms.Label lbNoImage;
        private System.Windows.Forms.CheckBox ckbRetainMetadata;
        private System.Windows.Forms.CheckBox ckbRetainBookmarks;
        private System.Windows.Forms.PictureBox pbFolder;
        private System.Windows.Forms.ComboBox cmbGraphicsProc;
        private System.Windows.Forms.ComboBox cmbTextFiles;
        private System.Windows.Forms.Label lbPDFDPI;
        private System.Windows.Forms.ComboBox cmbPDFDPI;
        private System.Windows.Forms.CheckBox ckbJBIG2;
        private System.Windows.Forms.CheckBox ckbMRC;
        private System.Windows.Forms.PictureBox picProgressbar;
        private System.Windows.Forms.GroupBox gbImageOptions;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ComboBox cmbOperation;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    }
}
