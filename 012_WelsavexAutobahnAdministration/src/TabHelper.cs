/*
 * Shared help-menu support for the administration tabs. It holds the caption constants that menu
 * clicks arrive as, the image keys for the help icons, and the actions for the getting-started
 * PDF, the reference guide and the About box. CreateHelpMenu builds the help group from those
 * constants, and HandleMenuClick maps the same captions back to the actions. Tabs send it any
 * request they do not handle themselves.
 */
using System;
using System.IO;
using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Administration.UserControls;
using Welsavex.Autobahn.Administration.Events;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.ServiceProcess;

namespace Welsavex.Autobahn.Administration
{
	public class TabHelper
	{
		public const string CmdGettingStarted = "Getting Started";
		public const string CmdReturnToJobManager = "Return to Job Manager";
		public const string CmdReferenceGuide = "Reference Guide";
		public const string CmdAbout = "About Autobahn DX";

		public const string MenuStart = "Start";
		public const string MenuReferenceGuide = "ReferenceGuide";
		public const string MenuAbout = "About";
		public const string MenuReturn = "Return";

		/// <summary>
		/// The PDF path is the configured root directory plus docs\start.pdf.
		/// </summary>
		public static void OpenGettingStarted()
		{
			string filePath = Path.Combine(ConfigSetting.GetRootDir(), "docs", "start.pdf");

			// If the file is missing, nothing happens and the user sees no message. A message
			// appears only when starting the process throws.
			if(File.Exists(filePath))
			{
				try
				{
					// The document is opened by passing its path as the argument to explorer.exe.
					// Disposing the Process object afterwards releases the handle but leaves the
					// started program running.
					using(Process p = new Process())
					{
						Debug.Assert( null != p );
						p.StartInfo.Arguments = filePath;
						p.StartInfo.Verb = "open";
						p.StartInfo.FileName = "explorer.exe";
						p.Start();
					}
				}
				catch(Exception)
				{
					CommonOperation.ShowMessage("Cannot open the 'start.pdf'!");
				}
			}
		}
		
		public static void OpenReferenceGuide()
		{
			string filePath = ConfigSetting.GetReferenceFile();
		
			if(File.Exists(filePath))
			{
				try
				{
					using(Process p = new Process())
					{
						Debug.Assert( null != p );
						p.StartInfo.Arguments = filePath;
						p.StartInfo.Verb = "open";
						p.StartInfo.FileName = "explorer.exe";
						p.Start();
					}
				}
				catch(Exception)
				{
					CommonOperation.ShowMessage("Cannot open the Reference Guide!");
				}
			}
		}
		
		public static void ShowAbout()
		{
			FrmAbout about = new FrmAbout();
			Debug.Assert( null != about );
			about.ShowDialog();
		}

		/// <summary>
		/// The three help icons are added to the caller's image list under their Menu keys. Each
		/// item then reads its icon back by the same key, and that list is also attached to the new
		/// group.
		/// </summary>
		public static void CreateHelpMenu(ref AutobahnMenuGroup menuHelp,
			ImageList imageList)
		{
			string imageDir = ConfigSetting.GetImageDir();

			imageList.Images.Add(TabHelper.MenuStart, Image.FromFile(Path.Combine(imageDir, "start.gif")));
			imageList.Images.Add(TabHelper.MenuReferenceGuide, Image.FromFile(Path.Combine(imageDir, "reference-guide-book-.gif")));
			imageList.Images.Add(TabHelper.MenuAbout, Image.FromFile(Path.Combine(imageDir, "about.gif")));

			AutobahnMenuItem2 menuStart = new AutobahnMenuItem2(TabHelper.CmdGettingStarted, 
				TabHelper.CmdGettingStarted, 
				imageList.Images[TabHelper.MenuStart]);

			Debug.Assert( null != menuStart );

			AutobahnMenuItem2 menuReferenceGuide = new AutobahnMenuItem2(TabHelper.CmdReferenceGuide, 
				TabHelper.CmdReferenceGuide, 
				imageList.Images[TabHelper.MenuReferenceGuide]);

			Debug.Assert( null != menuReferenceGuide );

			AutobahnMenuItem2 menuAbout = new AutobahnMenuItem2(TabHelper.CmdAbout, 
				TabHelper.CmdAbout, 
				imageList.Images[TabHelper.MenuAbout]);

			Debug.Assert( null != menuAbout );

			// The ref argument is replaced with a new group, so any group the caller passed in is
			// not reused.
			menuHelp = new AutobahnMenuGroup();
			
			Debug.Assert( null != menuHelp );
			
			menuHelp.AddItem(menuStart);
			menuHelp.AddItem(menuReferenceGuide);
			menuHelp.AddItem(menuAbout);
			menuHelp.SetImageList(imageList);
			menuHelp.SetName("Help");
			menuHelp.SetTitle("Help");
		}

		public static void HandleMenuClick(string menuName)
		{
			// Names that match no case, including the return-to-job-manager command, fall through
			// and do nothing.
			switch(menuName)
			{
				case CmdGettingStarted:
					OpenGettingStarted();
					break;
				case CmdReferenceGuide:
					OpenReferenceGuide();
					break;
				case CmdAbout:
					ShowAbout();
					break;
			}
		}
	}
}
