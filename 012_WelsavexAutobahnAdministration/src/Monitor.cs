/*
 * Shows the monitor tab of the administration tool: a service status panel above a list of jobs
 * that are running or in error, filled from the job status XML files in the configured status
 * directory. The list is rebuilt from disk when the tab is built, after the stop and clear-error
 * actions, and whenever a status file is deleted. A single entry is added or removed when a status
 * file changes or when the remote job agent reports a finished step. Menu commands chosen in the
 * task pane are dispatched by their text to log viewing, job stopping and error clearing, and each
 * acts on the job selected in the list.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Common.ShareObjects;
using Welsavex.Autobahn.Administration.Globals;
using Welsavex.Autobahn.Administration.Events;
using Welsavex.Autobahn.Administration.UserControls;

namespace Welsavex.Autobahn.Administration
{
    public class Monitor : TabBase
    {
        private const string CmdJobDefDir = "jobdefdir";
        /// <summary>
        /// Each command text is used three ways: as the image list key, as the menu item id and as
        /// a case label in OnUserRequestEvent, so renaming one changes all three.
        /// </summary>
        private const string CmdViewLogFile = "View Log File";
        private const string CmdViewCSVLogFile = "View CSVLog File";
        private const string CmdStopJob = "Stop Job";
        private const string CmdClearError = "Clear Error";
        /// <summary>
        /// Configuration key for the directory holding the job_status_{id}.xml files that the list
        /// and the commands read and write.
        /// </summary>
        private const string CmdJobStatusDir = "jobstatusdir";
        private const string CmdAutobahnJob = "autobahnjob";
        private const string CmdJobLogFile = "joblogfile";
        /// <summary>
        /// Filter for the status files that LoadRunningJobsList enumerates.
        /// </summary>
        private const string XmlFileMask = "*.xml";

        /// <summary>
        /// Remote agent used to send stop requests and, through the handler registered in the
        /// constructor, to receive job execution progress events.
        /// </summary>
        private RemoteJobExecutiveAgent mAgent;

        protected override string mTaskName
        { 
            get 
            { 
                return "Monitor Tasks"; 
            } 
        }

        /// <summary>
        /// The title of the task, displayed in the top pane above the task
        /// menu list
        /// </summary>
        protected override string mTaskTitle
        {
            get
            {
                return "Monitor Tasks";
            }
        }

        private ServiceStatus mServiceStatus = new ServiceStatus();
        /// <summary>
        /// Shared status object that ViewLogFile loads on each call; the other methods load into
        /// their own local JobStatus instances.
        /// </summary>
        private JobStatus jobStatus = new JobStatus();
        /// <summary>
        /// Job list in the right panel; its SelectedJobID, empty when nothing is selected, is the
        /// job acted on by the view, stop, clear and return commands.
        /// </summary>
        private RunningJobsList mRunningJobsList = new RunningJobsList();

        /// <summary>
        /// Constructor
        /// </summary>
        public Monitor()
        {
            // Create Job Executive Agent
            mAgent = new RemoteJobExecutiveAgent();
            Debug.Assert (null != mAgent);
            
            //register event handler
            mAgent.RegisterEventHandler(new JobExecutionStatusEvent(OnJobExecutionStatusEvent));

            // register event handler for Job Status file change events
            FileChangesListener listener = AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.JobStatusFilesListener] as FileChangesListener;
            // The listener is looked up in the shared properties, so it must be registered there
            // before this tab is built; a missing entry or one of another type makes the as-cast
            // yield null and this line throw.
            listener.Changed += new Welsavex.Autobahn.Common.Events.FileChangeEvent(listener_Changed);
            listener.Deleted += new Welsavex.Autobahn.Common.Events.FileChangeEvent(listener_Deleted);
          
            this.SizeChanged +=new EventHandler(Monitor_SizeChanged);

            // The status panel docks to the top and the job list to the bottom;
            // Monitor_SizeChanged then sets the list height to fill the space under the status
            // panel.
            mServiceStatus.Left = 0;
            mServiceStatus.Dock = DockStyle.Top;

            mRunningJobsList.Dock = DockStyle.Bottom;

            LeftPanel.Controls.Add(mExplorer);
            RightPanel.Controls.Add(mServiceStatus);
            RightPanel.Controls.Add(mRunningJobsList);
            this.Name = "Monitor";
            this.Text = "Monitor";

            InitializeComponent();

            // The initial load runs last, after the controls are placed; a missing status
            // directory shows its error box here, while the tab is being constructed.
            LoadRunningJobsList();
        }//end Monitor

        private void InitializeComponent()
        {
            // 
            // Monitor
            // 
            this.SuspendLayout();
            this.Text = "Monitor";
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Designer composition constructor: it only adds the control to the container and sets the
        /// caption. It creates no agent, hooks no listeners, places no panels and loads no jobs.
        /// </summary>
        public Monitor(System.ComponentModel.IContainer container) 
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }

        


        protected override void InitializeUserControl()
        {
        }//end InitializeUserControl()

        /// <summary>
        /// Images are keyed by command text so that AddTaskMenus can fetch them with the same key;
        /// both log commands share one picture. Image.FromFile throws if a file is missing from
        /// imageDir.
        /// </summary>
        protected override void AddTaskImages(string imageDir)
        {
            mImageList.Images.Add(CmdViewLogFile, Image.FromFile(Path.Combine(imageDir, "view-log-file.gif")));
            mImageList.Images.Add(CmdViewCSVLogFile, Image.FromFile(Path.Combine(imageDir, "view-log-file.gif")));

            mImageList.Images.Add(CmdStopJob, Image.FromFile(Path.Combine(imageDir, "stop.gif")));
            mImageList.Images.Add(CmdClearError, Image.FromFile(Path.Combine(imageDir, "clear-error.gif")));
        }//end AddTaskImages

        protected override void AddTaskMenus()
        {
            // The images are looked up by the keys added in AddTaskImages, so those images must
            // already be in the list; the items appear in the order view log, view CSV log, stop,
            // clear error.
            AutobahnMenuItem2 item1 = new AutobahnMenuItem2(CmdViewLogFile, CmdViewLogFile, mImageList.Images[CmdViewLogFile]);
            Debug.Assert(null != item1);

            AutobahnMenuItem2 csvItem = new AutobahnMenuItem2(CmdViewCSVLogFile, CmdViewCSVLogFile, mImageList.Images[CmdViewCSVLogFile]);
            Debug.Assert(true);

            AutobahnMenuItem2 item2 = new AutobahnMenuItem2(CmdStopJob, CmdStopJob, mImageList.Images[CmdStopJob]);
            Debug.Assert(null != item2);

            AutobahnMenuItem2 item3 = new AutobahnMenuItem2(CmdClearError, CmdClearError, mImageList.Images[CmdClearError]);
            Debug.Assert(null != item3);

            mTasks.AddItem(item1);
            mTasks.AddItem(csvItem);
            mTasks.AddItem(item2);
            mTasks.AddItem(item3);
        }//end AddTaskMenus

        /// <summary>
        /// Load the Running Job List
        /// </summary>
        private void LoadRunningJobsList()
        {
            // A null or missing directory setting falls through to the else branch, because
            // Directory.Exists returns false for null.
            string dir = ConfigSetting.GetSetting(CmdJobStatusDir);
            string [] files = null;

            try
            {
                // The list is cleared before any file is read, so a failure below leaves it empty
                // or partly filled rather than showing stale entries.
                mRunningJobsList.RemoveAll();

                if (Directory.Exists(dir))
                {
                    files = Directory.GetFiles(dir, XmlFileMask);

                    // One JobStatus object is loaded from each file in turn and checked before the
                    // next file is loaded.
                    JobStatus jobStatus = new JobStatus();
                    Debug.Assert(null != jobStatus);

                    //Just show the running Jobs and Jobs in error state.
                    for (int i = 0; i < files.Length; i++)
                    {
                        jobStatus.Load(files[i]);
                        // Only Running and Error jobs are listed, and a Stopped or NotStarted file
                        // is skipped. This is why stopping a job or clearing its error removes it
                        // from the list on the next reload.
                        if (jobStatus.JobState != JobStateValue.Running && jobStatus.JobState != JobStateValue.Error)
                        {
                            continue;
                        }
                        mRunningJobsList.AddJob(jobStatus.JobID, jobStatus.JobName, jobStatus.JobLastRun, getJobType(jobStatus.JobType.ToString()), jobStatus.JobState);
                    }
                }
                else
                {
                    MessageBox.Show("Cannot locate the Job Status directory.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (FileNotFoundException)
            {
                // A missing file gets its own message; any other exception ends the loop and shows
                // the generic message, keeping whatever rows were added before it.
                MessageBox.Show("Cannot locate the file required to display Running Job list.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch(Exception)
            {
                MessageBox.Show("Error initializing Running Job list.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }//end LoadRunningJobsList

        /// <summary>
        /// The argument is a selector, not a path. The literal "logfilepath" picks the status
        /// file's LogFilePath, any other value picks CSVLogFilePath, and the parameter is then
        /// overwritten with the chosen path.
        /// </summary>
        private void ViewLogFile(string logFilePath)
        {
            if(String.Empty == mRunningJobsList.SelectedJobID)
            {
                MessageBox.Show("Please select which Job to display the Log for.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            
            //Using the job status file include in the job status directory.
            //read and view browse to the job log file.
            try
            {
                Debug.Assert (null != jobStatus);

                string fileName = ConfigSetting.GetSetting(CmdJobStatusDir);
                // Status files are named from the job id: for job 12 this reads job_status_12.xml
                // in the status directory.
                fileName = Path.Combine(fileName, String.Format("job_status_{0}.xml", mRunningJobsList.SelectedJobID));
                jobStatus.Load(fileName);

                if (logFilePath == "logfilepath")
                {
                    logFilePath = jobStatus.LogFilePath;
                }
                else
                {
                    logFilePath = jobStatus.CSVLogFilePath;
                }

                // The log path is handed to explorer.exe to open. Disposing the Process only
                // releases this object; the launched explorer keeps running.
                using (Process process = new Process())
                {
                    Debug.Assert(null != process);
                    process.StartInfo.Arguments = logFilePath;
                    process.StartInfo.Verb = "open";
                    process.StartInfo.FileName = "explorer.exe";
                    process.Start();
                }//end using process
            }
            catch(System.ComponentModel.Win32Exception)
            {
                // Process.Start raises Win32Exception when the program cannot be launched;
                // failures to load the status file reach the generic handler below.
                MessageBox.Show("System Error viewing Job Log.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch(Exception)
            {
                MessageBox.Show("Error viewing Job Log.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }//end ViewLogFile
        
        /// <summary>
        /// Sends the stop request to the remote agent, then marks the status file Stopped and
        /// reloads the list through UpdateJob. If the agent call throws, the file is left
        /// unchanged.
        /// </summary>
        private void StopJob()
        {
            string jobID = mRunningJobsList.SelectedJobID;

            if (jobID == String.Empty)
            {
                MessageBox.Show("Please select a Job to stop.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                mAgent.StopJob(jobID);
                UpdateJob();
            }
            catch (Exception)
            {
                MessageBox.Show("Error stopping Job.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }//end StopJob

        /// <summary>
        /// Rewrites the selected job's status file with the state Stopped, then rebuilds the list,
        /// which drops the job because only Running and Error entries are kept. It has no exception
        /// handler of its own and depends on the try block in StopJob.
        /// </summary>
        private void UpdateJob()
        {
            JobStatus jobStatus = new JobStatus();
            Debug.Assert(null != jobStatus);

            string fileName = ConfigSetting.GetSetting(CmdJobStatusDir);
            fileName = Path.Combine(fileName, String.Format("job_status_{0}.xml", mRunningJobsList.SelectedJobID));
            jobStatus.Load(fileName);
            jobStatus.JobState = JobStateValue.Stopped;
            jobStatus.Update(fileName);

            LoadRunningJobsList();
        }//end UpdateJob

        /// <summary>
        /// Moves a job from Error to Stopped in its status file; a job in any other state is
        /// refused with a warning and the file is not written.
        /// </summary>
        private void ClearError()
        {
            string jobID = mRunningJobsList.SelectedJobID;

            if (jobID == String.Empty)
            {
                MessageBox.Show("Please select a Job to Clear Error.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            JobStatus jobStatus = new JobStatus();
            Debug.Assert(null != jobStatus);

            string fileName = ConfigSetting.GetSetting(CmdJobStatusDir);
            fileName = Path.Combine(fileName, String.Format("job_status_{0}.xml", mRunningJobsList.SelectedJobID));
            jobStatus.Load(fileName);

            if (jobStatus.JobState != JobStateValue.Error)
            {
                MessageBox.Show("The selected Job is not in an error state.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                jobStatus.JobState = JobStateValue.Stopped;
                // Update reports failure by returning false. The list is reloaded only on success,
                // and the reload drops the job because it is now Stopped.
                if (!jobStatus.Update(fileName))
                {
                    MessageBox.Show("Error removing Job from error state.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    LoadRunningJobsList();
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Error removing Job from error state.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }//end ClearError

        /// <summary>
        /// Handle event from the Tabs column when a user has made a selection
        /// from the Task list column.
        /// </summary>
        protected override void OnUserRequestEvent(object sender, UserRequestEventArgs args)
        {
            // Requests arrive as menu texts; any text not matched here is passed on to
            // TabHelper.HandleMenuClick.
            switch (args.UserRequest)
            {
                case CmdViewLogFile:
                    // These strings are the selectors that ViewLogFile tests, not file paths.
                    ViewLogFile("logfilepath");
                    break;
                case CmdViewCSVLogFile:
                    ViewLogFile("CSVLogFilePath");
                    break;
                case CmdStopJob:
                    StopJob();
                    break;
                case CmdClearError:
                    ClearError();
                    break;
                case "Return to Job Manager":
                    DoReturn();
                    break;
                default:
                    TabHelper.HandleMenuClick(args.UserRequest);
                    break;
            }
        }//end OnUserRequestEvent

        /// <summary>
        /// Incase the user wishes to view the job just run go to the
        /// JobManager and set the selected job to the job just run.
        /// </summary>
        protected override void DoReturn()
        {
            // Passes the selected job id, which is empty if no job is selected, to the base
            // implementation.
            base.DoReturn(mRunningJobsList.SelectedJobID);
        }//end DoReturn

        /// <summary>
        /// Handle Job Execution Status event
        /// </summary>
        private void OnJobExecutionStatusEvent(object sender, JobExecutionStatusEventArgs args)
        {
            // Service events arrive on a remoting thread, so the list is changed on the UI thread.
            if (InvokeRequired)
            {
                // BeginInvoke queues this same handler with the same arguments and returns at
                // once, so the calling thread does not wait for the UI.
                BeginInvoke(new JobExecutionStatusEvent(OnJobExecutionStatusEvent), sender, args);
                return;
            }
            // if there is a matched Running job and execution progress has reached
            // the total steps count, the selected job should be stopped remove the
            // job from the running job list
            if (args.JobID == mRunningJobsList.SelectedJobID && 
                args.JobStepsCount == args.StepSequence &&
                args.StepStopped == true)
            {
                mRunningJobsList.RemoveJob(args.JobID);
            }
        }//end OnJobExecutionStatusEvent

        private void listener_Changed(object sender, Autobahn.Common.Events.FileChangeEventArgs args)
        {
            // File change events arrive on the watcher's thread, so the list is changed on the UI
            // thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Autobahn.Common.Events.FileChangeEvent(listener_Changed), sender, args);
                return;
            }
            JobStatus jobStatus = new JobStatus();
            Debug.Assert(null != jobStatus);

            // Only the changed file is loaded, so only that job's entry is touched: Running and
            // Error add it, Stopped removes it, and any other state leaves the list as it is.
            jobStatus.Load(args.FilePath);
            if (JobStateValue.Running == jobStatus.JobState)
            {
                mRunningJobsList.AddJob(jobStatus.JobID, jobStatus.JobName, jobStatus.JobLastRun, getJobType(jobStatus.JobType.ToString()), jobStatus.JobState);
                Debug.WriteLine("running");
            }
            else if (JobStateValue.Error == jobStatus.JobState)
            {
                mRunningJobsList.AddJob(jobStatus.JobID, jobStatus.JobName, jobStatus.JobLastRun, getJobType(jobStatus.JobType.ToString()), jobStatus.JobState);
                Debug.WriteLine("error");
            }
            else if (JobStateValue.Stopped == jobStatus.JobState)
            {
                mRunningJobsList.RemoveJob(jobStatus.JobID);
                Debug.WriteLine("stopped");
            }    
        }

        /// <summary>
        /// Maps the stored job type text to its display label. The switch is case-sensitive and
        /// anything unmatched falls back to "Ad-Hoc": "continuous" gives "Continuous", while
        /// "Weekly" or "Continuous" gives "Ad-Hoc".
        /// </summary>
        private string getJobType(string jobType)
        {
            switch (jobType)
            {
                case "onceperday":
                    return "Once Per Day";

                case "ad-hoc":
                    return "Ad-Hoc";

                case "continuous":
                    return "Continuous";
            }
            return "Ad-Hoc";
        }
        
        /// <summary>
        /// When the Monitor tab size changes the controls on the page need to be redrawn.
        /// </summary>
        private void Monitor_SizeChanged(object sender, EventArgs e)
        {
            // The right panel takes the width the left panel does not use, less a 2 pixel gap: an
            // 800 pixel tab with a 200 pixel left panel gives 598.
            RightPanel.Width = this.Width - LeftPanel.Width - 2;
            mExplorer.SetHeight(LeftPanel.Height);
            // The job list fills the right panel below the status panel with 4 pixels to spare: a
            // 600 pixel panel with a 150 pixel status panel gives 446.
            mRunningJobsList.Height = RightPanel.Height - mServiceStatus.Height - 4;           
        }

        /// <summary>
        /// Listen to job status file deleted event and reload running job list
        /// </summary>
        private void listener_Deleted(object sender, Autobahn.Common.Events.FileChangeEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Autobahn.Common.Events.FileChangeEvent(listener_Deleted), sender, args);
                return;
            }
            // The deleted file's job is not looked up; the whole list is rebuilt from the files
            // that remain.
            LoadRunningJobsList();
        }
    }//end Monitor
}//end Welsavex.Autobahn.Administration
