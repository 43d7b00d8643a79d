/*
 * Builds the "Quick Job" tab, whose content is a UserControls.QuickJob and whose task menu offers
 * run, save to the job manager, save to file, load from file and show command line. Each menu item
 * is created with a Cmd constant as both its name and its caption, and a click sends that caption
 * back as args.UserRequest. OnUserRequestEvent switches on that caption to pick a Do method, and
 * each Do method calls the user control. The tab keeps a job ID and XML path that begin as a fresh
 * ID in the temp directory. Saving or loading a file moves them to that file, and the command-line
 * window opens with the current path.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data.SqlClient;
using System.IO;

using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Administration.UserControls;
using Welsavex.Autobahn.Administration.Events;


namespace Welsavex.Autobahn.Administration
{
	public class QuickJob : TabBase
	{
		/// <summary>
		/// Menu captions, which also serve as the request strings matched in OnUserRequestEvent, so
		/// changing one changes both.
		/// </summary>
		private const string CmdRun = "Run";
		private const string CmdSaveToJobManager = "Save to Job Manager";
		private const string CmdSaveToFile = "Save to File";
		private const string CmdLoadFromFile = "Load from File";
		private const string CmdShowCommandLine = "Show command line";

		/// <summary>
		/// Keys under which each task icon is stored in mImageList and then looked up again when
		/// the menu items are built.
		/// </summary>
		private const string MenuRun = "Run";
		private const string MenuSavetoJobmanager = "SavetoJobManager";
		private const string menuSavetoFile = "SavetoFile";
		private const string MenuLoad = "Load";
		private const string MenuShowCommandLine = "ShowCommandLine";

		/// <summary>
		/// Only the parameterless constructor fills these in. The designer constructor leaves both
		/// empty.
		/// </summary>
		private string jobID = string.Empty;
		private string jobFilePath = string.Empty;
		private ModuleChange  SingleModule = ModuleChange.CreateModuleChange();
		JobProperties mJobProperties = new JobProperties();
		
		#region Components
		private System.ComponentModel.IContainer components = null;
		#endregion
		
		#region Constructors
		
		public QuickJob( )
		{	
	
			this.Name = "Quick Job";
			this.Text = "Quick Job";
			this.InitializeComponent();	
			this.jobID = CommonOperation.CreateJobID();
			// The temp directory string is followed directly by the ID and ".xml", with no
			// separator added between them.
			this.jobFilePath = ConfigSetting.GetTempDir() + jobID + ".xml";

		}
		
		// required for Component Designer support
		public QuickJob(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			
			InitializeComponent();
		}
		#endregion

		protected override void InitializeUserControl()
		{
			this.mUserControl = new UserControls.QuickJob();
			base.InitializeUserControl();
		}
		
		#region Task-specific properties & methods

		protected override string mTaskName
		{
			get
			{
				return "Quick Job Tasks";
			}
		}
		protected override string mTaskTitle
		{
			get
			{
				return "Quick Job Tasks";
			}
		}

		/// <summary>
		/// Each icon is loaded from imageDir under its Menu key. AddTaskMenus reads the icons back
		/// by these same keys, so both methods must use the same key names.
		/// </summary>
		protected override void AddTaskImages(string imageDir)
		{
			
			// add the gif files to the image list
			mImageList.Images.Add(QuickJob.MenuRun, Image.FromFile(Path.Combine(imageDir, "run-now.gif")));
			mImageList.Images.Add(QuickJob.MenuSavetoJobmanager, Image.FromFile(Path.Combine(imageDir, "savetojobmanager.gif")));
			mImageList.Images.Add(QuickJob.menuSavetoFile, Image.FromFile(Path.Combine(imageDir, "savetofile.gif")));
			mImageList.Images.Add(QuickJob.MenuLoad, Image.FromFile(Path.Combine(imageDir, "loadfile.gif")));
			mImageList.Images.Add(QuickJob.MenuShowCommandLine, Image.FromFile(Path.Combine(imageDir, "commandline.gif")));
		}
		
		protected override void AddTaskMenus()
		{
			// create the AutobahnMenuItem object first
			AutobahnMenuItem2 menuRunItem = new AutobahnMenuItem2(QuickJob.CmdRun,
				QuickJob.CmdRun,
				mImageList.Images[QuickJob.MenuRun]);
			
			Debug.Assert( null != menuRunItem );

			AutobahnMenuItem2 menuSaveToJobManagerItem = new AutobahnMenuItem2(QuickJob.CmdSaveToJobManager,
				QuickJob.CmdSaveToJobManager,
				mImageList.Images[QuickJob.MenuSavetoJobmanager]);
			
			Debug.Assert( null != menuSaveToJobManagerItem );

			AutobahnMenuItem2 menuSavetoFileItem = new AutobahnMenuItem2(QuickJob.CmdSaveToFile,
				QuickJob.CmdSaveToFile,
				mImageList.Images[QuickJob.menuSavetoFile]);
			
			Debug.Assert( null != menuSavetoFileItem );

			AutobahnMenuItem2 menuLoadFromFileItem = new AutobahnMenuItem2(QuickJob.CmdLoadFromFile,
				QuickJob.CmdLoadFromFile,
				mImageList.Images[QuickJob.MenuLoad]);
			
			Debug.Assert( null != menuLoadFromFileItem );
				
			AutobahnMenuItem2 menuShowCommandLineItem = new AutobahnMenuItem2(QuickJob.CmdShowCommandLine,
				QuickJob.CmdShowCommandLine,
				mImageList.Images[QuickJob.MenuShowCommandLine]);

			Debug.Assert( null != menuShowCommandLineItem );
			// we group all the menu items using AutobahnMenuGroup object
			this.mTasks.AddItem(menuRunItem);
			this.mTasks.AddItem(menuSaveToJobManagerItem);
			this.mTasks.AddItem(menuSavetoFileItem);
			this.mTasks.AddItem(menuLoadFromFileItem);
			this.mTasks.AddItem(menuShowCommandLineItem);
		}

		#endregion

		protected override void OnUserRequestEvent(object sender, UserRequestEventArgs args)
		{
			switch(args.UserRequest)
			{
				case QuickJob.CmdRun: 
					this.DoRun();
					break;
				case QuickJob.CmdSaveToJobManager: 
					this.DoSaveToJobManager();
					break;
				case QuickJob.CmdSaveToFile:
					this.DoSaveToFile();
					break;
				case QuickJob.CmdLoadFromFile:
					this.DoLoadFromFile();
					break;
				case QuickJob.CmdShowCommandLine:
					this.DoShowCommandLine();
					break;

				// The return command comes from the shared TabHelper constants, not from this
				// tab's own menu. Anything not matched here goes to the help handlers, which
				// ignore names they do not know.
				case TabHelper.CmdReturnToJobManager:
					this.DoReturn();
					break;
				default:
					TabHelper.HandleMenuClick(args.UserRequest);
					break;
			}
		}

		protected override void  DoReturn()
		{
			
			base.DoReturn();
		}

		#region Private Methods

		/// <summary>
		/// Any exception from the run is shown to the user in a message box.
		/// </summary>
		private void DoRun()
		{
			try
			{
				((UserControls.QuickJob)this.mUserControl).RunDirectly();
			}
			catch(Exception Ex)
			{
				MessageBox.Show(Ex.Message);
			}

			
		}
		
		private void DoSaveToJobManager()
		{	
			try
			{
				
				bool rs = ((UserControls.QuickJob)this.mUserControl).SavetoJobManager();
				
				// A false result ends the method with no message. Only a true result reports the
				// new job definition ID read from FilesGet.IDNumber.
				if(!rs)
				{
					return;
				}
				else
				{
					MessageBox.Show("Job Definition ID[" + FilesGet.IDNumber + "] has been created",
						"Autobahn Administration", MessageBoxButtons.OK);

				}
			}
			catch(Exception Ex)
			{
				MessageBox.Show(Ex.Message);
			}
		}
		
		/// <summary>
		/// Unlike run and save to job manager, this method catches no exceptions. After SaveXML,
		/// the job ID becomes the saved file's name without its extension, and the tracked path
		/// becomes that file.
		/// </summary>
		private void DoSaveToFile()
		{
			((UserControls.QuickJob)this.mUserControl).SaveXML();
					
				this.jobID = CommonOperation.GetFileNameWithoutExtension(FilesGet.path);
				this.jobFilePath = FilesGet.path;
		}
		
		private void DoLoadFromFile()
		{
			((UserControls.QuickJob)this.mUserControl).loadFile();
			// The ID and path both follow the loaded file.
			this.jobID = CommonOperation.GetFileNameWithoutExtension(FilesGet.loadPath);
			this.jobFilePath = FilesGet.loadPath;
		}

		private void DoShowCommandLine()
		{
			((UserControls.QuickJob)this.mUserControl).getFields();
			
			// getFields runs first, before the path is passed to the form. The form is shown
			// without blocking (Show, not ShowDialog).
			FrmCommanLine commandLine = new FrmCommanLine(this.jobFilePath);
			
			commandLine.Show();
		}
		
		#endregion Private Methods

		#region Component Designer generated code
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

		private void InitializeComponent()
		{
			// 
			// QuickJob
			// 
			this.SuspendLayout();
			this.Text = "Quick Job";
			this.ResumeLayout(false);
		}
		#endregion
		
		
	}
}
