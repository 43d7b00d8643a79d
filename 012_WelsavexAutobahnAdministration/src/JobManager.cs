/*
 * Lets an administrator manage jobs from one tab: list them, create, edit, copy, delete, run,
 * schedule, and open their logs and folders. The constructor fills the job list from the job
 * status files in the configured status directory and subscribes to the shared file listeners.
 * Task menu clicks come in through OnUserRequestEvent, which sends each command to its own method.
 * Each method reads the selected job id from mJobDefinitionsList, checks it against its status
 * file, its definition or the license, and then works on files itself or raises one of the public
 * events for another tab to handle. Edit, schedule and run first call ValidateJobDefinition, which
 * puts the job XML in the shared property table and, if the definition is corrupt, moves it to an
 * error folder and has a recovery definition created.
 */
#region Using

using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Welsavex.Autobahn.Administration.Events;
using Welsavex.Autobahn.Administration.Globals;
using Welsavex.Autobahn.Administration.UserControls;
using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Common.Events;
using Welsavex.Autobahn.Common.Exceptions;
using Welsavex.Autobahn.JobDefinition;
using Welsavex.Autobahn.IO;
#endregion

namespace Welsavex.Autobahn.Administration
{
    /// <summary>
    /// The administration tool for job administration.
    /// </summary>
    public class JobManager : TabBase
    {
        #region Const

        /// <summary>
        /// Each command string is the image key, the menu item's text and command, and the value
        /// OnUserRequestEvent matches against args.UserRequest, so changing one changes all four
        /// places at once.
        /// </summary>
        private const string CmdCreateNew = "Create New";
        private const string CmdEdit = "Edit";
        private const string CmdCopy = "Copy";
        private const string CmdDelete = "Delete";
        private const string CmdRunNow = "Run Now";
        private const string CmdSchedule = "Schedule";
        private const string CmdViewLogFile = "View Log File";
        private const string CmdViewCSVLogFile = "View CSVLog File";
        private const string CmdExploreOutput = "Explore Output";
        private const string CmdExploreErrors = "Explore Errors";

        /// <summary>
        /// Keys looked up through ConfigSetting.GetSetting, except XmlFileMask, which is the search
        /// pattern for the status directory scan and is not a key.
        /// </summary>
        private const string CmdJobStatusDir = "jobstatusdir";
        private const string XmlFileMask = "*.xml";
        private const string CmdNextJobID = "next_job_id";
        private const string CmdJobDefDir = "jobdefdir";
        public const string CmdAutobahnTemp = "autobahntemp";
        public const string CmdNextJobIDXmlFile = "next_job_id.xml";
        public const string CmdJobTmplt = "jobtmplt";

        /// <summary>
        /// Shared by OnUserRequestEvent and ViewLogFile; ViewLogFile replaces it with a new
        /// instance and loads the selected job's status file into it before it reads the log paths.
        /// </summary>
        private Welsavex.Autobahn.Common.JobStatus jobStatus;

        #endregion

        #region Properties

        /// <summary>
        /// The base class reads the task pane's name and title from here; both return the same
        /// text.
        /// </summary>
        protected override string mTaskName
        {
            get { return "Job Manager Tasks"; }
        }

        protected override string mTaskTitle
        {
            get { return "Job Manager Tasks"; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by CreateJobDefinition, EditJobDefinition, RunNowJob and ScheduleJobDefinition.
        /// Edit and schedule do no loading or validation at all when nothing is subscribed.
        /// </summary>
        public event CreateJobDefinitionEvent CreateJobDefinitionEventHandler;
        public event EditJobDefinitionEvent EditJobDefinitionEventHandler;
        public event RunJobEvent RunJobEventHandler;
        public event JobScheduleEvent JobScheduleEventHandler;

        #endregion

        #region Variables

        /// <summary>
        /// License state queried by RunNowJob: the trial key, the OCR and extended-OCR flags, step
        /// checks and parallel-step detection.
        /// </summary>
        private ModuleChange SingleModule = ModuleChange.CreateModuleChange();
        private string mJobDefinitions = String.Empty;
        /// <summary>
        /// The grid control this tab shows; it holds the selection that every command reads, and an
        /// empty SelectedJob means no job is selected.
        /// </summary>
        private JobDefinitionsList mJobDefinitionsList = new JobDefinitionsList();

        #endregion

        #region Contructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public JobManager()
        {
            // Hooked before InitializeJobsList runs, so any selection or double-click event raised
            // while the list is filled already reaches this class.
            mJobDefinitionsList.JobSelectedEventHandler += new JobSelectedEvent(OnJobSelectedEvent);
            mJobDefinitionsList.jobDoubleEvent += new jobDoubleEvent(OnJobDoubleEvent);

            // Filling the list reads the status directory and the shared tip label, so both must
            // already be set up when this tab is built.
            InitializeJobsList();
            Name = "Job Manager";
            Text = "Job Manager";

            InitializeComponent();


            // set up directory listeners
            Hashtable htProperties = AdministrationGlobals.GetSharedProperties();

            // The listeners come from the shared property table; if one is absent its handlers are
            // never attached and this tab gets no live updates from that directory.
            FileChangesListener fcLsrJobDef = (FileChangesListener)htProperties[AdministrationGlobals.JobDefFilesListener];
            if (null != fcLsrJobDef)
            {
                fcLsrJobDef.Created += new FileChangeEvent(OnJobDefinitionCreated);
                fcLsrJobDef.Changed += new FileChangeEvent(OnJobDefinitionChanged);
                fcLsrJobDef.Deleted += new FileChangeEvent(OnJobDefinitionDeleted);
            }

            // Of the status handlers only OnJobStatusFileChanged has a body, so the grid updates
            // when a status file is rewritten but not when one is created or deleted.
            FileChangesListener fcLsrJobStatus = (FileChangesListener)htProperties[AdministrationGlobals.JobStatusFilesListener];
            if (null != fcLsrJobStatus)
            {
                fcLsrJobStatus.Created += new FileChangeEvent(OnJobStatusFileCreated);
                fcLsrJobStatus.Changed += new FileChangeEvent(OnJobStatusFileChanged);
                fcLsrJobStatus.Deleted += new FileChangeEvent(OnJobStatusFileDeleted);
            }

            // Keeps the right panel and the explorer pane sized to this control from then on.
            SizeChanged += new EventHandler(JobManager_SizeChanged);
        }

        /// <summary>
        /// Designer constructor: it only registers with the container, so no list events, job
        /// loading or file listeners are set up on this path.
        /// </summary>
        public JobManager(System.ComponentModel.IContainer container)
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            container.Add(this);
            InitializeComponent();
        }



        #endregion

        #region Initialisation

        /// <summary>
        /// Sets only the text and suspends and resumes layout; the controls themselves come from
        /// TabBase.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            Text = "Job Manager";

            ResumeLayout(false);
        }

