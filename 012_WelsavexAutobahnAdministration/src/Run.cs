/*
 * Starts a job on a remote executive agent and shows its progress and log output in a RunningJob
 * control. RunJob records the job id, resets the display and asks the agent to execute the job.
 * The agent then raises status events, which are moved onto the UI thread and drive a progress bar
 * of 40 units per step plus the log text. StopJob asks the agent to stop the recorded job. The
 * fields mJobID, mJobRun, mProgressBarInited, mJobExecCount and Count carry one run's state
 * between RunJob and those events.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Common.ShareObjects;
using Welsavex.Autobahn.Administration.UserControls;
using Welsavex.Autobahn.Administration.Events;
using Welsavex.Autobahn.Administration.Globals;
using Welsavex.Autobahn.IO;
using Welsavex.Autobahn.JobDefinition;

namespace Welsavex.Autobahn.Administration
{
	public class Run : TabBase
	{
		/// <summary>
		/// Id of the job last started here. Empty means none, which StopJob checks, and status
		/// events for any other id are ignored.
		/// </summary>
		private string mJobID= string.Empty;
		private RunningJob mRunningJob = new RunningJob();
		private RemoteJobExecutiveAgent mAgent;
		/// <summary>
		/// Number of ProgressBarPerformStep calls made during the current step, capped at 39. It is
		/// reset when a step reports both started and stopped.
		/// </summary>
		private int mJobExecCount = 0;
		/// <summary>
		/// Set once the bar's range has been taken from the first step's start, so later events
		/// don't reset the bar mid-run.
		/// </summary>
		private bool mProgressBarInited = false;
        /// <summary>
        /// Set when an event suggests the job has ended. All later events for the job are then
        /// ignored until RunJob clears it.
        /// </summary>
        private bool mJobRun = false;
        /// <summary>
        /// Ensures the parallel-step notice is written once per run. RunJob resets it to 0.
        /// </summary>
        private int Count = 0;

		protected override string mTaskName
		{
			get
			{
				return "Run Job Tasks";
			}
		}

		protected override string mTaskTitle
		{
			get
			{
				return "Run Job Tasks";
			}
		}

        public Run()
		{
		    // The agent is created and subscribed before the designer call, so status events for
		    // this tab reach OnJobExecutionStatusEvent.
		    this.SizeChanged += new System.EventHandler(Run_SizeChanged);
			mAgent = new RemoteJobExecutiveAgent();
			Debug.Assert(null != mAgent);
			mAgent.RegisterEventHandler(new JobExecutionStatusEvent(OnJobExecutionStatusEvent));
			this.Name = "Run";
			this.Text = "Run";
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public Run(IContainer container)
		{
			/// <summary>
			/// Required for Windows.Forms Class Composition Designer support
			/// </summary>
			container.Add(this);
			InitializeComponent();
		}
		
		protected override void InitializeUserControl()
		{
			// The base class adds whatever mUserControl holds to its panel, so it must be set
			// before the base call.
			mUserControl = mRunningJob;
			// allways make sure to call the base class
			// DoInit will add the user control to the panel and create the handler
			base.InitializeUserControl();
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// Run
			// 
			this.Text = "Run";
			this.ResumeLayout(false);
		}

		public event EventHandler JobStopped;

		/// <summary>
		/// Stop and return are handled here. Any other request falls through to the shared menu
		/// handler.
		/// </summary>
		protected override void OnUserRequestEvent(object sender, UserRequestEventArgs args)
		{
			switch (args.UserRequest)
			{
				case CmdStopJob:
					StopJob();
					return;
				case "Return to Job Manager":
					DoReturn();
					return;
			}
			TabHelper.HandleMenuClick(args.UserRequest);
		}

		private const string CmdStopJob = "Stop Job";

		private void OnJobExecutionStatusEvent(object sender, JobExecutionStatusEventArgs args)
		{
			// Service events arrive on a remoting thread, so the progress is shown on the UI thread.
			if (InvokeRequired)
			{
				BeginInvoke(new JobExecutionStatusEvent(OnJobExecutionStatusEvent), sender, args);
				return;
			}
			// Only events for the job started here count, and only until mJobRun marks it as
			// ended.
			if (mJobID == args.JobID &&  !mJobRun)
			{
				// The range is set once per run, on the first step's start. For example, 5 steps
				// gives a maximum of 200.
				if((1 == args.StepSequence)&& (true == args.StepStarted) && (false == mProgressBarInited))
				{
					mRunningJob.SetProgressBarMaximum((int)(args.JobStepsCount * 40));
					mRunningJob.SetProgressBarMinimum(0);
					mRunningJob.SetProgressBarValue(0);
					mProgressBarInited = true;
				}

				string sTxt = "{0}:{1}:{2}:{3}:{4}";
				string sOut = string.Format(sTxt, args.JobID, args.JobStepsCount, args.StepSequence, args.StepStarted, args.StepStopped);
				System.Diagnostics.Debug.WriteLine(sOut);

				if (true == args.StepStarted && true == args.StepStopped)
				{
					mJobExecCount = 0;
				}
				else if (args.StepStarted && !args.StepStopped && mJobExecCount < 39)
				{
					// While a step runs, each event advances the bar, at most 39 times per step.
					mJobExecCount++;
					mRunningJob.ProgressBarPerformStep();
				}
				else if (true == args.StepStarted && Common.JobStatus.Jobstatus.JOBRUN.ToString() != args.ExitCode)
				{
					/* we are not sure if job has finished */
					mProgressBarInited = false;
					// Reached only when a step started, has not stopped, 39 advances are used and
					// the exit code is not the JOBRUN name. The job is then treated as ended.
					mJobRun = true;
				}

                // With parallel steps, a single notice replaces the per-event log text. Otherwise
                // each event's LogInfo goes to the text box.
                if (args.HasParallelJob == true)
				{
                    if (Count == 0)
                    {
                        mRunningJob.TextBoxContent = Environment.NewLine + "Realtime log output has been disabled because the job has multi-core step(s). Use the log file for more information.";
                        Count++;
                    }
				}
				else
					mRunningJob.TextBoxContent = args.LogInfo;

				// The last step has finished. The bar is filled to its maximum and the job's
				// job_status_<id>.xml is loaded from the status directory. A completion line is
				// added unless the text already has one.
				if (args.StepSequence == (int)(args.JobStepsCount) && true == args.StepStarted && args.StepStopped == true)
				{
					mRunningJob.SetProgressBarValue((int)(args.JobStepsCount * 40));
					mProgressBarInited = false;	// a step is likely to run again, it might not be the last step
                    JobStatus oJobStatus = new JobStatus();
					Debug.Assert(null != oJobStatus);
					string jobStatusFile = ConfigSetting.GetJobStatusDir();
					jobStatusFile = Path.Combine(jobStatusFile, "job_status_" + args.JobID + ".xml");
					oJobStatus.Load(jobStatusFile);

					if (mRunningJob.TextBoxContent.IndexOf("DX JOB COMPLETE") < 0)
					{
						mRunningJob.TextBoxContent = "AUTOBAHN DX JOB COMPLETE " + System.DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss");
					}
				}
			}
		}

        private void Run_SizeChanged(object sender, System.EventArgs e)
        {
            // Keeps the right panel filling the width left by the left panel, with a 2-pixel gap.
            RightPanel.Width = this.Width - LeftPanel.Width - 2;
            mExplorer.SetHeight(LeftPanel.Height);
        }


        protected override void AddTaskImages(string imageDir)
		{
			// The image is keyed by the command name so AddTaskMenus can fetch it with the same
			// key.
			mImageList.Images.Add(Run.CmdStopJob, Image.FromFile(Path.Combine(imageDir, "stop.gif")));
		}

		protected override void AddTaskMenus()
		{
			AutobahnMenuItem2 Am1 = new AutobahnMenuItem2(Run.CmdStopJob, Run.CmdStopJob, mImageList.Images[Run.CmdStopJob]);
			Debug.Assert(null != Am1);
			mTasks.AddItem(Am1);
		}

		public void RunJob(string jobID, string runModel)
		{
			bool boolRet = false;
			string strMsg = null;

			// The id is set before execution so that the first status events are matched.
			mJobID = jobID;
			mRunningJob.SetProgressBarValue(0);
			mRunningJob.ClearLogBox();

			mRunningJob.TextBoxContent = "AUTOBAHN DX 3.03.130201.01 JOB START " + System.DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss");
			mRunningJob.TextBoxContent = "Please see the log file for full information regarding Job progress.";
			try
			{
				// mJobRun and Count are reset only when ExecuteJob returns without throwing.
				boolRet = mAgent.ExecuteJob(jobID, runModel);
                mJobRun = false;
                Count = 0;
			}
			catch (System.Runtime.Remoting.RemotingException remEx)
			{
				boolRet = false;
				strMsg = remEx.StackTrace + " " + remEx.Message + " " + remEx.InnerException + " " + remEx.Source;
			}
			catch (Exception ex)
			{
				boolRet = false;
				strMsg = ex.StackTrace + " " + ex.Message + " " + ex.InnerException + " " + ex.Source;
			}

			// A false result with no exception leaves strMsg null, so the event log entry carries
			// no detail.
			if (false == boolRet)
			{
				EventLog.WriteEntry("Autobahn DX", "Not able to run job:\n"+ strMsg, EventLogEntryType.Error);
				MessageBox.Show("Not able to run job - check that the Autobahn DX Service is running.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		public void StopJob()
		{
			// A job id must have been recorded by RunJob first.
			if (String.Empty != mJobID)
			{
				bool ret = false;
				try
				{
					ret = mAgent.StopJob(mJobID);
				}
				catch (System.Runtime.Remoting.RemotingException remEx)
				{
					MessageBox.Show(remEx.ToString(), "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					ret = false;
				}
				catch (Exception)
				{
					MessageBox.Show("Could stop job. Please be sure your event log is not full, and your configuration is correct", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					ret=false;
				}

                //Must stop the loading bar
                mRunningJob.TextBoxContent = " AUTOBAHN DX JOB COMPLETE " + System.DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss");

				if (false == ret)
				{
					MessageBox.Show("Could not stop Job.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			else
			{
				MessageBox.Show("The selected Job is not running.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void ShowAbout()
		{
			FrmAbout frm = new FrmAbout();
			Debug.Assert(null != frm);
			frm.ShowDialog();
		}

		private void ShowLicense()
		{
			FrmAutobahnLicence frm = new FrmAutobahnLicence();
			Debug.Assert(null != frm);
			frm.ShowDialog();
		}

		protected override void DoReturn()
		{
			// Hands the current job id to the base class.
			base.DoReturn(mJobID);
		}

		private void OpenReferenceGuide()
		{
			// Nothing happens if the file is missing. Disposing the Process object does not end
			// the opened viewer.
			string path = ConfigSetting.GetReferenceFile();
			if (File.Exists(path))
			{
				try
				{
					using(Process p = new Process())
					{
						Debug.Assert(null != p);
						p.StartInfo.FileName = path;
						p.StartInfo.Verb = "open";
						p.Start();
					}
				}
				catch(Exception)
				{
					MessageBox.Show("Cannot open the Reference Guide!", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		private bool VerifyJobScheduleType(string jobId, string scheduleType)
		{
			bool isValid = false;
			IJobDefinitionLoader iJobLoad = new JobDefinitionLoader();
			Debug.Assert(null != iJobLoad);
			try
			{
				string xmlJobDef = iJobLoad.LoadJobDefinition(ConfigSetting.GetJobDefineDir(), jobId);
				Welsavex.Autobahn.Common.JobDefinition oDef = new Welsavex.Autobahn.Common.JobDefinition();
				Debug.Assert(null != oDef);
				if (!oDef.Load(xmlJobDef))
				{
					MessageBox.Show("Could not load Job Definition.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return false;
				}
				// Compares the schedule type case-insensitively with the definition's. A failed
				// load or a LoadJobDefinitionException yields false.
				isValid = (scheduleType.ToUpper() == oDef.ScheduleType.ToUpper());
			}
			catch(Welsavex.Autobahn.Common.Exceptions.LoadJobDefinitionException)
			{
				MessageBox.Show("Error loading Job Definition.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			return isValid;
		}
	}
}
