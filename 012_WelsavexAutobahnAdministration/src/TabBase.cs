/*
 * Provides a shared base for administration tab pages that pair an explorer menu in the left panel
 * with a user control filling the right panel. Both constructors run the same sequence: designer
 * setup, placing the user control, then building the image list and the task and help menu groups,
 * and wiring events. Subclasses supply the task name, title, images, menu items and request
 * handler. Menu requests from both groups reach that handler, and the return event lets the tab
 * hand control back to the job manager, optionally with a job ID.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Welsavex.Autobahn.Administration.UserControls;
using Welsavex.Autobahn.Administration.Events;
using Welsavex.Autobahn.Common;
using System.Diagnostics;

namespace Welsavex.Autobahn.Administration
{
	public abstract class TabBase : AutobahnTabPageBase
	{

		private	IContainer components = null;

		protected AutobahnExplorer	mExplorer = new AutobahnExplorer();
		protected AutobahnMenuGroup	mTasks;
		protected AutobahnMenuGroup mHelp = new AutobahnMenuGroup();
		protected ImageList		mImageList;
		protected UserControl	mUserControl;

		public TabBase()
		{
			InitializeComponent();
			// mUserControl is never assigned in this class, and it runs from the base constructor
			// before any derived constructor body. A derived class must therefore set it through a
			// field initializer or an override, or this call throws NullReferenceException.
			InitializeUserControl();
			InitializeExplorer();
		}

		public TabBase(IContainer container)
		{
			container.Add(this);
			InitializeComponent();
			InitializeUserControl();
			InitializeExplorer();
		}

		protected abstract string		mTaskName { get; }
		protected abstract string		mTaskTitle { get; }
		protected abstract void			AddTaskImages(string imageDir);
		protected	virtual		void	RemoveTaskMenus(){}
		protected abstract void			AddTaskMenus();
		/// <summary>
		/// Handles RequestSent from both the task group and the help group.
		/// </summary>
		protected abstract void		OnUserRequestEvent(object sender, UserRequestEventArgs args);

		protected	virtual		void	InitializeUserControl()
		{
			mUserControl.Left = 2;			
			mUserControl.Dock = DockStyle.Fill;
			
			RightPanel.Controls.Add(mUserControl);
		}

		protected virtual void DoReturn()
		{
			if( null != ReturnToJobManagerEventHandler ) 
			{
				ReturnToJobManagerEventHandler(this, new ReturnToJobManagerEventArgs(null));
			}
		}

		/// <summary>
		/// Listeners receive this job ID; the parameterless overload sends null instead.
		/// </summary>
		protected virtual void DoReturn( string jobID )
		{
			if (null != ReturnToJobManagerEventHandler)
            {
                ReturnToJobManagerEventHandler(this, new ReturnToJobManagerEventArgs(jobID));
            }
		}

		private void	InitializeImageList()
		{
			mImageList = new ImageList();
			Debug.Assert( null != mImageList);

			try
			{
				string imagesDir = ConfigSetting.GetImageDir();
				// Only FileNotFoundException is caught. A message is shown, and setup continues
				// with whatever images were added before the failure.
				AddTaskImages(imagesDir);
			}
			catch( FileNotFoundException )
			{
				CommonOperation.ShowMessage("Cannot find Schedule Icons.");
			}
		}

		private	void	InitializeMenu()
		{
			CreateTaskMenu();
			TabHelper.CreateHelpMenu(ref mHelp, mImageList);

			mExplorer.AddMenuGroup(mTasks);
			mExplorer.AddMenuGroup(mHelp);

			mExplorer.SetWidth(LeftPanel.Width);
		}

		private	void	CreateTaskMenu()
		{				
			mTasks = new	AutobahnMenuGroup(mExplorer);
			Debug.Assert( null != mTasks);

			// Add Task Menus
			AddTaskMenus();

			string imagesDir = ConfigSetting.GetImageDir();
			// Stored under the key "Return" so the menu item below can fetch it from the same
			// image list.
			mImageList.Images.Add("Return", System.Drawing.Image.FromFile( Path.Combine(imagesDir, @"return-to-job-manager.gif") ) );

			AutobahnMenuItem2 returnMenuItem = new AutobahnMenuItem2("Return to Job Manager", "Return to Job Manager", mImageList.Images["Return"]);
			Debug.Assert(null != returnMenuItem);

			// Here we add the Return item
			mTasks.AddItem(returnMenuItem);

			// Runs after the Return item is added, so an override sees the complete group; the
			// default does nothing.
			RemoveTaskMenus();

			mTasks.SetImageList(mImageList);
			mTasks.SetName(mTaskName);
			mTasks.SetTitle(mTaskTitle);
		}

		/// <summary>
		/// The image list must exist before the menus use it, and mTasks is only created inside
		/// InitializeMenu, so the handlers are attached afterwards.
		/// </summary>
		private	void	InitializeExplorer()
		{
			InitializeImageList();
			InitializeMenu();

			// Setup event handlers
			mTasks.RequestSent += new UserRequestEvent(OnUserRequestEvent);
			mHelp.RequestSent += new UserRequestEvent(OnUserRequestEvent);

			SizeChanged += new EventHandler(Tab_SizeChanged);

			LeftPanel.Controls.Add(mExplorer);
		}

		private void Tab_SizeChanged(object sender, System.EventArgs e)
		{
			CommonOperation.HandleMainWindowSizeChanged(this, mExplorer);
		}

		public	event	ReturnToJobManagerEvent ReturnToJobManagerEventHandler;

		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion


		/// <summary>
		/// Write-only; enables or disables both panels together.
		/// </summary>
		public virtual bool ControlsEnabled
		{
			set
			{
				mExplorer.Enabled = value;
				mUserControl.Enabled = value;
			}
		}


	}
}