        /// <summary>
        /// Initialise the base class' user control.
        /// </summary>
        protected override void InitializeUserControl()
        {
            // Assigned before calling the base so that the base implementation sets up the job
            // list as this tab's user control.
            mUserControl = mJobDefinitionsList;

            base.InitializeUserControl();
        }

        /// <summary>
        /// Add the Images that will be used to the image list.
        /// </summary>
        /// <param name="imageDir">The directory where the images are stored</param>
        protected override void AddTaskImages(string imageDir)
        {
            //Adds images to the image list.
            mImageList.Images.Add(CmdCreateNew, Image.FromFile(Path.Combine(imageDir, @"create-new-file.gif")));
            // Images are keyed by the command strings so AddTaskMenus can fetch them by the same
            // key. Both log commands use the same gif and both explore commands share
            // folderopen.gif, and Image.FromFile throws if any file is missing from imageDir.
            mImageList.Images.Add(CmdEdit, Image.FromFile(Path.Combine(imageDir, @"edit.gif")));
            mImageList.Images.Add(CmdCopy, Image.FromFile(Path.Combine(imageDir, @"copy.gif")));
            mImageList.Images.Add(CmdDelete, Image.FromFile(Path.Combine(imageDir, @"delete.gif")));
            mImageList.Images.Add(CmdRunNow, Image.FromFile(Path.Combine(imageDir, @"run-now.gif")));
            mImageList.Images.Add(CmdSchedule, Image.FromFile(Path.Combine(imageDir, @"schedule.gif")));
            mImageList.Images.Add(CmdViewLogFile, Image.FromFile(Path.Combine(imageDir, @"view-log-file.gif")));
            mImageList.Images.Add(CmdViewCSVLogFile, Image.FromFile(Path.Combine(imageDir, @"view-log-file.gif")));
            mImageList.Images.Add(CmdExploreOutput, Image.FromFile(Path.Combine(imageDir, @"folderopen.gif")));
            mImageList.Images.Add(CmdExploreErrors, Image.FromFile(Path.Combine(imageDir, @"folderopen.gif")));
        }

        /// <summary>
        /// Add the tasks for the job administrator.
        /// </summary>
        protected override void AddTaskMenus()
        {
            // Each item uses the command string as both its text and its command, which is what
            // OnUserRequestEvent later receives; the asserts only run in debug builds.
            AutobahnMenuItem2 tniCreateNew = new AutobahnMenuItem2(CmdCreateNew,
                                                                  CmdCreateNew, mImageList.Images[CmdCreateNew]);
            Debug.Assert(!(null == tniCreateNew));

            AutobahnMenuItem2 tniEdit = new AutobahnMenuItem2(CmdEdit, CmdEdit,
                                                             mImageList.Images[CmdEdit]);
            Debug.Assert(!(null == tniEdit));

            AutobahnMenuItem2 tniCopy = new AutobahnMenuItem2(CmdCopy, CmdCopy,
                                                             mImageList.Images[CmdCopy]);
            Debug.Assert(!(null == tniCopy));

            AutobahnMenuItem2 tniDelete = new AutobahnMenuItem2(CmdDelete, CmdDelete,
                                                               mImageList.Images[CmdDelete]);
            Debug.Assert(!(null == tniDelete));

            AutobahnMenuItem2 tniRunNow = new AutobahnMenuItem2(CmdRunNow, CmdRunNow,
                                                               mImageList.Images[CmdRunNow]);
            Debug.Assert(!(null == tniRunNow));


            AutobahnMenuItem2 tniSchedule = new AutobahnMenuItem2(CmdSchedule, CmdSchedule,
                                                                 mImageList.Images[CmdSchedule]);
            Debug.Assert(!(null == tniSchedule));

            AutobahnMenuItem2 tniViewLogFile = new AutobahnMenuItem2(CmdViewLogFile, CmdViewLogFile,
                                                                    mImageList.Images[CmdViewLogFile]);
            Debug.Assert(!(null == tniViewLogFile));

            // This takes the plain log key's image, which is loaded from the same gif as the CSV
            // key's image.
            AutobahnMenuItem2 tniViewCSVLogFile = new AutobahnMenuItem2(CmdViewCSVLogFile, CmdViewCSVLogFile,
                                                                    mImageList.Images[CmdViewLogFile]);
            Debug.Assert(!(null == tniViewCSVLogFile));


            AutobahnMenuItem2 tniExploreOutput = new AutobahnMenuItem2(CmdExploreOutput, CmdExploreOutput,
                                                                      mImageList.Images[CmdExploreOutput]);
            Debug.Assert(!(null == tniExploreOutput));

            AutobahnMenuItem2 tniExploreErrors = new AutobahnMenuItem2(CmdExploreErrors, CmdExploreErrors,
                                                                      mImageList.Images[CmdExploreErrors]);
            Debug.Assert(!(null == tniExploreErrors));

            // Items are added in this order, so this is the order the ten tasks are listed in.
            mTasks.AddItem(tniCreateNew);
            mTasks.AddItem(tniEdit);
            mTasks.AddItem(tniCopy);
            mTasks.AddItem(tniDelete);
            mTasks.AddItem(tniRunNow);
            mTasks.AddItem(tniSchedule);
            mTasks.AddItem(tniViewLogFile);
            mTasks.AddItem(tniViewCSVLogFile);
            mTasks.AddItem(tniExploreOutput);
            mTasks.AddItem(tniExploreErrors);
        }

