/*
 * Stacks menu-group user controls vertically inside an auto-scrolling panel. AddMenuGroup adds
 * each group both to Controls and to mGroups. ArrangeLayout walks mGroups in the order they were
 * added, placing each AutobahnMenuGroup at the left padding, stretching it to the width between
 * the side paddings and moving down by its height plus the group padding. Every size and padding
 * setter, and the control's own SizeChanged event, re-runs that layout.
 */
namespace Welsavex.Autobahn.Administration.UserControls
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;


	public class AutobahnExplorer : System.Windows.Forms.UserControl,
									IAutobahnExplorer
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Keeps groups in the order they were added, which sets their top-to-bottom order and the
		/// positions that index lookups use.
		/// </summary>
		private ArrayList mGroups = null;

		private int mGroupPadding = 15;
		private int mLeftPadding = 15;
		private int mRightPadding = 15;
		private int mTopPadding = 15;


		public AutobahnExplorer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			mGroups = new ArrayList();

			this.SizeChanged += new EventHandler(AutobahnExplorer_SizeChanged);
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// AutobahnExplorer
			// 
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.CornflowerBlue;
			this.Name = "AutobahnExplorer";
			this.Size = new System.Drawing.Size(216, 560);
			this.ResumeLayout(false);
		}


		#region IAutobahnExplorer Methods
		public void AddMenuGroup(IAutobahnMenuGroup group)
		{
			// The group must be a UserControl; any other IAutobahnMenuGroup makes this cast throw
			// InvalidCastException.
			UserControl uc = (UserControl)group;

			this.Controls.Add(uc);


			mGroups.Add(group);

			ArrangeLayout();			
		}

		
		public IAutobahnMenuGroup GetMenuGroup(string groupName)
		{
			IAutobahnMenuGroup menuGroup = null;

			// Returns the first group whose name equals groupName, or null if none does.
			foreach(IAutobahnMenuGroup grp in mGroups)
			{
				if(grp.GetName().Equals(groupName))
				{
					menuGroup = grp;
					break;
				}
			}

			return menuGroup;
		}


		public IAutobahnMenuGroup GetMenuGroup(int index)
		{
			IAutobahnMenuGroup menuGroup = null;

			// An index outside 0 to Count-1 makes ArrayList throw ArgumentOutOfRangeException.
			menuGroup = (IAutobahnMenuGroup)mGroups[index];

			return menuGroup;
		}


		public void SetLocation(Point location)
		{
			this.Location = location;
		}

		
		public void SetWidth(int width)
		{
			// Setting Width raises SizeChanged only when the width actually changes; the explicit
			// call lays out in either case.
			this.Width = width;
			ArrangeLayout();
		}

		
		public void SetHeight(int height)
		{
			this.Height = height;
			ArrangeLayout();
		}
		
		
		public void SetGroupPadding(int padding)
		{
			mGroupPadding = padding;

			ArrangeLayout();
		}


		public void SetLeftPadding(int padding)
		{
			mLeftPadding = padding;

			ArrangeLayout();
		}
		
		
		public void SetRightPadding(int padding)
		{
			mRightPadding = padding;

			ArrangeLayout();
		}
		
		
		public void SetTopPadding(int padding)
		{
			mTopPadding = padding;

			ArrangeLayout();
		}


		public void ArrangeLayout()
		{
			int top = mTopPadding;
			int left= mLeftPadding;
			// With the default paddings and the designer width of 216, each group is 216 - 30 =
			// 186 pixels wide, at x = 15.
			int width = this.Width - (mLeftPadding + mRightPadding);
			int height = 0;

			for(int i = 0; i < mGroups.Count; i++)
			{
				// Groups that are not AutobahnMenuGroup instances stay in Controls but are not
				// positioned and take no vertical space.
				AutobahnMenuGroup grp = mGroups[i] as AutobahnMenuGroup;

				if(null != grp)
				{
					grp.Location = new Point(left, top);
					grp.Width = width;
					height = grp.Height;

					// For example, a top padding of 15 and a first group 100 pixels high put the
					// second group at 15 + 100 + 15 = 130.
					top = top + mGroupPadding + height;
				}
			}

		}


		private void AutobahnExplorer_SizeChanged(object sender, EventArgs e)
		{
			ArrangeLayout();
		}
		#endregion IAutobahnExplorer Methods
	}
}
