using System;
using System.Windows.Forms;
using Welsavex.Autobahn.Administration.Events;
using Welsavex.Autobahn.Administration.Globals;
using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Common.ShareObjects;

namespace Welsavex.Autobahn.Administration
{
	/// <summary>
	/// The tab control of the main window: it creates the tabs and routes their events.
	/// </summary>
	public class AdminTab : TabControl
	{
		private JobManager mJobManager;
		private Designer mDesigner;
		private Schedule mSchedule;
		private Run mRun;
		private Monitor mMonitor;
		private Options mOptions;
		private QuickJob mQuickJob;
		private Module mModule;

		public AdminTab()
		{
			// The listeners go into the globals before the tabs that read them are created.
			AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.JobDefFilesListener] = new FileChangesListener(ConfigSetting.GetJobDefineDir(), false, "*.xml");
			AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.JobStatusFilesListener] = new FileChangesListener(ConfigSetting.GetJobStatusDir(), false, "*.xml");
			// The port setting must be a number; otherwise int.Parse throws and the tab control is
			// not built.
			RemoteJobExecutiveAgent.ConfigureAgent(ConfigSetting.GetRemoteHost(), int.Parse(ConfigSetting.GetRemotePort()), ConfigSetting.GetRemoteObjectName());

			mJobManager = new JobManager();
			mDesigner = new Designer();
			mSchedule = new Schedule();
			mRun = new Run();
			mMonitor = new Monitor();
			mOptions = new Options();
			mQuickJob = new QuickJob();
			mModule = new Module();
			// The tabs appear in this order; the handlers below switch between them.
			TabPages.AddRange(new TabPage[] { mJobManager, mDesigner, mSchedule, mRun, mMonitor, mOptions, mQuickJob, mModule });

			mJobManager.CreateJobDefinitionEventHandler += delegate { mDesigner.LoadJobDefinition(true); SelectedTab = mDesigner; };
			mJobManager.EditJobDefinitionEventHandler += delegate { mDesigner.LoadJobDefinition(false); SelectedTab = mDesigner; };
			mJobManager.RunJobEventHandler += new RunJobEvent(OnRunJob);
			mDesigner.RunJobEventHandler += new RunJobEvent(OnRunJob);
			mJobManager.JobScheduleEventHandler += delegate { mSchedule.LoadJobSchedule(); SelectedTab = mSchedule; };
			// NewJobSaved gets an empty handler, so raising it does nothing here.
			mDesigner.NewJobSaved += delegate { };
			// Every page must be a TabBase; the cast in the loop throws otherwise.
			foreach (TabBase tab in TabPages)
			{
				tab.ReturnToJobManagerEventHandler += new ReturnToJobManagerEvent(OnReturnToJobManager);
			}
		}

		private void OnRunJob(object sender, RunJobEventArgs args)
		{
			// The Run tab is shown before the job starts.
			SelectedTab = mRun;
			mRun.RunJob(args.JobID, args.RunModel);
		}

		private void OnReturnToJobManager(object sender, ReturnToJobManagerEventArgs args)
		{
			SelectedTab = mJobManager;
			// A null JobID only switches back to the job manager, with no job selected.
			if (null != args.JobID)
			{
				mJobManager.SelectJobInJobList(args.JobID);
			}
		}
	}
}