        /// <summary>
        /// Removes special tasks that were added when another tab is active
        /// </summary>
        protected override void RemoveTaskMenus()
        {
            // Remove the task(s) related to a different tab.
            mTasks.RemoveItem(mTasks.GetItem("Return to Job Manager"));
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Selects the item with the specified job id in the job list
        /// </summary>
        /// <param name="jobId"></param>
        public void SelectJobInJobList(string jobId)
        {
            mJobDefinitionsList.SelectedJob = jobId;
        }

        #endregion

        #region Class Methods


        /// <summary>
        /// Starts the "create job definition" process.
        /// </summary>
        private void CreateJobDefinition()
        {
            // The job file is created before the event is raised, so the creation tab opened by
            // the handler already finds it.
            CommonOperation.CreateJobFile();

            if (null != CreateJobDefinitionEventHandler)
            {
                CreateJobDefinitionEventHandler(this, new CreateJobDefinitionEventArgs());
                // The step counter is reset only when a handler ran; the save flag on the next
                // line is cleared in both cases.
                JobStepsTree.steps = 0;
            }
            JobStep.isSaveToJobManager = false;
        }

        /// <summary>
        /// View the Log File
        /// </summary>
        private void ViewLogFile(String logFilePath)
        {
            // pathJobLog is not used; the log path comes from the job's status file.
            String pathJobLog = String.Empty;
            String jobId = mJobDefinitionsList.SelectedJob;
            // The field is replaced on every call, so whatever OnUserRequestEvent stored in it
            // beforehand is gone by the time the paths are read.
            jobStatus = new Welsavex.Autobahn.Common.JobStatus();
            // An empty SelectedJob means nothing is selected in the grid, so the user is asked to
            // pick a job and nothing is loaded.
            if (String.Empty == jobId)
            {
                MessageBox.Show("Please select which Job to display the Log for.",
                               "Autobahn Administration", MessageBoxButtons.OK,
                               MessageBoxIcon.Exclamation);
            }
            else
            {
                try
                {
                    Debug.Assert(!(null == jobStatus));
                    // Status files are named job_status_{id}.xml; for job 0042 the file is
                    // job_status_0042.xml in the configured status directory.
                    String jobStatusDir = ConfigSetting.GetSetting(CmdJobStatusDir);
                    // load job status from job status files
                    jobStatusDir = Path.Combine(jobStatusDir, String.Format("job_status_{0}.xml", jobId));
                    jobStatus.Load(jobStatusDir);

                    using (Process procViewLog = new Process())
                    {
                        Debug.Assert(!(null == procViewLog));
                        // Only the exact, case-sensitive text "logfilepath" picks the plain log
                        // path; every other value, such as "CSVLogFilePath" from the CSV command,
                        // opens the CSV log path instead.
                        if (logFilePath == "logfilepath")
                        { procViewLog.StartInfo.Arguments = jobStatus.LogFilePath; }
                        else { procViewLog.StartInfo.Arguments = jobStatus.CSVLogFilePath; }

                        // open the log file with its associated application
                        procViewLog.StartInfo.Verb = "open";
                        // explorer.exe is started with the log file path as its argument, so
                        // Windows opens the file with whatever application is associated with it.
                        procViewLog.StartInfo.FileName = "explorer.exe";

                        procViewLog.Start();
                    }
                }
                catch (Win32Exception)
                {
                    // Win32Exception comes from Process.Start when the process cannot be launched.
                    MessageBox.Show("System Error viewing Job Log.", "Autobahn Administration",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Exception)
                {
                    // Every other failure, including a status file that cannot be loaded, ends up
                    // here under one message.
                    MessageBox.Show("Error viewing Job Log. Cannot find the Job",
                                    "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Explore to the target directory
        /// </summary>
        private void ExploreOutput()
        {
            // pathJobDef receives whatever LoadJobDefinition returns, and it is passed straight to
            // JobDefinition.Load.
            String pathJobDef = String.Empty;
            String jobId = mJobDefinitionsList.SelectedJob;
            JobDefinitionLoader jobDefinitionLoader = new JobDefinitionLoader();

            if (String.Empty == jobId)
            {
                MessageBox.Show("Please select which Job to display the Log for.",
                               "Autobahn Administration", MessageBoxButtons.OK,
                               MessageBoxIcon.Exclamation);
            }
            else
            {
                try
                {
                    // Open job definition file
                    pathJobDef = jobDefinitionLoader.LoadJobDefinition(ConfigSetting.GetSetting(CmdJobDefDir),
                                                               jobId);

                    Common.JobDefinition jobDefinition
                        = new Common.JobDefinition();
                    Debug.Assert(!(null == jobDefinition));

                    // A definition that does not load is turned into an exception so it goes
                    // through the same catch and message as any other failure.
                    if (!jobDefinition.Load(pathJobDef))
                    {
                        throw new UpdateJobDefinitionException(
                            "Cannot update the job definition because it is invalid.");
                    }

                    // The existence check uses the JobId read from inside the definition, not the
                    // id selected in the grid, and looks for {JobId}.xml in the configured
                    // definition directory.
                    String pathTestJobDef = Path.Combine(ConfigSetting.GetSetting(CmdJobDefDir), 
                        String.Format("{0}.xml", jobDefinition.JobId));

                    if (!File.Exists(pathTestJobDef))
                    {
                        throw new UpdateJobDefinitionException(
                            String.Format(JobDefinitionErrors.JobDefNotExist, jobDefinition.JobId));
                    }

                    using (Process procViewErrorFile = new Process())
                    {
                        Debug.Assert(!(null == procViewErrorFile));
                        procViewErrorFile.StartInfo.FileName = "explorer.exe";
                        // Explorer is opened on the job's target folder, which is where the job
                        // writes its output.
                        procViewErrorFile.StartInfo.Arguments = jobDefinition.JobTarget;

                        procViewErrorFile.Start();
                    }
                }
                catch (Win32Exception)
                {
                    // Both catches show "Job Log" messages even though this method opens the
                    // output folder.
                    MessageBox.Show("System Error viewing Job Log.", "Autobahn Administration",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Exception)
                {
                    MessageBox.Show("Error viewing Job Log.",
                                    "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Explore to the error directory
        /// </summary>
        private void ExploreErrors()
        {
            // Same steps as ExploreOutput; only the folder handed to explorer differs, the job's
            // error folder rather than its target.
            String pathJobDef = String.Empty;
            String jobId = mJobDefinitionsList.SelectedJob;
            JobDefinitionLoader jobDefinitionLoader = new JobDefinitionLoader();

            if (String.Empty == jobId)
            {
                MessageBox.Show("Please select which Job to display the Error for.",
                               "Autobahn Administration", MessageBoxButtons.OK,
                               MessageBoxIcon.Exclamation);
            }
            else
            {
                try
                {
                    pathJobDef = jobDefinitionLoader.LoadJobDefinition(ConfigSetting.GetSetting(CmdJobDefDir),
                                                               jobId);

                    Common.JobDefinition jobDefinition
                        = new Common.JobDefinition();
                    Debug.Assert(!(null == jobDefinition));

                    if (!jobDefinition.Load(pathJobDef))
                    {
                        throw new UpdateJobDefinitionException(
                            "Can not update the job definition because the job definition is invalid.");
                    }

                    // The definition is looked up on disk as {JobId}.xml, using the id taken from
                    // the loaded definition.
                    String pathTestJobDef = Path.Combine(ConfigSetting.GetSetting(CmdJobDefDir),
                        String.Format("{0}.xml", jobDefinition.JobId));

                    if (!File.Exists(pathTestJobDef))
                    {
                        throw new UpdateJobDefinitionException(
                            String.Format(JobDefinitionErrors.JobDefNotExist, jobDefinition.JobId));
                    }

                    using (Process procViewErrorFile = new Process())
                    {
                        Debug.Assert(!(null == procViewErrorFile));
                        procViewErrorFile.StartInfo.FileName = "explorer.exe";
                        // JobErrors holds the folder that explorer opens.
                        procViewErrorFile.StartInfo.Arguments = jobDefinition.JobErrors;

                        procViewErrorFile.Start();
                    }
                }
                catch (Win32Exception)
                {
                    MessageBox.Show("System Error viewing Job Log.", "Autobahn Administration",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Exception)
                {
                    MessageBox.Show("Error Viewing Job Log.", "Autobahn Administration",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Get the type of job that it is.
        /// </summary>
        /// <param name="jobType">ad-hoc, onceperday, continuous</param>
        /// <returns>Once Per Day, Ad-Hoc, Continuous</returns>
        private String getJobType(String jobType)
        {
            // Maps the stored job type to the label shown in the grid; the match is
            // case-sensitive.
            const string ONCEPERDAY = "onceperday";
            const string ADHOC = "ad-hoc";
            const string CONTINUOUS = "continuous";

            switch (jobType)
            {
                case ONCEPERDAY:
                    return "Once Per Day";
                case ADHOC:
                    return "Ad-Hoc";
                case CONTINUOUS:
                    return "Continuous";
            }

            // Any value that is not one of the three, null included, is shown as "Ad-Hoc";
            // "Continuous", for example, matches none of them.
            return "Ad-Hoc";
        }

        /// <summary>
        /// Edit the job definition manually.
        /// </summary>
        private void EditJobDefinition()
        {

            String xmlJobDefinition = String.Empty;
            String jobId = mJobDefinitionsList.SelectedJob;
            JobDefinitionLoader jobDefinitionLoader = new JobDefinitionLoader();

            // An empty id means no job is selected; the user is warned and nothing is loaded.
            if (jobId == String.Empty)
            {
                MessageBox.Show("Please select a Job to edit.", "Autobahn Administration",
                               MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // Without a subscriber the definition is not even loaded, so validation and
                // recovery of a corrupt file only happen when some tab listens.
                if (null != EditJobDefinitionEventHandler)
                {
                    xmlJobDefinition = jobDefinitionLoader.LoadJobDefinition(ConfigSetting.GetSetting(CmdJobDefDir), jobId);
                    // On failure ValidateJobDefinition has already shown its own message and may
                    // have swapped in a recovery definition, so this method just stops.
                    if (!ValidateJobDefinition(jobId, xmlJobDefinition))
                        return;
                    // The edit tab is expected to read the XML from this shared key, so it is
                    // stored before the event is raised.
                    AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.KeyJobBeingEdited] 
                        = xmlJobDefinition;
                    EditJobDefinitionEventHandler(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Copies the selected Job Definition.
        /// </summary>
        private void CopyJobDefinition()
        {
            // result stays false unless the copier reports success, so a caught exception leads to
            // no success message.
            bool result = false;
            String jobId = mJobDefinitionsList.SelectedJob;
            String newID=String.Empty;
            JobDefinitionCopier jobDefinitionCopier = new JobDefinitionCopier();
            if (jobId == String.Empty)
            {
                MessageBox.Show("Please select a Job to copy.", "Autobahn Administration",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // Only CopyJobDefinitionException is caught here; any other exception, for example
                // from reading the id file, goes to the caller.
                try
                {
                    // fetching job id from temp file next_job_id.xml
                    newID = CommonOperation.GetIDFromXML(Path.Combine(
                        ConfigSetting.GetSetting(CmdAutobahnTemp), CmdNextJobIDXmlFile)).ToString();
                   
                    // The copier gets the definition directory, the source id, the status
                    // directory and the new id read from next_job_id.xml in the temp directory.
                    result = jobDefinitionCopier.CopyJobDefinition(ConfigSetting.GetJobDefineDir(),
                                                                  jobId, ConfigSetting.GetSetting(CmdJobStatusDir).ToString(), newID);
                }
                catch (CopyJobDefinitionException)
                {
                    MessageBox.Show("Cannot copy Job Defintion.", "Autobahn Administration",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // Success is reported only when the copier returns true; a false result with no
                // exception shows no message at all.
                if (result)
                {
                    MessageBox.Show("Job copied successfully.", "Autobahn Administration",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
            }
        }

        /// <summary>
        /// Deletes the selected Job Definition.
        /// </summary>
        private void DeleteJobDefinition()
        {
            bool result = false;
            // Deletion takes three steps in order: is the job running, does the user confirm, and
            // only then is the deleter called.
            String jobId = mJobDefinitionsList.SelectedJob;
            JobDefinitionDeleter jobDefinitionDeleter = new JobDefinitionDeleter();

            if (jobId == String.Empty)
            {
                MessageBox.Show("Please select a Job to delete.", "Autobahn Administration",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // Check if the selected job is allready running
                Common.JobStatus jobStatus = new Common.JobStatus();
                // The status file is loaded outside any try block, so an exception thrown by Load
                // here reaches the caller and is not shown as a delete error.
                Debug.Assert(!(null == jobStatus));
                jobStatus.Load(Path.Combine(ConfigSetting.GetSetting(CmdJobStatusDir),
                                             String.Format("job_status_{0}.xml", jobId)));

                // A running job is refused before the confirmation dialog, so the user is never
                // asked about a job that cannot be deleted.
                if (JobStateValue.Running == jobStatus.JobState)
                {
                    MessageBox.Show("Cannot delete the selected job because it is currently running.", "Autobahn Administration",
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else if (DialogResult.Yes == MessageBox.Show("Are you sure you want to delete this Job Definition?", "Autobahn Administration",
                                                              MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    try
                    {
                        // The deleter is given both the definition and the status directories
                        // along with the id.
                        result = jobDefinitionDeleter.DeleteJobDefinition(ConfigSetting.GetSetting(CmdJobDefDir),
                                                                          ConfigSetting.GetSetting(CmdJobStatusDir).ToString(), jobId);

                        if (result)
                        {
                            // The row is removed from the grid only when the deleter returns true;
                            // a false result leaves it in place without a message.
                            mJobDefinitionsList.RemoveJob(jobId);
                        }
                    }
                    catch (DeleteJobDefinitionException)
                    {
                        MessageBox.Show("Could not delete Job Definition.", "Autobahn Administration",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Call the service to run the selected job definition now.
        /// </summary>
        private void RunNowJob()
        { 
            // Every exception raised during the checks or by the run handler is caught at the end
            // and shown in full with its stack trace.
            try
            {

                #region Trials only check
                DialogResult trialConfirm = DialogResult.No;
                // The trial prompt comes before the selection check, so a trial user is asked to
                // confirm even when no job is selected; any answer other than Yes ends the method.
                if (SingleModule.Job_Core_Module_Key == "SERVERTRIAL" ||
                    SingleModule.Job_Core_Module_Key == "EXTENDEDOCRTRIAL" ||
                    SingleModule.Job_Core_Module_Key == "EXTENDEDOCRASIANTRIAL" ||
                    SingleModule.Job_Core_Module_Key == "EXTENDEDOCRIHQCTRIAL" ||
                    SingleModule.Job_Core_Module_Key == "EXTENDEDOCRASIANIHQCTRIAL" ||
                    SingleModule.Job_Core_Module_Key == "MULTICORETRIAL")
                {
                    trialConfirm = MessageBox.Show("This is a trial version of Welsavex Autobahn DX.\n" +
                        "All documents produced will have a stamp, watermark or other feature to make it clear the document was produced by a trial version of the product. " +
                        "If the source and target folders are the same the original file may be overwritten.  "+
                        "\nDo you want to continue?", "Autobahn Administration",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    // do nothing if they have chosen to not run this job/
                    if (trialConfirm != DialogResult.Yes)
                        return;
                }
                #endregion

                #region check a job is selected in the dropdownbox

                // An empty id means no job is selected in the grid.
                String jobId = mJobDefinitionsList.SelectedJob;

		        // Ensure that a job is selected in the DropDown box.
		        if (string.Empty == jobId)
		        {
			        MessageBox.Show("Please select a Job to run.", "Autobahn Administration",
				        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			        return;
		        }
                #endregion



                Common.JobStatus jobStatus = new Common.JobStatus();
                Debug.Assert(!(null == jobStatus));
                // The status file is found with GetJobStatusDir here, and not with the setting key
                // the other methods use.
                String dirJobStatus = ConfigSetting.GetJobStatusDir();
                dirJobStatus = Path.Combine(dirJobStatus, String.Format("job_status_{0}.xml", jobId));
                jobStatus.Load(dirJobStatus);
                // A job in the error state must be cleared on the monitor screen before it can be
                // run again.
                if (jobStatus.JobState == JobStateValue.Error)
                {
                    MessageBox.Show("The selected job is in an error state.  Please clear the error using the monitor screen before attempting to run again.", "Autobahn Administration",
	                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                #region if the selected job is already runing

                // IsRunning builds a second status object from the id instead of reusing the one
                // just loaded.
                if (IsRunning(jobId))
                {
                    MessageBox.Show("This Job is already running!", "Autobahn Administration",
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                #endregion

                #region validate selected job definition

                // Passing an empty string makes ValidateJobDefinition load the definition by id
                // itself; a corrupt definition ends the run here after recovery.
                if (!ValidateJobDefinition(jobId, ""))
                    return;
                // XMLPath is the definition file on disk ({id}.xml); the license and parallel-step
                // checks below read this file, not the XML string.
                string XMLPath = ConfigSetting.GetJobDefineDir();
                XMLPath = Path.Combine(XMLPath, String.Format("{0}.xml", jobId));
                // filename stays true unless some PDF-producing step writes its output under the
                // input's own name.
                bool filename = true;
                string output = string.Empty;
                JobDefinitionLoader jobDefinitionLoader = new JobDefinitionLoader();
                String xmlJobDefinition = jobDefinitionLoader.LoadJobDefinition(ConfigSetting.GetJobDefineDir(),
                                                   jobId);
                Common.JobDefinition jobDefinition
                    = new Common.JobDefinition();
                Debug.Assert(!(null == jobDefinition));
                jobDefinition.Load(xmlJobDefinition);
                JobStep[] jobSteps = jobDefinition.AllJobSteps;
                foreach (JobStep js in jobSteps)
                {
                    // Only these four operations are checked; the first step found whose output is
                    // %FILENAME or %FILENAME.PDF sets filename to false and ends the loop.
                    if (js.StepDetails["operation"] == "ocrimagepdf"
                        || js.StepDetails["operation"] == "compresspdf"
                        || js.StepDetails["operation"] == "topdf"
                        || js.StepDetails["operation"] == "pdfprops")
                    {
                        output = js.StepDetails["output"];
                        // "%FILENAME" is compared case-sensitively, while the .PDF form is
                        // compared in upper case, so "%filename.pdf" matches and "%filename" does
                        // not.
                        if (output == "%FILENAME" || output.ToUpper() == "%FILENAME.PDF")
                        {
                            filename = false;
                            break;
                        }
                    }
                }


                // A run is blocked only when all three hold. For example, source "C:\In " and
                // target "c:\in" are equal after ToLower and Trim, input handling is "delete" and
                // a step writes to %FILENAME.PDF, so the run is stopped because outputs would
                // replace the inputs that then get deleted.
                if (jobDefinition.JobSource.ToLower().Trim() == jobDefinition.JobTarget.ToLower().Trim()
                    && jobDefinition.JobInputFile.ToLower() == "delete" && !filename)
                {
                    MessageBox.Show("You cannot have the same source folder and target folder with:\n" +
                                    "-'Input Files' set to 'Delete Input files' and\n" +
                                    "-'Output File Name' to '" + output + "'\n\n This will delete both " +
                                    "the original files and output files.", "Autobahn Administration",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }


                // Both license checks act only when the module flag reads "false" in any case;
                // validateStepEnable is called with 2 here and 3 below, against the definition
                // file.
                if (SingleModule.Ocr_Enabled.ToUpper() == "FALSE")
                {
                    // A false result means the job holds a step this license does not allow, so
                    // the run is refused.
                    if (!SingleModule.validateStepEnable(XMLPath, 2))
                    {
                        MessageBox.Show(
                            "This Job has some OCR steps which are not allowed with your current license.",
                             "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }

                // Same check as above, for the extended OCR flag, passing 3.
                if (SingleModule.ExtendedOcr_Enabled.ToUpper() == "FALSE")
                {
                    if (!SingleModule.validateStepEnable(XMLPath, 3))
                    {
                        MessageBox.Show(
                            "This Job has some Extended OCR steps which are not allowed with your current license.",
                             "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }

                #endregion

                if (null != RunJobEventHandler)
                {
                    // Without a subscriber all the checks above still run but nothing is started.
                    RunJobEventArgs jobArgs = new RunJobEventArgs();
                    // For the specified job definition, 
                    // enquire if there are any parallel job steps   
                    if (SingleModule.HasParallelJob(XMLPath))
                    {
                        jobArgs.RunModel = "isparallel";
                    }
                    // RunModel is set to "isparallel" only when the definition has parallel steps;
                    // otherwise it keeps whatever RunJobEventArgs sets by default.
                    jobArgs.JobID = jobId;
                    RunJobEventHandler(this, jobArgs);
                }
            }
            catch (Exception except)
            {
                // except.ToString() shows the exception type, message and stack trace to the user.
                MessageBox.Show(except.ToString(), "Autobahn Administration",
			    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }


        /// <summary>
        /// Check to see if a job is running.
        /// </summary>
        /// <param name="jobId">The job to check.</param>
        /// <returns>True if it is running, false if it is not.</returns>
        private bool IsRunning(String jobId)
        {
            bool isRunning = false;
            // The status comes from the JobStatus(string) constructor, unlike the other methods
            // here, which call Load on a file path.
            JobStatus jobStatus = new JobStatus(jobId);

            if (jobStatus.JobState == JobStateValue.Running)
            {
                isRunning = true;
            }

            return isRunning;
        }

        /// <summary>
        /// Schedules now running time for the selected job
        /// defines the task on the operating system and runs it now 
        /// </summary>
        private void ScheduleJobDefinition()
        {
            // Follows the same path as EditJobDefinition: check the selection, load, validate,
            // store under the shared key, then raise the event.
            String xmlJobDefinition = String.Empty;
            String jobId = mJobDefinitionsList.SelectedJob;
            JobDefinitionLoader jobDefinitionLoader = new JobDefinitionLoader();

            if (String.Empty == jobId)
            {
                MessageBox.Show("Please select a Job to schedule.", "Autobahn Administration",
                               MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // Without a schedule subscriber the definition is not loaded or validated.
                if (null != JobScheduleEventHandler)
                {
                    xmlJobDefinition = jobDefinitionLoader.LoadJobDefinition(ConfigSetting.GetSetting(CmdJobDefDir), jobId);
                    if (!ValidateJobDefinition(jobId, xmlJobDefinition))
                        return;
                    // The schedule tab is expected to read the definition from this key, so it is
                    // stored before the event is raised.
                    AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.KeyJobBeingEdited]
                        = xmlJobDefinition;
                    JobScheduleEventHandler(this, new JobScheduleEventArgs());
                }
            }
        }

        /// <summary>
        /// Initialise the list of jobs with the ones from the service and their statuses.
        /// </summary>
        private void InitializeJobsList()
        {
            //string status read notification
            String pathJobStatus = ConfigSetting.GetSetting(CmdJobStatusDir);
            String[] jobFiles = null;

            // errorMessage takes the status file path and the id cut from its name; one entry is
            // added for each status file that fails to load.
            string errorMessage = "Cannot Load status file : {0}, The file is either corrupt or missing.\n\r Cannot load jod id: {1}\n\n\r\r";
            string statusErrorMessage = "This can occur when a running job is interupted by a forcefull shut down of the service.\n\r";
            string message = string.Empty;
            // The grid is cleared first, so each call rebuilds it from the status files alone.
            mJobDefinitionsList.RemoveAll();

            try
            {
                // A missing status directory only gives a warning and leaves the grid empty.
                if (Directory.Exists(pathJobStatus))
                {
                    jobFiles = Directory.GetFiles(pathJobStatus, XmlFileMask);
                    JobStatus jobStatus = new JobStatus();
                    Debug.Assert(null != jobStatus);
                    // One JobStatus object is reused for every file, so each successful Load
                    // replaces the previous job's values before AddJob reads them.
                    for (int i = 0; i < jobFiles.Length; i += 1)
                    {
                        if (jobStatus.Load(jobFiles[i]))
                        {
                            mJobDefinitionsList.AddJob(jobStatus.JobID, jobStatus.JobName,
                                                        jobStatus.JobLastRun, getJobType(jobStatus.JobType), jobStatus.JobState);

                            // Only index 0 sets the tip label and the selection; if the first file
                            // fails to load and cannot be rebuilt, no job is selected even when
                            // later files load.
                            if (i < 1)
                            {
                                // Initialise the name of the first Job in the tool tip label
                                ((Label)AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.KeyCurrentTipLabel]).Text = jobStatus.JobID;
                                mJobDefinitionsList.SelectedJob = jobStatus.JobID;
                            }
                        }
                        else
                        {
                            // The id is the four characters after the last underscore: for
                            // ...\job_status_0042.xml, LastIndexOf finds the underscore before
                            // 0042 and Substring(+1, 4) gives "0042". Exactly four characters are
                            // always taken.
                            message += string.Format(errorMessage, jobFiles[i], jobFiles[i].Substring(jobFiles[i].LastIndexOf("_") + 1, 4));
                            JobDefinitionCreator jobDefinitionCreator = new JobDefinitionCreator();
                            // The status file is rebuilt for that id and, if that succeeds, loaded
                            // again and added the same way as a good file.
                            if (jobDefinitionCreator.CreateJobStatusOnError(jobFiles[i].Substring(jobFiles[i].LastIndexOf("_") + 1, 4), jobFiles[i]))
                            {
                                // reload the newly created job status
                                if (jobStatus.Load(jobFiles[i]))
                                {
                                    mJobDefinitionsList.AddJob(jobStatus.JobID, jobStatus.JobName,
                                                      jobStatus.JobLastRun, getJobType(jobStatus.JobType), jobStatus.JobState);

                                    if (i < 1)
                                    {
                                        // Initialise the name of the first Job in the tool tip label
                                        ((Label)AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.KeyCurrentTipLabel]).Text = jobStatus.JobID;
                                        mJobDefinitionsList.SelectedJob = jobStatus.JobID;
                                    }
                                }
                            }
                        }
                    }

                    // Problems are written to a log only when at least one status file failed, and
                    // the reason text is put in front of the collected entries.
                    if (message != string.Empty)
                    {
                        message = statusErrorMessage + message;
                        string timestamp = String.Format(DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss"));
                        string pathErrorFile = "..\\logs\\jobstatus\\" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".txt";
                        // The path is relative to the process's current directory and carries a
                        // timestamp, for example ..\logs\statuslog2024_01_31_09_05_00.txt.
                        pathErrorFile = "..\\logs\\statuslog" + timestamp + ".txt";
                        AutobahnFile file = new AutobahnFile();
                        // The warning naming the log file is shown only when the file was written;
                        // otherwise the collected errors are not reported.
                        if (file.CreateFile("statuslog", pathErrorFile, message))
                        {
                            MessageBox.Show("Some job status files were corrupted during the previous job execution.\n\r Check the following file for more details : " + pathErrorFile, "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
                else
                {
                    // This warning appears when the configured status directory does not exist.
                    MessageBox.Show("Cannot locate status information.", "Autobahn Administration",
                               MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception)
            {
                // Any exception, from the directory scan or from a load or rebuild, stops the
                // fill; jobs added before it stay in the grid.
                MessageBox.Show("Error loading Job Definition.", "Autobahn Administration",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void SetGlobalByID(String jobID)
        {
            try
            {
            }
            catch (Exception)
            {
                MessageBox.Show("Error loading Job Definition.", "Autobahn Administration",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sends each task menu command to its method; the cases must use the same constants the
        /// menu items were built with.
        /// </summary>
        protected override void OnUserRequestEvent(Object sender, UserRequestEventArgs args)
        {

            switch (args.UserRequest)
            {
                case CmdCreateNew:
                    CreateJobDefinition();
                    break;
                case CmdEdit:
                    EditJobDefinition();
                    break;
                case CmdCopy:
                    CopyJobDefinition();
                    break;
                case CmdDelete:
                    DeleteJobDefinition();
                    break;
                case CmdRunNow:
                    RunNowJob();
                    break;
                case CmdSchedule:
                    ScheduleJobDefinition();
                    break;
                case CmdViewLogFile:
                    // The log path set here is passed on as the selector, and ViewLogFile then
                    // replaces the field with a fresh status object.
                    jobStatus = new Welsavex.Autobahn.Common.JobStatus();
                    jobStatus.LogFilePath = "logfilepath";
                    ViewLogFile(jobStatus.LogFilePath);
                    break;
                case CmdViewCSVLogFile:
                    jobStatus = new Welsavex.Autobahn.Common.JobStatus();
                    jobStatus.CSVLogFilePath = "CSVLogFilePath";
                    // "CSVLogFilePath" does not equal "logfilepath", so ViewLogFile opens the CSV
                    // log path.
                    ViewLogFile(jobStatus.CSVLogFilePath);
                    break;
                case CmdExploreOutput:
                    ExploreOutput();
                    break;
                case CmdExploreErrors:
                    ExploreErrors();
                    break;
                default:
                    // Commands this tab does not handle go to TabHelper.
                    TabHelper.HandleMenuClick(args.UserRequest);
                    break;

            }
        }

        #region File change notification methods

        public void OnJobStatusFileCreated(Object sender, FileChangeEventArgs args)
        {
            // nothing for the moment
        }

        public void OnJobStatusFileChanged(Object sender, FileChangeEventArgs args)
        {
            try
            {
                // Loads the rewritten status file, then passes its fields to updateJob so the grid
                // row is refreshed.
                JobStatus jobStatus = new JobStatus();
                Debug.Assert(!(null == jobStatus));
                jobStatus.Load(args.FilePath);
                // Invoke runs updateJob on the thread that owns this control and waits for it, so
                // the grid is only changed on that thread, whichever thread raised the file event.
                threadSafeOpr tso = new threadSafeOpr(updateJob);
                // The job type is turned into its display label before the call, as it is when the
                // list is first filled.
                Invoke(tso, new object[] {jobStatus.JobID, jobStatus.JobName, jobStatus.JobLastRun,
                         getJobType(jobStatus.JobType), jobStatus.JobState});
            }
            catch (Exception)
            {
                MessageBox.Show("Error updating Job Definition.", "Autobahn Administration",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Its signature matches updateJob so Invoke can call it with the five values in the same
        /// order.
        /// </summary>
        private delegate void threadSafeOpr(String jobID, String jobName, String lastRun, 
                String jobType, String status);

        /// <summary>
        /// Runs on the control's own thread and updates the row for jobID with the new name, last
        /// run, type label and state.
        /// </summary>
        private void updateJob(String jobID, String jobName, String lastRun, 
                String jobType, String status)
        {
            mJobDefinitionsList.UpdateJob(jobID, jobName, lastRun,
                                          jobType, status);
        }

        public void OnJobStatusFileDeleted(Object sender, FileChangeEventArgs args)
        {
            // nothing for the moment
        }

        public void OnJobDefinitionCreated(Object sender, FileChangeEventArgs args)
        {
        }

        public void OnJobDefinitionChanged(Object sender, FileChangeEventArgs args)
        {
        }

        public void OnJobDefinitionDeleted(Object sender, FileChangeEventArgs args)
        {
        }

        #endregion

        /// <summary>
        /// Updates the bottom about job name (#job id) when a user selects a job in the grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void OnJobSelectedEvent(Object sender, Welsavex.Autobahn.Administration.Events.JobSelectedEventArgs args)
        {
            // Stays empty when no id is given, which clears the label.
            String aboutJobLabel = String.Empty;

            // if it's empty then this event is here because some items were removed from the grid
            // so no job is selected
            if (args.JobID != String.Empty)
            {
                // Label text has the form name(#id), for example "Invoices(#0042)".
                aboutJobLabel = args.JobName + "(#" + args.JobID + ")";
            }

            ((Label)AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.KeyCurrentTipLabel]).Text = aboutJobLabel;

        }

        public void OnJobDoubleEvent(Object sender, Welsavex.Autobahn.Administration.Events.jobDoubleEventArgs args)
        {
            // A double-click takes the same path as the Edit task, including the selection check
            // and validation.
            EditJobDefinition();
        }

        /// <summary>
        /// Arranges the subitems of the page when the size is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JobManager_SizeChanged(object sender, EventArgs e)
        {
            // set the width of the list of jobs
            RightPanel.Width = Width - LeftPanel.Width - 2;
            // Together with the width set above, the panels are refitted on every resize; for an
            // 800-pixel tab with a 200-pixel left panel the right panel becomes 800 - 200 - 2 =
            // 598 pixels.
            mExplorer.SetHeight(LeftPanel.Height);
        }


        


        /// <summary>
        /// Returns true only when the XML parses and JobDefinition.Load yields job steps; on
        /// success the XML is also left under KeyJobBeingEdited in the shared properties.
        /// </summary>
        public static bool ValidateJobDefinition(string jobID, string xmlJobDefinition)
        {
            bool validated = false;
            Common.JobDefinition jobDefinition = null;
            XmlDocument testParseTree = new XmlDocument();
            // With no resolver, parsing never fetches external DTDs or entities named in the job
            // XML.
            testParseTree.XmlResolver = null;
            // An empty string tells the method to load the definition by id itself; that load runs
            // outside the try, so an exception from it goes to the caller.
            if (xmlJobDefinition == "")
            {
                JobDefinitionLoader jobDefinitionLoader = new JobDefinitionLoader();
                xmlJobDefinition = jobDefinitionLoader.LoadJobDefinition(ConfigSetting.GetSetting(CmdJobDefDir), jobID);
            }
            try
            {
                // LoadXml throws on malformed or null input, which sends control to the catch and
                // so to recovery.
                testParseTree.LoadXml(xmlJobDefinition);
                // The XML is stored under the shared key before it is loaded back, so even
                // RunNowJob leaves this key pointing at the definition it validated.
                AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.KeyJobBeingEdited]
                    = xmlJobDefinition;

                Hashtable htProperties = AdministrationGlobals.GetSharedProperties();
                jobDefinition = new Common.JobDefinition();
                jobDefinition.Load(htProperties[AdministrationGlobals.KeyJobBeingEdited].ToString());
                // A definition with no step array is handled as corrupt: the exception only serves
                // to reach the catch.
                if (jobDefinition.AllJobSteps == null)
                    throw new Exception(); // this will be caught by the catch - it doesn't matter what happens in the catch
                validated = true;
            }
            catch
            {
                // Any failure comes here; the log file is named from the current time, for example
                // jobdeflog_2024-01-31 09-05-00.txt in the log directory.
                string tmpFile = Path.Combine(ConfigSetting.GetLogDir(), 
                                            string.Format("jobdeflog_{0}.txt", DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss")));
                String jobDefFile = Path.Combine(ConfigSetting.GetJobDefineDir(), String.Format("{0}.xml", jobID));
                // The copy goes to an "error" subfolder of the definition directory under the same
                // {id}.xml name.
                String newJobDefFile = Path.Combine(ConfigSetting.GetJobDefineDir(), "error" + Path.DirectorySeparatorChar + jobID + ".xml");
                string newError = string.Format("Cannot load the job definition: {0}. It might be corrupted.\n\rThe corrupt job definition file ({1}.xml) has has been moved to the following folder: {2} and has been replaced by a basic job definition." 
                            ,jobDefFile, jobID,  newJobDefFile);
                AutobahnFile file = new AutobahnFile();
                // The message, the copy and the recovery happen only when the log file was
                // written; if it was not, the method just returns false.
                if (file.CreateFile("jobdeflog", tmpFile, newError))
                {
                    MessageBox.Show("The selected job definition is corrupted.\n\r Check the following file for more details: " + tmpFile, "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    try
                    {
                        // An older copy is deleted first, since File.Copy without the overwrite
                        // flag throws when the target exists.
                        if (File.Exists(newJobDefFile))
                            File.Delete(newJobDefFile);
                        File.Copy(jobDefFile, newJobDefFile);
                    }
                    catch {
                        MessageBox.Show("Could not copy corrupted job definition file to error folder", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    // The recovery definition is created even when the copy failed, so the
                    // original corrupt file may be replaced without a saved copy.
                    JobDefinitionCreator jobDefinitionCreator = new JobDefinitionCreator();
                    jobDefinitionCreator.CreateJobDefinitionRecoveryFile(jobID);
                }
                // Callers stop their own operation on false; the user has already been told
                // through the message box.
                validated = false;
            }
            finally
            {
                // Clears the two locals on every path, success or failure.
                jobDefinition = null;
                testParseTree = null;
            }
            return validated;
        }

        #endregion Class Methods
    }
}
