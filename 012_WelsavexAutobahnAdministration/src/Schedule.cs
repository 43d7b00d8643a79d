/*
 * Provides the Schedule tab of the administration tool: a TabBase page hosting a ScheduleControl
 * whose values are read from, and written back to, the XML of the job being edited, held in the
 * shared properties under KeyJobBeingEdited. LoadJobSchedule parses that XML into a JobDefinition
 * and fills the control, using defaults for empty fields. The Save Job command runs SaveValidate
 * first. GetXmlJobDefinition then copies the control's values into a freshly loaded JobDefinition,
 * stores the new XML back in the shared properties and hands it to JobDefinitionUpdater. The
 * mJobDef field is scratch space shared by these methods, each of which creates a new instance
 * before using it.
 */
namespace Welsavex.Autobahn.Administration
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.Xml;
	using System.ComponentModel;
	using System.IO;
	using System.Drawing;

	using Welsavex.Autobahn.Administration.Events;
	using Welsavex.Autobahn.Administration.Globals;
	using Welsavex.Autobahn.Administration.UserControls;
	using Welsavex.Autobahn.Common;

	/// <summary>
	/// Summary description for Schedule.
	/// </summary>
	public class Schedule : TabBase
	{
		#region Constants
		/// <summary>
		/// Serves as the menu text, the image-list key and the switch case label, so all three stay
		/// identical.
		/// </summary>
		const string CmdSaveJob = "Save Job";

		#endregion

		#region Member data
		ModuleChange SingleModule = ModuleChange.CreateModuleChange();

		/// <summary>
		/// Assigned as mUserControl in InitializeUserControl; every load and save reads or writes
		/// this one instance.
		/// </summary>
		ScheduleControl mScheduleControl = new ScheduleControl();

		JobDefinition mJobDef = null;
		#endregion

		#region Constructors etc.
		public Schedule()
		{
			this.SizeChanged += new EventHandler(Schedule_SizeChanged);

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.Name = "Schedule";
			this.Text = "Schedule";
		}


		/// <summary>
		/// Unlike the parameterless constructor, this overload does not subscribe to SizeChanged
		/// and does not set Name.
		/// </summary>
		public Schedule(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			
			InitializeComponent();
		}


		protected override void InitializeUserControl()
		{
			// Assigned before the base call, so the base implementation runs with the schedule
			// control already in mUserControl.
			mUserControl = mScheduleControl;
			base.InitializeUserControl();	//Call the parent implementation so that Initialize Component gets called.
		}


		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			// Schedule
			//
			this.Text = "Schedule";
			this.ResumeLayout(false);
		}


		#endregion
		#region Overridden properties
		protected override string mTaskName
		{
			get
			{
				return "Schedule Job Tasks";
			}
		}


		protected override string mTaskTitle
		{
			get
			{
				return "Schedule Job Tasks";
			}
		}

		#endregion


		#region Menu Event handling methods
		protected override void OnUserRequestEvent(object sender,UserRequestEventArgs args)
		{
			switch (args.UserRequest)
			{
				case CmdSaveJob:
					// Saving needs a job XML in the shared properties, because GetXmlJobDefinition
					// reads that entry without checking for it.
					if(AdministrationGlobals.GetSharedProperties().ContainsKey(AdministrationGlobals.KeyJobBeingEdited))	
						SaveJobDefinition();
					else
						MessageBox.Show("Please save the Job Definition first.","Autobahn Administration",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					break;

				case "Return to Job Manager":
					this.DoReturn();
					break;

				// Any request not handled here is forwarded to TabHelper.HandleMenuClick.
				default:
					TabHelper.HandleMenuClick(args.UserRequest);
					break;
			}
		}


		private void Schedule_SizeChanged(object sender,EventArgs e)
		{
			// The right panel takes the rest of the tab's width after the left panel, less 2
			// pixels; for example, an 800-pixel tab with a 220-pixel left panel gives 578.
			RightPanel.Width = this.Width - LeftPanel.Width - 2;
			// The explorer is kept as tall as the left panel.
			mExplorer.SetHeight(LeftPanel.Height);
		}
		#endregion

	
		#region Abstract method implementations

		protected override void AddTaskImages(string imageDir)
		{		
			#region 7.2.3
			// Stored under the CmdSaveJob key, which AddTaskMenus uses to look up the icon; if
			// this has not run first, that lookup yields null.
			mImageList.Images.Add(CmdSaveJob,Image.FromFile(Path.Combine(imageDir,"save.gif")));
			#endregion
		}


		protected override void AddTaskMenus()
		{
			#region modify 7.2.3
			AutobahnMenuItem2 mnuSave = new AutobahnMenuItem2(CmdSaveJob,CmdSaveJob,mImageList.Images[CmdSaveJob]);
			#endregion

			Debug.Assert(null != mnuSave);

			mTasks.AddItem(mnuSave);
		}


		/// <summary>
		/// If no job is being edited, the control is left with whatever values it already holds.
		/// </summary>
		public void LoadJobSchedule()
		{
			Hashtable AdministrationProperties = AdministrationGlobals.GetSharedProperties();

			mJobDef = new JobDefinition();

			Debug.Assert(null != mJobDef);

			if (AdministrationProperties.ContainsKey(AdministrationGlobals.KeyJobBeingEdited))
			{
				try
				{
					// Any exception from here on jumps to the catch after some fields are already
					// filled, leaving the rest at their previous values. A non-numeric or
					// out-of-range ScheduleEvery passed to Convert.ToInt16 is one such case.
					mJobDef.Load(AdministrationProperties[AdministrationGlobals.KeyJobBeingEdited].ToString());

					#region Fill the schedule control with values
			
					mScheduleControl.ScheduleTypeValue = mJobDef.ScheduleType;
					// Empty units default to Hours.
					if(string.Empty == mJobDef.ScheduleEveryUnits)
					{
						mScheduleControl.ContinuousScheduleEveryUnit = "Hours";
					
					}
					else
					{
						mScheduleControl.ContinuousScheduleEveryUnit = mJobDef.ScheduleEveryUnits;

					}

					// An empty ScheduleEvery leaves the control's current interval unchanged.
					if(string.Empty != mJobDef.ScheduleEvery)
					{
						mScheduleControl.ContinuousScheduleEvery = Convert.ToInt16(mJobDef.ScheduleEvery);
					}


					if (string.Empty == mJobDef.ScheduleFrom)
					{
						// The default start is the current hour, on the hour; at 14:35 this gives
						// "14:00:00", and single-digit hours are not zero-padded ("9:00:00").
						mScheduleControl.ScheduleFrom = string.Format("{0}:00:00", DateTime.Now.Hour);
					}
					else
					{
						mScheduleControl.ScheduleFrom = mJobDef.ScheduleFrom;
					}
					if (string.Empty == mJobDef.ScheduleTo)
					{
						// The default end is fixed at 23:00:00.
						mScheduleControl.ScheduleTo = string.Format("{0}:00:00", 23);
					}
					else
					{
						mScheduleControl.ScheduleTo = mJobDef.ScheduleTo;
					}
					if (string.Empty == mJobDef.ScheduleAt)
					{
						mScheduleControl.ScheduleAtTime = string.Format("{0}:00:00", DateTime.Now.Hour);
					}
					else
					{
						mScheduleControl.ScheduleAtTime = mJobDef.ScheduleAt;
					}

					// Stop-on-error defaults to on and e-mail-on-error to off; both flags are
					// carried as the strings "True" and "False".
					if (string.Empty == mJobDef.StopOnError)
					{
						mScheduleControl.StopOnError = "True";
					}
					else
					{
						mScheduleControl.StopOnError = mJobDef.StopOnError;
					}

					if (string.Empty == mJobDef.SendEmailOnError)
					{
						mScheduleControl.SendEmailOnError = "False";
					}
					else
					{
						mScheduleControl.SendEmailOnError = mJobDef.SendEmailOnError;
					}

					if(string.Empty == mJobDef.FromEmail)
					{
						mScheduleControl.FromEmail = "";
					}
					else
					{
						mScheduleControl.FromEmail = mJobDef.FromEmail;
					}
					if(string.Empty == mJobDef.ToEmail)
					{
						mScheduleControl.ToEmail = "";
					}
					else
					{
						mScheduleControl.ToEmail = mJobDef.ToEmail;
					}
					if(string.Empty == mJobDef.EmailMessage)
					{
						// The default message and title contain %LOGFILE%, %JOBNAME% and %JOBID%
						// as literal text; nothing here replaces them.
						mScheduleControl.EmailMessage = "Further processing of this job has been suspended.  Please see %LOGFILE%.";
					}
					else
					{
						mScheduleControl.EmailMessage = mJobDef.EmailMessage;
					}
					if (string.Empty == mJobDef.EmailTitle)
					{
						mScheduleControl.EmailTitle = "Alert : Error Processing Autobahn Job %JOBNAME%(#%JOBID%)";
					}
					else
					{
						mScheduleControl.EmailTitle = mJobDef.EmailTitle;
					}


					#endregion
				}
				catch(Exception)
				{
					MessageBox.Show("Error loading schedule.","Autobahn Administration",MessageBoxButtons.OK,MessageBoxIcon.Hand);
				}
			}

			// Cleared after a successful load and after a failed one alike.
			mJobDef = null;	//Make it null, so it is available for garbage collection
		}


		/// <summary>
		/// Loads the edited job only to get its JobId for the base return; with no job being
		/// edited, the JobId of a new, unloaded JobDefinition is passed.
		/// </summary>
		protected override void DoReturn()
		{
			Hashtable AdministrationProperties = AdministrationGlobals.GetSharedProperties();

			mJobDef = new JobDefinition();
			Debug.Assert(null != mJobDef);

			if (AdministrationProperties.ContainsKey(AdministrationGlobals.KeyJobBeingEdited))
			{
				// Unlike in LoadJobSchedule, a failing Load here is not caught and propagates to
				// the caller.
				mJobDef.Load(AdministrationProperties[AdministrationGlobals.KeyJobBeingEdited].ToString());
			}
			
			base.DoReturn(mJobDef.JobId);
		}
		#endregion


		#region Methods

		/// <summary>
		/// Save the Xml Job Definition
		/// </summary>
		private void SaveJobDefinition()
		{
			bool updateSucceeded = false;

			#region Validating save values

			// A failed validation has already shown its own warning, so nothing more is shown
			// here.
			if(!SaveValidate())
			{
				return;
			}

			#endregion

			Welsavex.Autobahn.JobDefinition.JobDefinitionUpdater jobDefUpdate;
			jobDefUpdate = new Welsavex.Autobahn.JobDefinition.JobDefinitionUpdater();

			Debug.Assert(null != jobDefUpdate);

			try
			{
				// GetXmlJobDefinition stores the edited XML in the shared properties before the
				// updater runs, so that copy changes even if the update then fails.
				updateSucceeded = jobDefUpdate.UpdateJobDefinition(
					ConfigSetting.GetJobDefineDir(),						//Folder for jobs
					GetXmlJobDefinition(),										//Definition
					ConfigSetting.GetJobStatusDir());						//The new job will be a draft.				
			}
			catch(Welsavex.Autobahn.Common.Exceptions.UpdateJobDefinitionException)
			{
				// Only UpdateJobDefinitionException is caught, and other exceptions propagate.
				// After this message the user also sees the "Could not update" message, because
				// updateSucceeded is still false.
				MessageBox.Show("Error updating Job Definition.","Autobahn Administration",MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}


			if (!updateSucceeded)
			{
				MessageBox.Show("Could not update Job Definition.","Autobahn Administration",MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
			else
			{
				MessageBox.Show("Job updated successfully.","Autobahn Administration",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}


		/// <summary>
		/// Set the values of the Xml Job Definition
		/// </summary>
		private String GetXmlJobDefinition()
		{
			String jobDefinitionXml = string.Empty;

			mJobDef = new JobDefinition();
			Debug.Assert(null != mJobDef);

			// The shared entry must exist: with the key missing, the Hashtable indexer returns
			// null and ToString throws. OnUserRequestEvent prevents this by checking for the key
			// first.
			jobDefinitionXml =AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.KeyJobBeingEdited].ToString();
			// Starting from the stored XML keeps every setting outside this tab; only the schedule
			// and e-mail fields below are overwritten.
			mJobDef.Load(jobDefinitionXml);

			#region Save Schedule Values

			mJobDef.ScheduleType = mScheduleControl.ScheduleTypeValue;
			mJobDef.ScheduleEveryUnits = mScheduleControl.ContinuousScheduleEveryUnit;
			mJobDef.ScheduleEvery = mScheduleControl.ContinuousScheduleEvery.ToString();
			mJobDef.ScheduleFrom  = mScheduleControl.ScheduleFrom;
			mJobDef.ScheduleTo = mScheduleControl.ScheduleTo;
			mJobDef.ScheduleAt = mScheduleControl.ScheduleAtTime;
			mJobDef.StopOnError = mScheduleControl.StopOnError.ToString();
			mJobDef.SendEmailOnError = mScheduleControl.SendEmailOnError.ToString();
			mJobDef.FromEmail = mScheduleControl.FromEmail;
			mJobDef.ToEmail = mScheduleControl.ToEmail;
			mJobDef.EmailTitle = mScheduleControl.EmailTitle;
			mJobDef.EmailMessage = mScheduleControl.EmailMessage;


			#endregion

			#region Save as string to the properties

			// The serialized definition is both written back to the shared properties and
			// returned, so later reads of that entry see the saved schedule.
			jobDefinitionXml = mJobDef.ToString();

			AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.KeyJobBeingEdited] = jobDefinitionXml;

			#endregion

			return jobDefinitionXml;
		}


		/// <summary>
		/// Validate the Schedule control value
		/// </summary>
		/// <returns></returns>
		private bool SaveValidate()
		{
			// Checks run in order; the first failure shows a warning and returns false. Schedule
			// types other than Continuous skip the timing check.
			bool Result = true;

			//Schedule Validation checks
			if (JobScheduleTypes.Continuous.ToUpper() == mScheduleControl.ScheduleTypeValue.ToUpper())
			{
				// Convert.ToDateTime puts both times on the same date, so only time of day is
				// compared; an unparsable value throws FormatException, which nothing here
				// catches.
				DateTime ControlStartTime	= Convert.ToDateTime(mScheduleControl.ScheduleFrom);
				DateTime ControlEndTime		= Convert.ToDateTime(mScheduleControl.ScheduleTo);
				int ComputingTimeForProcess = 0;

				if(ControlEndTime > ControlStartTime)
				{
					// Window length in seconds when the end is later; for example, 08:00:00 to
					// 17:30:00 gives (9*60+30)*60 = 34200.
					ComputingTimeForProcess = ((ControlEndTime.Hour - ControlStartTime.Hour) * 60 + (ControlEndTime.Minute - ControlStartTime.Minute))*60 + (ControlEndTime.Second - ControlStartTime.Second); 
				}
				else
				{
					// Otherwise the window wraps past midnight: 22:00:00 to 02:00:00 gives
					// (2-22+24)*3600 = 14400, and equal times give a full 86400.
					ComputingTimeForProcess = ((ControlEndTime.Hour - ControlStartTime.Hour + 24) * 60 + (ControlEndTime.Minute - ControlStartTime.Minute) )*60 + (ControlEndTime.Second - ControlStartTime.Second); 
				}

				int ScheduleInterval=0;
				// Units other than Hours or Minutes, compared without regard to case, are taken as
				// seconds.
				if(mScheduleControl.ContinuousScheduleEveryUnit.ToUpper() == "HOURS")
					ScheduleInterval=mScheduleControl.ContinuousScheduleEvery * 3600;
				else if (mScheduleControl.ContinuousScheduleEveryUnit.ToUpper() == "MINUTES")
					ScheduleInterval=mScheduleControl.ContinuousScheduleEvery * 60;
				else
					ScheduleInterval=mScheduleControl.ContinuousScheduleEvery;

				// The interval must be strictly shorter than the window; 08:00:00 to 09:00:00 with
				// an interval of 1 Hours gives 3600 against 3600 and is rejected.
				if(ComputingTimeForProcess > ScheduleInterval)
				{
					Result = true;
				}
				else
				{
					Result = false;
					MessageBox.Show("Interval cannot be greater than the difference between Start Time and End Time.","Autobahn Administration",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return Result;
				}

			}

			//Email validations
			if(mScheduleControl.SendEmailOnError.ToUpper() =="TRUE")
			{
				if(mScheduleControl.FromEmail == string.Empty || mScheduleControl.FromEmail =="")
				{
					Result = false;
					MessageBox.Show("From Email cannot be blank. Cannot save Job.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return Result;
				}
				if(mScheduleControl.ToEmail == string.Empty || mScheduleControl.ToEmail == "")
				{
					Result = false;
					MessageBox.Show("To Email cannot be blank. Cannot save Job.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return Result;
				}
				if(mScheduleControl.EmailTitle == string.Empty|| mScheduleControl.EmailTitle =="")
				{
					Result = false;
					MessageBox.Show("Email Title cannot be blank. Cannot save Job.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return Result;
				}
				if(mScheduleControl.EmailMessage == string.Empty|| mScheduleControl.EmailMessage =="")
				{
					Result = false;
					MessageBox.Show("Email Message cannot be blank. Cannot save Job.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return Result;
				}

			}

			return Result;
		}

		
		/// <summary>
		/// Opens the configured reference file with the shell's open verb when the file exists, and
		/// reports any start failure in a message box. Disposing the Process object releases only
		/// its handle and leaves the started viewer running.
		/// </summary>
		private void OpenReferenceGuide()
		{
			// 2.0.4700.00041 (START)
			string FilePath = ConfigSetting.GetReferenceFile();
           	if(File.Exists(FilePath))
			{
				try
				{
					using(Process p = new Process())
					{
						Debug.Assert(null != p);

						p.StartInfo.FileName = FilePath;
						p.StartInfo.Verb = "open";
						p.Start();
					}

				}
				catch(Exception)
				{
					MessageBox.Show("Cannot open the Reference Guide!", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}

			}
			// 2.0.4700.00041 (END)

		}
		#endregion

	}
}
