/*
 * Builds the "Modules" tab on top of TabBase, with a UserControls.Module as its content. The
 * parameterless constructor names the tab, builds its components and hooks SizeChanged so the
 * right panel and explorer follow the tab's size. There are no task images or task menus. Its
 * request handler handles the return-to-job-manager command itself and passes every other request
 * to the shared help handlers in TabHelper.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Administration.UserControls;
using Welsavex.Autobahn.Administration.Events;


namespace Welsavex.Autobahn.Administration
{
	public class Module : TabBase
	{		
		#region Components
		private System.ComponentModel.IContainer components = null;
		
		#endregion
		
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
		
		
		/// <summary>
		/// This runs after the constructor sets Text to "Modules", so a tab built with the
		/// parameterless constructor ends up titled "Modules &amp; Licensing".
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Text = "Modules & Licensing";
			this.ResumeLayout(false);
		}
		#endregion


		#region Constructors
		public Module()
		{
			this.Name = "Modules";
			this.Text = "Modules";
			this.InitializeComponent();
			this.SizeChanged+=new EventHandler(this.Module_SizeChanged);
		}
		
		// required for Component Designer support
		public Module(System.ComponentModel.IContainer container)
		{
			// The designer constructor only registers with the container and builds components, so
			// it sets no Name and does not hook SizeChanged.
			container.Add(this);
			
			InitializeComponent();
		}
		#endregion

		protected override void InitializeUserControl()
		{
			// The concrete control is stored in mUserControl before the base implementation runs.
			this.mUserControl = new UserControls.Module();
			base.InitializeUserControl();
		}

		
		#region Implemented in derived class

		#region Task-specific properties & methods
		protected override string mTaskName
		{
			get
			{
				return "Modules";
			}
		}
		protected override string mTaskTitle
		{
			get
			{
				return "Modules";
			}
		}
		protected override void AddTaskImages(string imageDir)
		{
		}
		protected override void AddTaskMenus()
		{

		}

		#endregion

		protected override void OnUserRequestEvent(object sender, UserRequestEventArgs args)
		{
			// UserRequest holds the clicked menu item's label text, so each case matches a menu
			// caption string exactly.
			switch(args.UserRequest)
			{
			
				case TabHelper.CmdReturnToJobManager:
					this.DoReturn();
					break;
				default:
					TabHelper.HandleMenuClick(args.UserRequest);
					break;
			}
		}



		#endregion

		private void Module_SizeChanged(object sender, EventArgs e)
		{
			// Example: a tab 800 wide with a 200-wide left panel gives a right panel 601 wide.
			this.RightPanel.Width = this.Width - this.LeftPanel.Width + 1;
			mExplorer.SetHeight(this.LeftPanel.Height);
			
			
		}
	}
}
