/*
 * A WinForms user control that lets an operator define one conversion job, write it as an XML job
 * file, and then either run the command-line engine on it or hand it to the job manager. Selection
 * handlers keep the option controls consistent with the chosen task, source type and split mode,
 * and record the chosen indexes in fields. getFields turns those indexes and the control values
 * into strings on the shared static FilesGet object, which GetEditText, SaveXML and
 * SavetoJobManager then serialise. RunDirectly writes the temp job file and a log file, then
 * starts a worker thread. That thread's Run loop streams the engine's output into the log box and
 * the log file until the output ends or the Stop button sets a flag. loadFile goes the other way
 * and reads a saved job file back into the controls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Xml;
using System.Threading;
using Welsavex.Autobahn.Common;
using System.Management;

namespace Welsavex.Autobahn.Administration.UserControls
{
    public partial class QuickJob : UserControl
    {
        #region Vriable Delcaration

        /// <summary>
        /// Destination folder for the Explore button. It stays null until the destination text
        /// first changes, and while it is null Explorer opens with no folder argument.
        /// </summary>
        private string folderPath = null;
        /// <summary>
        /// Full path of the current run's log file. CreateLogFile sets it and WriteToLogFile
        /// appends to it line by line, so CreateLogFile must run first.
        /// </summary>
        private string logPath = null;
        /// <summary>
        /// Path of this control's temporary job file, a GUID-named XML file in the temp directory
        /// chosen on load. GetEditText rewrites it, the engine receives it on the command line, and
        /// each run deletes it afterwards.
        /// </summary>
        public string tempFilePath = string.Empty;
        public static bool isExist = false;
        /// <summary>
        /// Root element name handed to FilesGet.GetJobDetails whenever the job XML is built, for
        /// the temp file or for a saved file.
        /// </summary>
        string startElement = "autobahndxexe_job";
        /// <summary>
        /// Operation name of the properties step. SavetoJobManager appends a step of this type
        /// after most operations and leaves it out when the operation already is this one.
        /// </summary>
        string property = "pdfprops";
        /// <summary>
        /// Click counter for the Edit button. It starts even, so the first click makes it odd and
        /// enables the command box, and the next click makes it even again and disables it.
        /// </summary>
        private int intEdit = 2;
        /// <summary>
        /// Index of the chosen task in cmbOperation. It is kept in a field because getFields,
        /// pbSource_Click and cmbSplitSelect read it later to pick the operation name, the dialog
        /// filter and the output template.
        /// </summary>
        private int selectTaskIndex = 0;
        /// <summary>
        /// Index of the chosen split mode. getFields maps 0 to 3 onto Single, Ranges,
        /// Repeatingranges and bookmarks.
        /// </summary>
        private int splitIndex = 0;
        /// <summary>
        /// Source type on the full three-entry scale (0 file, 1 folder, 2 tree), even when the
        /// combo shows only the two folder entries; cmbSource_SelectedIndexChanged does the shift.
        /// </summary>
        private int sourceIndex = 0;
        /// <summary>
        /// True when the source is a folder or folder tree. It decides how Same as Source derives
        /// the destination and whether SavetoJobManager accepts the job.
        /// </summary>
        private bool isFolder = false;
        /// <summary>
        /// Stop request flag. The Stop button sets it on the UI thread, the Run loop polls it on
        /// the worker thread between output lines, and RunDirectly clears it before every run.
        /// </summary>
        private bool isStopjob = false;
        /// <summary>
        /// Holds the module and license settings. Its Ocr_Enabled text gates the OCR task and its
        /// Job_Core_Module_Key triggers the trial warning.
        /// </summary>
        ModuleChange SingleModule = ModuleChange.CreateModuleChange();
        #endregion

        #region Create Object

        /// <summary>
        /// Settings dialog opened by More Options. The same instance is reused every time, and
        /// getFields uses its getCheck to convert check box states.
        /// </summary>
        DocumentSettings formDocument = new DocumentSettings();

        /// <summary>
        /// Supplies the string arrays bound to the combo boxes on load; cmbSourceText is replaced
        /// whenever the task changes.
        /// </summary>
        BindingFields bindFields = new BindingFields();

        #endregion

        #region Constructor
        /// <summary>
        /// System Calls
        /// </summary>
        public QuickJob()
        {
            // Only builds the child controls. Combo data, the temp job file and the command line
            // are set up later in QuickJob_Load.
            InitializeComponent();
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Events for more option
        /// when you click the more option button,it will run this event and call
        /// the formDocument show method
        /// to show the detail setting function
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void btnMoreOptions_Click(object sender, EventArgs e)
        {
            // The dialog is modal with this control as owner, so the click handler waits until it
            // closes.
            Debug.Assert(null != formDocument);
            formDocument.ShowDialog(this);
        }

        /// <summary>
        /// load quickJob
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void QuickJob_Load(object sender, EventArgs e)
        {
            // Each combo is bound to an array from bindFields, so the entries and their order come
            // from there. The fixed indexes used throughout this class must match that order.
            cmbSource.DataSource = bindFields.cmbSourceText;
            cmbOperation.DataSource = bindFields.cmbSelectText;
            cmbExtractimages.DataSource = bindFields.cmbBitmapText;
            cmbSplit.DataSource = bindFields.cmbSplitText;
            cmbLanguage.DataSource = bindFields.cmbLanguageText;
            cmbDespeckle.DataSource = bindFields.cmbDespeckleText;
            cmbTIFFCompression.DataSource = bindFields.cmbTIFFComprossionText;
            cmbTextFiles.DataSource = bindFields.cmbTextFiles;
            cmbGraphicsProc.DataSource = bindFields.cmbGraphicsProc;
            // Selects the fourth graphics-processing entry as the default; the combo stays
            // disabled until Searchable PDF is checked.
            cmbGraphicsProc.SelectedIndex = 3;
            cmbNoImage.DataSource = bindFields.cmbNoImage;
            cmbPDFDPI.DataSource = bindFields.cmbPDFDPI;
            // OCR and split controls start disabled, and the task and checkbox handlers enable
            // them when the selection calls for them.
            txtEdit.Enabled = false;
            ckbDeskew.Enabled = false;
            ckbAutorotate.Enabled = false;
            cmbLanguage.Enabled = false;
            cmbDespeckle.Enabled = false;
            cmbExtractimages.Enabled = false;
            txtSplitrange.Enabled = false;
            txtSplitrePeatingRange.Enabled = false;
            cmbSplit.Enabled = false;
            // Starts in Single File mode. Setting the index fires cmbSource_SelectedIndexChanged,
            // which shows the file picker icon.
            cmbSource.SelectedIndex = 0;
            // pbFolder and pbSource sit at the same spot in the source panel, so one is hidden
            // whenever the other is shown.
            pbFolder.Hide();
            // A new GUID per control instance keeps two open instances from writing to the same
            // temp job file.
            tempFilePath = Path.Combine( ConfigSetting.GetTempDir(),string.Format("{0}.xml",System.Guid.NewGuid().ToString()));
            // Writes the initial job XML to the temp file so the command line built next refers to
            // it. GetEditText swallows errors, so the file can be missing if building fails.
            GetEditText();
                // Both the engine path and the /jobfile argument are quoted so that spaces in
                // either path survive. Run later passes this whole text as the engine's arguments.
                txtEdit.Text = "\"" + ConfigSetting.GetRootDir() + "/bin/autobahndx.exe\"" + " " + "\"/jobfile=" + tempFilePath + "\"";
        }

        /// <summary>
        /// events for setting text in "select task"
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void JobDefinition_VisibleChanged(object sender, EventArgs e)
        {
            // The license flag is compared as lower-cased text. Only "false" disables the OCR
            // outputs; any other value leaves them as they are.
            if (SingleModule.Ocr_Enabled.ToLower() == "false")
            {
                ckbOcroutputFiles.Enabled = false;
                ckbTextFile.Enabled = false;
                // Unchecking fires ckbTextFile_CheckedChanged, which disables the language and
                // text format combos unless Searchable PDF is checked.
                ckbTextFile.Checked = false;
            }
        }

        /// <summary>
        /// events for splite setting
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void cmbSplit_SelectedIndexChanged(object sender, EventArgs e)
        {
            cmbSplitSelect();
        }

        /// <summary>
        /// events for editing the command line
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param> 
        private void btnEdit_Click(object sender, EventArgs e)
        {
            // Each click flips the counter's parity; the intEdit field describes how odd and even
            // map to enabled and disabled.
            intEdit++;
            // An edited command line belongs to a direct run, so the job-manager flag is cleared
            // before the temp job file is rebuilt.
            JobStep.isSaveToJobManager = false;
            // The temp job file is regenerated from the current controls on every click. The
            // command text itself is not rebuilt, so manual edits in txtEdit are kept.
            GetEditText();
            if (intEdit % 2 == 0)
            {
                txtEdit.Enabled = false;
            }
            else
            {
                txtEdit.Enabled = true;
            }
        }

        /// <summary>
        /// events for ocr setting
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void ckbOcroutputFiles_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbOcroutputFiles.Checked)
            {
                // Searchable PDF output unlocks all the OCR tuning controls together.
                ckbDeskew.Enabled = true;
                ckbAutorotate.Enabled = true;
                cmbLanguage.Enabled = true;
                cmbDespeckle.Enabled = true;
                cmbGraphicsProc.Enabled = true;
            }
            else
            {
                // The language combo serves both OCR outputs, so it stays enabled while OCR to
                // TextFile is still checked.
                if (ckbTextFile.Checked == true)
                {
                    cmbLanguage.Enabled = true;
                }
                else
                {
                    cmbLanguage.Enabled = false;
                }

                // Deskew and auto-rotate are unchecked as well as disabled, so getFields records
                // them as off.
                ckbDeskew.Enabled = false;
                ckbDeskew.Checked = false;
                ckbAutorotate.Enabled = false;
                ckbAutorotate.Checked = false;
                cmbDespeckle.Enabled = false;
                cmbGraphicsProc.Enabled = false;
            }
            
        }

        /// <summary>
        /// events for explor option
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void btnExplor_Click(object sender, EventArgs e)
        {
            try
            {
                // folderPath is null only before the destination text first changes. After the box
                // is cleared it holds an empty string and this takes the second branch.
                if (this.folderPath == null)
                {
                    Process.Start("explorer.exe");

                }
                else
                {
                    // The folder is passed as Explorer's argument, and any failure to start
                    // Explorer is shown in a message box.
                    Process.Start("explorer.exe", folderPath);
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "Autobahn Administration", MessageBoxButtons.OK);
            }
        }
        /// <summary>
        /// events for setting some visiable when you choose select task
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void cmbOperation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 1 is the OCR image PDF task. Without an OCR license the selection is pushed
            // back to 0, which re-enters this handler and runs the else branch for task 0.
            if (SingleModule.Ocr_Enabled.ToLower() == "false" && cmbOperation.SelectedIndex == 1)
            {                
                MessageBox.Show("This step is not allowed with your current license.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                cmbOperation.SelectedIndex = 0;
            }
            else
            {

                // The else branch applies the task's rules in sequence, and later blocks override
                // earlier ones. The final state of the OCR checkboxes therefore depends on the
                // last block that touches them.
                selectTaskIndex = cmbOperation.SelectedIndex;
                // The source text is cleared so that a new pick has to fit the new task's file
                // type and source type.
                txtSource.Text = "";

                // Tasks 0, 1, 2 and 6 may produce PDF/A and OCR output when licensed. Every other
                // task unchecks and disables both boxes here.
                if ((selectTaskIndex == 0 || selectTaskIndex == 1 || selectTaskIndex == 2  || selectTaskIndex == 6) && SingleModule.Ocr_Enabled.ToLower() == "true")
                {
                    ckbOcroutputFiles.Enabled = true;
                    ckbPDFA.Enabled = true;
                }
                else
                {
                    ckbPDFA.Checked = false;
                    ckbPDFA.Enabled = false;
                    ckbOcroutputFiles.Enabled = false;
                    ckbOcroutputFiles.Checked = false;

                }
                // Merge tasks 5, 6 and 9 take only folders, so the Single File entry is removed.
                // Rebinding fires cmbSource_SelectedIndexChanged, which re-maps sourceIndex.
                if (selectTaskIndex == 5 || selectTaskIndex == 6 || selectTaskIndex == 9)
                {
                    bindFields.cmbSourceText = new string[] { "Folder", "Folder Tree" };
                    cmbSource.DataSource = bindFields.cmbSourceText;
                }
                else
                {
                    bindFields.cmbSourceText = new string[] { "Single File", "Folder", "Folder Tree" };
                    cmbSource.DataSource = bindFields.cmbSourceText;
                }
                // Split options apply only to the TIFF split (7) and PDF split (10) tasks.
                // cmbSplitSelect then enables whichever range boxes the current split mode needs.
                if (selectTaskIndex == 7 || selectTaskIndex == 10)
                {
                    cmbSplit.Enabled = true;
                    cmbSplitSelect();
                }
                else
                {
                    cmbSplit.Enabled = false;
                    txtSplitrePeatingRange.Enabled = false;
                    txtSplitrange.Enabled = false;
                    // The range texts are cleared so that values from an earlier split task do not
                    // reach getFields.
                    txtSplitrange.Text = string.Empty;
                    txtSplitrePeatingRange.Text = string.Empty;
                }
                // TIFF compression and resolution apply only to task 3.
                if (selectTaskIndex == 3)
                {
                    cmbTIFFCompression.Enabled = true;
                    txtTIFFResolution.Enabled = true;
                }
                else
                {
                    cmbTIFFCompression.Enabled = false;
                    txtTIFFResolution.Enabled = false;
                }
                // The page range and page separator apply only to task 11.
                if (selectTaskIndex == 11)
                {
                    txtFromPage.Enabled = true;
                    txtToPage.Enabled = true;
                    txtPageSeparator.Enabled = true;
                }
                else
                {
                    txtFromPage.Enabled = false;
                    txtToPage.Enabled = false;
                    txtPageSeparator.Enabled = false;
                }

                // Tasks 3, 5, 7, 8 and 11 never produce OCR output. All other tasks re-enable both
                // OCR boxes here, which can undo the license check above.
                if (selectTaskIndex == 3 || selectTaskIndex == 5 || selectTaskIndex == 7 || selectTaskIndex == 8 || selectTaskIndex == 11)
                {
                    ckbOcroutputFiles.Enabled = false;
                    ckbOcroutputFiles.Checked = false;
                    ckbTextFile.Enabled = false;
                    ckbTextFile.Checked = false;
                }
                else
                {
                    ckbOcroutputFiles.Enabled = true;
                    ckbTextFile.Enabled = true;
                }
                // Task 1 always makes a searchable PDF, so its box is forced on and locked. Its
                // CheckedChanged handler then enables the OCR tuning controls.
                if (selectTaskIndex == 1)
                {
                    cmbExtractimages.Enabled = true;
                    ckbOcroutputFiles.Checked = true;
                    ckbOcroutputFiles.Enabled = false;
                    ckbRetainBookmarks.Enabled = true;
                    ckbRetainMetadata.Enabled = true;
                    cmbNoImage.Enabled = true;
                    cmbPDFDPI.Enabled = true;
                }
                else
                {
                    // For example, task 6 with OCR licensed: the first block enables the OCR box,
                    // the 1492 block keeps it enabled, and this branch unchecks it. The box ends
                    // enabled but unchecked.
                    ckbOcroutputFiles.Checked = false;
                    cmbExtractimages.Enabled = false;
                    ckbRetainBookmarks.Enabled = false;
                    ckbRetainMetadata.Enabled = false;
                    cmbNoImage.Enabled = false;
                    cmbPDFDPI.Enabled = false;
                }
                // Tasks 2, 4, 9 and 10 have the last word on the OCR boxes and lock both of them
                // off.
                if (selectTaskIndex == 2 || selectTaskIndex == 4 || selectTaskIndex == 9 || selectTaskIndex == 10)
                {
                    ckbOcroutputFiles.Checked = false;
                    ckbOcroutputFiles.Enabled = false;
                    ckbTextFile.Checked = false;
                    ckbTextFile.Enabled = false;
                }
                // Sets the default output name template for each task. The %FILENAME, %DIRNAME and
                // %UNIQUE6 tokens are stored as typed and not expanded here.
                switch (selectTaskIndex)
                {
                    case 0:
                        txtOutput.Text = "%FILENAME.pdf";
                        break;
                    case 1:
                        txtOutput.Text = "%FILENAME_searchable.pdf";
                        break;
                    case 2:
                        txtOutput.Text = "%FILENAME.pdf";
                        break;
                    case 3:
                        txtOutput.Text = "%FILENAME.tif";
                        break;
                    case 4:
                        txtOutput.Text = "%FILENAME_copy.pdf";
                        break;
                    case 5:
                        txtOutput.Text = "%DIRNAME_merge.tif";
                        break;
                    case 6:
                        txtOutput.Text = "%DIRNAME_merge.pdf";
                        break;
                    case 7:
                        txtOutput.Text = "%FILENAME%UNIQUE6.tif";
                        break;
                    case 8:
                        // Task 8 gets an empty output name.
                        txtOutput.Text = "";
                        break;
                    case 9:
                        txtOutput.Text = "%DIRNAME_merge.pdf";
                        break;
                    case 10:
                        txtOutput.Text = "%FILENAME%UNIQUE6.pdf";
                        break;
                    case 11:
                        txtOutput.Text = "%FILENAME.txt";
                        break;
                }
            }
        }
        /// <summary>
        /// events for source setting
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void ckbSource_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (ckbSource.Checked)
                {
                    txtTarget.Enabled = false;
                    pbDestination.Enabled = false;
                    // For a folder source the destination is the source text itself, copied
                    // untrimmed.
                    if (isFolder)
                    {
                        txtTarget.Text = txtSource.Text;
                    }
                    else
                    {
                        // For a file source the destination is the text before the last backslash;
                        // for example, C:\in\a.tif gives C:\in, and the padding after the file
                        // name goes with it. Text without a backslash makes LastIndexOf return -1,
                        // Substring then throws, and the catch clears the destination.
                        txtTarget.Text = txtSource.Text.Substring(0, txtSource.Text.LastIndexOf("\\"));
                    }
                }
                else
                {
                    // Unchecking re-enables manual entry but keeps the derived path in the box.
                    txtTarget.Enabled = true;
                    pbDestination.Enabled = true;
                }
            }
            catch
            {
                txtTarget.Text = string.Empty;
            }
        }

        /// <summary>
        /// events for running job directly
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void btnRun_Click(object sender, EventArgs e)
        {
            RunDirectly();
        }

        /// <summary>
        /// events for stop running job directly
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void btnStop_Click(object sender, EventArgs e)
        {
            // This only sets the flag. The Run loop checks it before reading its next output line
            // and then kills the engine's process tree.
            isStopjob = true;
        }

        /// <summary>
        /// events for change options when the value in "Source" changed
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void cmbSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            // sourceIndex is kept on the full file, folder, tree scale that getFields expects.
            sourceIndex = cmbSource.SelectedIndex;
            // The third condition catches the two-entry list used by the merge tasks, where every
            // entry is a folder type.
            if (sourceIndex == 1 || sourceIndex == 2 || !cmbSource.Items.Contains("Single File"))
            {
                if (!cmbSource.Items.Contains("Single File"))
                {
                    // In the two-entry list, index 0 (Folder) becomes 1 and index 1 (Folder Tree)
                    // becomes 2, matching the three-entry numbering.
                    sourceIndex = cmbSource.SelectedIndex + 1;
                }
                pbFolder.Show();
                pbSource.Hide();
                isFolder = true;
            }
            else
            {
                pbFolder.Hide();
                pbSource.Show();
                isFolder = false;
            }
            // The source box is cleared when it holds a path ending in a backslash and the first
            // entry is selected, which is Single File in the three-entry list.
            if (this.txtSource.Text.Trim().EndsWith("\\") && cmbSource.SelectedIndex == 0)
            {
                this.txtSource.Text = "";
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Enables the range inputs the split mode needs and, for the PDF split task, picks the
        /// output template. It runs when the split mode changes and when task 7 or 10 is selected.
        /// </summary>
        private void cmbSplitSelect()
        {
            // change operation to spilt option
            splitIndex = cmbSplit.SelectedIndex;
            // Modes 1 and 2 take a range list, and mode 2 also takes the repeat interval.
            if (splitIndex == 1 || splitIndex == 2)
            {
                txtSplitrange.Enabled = true;
            }
            else
            {
                txtSplitrange.Enabled = false;
            }
            if (splitIndex == 2)
            {
                txtSplitrePeatingRange.Enabled = true;
            }
            else
            {
                txtSplitrePeatingRange.Enabled = false;
            }

            // Only the PDF split task (10) changes the output name. Splitting by bookmarks (mode
            // 3) uses the bookmark token, and any other mode uses %UNIQUE6.
            if (selectTaskIndex == 10)
            {
                // if by bookmark, update output name by bookmark keyword
                if (splitIndex == 3)
                {
                    txtOutput.Text = "%FILENAME%BOOKMARK.pdf";
                }
                else
                {
                    txtOutput.Text = "%FILENAME%UNIQUE6.pdf";
                }
            }

            // The range texts are cleared on every call, including when task 7 or 10 is
            // reselected, so earlier ranges have to be entered again.
            txtSplitrange.Text = "";
            txtSplitrePeatingRange.Text = "";
        }

        /// <summary>
        /// events for autoscroll when log updated
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void txtLog_TextChanged(object sender, EventArgs e)
        {           
            
            // Scrolling is delegated to the shared helper so that the newest appended line stays
            // in view.
            CommonOperation.ScrollToCurrentLine(txtLog);            
        }


        /// <summary>
        /// evnets for Destination path changed
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void txtTarget_TextChanged(object sender, EventArgs e)
        {
            // The text is trimmed because the folder dialogs pad the path with spaces.
            this.folderPath = txtTarget.Text.Trim();
        }

        /// <summary>
        /// evnets for Source path changed
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void txtSource_TextChanged(object sender, EventArgs e)
        {
            // Keeps FilesGet.source in step with every keystroke; getFields later writes the same
            // trimmed value again.
            FilesGet.source = this.txtSource.Text.Trim();
        }

        /// <summary>
        /// events for Source setting
        /// when the sourcetype is not folder and not Folder Tree
        /// may set this sourcetype
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void pbSource_Click(object sender, EventArgs e)
        {
            // The dialog filter depends on the task: PDF for tasks 1, 3, 4, 9, 10 and 11, any file
            // for task 2, and TIFF for tasks 0, 5, 6, 7 and 8.
            OpenFileDialog ofDialog = new OpenFileDialog();
            if (selectTaskIndex == 1 || selectTaskIndex == 3 || selectTaskIndex == 4 || selectTaskIndex == 9 || selectTaskIndex == 10 || selectTaskIndex == 11)
            {
                ofDialog.DefaultExt = "*.pdf";
                ofDialog.Filter = "PDF Files|*.pdf";
            }
            if(selectTaskIndex == 2){
                ofDialog.Filter = "All Files (*.*)|*.*";
            }
            if (selectTaskIndex == 0 || selectTaskIndex == 5 || selectTaskIndex == 6 || selectTaskIndex == 7 || selectTaskIndex == 8)
            {
                ofDialog.DefaultExt = "*.tif";
                ofDialog.Filter = "Tiff Files|*.tif;*.tiff";
            }
            // With both checks on, the dialog rejects names that do not exist, so only existing
            // files can be picked.
            ofDialog.CheckPathExists = true;
            ofDialog.CheckFileExists = true;
            if (this.txtSource.Text != string.Empty)
            {
                // A path ending in a backslash is a folder left over from folder mode and cannot
                // serve as a preset file name.
                if (!this.txtSource.Text.Trim().EndsWith("\\"))
                {
                    ofDialog.FileName = this.txtSource.Text;
                }
                else
                {
                    ofDialog.FileName = string.Empty;
                }
            }
            if (ofDialog.ShowDialog() == DialogResult.OK)
            {
                // The chosen path is padded with spaces. Readers such as getFields trim it, and
                // the file branch of ckbSource_CheckedChanged cuts the padding off along with the
                // file name.
                txtSource.Text = ofDialog.FileName + "       ";
                isFolder = false;
            }
        }

        /// <summary>
        /// events for Source setting
        /// when the sourcetype is folder or Folder Tree
        /// may set this sourcetype
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void pbFolder_Click(object sender, EventArgs e)
        {
            // The new-folder button is hidden, so only existing folders can be chosen.
            FolderBrowserDialog fDialog = new FolderBrowserDialog();
            fDialog.ShowNewFolderButton = false;
            if (this.txtSource.Text != string.Empty)
            {
                // The current source text, padding included, is passed as the starting folder.
                fDialog.SelectedPath = this.txtSource.Text;
            }
            if (fDialog.ShowDialog() == DialogResult.OK)
            {
                this.txtSource.Text = fDialog.SelectedPath.ToString() + "       ";
                // The trimmed folder also goes straight into FilesGet.sourceFolder, which
                // getFields rewrites on its next call.
                FilesGet.sourceFolder = this.txtSource.Text.Trim();
            }
        }
        /// <summary>
        /// Same As Source clixk
        /// When Folder changed, set selected Folder to Txt_Target
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pbDestination_Click(object sender, EventArgs e)
        {
            // Picks the destination folder, starting from the current destination text when there
            // is one.
            FolderBrowserDialog fDialog = new FolderBrowserDialog();
            fDialog.ShowNewFolderButton = false;
            if (this.txtTarget.Text != string.Empty)
            {
                fDialog.SelectedPath = this.txtTarget.Text.Trim();
            }
            if (fDialog.ShowDialog() == DialogResult.OK)
            {
                txtTarget.Text = fDialog.SelectedPath.ToString() + "       ";
                // The TextChanged handler has already set folderPath to the same trimmed value;
                // this assignment repeats it.
                folderPath = txtTarget.Text.Trim();
            }
        }


        /// <summary>
        /// evnets for OCR option
        /// </summary>
        /// <param name="sender">object of sender</param>
        /// <param name="e">param of EventArgs</param>
        private void ckbTextFile_CheckedChanged(object sender, EventArgs e)
        {
            // The text format combo depends only on this box, while the language combo also stays
            // enabled while Searchable PDF is checked.
            if (ckbTextFile.Checked)
            {
                cmbLanguage.Enabled = true;
                cmbTextFiles.Enabled = true;
            }
            else
            {
                if (ckbOcroutputFiles.Checked)
                {
                    cmbLanguage.Enabled = true;
                }
                else
                {
                    cmbLanguage.Enabled = false;
                }                
                cmbTextFiles.Enabled = false;
            }
        }

        /// <summary>
        /// Get detail properties from xml
        /// </summary>
        /// <param name="tag">the name of the tag in the xml</param>
        /// <returns>value of tag</returns>
        public string getInnerText(string tag)
        {
            // Each call reloads the whole file at FilesGet.loadPath, so loadFile and getFields
            // read the file from disk once per tag.
            XmlDocument xd = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the file loads.
            xd.XmlResolver = null;
            xd.Load(FilesGet.loadPath);
            XmlNodeList nodelist = xd.GetElementsByTagName(tag);
            // Only the first element with this tag name is used, matched at any depth. A missing
            // tag returns null, and callers that then call string methods on it throw.
            if (nodelist[0] == null)
            {
                return null;
            }
            return nodelist[0].InnerText;
        }
        /// <summary>
        /// check the string
        /// </summary>
        /// <param name="innerText">the value of tag</param>
        /// <returns>if the string is "true" return true
        /// not return false</returns>
        public bool getBool(string innerText)
        {
            // The comparison is case-insensitive: "True" and "TRUE" give true, anything else gives
            // false, and null input throws NullReferenceException.
            if (innerText.ToLower() == "true")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// check if contain the string
        /// </summary>
        /// <param name="innerText">the string that to be checked</param>
        /// <param name="text">the string of check source</param>
        /// <returns>if contain return true,not retirn false</returns>
        public bool Contain(string innerText,string text)
        {
            // This is a case-sensitive substring test; an empty text always matches, and a null
            // innerText throws.
            if(innerText.Contains(text))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// check the source is empty or not
        /// </summary>
        /// <returns>if source is empty return true,not false</returns>
        private bool IsEmpty()
        {
            // The raw text is compared, so a box holding only spaces counts as filled.
            if (this.txtSource.Text == string.Empty || this.txtTarget.Text == string.Empty)
            {
                MessageBox.Show("Please specify both the Source and Destination file location", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }
            return false;
        }
        /// <summary>
        /// setting file to jobmanage
        /// </summary>
        public bool SavetoJobManager()
        {
            // Both paths are required, and after that only folder or folder tree sources may be
            // saved here.
            if (IsEmpty())
            {
                return false;
            }
            if (!isFolder)
            {
                MessageBox.Show("Cannot save to the Job Manager because the source type is not a Folder or Folder Tree", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            #region Save To Job Manager
            // The shared flag is set before the shared helpers run; direct runs and the Edit
            // button clear it again.
            JobStep.isSaveToJobManager = true;
            // Order matters here: getFields must fill FilesGet before the step types are looked up
            // from FilesGet.operation.
            CommonOperation.CreateJobFile();
            getFields();
            ArrayList operation = new ArrayList();
            ArrayList stepProperties = new ArrayList();
            // Every operation except pdfprops, mergetiff, splittiff, pdftotiff and extracttext
            // gets a second pdfprops step, so both lists then hold two entries in the same order.
            // The listed operations get a single step.
            if (FilesGet.operation != property && FilesGet.operation != "mergetiff" && FilesGet.operation != "splittiff" && FilesGet.operation != "pdftotiff" && FilesGet.operation != "extracttext")
            {
                StepProperties stepProperty = new StepProperties( );
                StepProperties pdfProperty = new StepProperties();
                StepType stepType = StepType.GetStepTypeByOperation(FilesGet.operation );
                StepType pdfStepType = StepType.GetStepTypeByOperation(this.property);
                operation.Insert(0,stepType);
                operation.Insert(1, pdfStepType);
                stepProperty.StepTypeDefinition = stepType;
                pdfProperty.StepTypeDefinition = pdfStepType;
                // Entry 0 of stepProperties must describe entry 0 of operation, and likewise for
                // entry 1, because the two lists are passed side by side.
                stepProperties.Insert(0,stepProperty.PropertyStates);
                stepProperties.Insert(1,pdfProperty.PropertyStates);
            }
            else
            {
                StepProperties stepProperty = new StepProperties();               
                StepType stepType = StepType.GetStepTypeByOperation(FilesGet.operation);                
                operation.Insert(0, stepType);
                stepProperty.StepTypeDefinition = stepType;                
                stepProperties.Insert(0, stepProperty.PropertyStates); 
            }
            // Builds the job-manager XML from the paired lists, then saves it.
            CommonOperation.GetXmlJobDefinitionForJobManager(operation,stepProperties);
            CommonOperation.SaveJobDefinition(true);
            #endregion
            return true;
        }
        /// <summary>
        /// running job directly
        /// </summary>
        public void RunDirectly()
        {
            // The flag is cleared first so that a stop request from an earlier run cannot end this
            // one at once.
            isStopjob = false  ;

            if (IsEmpty())
            {
                return;
            }
            try
            {
                JobStep.isSaveToJobManager = false;
                txtLog.Clear();
                // Any of these trial module keys only brings up a warning, and the run goes ahead.
                if (SingleModule.Job_Core_Module_Key == "WORKSTATIONTRIAL" || 
                    SingleModule.Job_Core_Module_Key == "SERVERTRIAL" || 
                    SingleModule.Job_Core_Module_Key == "EXTENDEDOCRTRIAL" ||
                    SingleModule.Job_Core_Module_Key == "EXTENDEDOCRASIANTRIAL" ||
                    SingleModule.Job_Core_Module_Key == "EXTENDEDOCRIHQCTRIAL" ||
                    SingleModule.Job_Core_Module_Key == "EXTENDEDOCRASIANIHQCTRIAL" ||
                    SingleModule.Job_Core_Module_Key == "MULTICORETRIAL")
                {
                    MessageBox.Show("This is a trial version of Welsavex Autobahn DX.  All documents produced will have a stamp, watermark or other feature to make it clear the document was produced by a trial version of the product", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);                    
                }                
                // Rebuilds the temp job file from the current controls so the engine reads what is
                // on screen; the command line text is left as it is.
                GetEditText();
                // FilesGet.path points at the temp file for this run; SaveXML points it elsewhere.
                FilesGet.path = tempFilePath;              
                // CreateLogFile sets logPath, which WriteToLogFile needs, and creates the log
                // folder.
                CreateLogFile();
                // The engine runs on a separate thread at below-normal priority so the click
                // handler returns at once. The thread is a foreground thread, so it keeps the
                // process alive until Run returns.
                Thread myThread = new Thread(new ThreadStart(Run));
                myThread.Priority = ThreadPriority.BelowNormal;
                myThread.Start();

                picProgressbar.Visible = true;
            }
            catch (Exception ex)
            {
                // A failure before the thread starts hides the progress image and deletes the temp
                // job file.
                MessageBox.Show(ex.Message, "Autobahn Administration", MessageBoxButtons.OK);
                picProgressbar.Visible = false;
                if (File.Exists(tempFilePath)) File.Delete(tempFilePath);
            }
        }

        /// <summary>
        /// start to running the job
        /// </summary>
        private void Run()
        {
            // Disposing the Process object at the end releases its handle; it does not stop the
            // engine.
            using (Process p = new Process())
            {
                // Run stays disabled for the whole job, and the finally block enables it again.
                btnRun.Enabled = false;
                p.StartInfo.FileName = Path.Combine(ConfigSetting.GetRootDir(), "bin", "autobahndx.exe");
                // The arguments are the full edit-box text, which begins with the quoted engine
                // path and the /jobfile argument, followed by a fixed token that is appended on
                // every run.
                p.StartInfo.Arguments = this.txtEdit.Text + " " + "{D?B*|GGB*ABD|*?D}";

                p.StartInfo.Verb = "Open";
                // No shell and no window are used, and standard output is redirected, so lines can
                // be read from StandardOutput.
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardError = true;

                p.Start();
                picProgressbar.Visible = true;

                string temp = string.Empty;
                try
                {
                    #region Run Task
                    using (StreamReader stdOut = p.StandardOutput)
                    {
                        Debug.Assert(null != stdOut);
                        // Each pass checks the stop flag, reads one line, logs it to the file and
                        // the box, then pauses 10 ms and pumps messages. A null line means the
                        // engine closed its output and ends the loop.
                        while (true)
                        {
                            if (isStopjob)
                            {
                                // Kills the engine and every process it started, children first.
                                KillProcessAndChildren(p.Id);
                                picProgressbar.Visible = false;
                                break;
                            }
                            // ReadLine blocks until a line or the end of output arrives, so a stop
                            // request is acted on only after the next line.
                            temp = stdOut.ReadLine();
                            if (null != temp)
                            {
                                // Each line goes to the log file before the text box, so the file
                                // holds the same lines as the box.
                                WriteToLogFile(temp);
                                txtLog.AppendText(temp + "\r\n");
                            }
                            else
                            {
                                picProgressbar.Visible = false;
                                break;
                            }

                            Thread.Sleep(10);
                            Application.DoEvents();
                        }
                        try
                        {
                            // If the delete throws, TryWaitDelete retries for several seconds.
                            if (File.Exists(tempFilePath)) File.Delete(tempFilePath);
                        }
                        catch (Exception)
                        {
                            TryWaitDelete();
                        }
                        txtLog.AppendText("\r\n");
                        // The closing line says whether the run ended through a stop request or
                        // because the engine closed its output.
                        if (isStopjob)
                            txtLog.AppendText("AUTOBAHN WARINING: Job Terminated");
                        else
                            txtLog.AppendText("AUTOBAHN DX JOB COMPLETE " + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "\r\n");
                    }
                    #endregion
                }
                catch (Exception)
                {
                    // An exception while reading ends the run with the same termination message
                    // that a stop produces.
                    picProgressbar.Visible = false;
                    if (File.Exists(tempFilePath)) File.Delete(tempFilePath);
                    txtLog.AppendText("AUTOBAHN WARINING: Job Terminated");
                }
                finally
                {
                    // This runs on every exit from the try, so Run is always enabled again.
                    btnRun.Enabled = true;
                }
            }
        }

        /// <summary>
        /// save to XML
        /// </summary>
        public void SaveXML()
        {
            // Saving needs both a source and a destination, just like a run.
            if (IsEmpty())
            {
                return;
            }
            try
            {
                // getFields fills FilesGet before the dialog opens, so the saved XML reflects the
                // controls as they were when Save was chosen.
                getFields();
                SaveFileDialog saveFileTxt = new SaveFileDialog();
                saveFileTxt.Filter = "xml Files (*.xml)|*.xml";
                saveFileTxt.FilterIndex = 2;
                saveFileTxt.RestoreDirectory = true;

                if (saveFileTxt.ShowDialog() == DialogResult.OK)
                {
                    // After this, FilesGet.path keeps pointing at the saved file.
                    FilesGet.path = saveFileTxt.FileName;
                    XmlDocument jobDetailsXml = new XmlDocument();
                    // The job-details string is parsed before saving, so malformed text throws and
                    // is reported instead of written.
                    jobDetailsXml.LoadXml(FilesGet.GetJobDetails(startElement));
                    jobDetailsXml.Save(FilesGet.path);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Autobahn Administration", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// load existing XML
        /// </summary>
        public void loadFile()
        {
            try
            {
                OpenFileDialog openTxt = new OpenFileDialog();
                openTxt.DefaultExt = "*.xml";
                openTxt.Filter = "xml files(*.xml)|*.xml";

                if (openTxt.ShowDialog() == DialogResult.OK)
                {
                    // Stored as the path that getInnerText reads. getFields later uses it for the
                    // document properties when FilesGet.iscancle is set.
                    FilesGet.loadPath = openTxt.FileName;
                    // The operation is applied first because its SelectedIndexChanged handler
                    // clears the source and resets the output template and split ranges; the text
                    // fields read further down overwrite those resets. An unknown operation name
                    // leaves the task unchanged.
                    string tag = getInnerText("Operation");
                    switch (tag)
                    {
                        case "tifftopdf":
                            cmbOperation.SelectedIndex = 0;
                            break;
                        case "ocrimagepdf":
                            cmbOperation.SelectedIndex = 1;
                            break;
                        case "topdf":
                            cmbOperation.SelectedIndex = 2;
                            break;
                        case "pdftotiff":
                            cmbOperation.SelectedIndex = 3;
                            break;
                        case "pdfprops":
                            cmbOperation.SelectedIndex = 4;
                            break;
                        case "mergetiff":
                            cmbOperation.SelectedIndex = 5;
                            break;
                        case "mergetifftopdf":
                            cmbOperation.SelectedIndex = 6;
                            break;
                        case "splittiff":
                            cmbOperation.SelectedIndex = 7;
                            break;
                        case "tiffinfo":
                            cmbOperation.SelectedIndex = 8;
                            break;
                        case "mergepdf":
                            cmbOperation.SelectedIndex = 9;
                            break;
                        case "splitpdf":
                            cmbOperation.SelectedIndex = 10;
                            break;
                        case "extracttext":
                            cmbOperation.SelectedIndex = 11;
                            break;
                    }

                    // Source type names map onto the three-entry index order used by getFields.
                    tag = getInnerText("SourceType");
                    switch (tag)
                    {
                        case "file":
                            cmbSource.SelectedIndex = 0;
                            break;
                        case "folder":
                            cmbSource.SelectedIndex = 1;
                            break;
                        case "tree":
                            cmbSource.SelectedIndex = 2;
                            break;
                    }
                    // Split mode names use the same order in which getFields writes them.
                    tag = getInnerText("SplitBy");
                    switch (tag)
                    {
                        case "Single":
                            cmbSplit.SelectedIndex = 0;
                            break;
                        case "Ranges":
                            cmbSplit.SelectedIndex = 1;
                            break;
                        case "Repeatingranges":
                            cmbSplit.SelectedIndex = 2;
                            break;
                        case "bookmarks":
                            cmbSplit.SelectedIndex = 3;
                            break;
                    }
                    tag = getInnerText("ExtractImages");
                    switch (tag)
                    {
                        case "Auto":
                            cmbExtractimages.SelectedIndex = 0;
                            break;
                        case "Via Bitmap":
                            cmbExtractimages.SelectedIndex = 1;
                            break;
                        case "Extract TIFF":
                            cmbExtractimages.SelectedIndex = 2;
                            break;
                        case "Convert to TIFF":
                            cmbExtractimages.SelectedIndex = 3;
                            break;
                        case "Native":
                            cmbExtractimages.SelectedIndex = 4;
                            break;
                    }
                    tag = getInnerText("NonImagePDF");
                    switch (tag)
                    {
                        case "OCR":
                            cmbNoImage.SelectedIndex = 0;
                            break;
                        case "Raise Error":
                            cmbNoImage.SelectedIndex = 1;
                            break;
                        case "Skip":
                            cmbNoImage.SelectedIndex = 2;
                            break;
                        case "Pass Through":
                            cmbNoImage.SelectedIndex = 3;
                            break;
                    }
                    tag = getInnerText("PDFDPI");
                    switch (tag)
                    {
                        case "Auto":
                            cmbPDFDPI.SelectedIndex = 0;
                            break;
                        case "300":
                            cmbPDFDPI.SelectedIndex = 1;
                            break;
                        case "200":
                            cmbPDFDPI.SelectedIndex = 2;
                            break;
                        case "150":
                            cmbPDFDPI.SelectedIndex = 3;
                            break;
                    }
                    tag = getInnerText("TextFile");
                    switch (tag)
                    {
                        case "Plain Text":
                            cmbTextFiles.SelectedIndex = 0;
                            break;
                        case "RTF":
                            cmbTextFiles.SelectedIndex = 1;
                            break;
                        case "HTML":
                            cmbTextFiles.SelectedIndex = 2;
                            break;
                    }
                    tag = getInnerText("Engine");
                    switch (tag)
                    {
                        case "Balanced OCR":
                            cmbGraphicsProc.SelectedIndex = 0;
                            break;
                        case "Maximum Quality OCR":
                            cmbGraphicsProc.SelectedIndex = 1;
                            break;
                        case "Maximum Speed OCR":
                            cmbGraphicsProc.SelectedIndex = 2;
                            break;
                    }
                    tag = getInnerText("GraphicsProc");
                    switch (tag)
                    {
                        case "Remove Box Lines in OCR Processing":
                            cmbGraphicsProc.SelectedIndex = 2;
                            break;
                        case "Treat All Graphics Areas as Text":
                            cmbGraphicsProc.SelectedIndex = 1;
                            break;
                        case "Remove Lines in OCR Processing":
                            cmbGraphicsProc.SelectedIndex = 3;
                            break;
                    }

                    // Any value other than Group4, including a missing tag, selects the second
                    // compression entry.
                    if (getInnerText("TIFFCompression") == "Group4")
                    {
                        cmbTIFFCompression.SelectedIndex = 0;
                    }
                    else
                    {
                        cmbTIFFCompression.SelectedIndex = 1;
                    }

                    // A missing tag gives null here and getBool throws, so the catch reports the
                    // file as invalid.
                    ckbOcroutputFiles.Checked = getBool(getInnerText("OCR"));
                    ckbTextFile.Checked = getBool(getInnerText("OCRTextFile"));
                    ckbJBIG2.Checked = getBool(getInnerText("JBIG2"));
                    ckbMRC.Checked = getBool(getInnerText("MRC"));

                    // An absent text tag sets the box to null, which a TextBox shows as empty.
                    txtSource.Text = getInnerText("Source");
                    txtTarget.Text = getInnerText("Target");
                    txtOutput.Text = getInnerText("Output");
                    txtTIFFResolution.Text = getInnerText("TIFFResolution");
                    txtFromPage.Text = getInnerText("FromPage");
                    txtToPage.Text = getInnerText("ToPage");
                    txtPageSeparator.Text = getInnerText("PageSep");

                    txtAdvancedFlags.Text = getInnerText("AdvancedFlags");
                    txtSplitrange.Text = getInnerText("SplitRange");
                    txtSplitrePeatingRange.Text = getInnerText("SplitRepeatingRange");
                    // Language and despeckle are stored as combo indexes. A missing tag gives
                    // null, which Convert.ToInt16 turns into 0.
                    cmbLanguage.SelectedIndex = Convert.ToInt16(getInnerText("Language"));
                    cmbDespeckle.SelectedIndex = Convert.ToInt16(getInnerText("Despeckle"));
                    ckbCreatefolders.Checked = getBool(getInnerText("CreateFolders"));
                    ckbPDFA.Checked = getBool(getInnerText("PDFA"));
                    ckbContinueonError.Checked = getBool(getInnerText("OnErrorContinue"));
                    ckbDeskew.Checked = getBool(getInnerText("Deskew"));
                    ckbAutorotate.Checked = getBool(getInnerText("AutoRotate"));
                    ckbRetainBookmarks.Checked = getBool(getInnerText("RetainBookmarks"));
                    ckbRetainMetadata.Checked = getBool(getInnerText("RetainMetadata"));

                    // Repeats the enable rules of the two OCR checkbox handlers, because setting
                    // Checked fires those handlers only when the value actually changes.
                    if (ckbOcroutputFiles.Checked)
                    {
                        ckbDeskew.Enabled = true;
                        ckbAutorotate.Enabled = true;
                        cmbLanguage.Enabled = true;
                        cmbDespeckle.Enabled = true;
                        cmbGraphicsProc.Enabled = true;
                    }
                    else
                    {
                        if (ckbTextFile.Checked == true)
                        {
                            cmbLanguage.Enabled = true;
                        }
                        else
                        {
                            cmbLanguage.Enabled = false;
                        }

                        // With Searchable PDF off, the loaded deskew and auto-rotate values are
                        // discarded.
                        ckbDeskew.Enabled = false;
                        ckbDeskew.Checked = false;
                        ckbAutorotate.Enabled = false;
                        ckbAutorotate.Checked = false;
                        cmbDespeckle.Enabled = false;
                        cmbGraphicsProc.Enabled = false;
                    }

                    if (ckbTextFile.Checked)
                    {
                        cmbLanguage.Enabled = true;
                        cmbTextFiles.Enabled = true;
                    }
                    else
                    {
                        if (ckbOcroutputFiles.Checked)
                        {
                            cmbLanguage.Enabled = true;
                        }
                        else
                        {
                            cmbLanguage.Enabled = false;
                        }
                        cmbTextFiles.Enabled = false;
                    }
                }

            }
            catch (Exception)
            {
                // Any failure while loading, from parsing to an out-of-range index, ends in this
                // message. Controls set before the failure keep their new values.
                MessageBox.Show("Please choose a valid XML file.", "Autobahn Administration", MessageBoxButtons.OK);
            }
        }
        /// <summary>
        /// set the value that determined by the selecttype changed 
        /// </summary>
        public void getFields()
        {
            // Turns the stored indexes into the strings kept on the shared FilesGet object. An
            // index that no case matches leaves the previous value in place.
            switch (sourceIndex)
            {
                case 0:
                    FilesGet.sourceType = "file";
                    break;
                case 1:
                    FilesGet.sourceType = "folder";
                    break;
                case 2:
                    FilesGet.sourceType = "tree";
                    break;
            }

            switch (splitIndex)
            {
                case 0:
                    FilesGet.splitBy = "Single";
                    break;
                case 1:
                    FilesGet.splitBy = "Ranges";
                    break;
                case 2:
                    FilesGet.splitBy = "Repeatingranges";
                    break;
                case 3:
                    FilesGet.splitBy = "bookmarks";
                    break;
            }

            // Uses the same index-to-name table as loadFile, in the other direction. A new task
            // needs both tables, the output templates and the enable rules updated together.
            switch (selectTaskIndex)
            {
                case 0:
                    FilesGet.operation = "tifftopdf";
                    break;
                case 1:
                    FilesGet.operation = "ocrimagepdf";
                    break;
                case 2:
                    FilesGet.operation = "topdf";
                    break;
                case 3:
                    FilesGet.operation = "pdftotiff";
                    break;
                case 4:
                    FilesGet.operation = "pdfprops";
                    break;
                case 5:
                    FilesGet.operation = "mergetiff";
                    break;
                case 6:
                    FilesGet.operation = "mergetifftopdf";
                    break;
                case 7:
                    FilesGet.operation = "splittiff";
                    break;
                case 8:
                    FilesGet.operation = "tiffinfo";
                    break;
                case 9:
                    FilesGet.operation = "mergepdf";
                    break;
                case 10:
                    FilesGet.operation = "splitpdf";
                    break;
                case 11:
                    FilesGet.operation = "extracttext";
                    break;
            }

            #region set value for ocr setting

            // With no selection (-1) the previous compression string stays.
            switch (cmbTIFFCompression.SelectedIndex)
            {
                case 0:
                    FilesGet.TIFFCompression = "Group4";
                    break;
                case 1:
                    FilesGet.TIFFCompression = "LZW";
                    break;
            }

            // set value for despeckle
            if (cmbDespeckle.SelectedIndex == 0)
            {
                // The first despeckle entry means off and is stored as "0".
                FilesGet.despeckle = "0";
            }
            else
            {
                // Any other entry is stored as its display text from the eleventh character on, so
                // each entry must carry a ten-character prefix before its value.
                FilesGet.despeckle = cmbDespeckle.SelectedItem.ToString().Substring(10);
            }
            #endregion

            #region set value for More Option
            // getCheck converts each check state to the string form stored in the job.
            FilesGet.autoRotate = formDocument.getCheck(ckbAutorotate.Checked);
            FilesGet.createFolders = formDocument.getCheck(ckbCreatefolders.Checked);
            FilesGet.pdfa = formDocument.getCheck(ckbPDFA.Checked);
            FilesGet.jbig2 = formDocument.getCheck(ckbJBIG2.Checked);
            FilesGet.mrc = formDocument.getCheck(ckbMRC.Checked);
            FilesGet.deskew = formDocument.getCheck(ckbDeskew.Checked);
            FilesGet.onErrorContinue = formDocument.getCheck(ckbContinueonError.Checked);
            FilesGet.retainBookmarks = formDocument.getCheck(ckbRetainBookmarks.Checked);
            FilesGet.retainMetadata = formDocument.getCheck(ckbRetainMetadata.Checked);
            #endregion

            FilesGet.OCRTextFile = formDocument.getCheck(ckbTextFile.Checked);
            FilesGet.ocr = formDocument.getCheck(ckbOcroutputFiles.Checked);

            #region get value for Source and Destination
            FilesGet.target = txtTarget.Text.Trim();
            // A single trailing backslash is removed; for example, C:\out\ becomes C:\out.
            if (txtTarget.Text.Trim().EndsWith("\\"))
            {
                FilesGet.target = txtTarget.Text.Trim().Remove(txtTarget.Text.Trim().LastIndexOf("\\"));
            }
            // The output template is stored untrimmed.
            FilesGet.output = txtOutput.Text;
            FilesGet.source = txtSource.Text.Trim();
            FilesGet.TIFFResolution = txtTIFFResolution.Text;
            FilesGet.fromPage = txtFromPage.Text;
            FilesGet.topage = txtToPage.Text;
            FilesGet.pageSep = txtPageSeparator.Text;
            // Language is stored as its combo index, which loadFile reads back with
            // Convert.ToInt16.
            FilesGet.language = cmbLanguage.SelectedIndex.ToString();
            FilesGet.advancedFlags = txtAdvancedFlags.Text;
            FilesGet.splitRange = txtSplitrange.Text;
            #endregion


            // sourceFolder and targFolder hold trimmed text, and targFolder keeps any trailing
            // backslash, unlike target above.
            FilesGet.sourceFolder = txtSource.Text.Trim();
            FilesGet.targFolder = txtTarget.Text.Trim();
            // Each SelectedItem.ToString read here and below needs a selection in that combo,
            // otherwise it throws; GetEditText and SaveXML catch that.
            FilesGet.textFile = cmbTextFiles.SelectedItem.ToString();

            // Document properties and passwords are read from the loaded job file only when
            // FilesGet.iscancle is true and a file was loaded. Otherwise FilesGet keeps what it
            // already holds.
            if (FilesGet.iscancle == true && FilesGet.loadPath != null && FilesGet.loadPath.Length > 0)
            {
                FilesGet.author = getInnerText("Author");
                FilesGet.title = getInnerText("Title");
                FilesGet.subject = getInnerText("Subject");
                FilesGet.keyword = getInnerText("Keywords");
                FilesGet.creator = getInnerText("Creator");

                FilesGet.password = getInnerText("DocumentPassword");
                FilesGet.usersPassword = getInnerText("UserPassword");
                FilesGet.ownerPassword = getInnerText("OwnerPassword");
                FilesGet.strength = getInnerText("Strength");

                // Permissions is read from disk up to three times, and its commas are stripped, so
                // "1,2,4" becomes "124".
                if (getInnerText("Permissions") != null && getInnerText("Permissions").Length > 0)
                {
                    FilesGet.permissions = getInnerText("Permissions").Replace(",", "");
                }
            }
            FilesGet.splitRepeatingRange = txtSplitrePeatingRange.Text;
            // The display text of cmbGraphicsProc is stored as the engine value.
            FilesGet.engine = cmbGraphicsProc.SelectedItem.ToString();
            FilesGet.nonImagePDF = cmbNoImage.SelectedItem.ToString();
            FilesGet.PDFDPI = cmbPDFDPI.SelectedItem.ToString();
            FilesGet.extractImages = cmbExtractimages.SelectedItem.ToString();
            // The error folder is the work directory joined with the ID number and an errors
            // subfolder.
            FilesGet.errors = string.Format("{0}",Path.Combine(ConfigSetting.GetWorkDir(),FilesGet.IDNumber+"\\errors"));
        }

        /// <summary>
        /// Rebuilds the temp job file from the controls: getFields fills FilesGet, the job-details
        /// string is parsed as XML, and the result is saved to tempFilePath. Any exception, such as
        /// a combo without a selection or malformed XML, is ignored.
        /// </summary>
        private void GetEditText()
        {
            try
            {
                getFields();
                string jobdetail = FilesGet.GetJobDetails(startElement);
                XmlDocument jobDetailsXml = new XmlDocument();
                jobDetailsXml.LoadXml(jobdetail);
                jobDetailsXml.Save(tempFilePath);
            }
            catch
            {
                //do nothing
            }
        }

        /// <summary>
        /// create Log file 
        /// </summary>
        private void CreateLogFile()
        {
            DirectoryInfo di = null;
            DateTime dt = System.DateTime.Now;

            // create log path
            // log path like this {Log Dir}\{IDNumber}\{timestamp}.txt
            string msecondTime = string.Format(dt.ToString("yyyyMMddHHmmss") + "{0}{1}{2}",
                       (dt.Millisecond / 100), (dt.Millisecond % 100 / 10), (dt.Millisecond % 100 % 10));
            // The milliseconds become three digits from their hundreds, tens and units; for
            // example, 7 ms gives "007" and 345 ms gives "345", so the file name has 17 digits.
            logPath = ConfigSetting.GetLogDir() + "\\" + FilesGet.IDNumber + "\\" + msecondTime + ".txt";
            // Creates the IDNumber folder under the log directory when it is missing.
            di = Directory.GetParent(this.logPath);
            if (!di.Exists)
            {
                di.Create();
            }
            FileStream fs;
            // An existing file with the same name is left as it is and appended to.
            if (false==File.Exists(this.logPath))
            {
                fs = File.Create(this.logPath);
                if (null != fs)
                {
                    fs.Close();
                }
                // The new, empty file is marked as not content indexed.
                File.SetAttributes(logPath, FileAttributes.NotContentIndexed);

            }
        }

        /// <summary>
        /// write log info to file
        /// </summary>
        /// <param name="content">content of log</param>
        private void WriteToLogFile(string content)
        {
            // The file is opened once per line in append mode, which creates it if it is missing.
            // FileShare.ReadWrite lets other readers open it while a run is writing.
            using (FileStream fileStrem = new FileStream(logPath,
                    FileMode.Append, FileAccess.Write,
                    FileShare.ReadWrite))
            {
                Debug.Assert(null != fileStrem);
                using (StreamWriter streamFileStrem = new StreamWriter(fileStrem))
                {
                    Debug.Assert(null != streamFileStrem);
                    streamFileStrem.WriteLine(content);
                    streamFileStrem.Close();
                }
            }
        }
        #endregion

        /// <summary>
        /// Retries deleting the temp job file up to six times, sleeping one second before each try,
        /// and returns as soon as the file is gone.
        /// </summary>
        private void TryWaitDelete()
        {
            for(int i = 0;i<6;i++)
            {
                System.Threading.Thread.Sleep(1000); 
                try
                {
                    if (File.Exists(tempFilePath)) File.Delete(tempFilePath);
                    else return;
                }
                 catch (Exception)
               {
                   // Only a failure on the sixth try (i == 5) writes a note to the log box;
                   // earlier failures just loop again.
                   if(i >= 5)
                   {
                       txtLog.AppendText("Could not delete the following temporary file: "+tempFilePath);
                       return;
                   }
                }
            }
        }

        #region Kill Child Process
        /// <summary>
        /// Kills a process tree depth-first. Children found through WMI by ParentProcessID are
        /// killed, each with its own children, before the process itself.
        /// </summary>
        private void KillProcessAndChildren(int pid)
        {
            //First kill all children of this process
            try
            {
            // The parent id is an int, so the query string is built directly from it.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_Process Where ParentProcessID=" + pid);
            ManagementObjectCollection moc = searcher.Get();
            foreach (ManagementObject mo in moc)
            {
                KillProcessAndChildren(Convert.ToInt32(mo["ProcessID"]));
            }
            }
            catch (NotImplementedException)
            {
                // No WMI (Mono): the kernel lists each thread's children.
                foreach (string task in Directory.GetDirectories("/proc/" + pid + "/task"))
                    foreach (string child in File.ReadAllText(Path.Combine(task, "children")).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        KillProcessAndChildren(int.Parse(child));
            }
            //Then kill target process.
            try
            {
                // GetProcessById throws ArgumentException once the process has exited, and that
                // case counts as done.
                Process proc = Process.GetProcessById(pid);
                proc.Kill();
            }
            catch (ArgumentException)
            {
                // Process already exited.
            }
        }
        #endregion

    }
}
