/*
 * A collapsible menu group for a parent explorer. A title panel is docked at the top and painted
 * with a gradient, the title and an up/down arrow. Menu items added as child controls are stacked
 * below the title by ArrangeLayout, which also sizes the group and asks the parent to re-lay out
 * the explorer. A title click starts a worker thread running ExpandAndToggle. That thread changes
 * the height in 5-pixel steps, and every change is marshalled to the UI thread through Invoke. The
 * volatile mToggling flag drops further clicks until the animation ends. RequestSent events from
 * the items are re-raised by the group.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Welsavex.Autobahn.Common;		//For common operations.
using Welsavex.Autobahn.Administration.Events;

namespace Welsavex.Autobahn.Administration.UserControls
{
	#region "MenuStopErrors" Class
	/// <summary>
	/// Summary description for AutobahnMenuGroup.
	/// </summary>
	public class AutobahnMenuGroup : System.Windows.Forms.UserControl, IAutobahnMenuGroup
	{
		#region Declarations

		/// <summary>
		/// Applied to the title panel in the constructor. It is also the collapsed height: the
		/// painted arrow flips when the group's Height equals this value.
		/// </summary>
		private const int TitleHeight = 24;
		private readonly System.Drawing.Color GroupBackColor = System.Drawing.Color.FromArgb(214, 223, 247);
		private readonly System.Drawing.Color TitleGradientColor1 = System.Drawing.Color.White;
		private readonly System.Drawing.Color TitleGradientColor2 = System.Drawing.Color.FromArgb(214, 223, 255);
		private const string TitleFontName = "Verdana";
		private const float TitleFontSize = 9f;
		/// <summary>
		/// Items sit this far from the left edge and are narrowed by the same amount, so they end
		/// at the group's right edge.
		/// </summary>
		private const int ItemLeftIndent = 15;
		/// <summary>
		/// TopMargin and BottomMargin are used only by ArrangeLayout. The expand animation uses its
		/// own 10-pixel gaps.
		/// </summary>
		private const int TopMargin = 6;
		private const int BottomMargin = 8;
		private const int StateIconWidth = 18;
		private const int StateIconHeight = 18;

		/// <summary>
		/// Not readonly because the title's mouse enter and leave handlers swap this colour, and
		/// Paint reads it.
		/// </summary>
		private System.Drawing.Color TitleFontColor1 = System.Drawing.Color.FromArgb(16, 97, 204);

		//Since image is dynamically loaded, we keep it here
		private System.Drawing.Image mUpStateImg;
		/// <summary>
		/// The "_1" images are the hover variants, drawn while the pointer is over the arrow area
		/// (mMouseOnIcon).
		/// </summary>
		private System.Drawing.Image mUpStateImg2;
		private System.Drawing.Image mDownStateImg;
		private System.Drawing.Image mDownStateImg2;

		private string mName = string.Empty;
		private string mTitle = string.Empty;
		private bool mTitleMouseEnter = false;
		private bool mMouseOnIcon = false;
		/// <summary>
		/// Chooses the direction of the next ExpandAndToggle run and is flipped only at the end of
		/// that run.
		/// </summary>
		private bool mGroupExpanded = true;
		/// <summary>
		/// Set on the UI thread by the title click and cleared on the worker thread at the end of
		/// the animation. It is volatile so the UI thread reads the reset value.
		/// </summary>
		private volatile bool mToggling = false;
		private System.Windows.Forms.Panel mTitlePanel;
		/// <summary>
		/// May be null when the parameterless constructor is used. Every call to it is guarded.
		/// </summary>
		private IAutobahnExplorer mParent;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region Events
		public event UserRequestEvent RequestSent;
		#endregion


		/// <summary>
		/// Chains to the main constructor with no parent, so layout changes are not propagated
		/// upward.
		/// </summary>
		public AutobahnMenuGroup() : this(null)
		{

		}

		public AutobahnMenuGroup( IAutobahnExplorer parent)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			#region Load Icons
			// Only FileNotFoundException is caught and reported. Any other failure while loading
			// an image propagates out of the constructor.
			try
			{
				string imageDirectory = ConfigSetting.GetImageDir();
				mUpStateImg = System.Drawing.Image.FromFile(Path.Combine(imageDirectory, "up.gif"));
				mUpStateImg2 = System.Drawing.Image.FromFile(Path.Combine(imageDirectory, "up_1.gif"));
				mDownStateImg = System.Drawing.Image.FromFile(Path.Combine(imageDirectory, "down.gif"));
				mDownStateImg2 = System.Drawing.Image.FromFile(Path.Combine(imageDirectory, "down_1.gif"));
			}
			catch (FileNotFoundException)
			{
				MessageBox.Show("Cannot locate Menu icons.");
			}
			#endregion

			// Replaces the designer's 20-pixel height. This must happen before any layout, because
			// ArrangeLayout and the animation measure from the title panel's Bottom and Height.
			mTitlePanel.Height = AutobahnMenuGroup.TitleHeight;
			mTitlePanel.Paint += new PaintEventHandler(mTitlePanel_Paint);
			mTitlePanel.MouseEnter += new EventHandler(mTitlePanel_MouseEnter);
			mTitlePanel.MouseLeave += new EventHandler(mTitlePanel_MouseLeave);
			mTitlePanel.Click += new EventHandler(mTitlePanel_Click);
			mTitlePanel.MouseMove += new MouseEventHandler(mTitlePanel_MouseMove);
			this.BackColor = GroupBackColor;
			// Adding or removing child controls directly, not only through AddItem or RemoveItem,
			// re-stacks the items.
			this.ControlAdded += new ControlEventHandler(AutobahnMenuGroup_ControlAdded);
			this.ControlRemoved += new ControlEventHandler(AutobahnMenuGroup_ControlRemoved);
			this.SizeChanged += new EventHandler(AutobahnMenuGroup_SizeChanged);
			// Assigned after the handlers are attached, so that the parent's first ArrangeLayout
			// sees a fully built group.
			mParent = parent;
			if (null != mParent)
				mParent.ArrangeLayout();
		}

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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mTitlePanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// mTitlePanel
			// 
			this.mTitlePanel.BackColor = System.Drawing.Color.AliceBlue;
			this.mTitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.mTitlePanel.Location = new System.Drawing.Point(0, 0);
			this.mTitlePanel.Name = "mTitlePanel";
			this.mTitlePanel.Size = new System.Drawing.Size(200, 20);
			this.mTitlePanel.TabIndex = 1;
			// 
			// AutobahnMenuGroup
			// 
			this.BackColor = System.Drawing.Color.LightSteelBlue;
			this.Controls.Add(this.mTitlePanel);
			this.Name = "AutobahnMenuGroup";
			this.Size = new System.Drawing.Size(200, 200);
			this.ResumeLayout(false);
		}
		#endregion
        
		#region "IAutobahnMenuGroup" Implementations
		public void SetVisible(bool visible)
		{
			this.Visible = visible;
		}

		public bool GetVisible()
		{
			return this.Visible;
		}

		public void SetLocation(System.Drawing.Point location)
		{
			this.Location = location;
		}

		public System.Drawing.Point GetLocation()
		{
			return this.Location;
		}

		public void SetHeight(int height)
		{
			this.Height = height;
		}

		public int GetHeight()
		{
			return this.Height;
		}

		public void SetWidth(int width)
		{
			this.Width = width;
		}

		public int GetWidth()
		{
			return this.Width;
		}

		public void SetTitle(string title)
		{
			mTitle = title;
			// Refresh repaints at once, so the new title shows without waiting for the next paint
			// cycle.
			mTitlePanel.Refresh();
		}

		public string GetTitle()
		{
			return mTitle;
		}

		public void SetName(string name)
		{
			mName = name;
		}

		public string GetName()
		{
			return mName;
		}

		/// <summary>
		/// Sets Top to 0 temporarily. Controls.Add raises ControlAdded, which runs ArrangeLayout,
		/// and the explicit ArrangeLayout call afterwards stacks the new item again under the
		/// earlier ones.
		/// </summary>
		public void AddItem(IAutobahnMenuItem item)
		{
			AutobahnMenuItem2 i = item as AutobahnMenuItem2;
			i.Left = ItemLeftIndent;
			i.Top = 0;
			i.Width = this.Width - ItemLeftIndent;
			i.RequestSent += new UserRequestEvent(i_RequestSent);
			i.ItemChanged += new EventHandler(i_ItemChanged);
			this.Controls.Add(i);
			ArrangeLayout();
		}

		/// <summary>
		/// Arguments that are not AutobahnMenuItem2 are ignored. A removal raises ControlRemoved,
		/// which re-runs the layout.
		/// </summary>
		public void RemoveItem(IAutobahnMenuItem item)
		{
			AutobahnMenuItem2 i = item as AutobahnMenuItem2;
			if (null != i)
			{
				this.Controls.Remove(i);
			}
		}

		/// <summary>
		/// A linear search of the child controls. The title panel fails the cast and is skipped.
		/// The first item whose GetName matches is returned, and null is returned when none
		/// matches.
		/// </summary>
		public IAutobahnMenuItem GetItem(string name)
		{
			AutobahnMenuItem2 currItem = null;
			for (int i = 0; i < this.Controls.Count; i++)
			{
				currItem = this.Controls[i] as AutobahnMenuItem2;
				if (null != currItem && currItem.GetName() == name)
					return currItem;
			}
			return null;
		}

		IAutobahnMenuItem IAutobahnMenuGroup.GetItem(int index)
		{
			return null;
		}

		/// <summary>
		/// RemoveAt shifts the later controls down by one, so i is stepped back to re-check the
		/// same index. For example, with [panel, A, B], A is removed at index 1, B moves to 1, and
		/// i-- followed by i++ lands on B. Each removal re-runs ArrangeLayout through
		/// ControlRemoved.
		/// </summary>
		public void RemoveAllItems()
		{
			for (int i = 0; i < this.Controls.Count; i++)
			{
				if ((this.Controls[i] as AutobahnMenuItem2) != null)
				{
					this.Controls.RemoveAt(i);
					i--;
				}
			}
		}

		public void SetImageList(System.Windows.Forms.ImageList imageList)
		{
		}
		#endregion




		#region "AutobahnMenuGroup" Private Events

		/// <summary>
		/// The arrow is drawn relative to the title panel's Right edge and is chosen by Height, so
		/// the title is repainted on every size change, including each animation step.
		/// </summary>
		private void AutobahnMenuGroup_SizeChanged(object sender, EventArgs e)
		{
			this.mTitlePanel.Refresh();
			for (int i = 0; i < this.Controls.Count; i++)
			{
				AutobahnMenuItem2 currItem = this.Controls[i] as AutobahnMenuItem2;
				if (null != currItem)
				{
					currItem.Width = this.Width - ItemLeftIndent;
				}
			}
		}

		private void mStateIcon2_Click(object sender, EventArgs e)
		{
			System.Threading.Thread expandAndToggleThread	= new System.Threading.Thread(new System.Threading.ThreadStart(ExpandAndToggle));
			expandAndToggleThread.Start();
		}

		private void AutobahnMenuGroup_ControlAdded(object sender, ControlEventArgs e)
		{
			ArrangeLayout();
		}

		/// <summary>
		/// Passes on the original sender, so listeners see the item that raised the request rather
		/// than the group.
		/// </summary>
		private void i_RequestSent(object sender, UserRequestEventArgs args)
		{
			//just pass the event to its parent
			if (null != RequestSent)
				RequestSent(sender, args);

		}
		#endregion

		#region "mTitlePanel" Events

		private void mTitlePanel_Paint(object sender, PaintEventArgs e)
		{
			System.Drawing.Font titleFont = null;
			if (mTitleMouseEnter)
				titleFont = new System.Drawing.Font(TitleFontName, TitleFontSize, FontStyle.Bold);
			else
				titleFont = new System.Drawing.Font(TitleFontName, TitleFontSize, FontStyle.Bold);
			System.Drawing.Graphics g = e.Graphics;
			System.Drawing.Rectangle baseRectangle = new Rectangle(0, 0, mTitlePanel.Width, mTitlePanel.Height);
			// An angle of 0 gives a left-to-right gradient across the whole title width.
			System.Drawing.Brush baseGradientrBrush = new System.Drawing.Drawing2D.LinearGradientBrush(baseRectangle, TitleGradientColor1, TitleGradientColor2, 0f);
			g.FillRectangle(baseGradientrBrush, baseRectangle);

			System.Drawing.Brush baseSolidBrush = new SolidBrush(TitleFontColor1);
			g.DrawString(mTitle, titleFont, baseSolidBrush, new Point(10, 5));

			// The arrow occupies an 18x18 box 20 pixels from the right edge. Height equal to the
			// title height means collapsed, so the down image is drawn; otherwise the up image is
			// drawn.
			System.Drawing.Rectangle indicatorRect = new Rectangle(mTitlePanel.Right - 20, 3, 18, 18);
			if (mMouseOnIcon)
			{
				if (this.Height == mTitlePanel.Height)
					g.DrawImage(this.mDownStateImg2, indicatorRect);
				else
					g.DrawImage(this.mUpStateImg2, indicatorRect);
			}
			else
			{
				if (this.Height == mTitlePanel.Height)
					g.DrawImage(this.mDownStateImg, indicatorRect);
				else
					g.DrawImage(this.mUpStateImg, indicatorRect);
			}
		}

		private void mTitlePanel_MouseEnter(object sender, EventArgs e)
		{
			mTitleMouseEnter = true;
			// The colour changes on hover and the title is repainted immediately; MouseLeave
			// restores the default colour.
			TitleFontColor1 = Color.FromArgb(69, 150, 213);
			mTitlePanel.Refresh();
		}

		private void mTitlePanel_MouseLeave(object sender, EventArgs e)
		{
			mTitleMouseEnter = false;
			TitleFontColor1 = Color.FromArgb(16, 97, 204);
			mTitlePanel.Refresh();
		}

		private void mStateIcon2_MouseEnter(object sender, EventArgs e)
		{
			mTitlePanel.Refresh();
			mTitleMouseEnter = true;
		}

		private void mStateIcon2_MouseLeave(object sender, EventArgs e)
		{
			mTitlePanel.Refresh();
			mTitleMouseEnter = false;
		}

		private void mTitlePanel_Click(object sender, EventArgs e)
		{
			// The flag is set before the thread starts, so clicks that arrive during the animation
			// return here.
			if (mToggling)
				return;
			mToggling = true;
			System.Threading.Thread expandAndToggleThread	= new System.Threading.Thread(new System.Threading.ThreadStart(ExpandAndToggle));
			expandAndToggleThread.Start();
		}
		#endregion

		private void i_ItemChanged(object sender, EventArgs e)
		{
			ArrangeLayout();
		}

		/// <summary>
		/// Recomputes the height from the items whatever the value of mGroupExpanded. For example,
		/// with a title bottom of 24, the first item's Top is 30, and two 20-pixel items give
		/// currTop 70 and a height of 78. The parent explorer then re-lays out the groups.
		/// </summary>
		private void ArrangeLayout()
		{
			// Set the positions of items in the group
			int currTop = mTitlePanel.Bottom + TopMargin;
			for (int i = 0; i < this.Controls.Count; i++)
			{
				AutobahnMenuItem2 currItem = this.Controls[i] as AutobahnMenuItem2;
				if (null != currItem)
				{
					currItem.Top = currTop;
					currTop += currItem.Height;
				}
			}

			// Set the group height and move to the explorer
			this.Height = currTop + BottomMargin;
			if (null != mParent)
				mParent.ArrangeLayout();
		}

		/// <summary>
		/// Runs on a worker thread started from the title click; Height, item positions and the
		/// parent layout are applied on the UI thread, and further title clicks are ignored until
		/// the animation ends.
		/// </summary>
		private void ExpandAndToggle()
		{
			// Collapse, for example from height 78: heights 75, 70, ... 25 are applied with a 10
			// ms pause between them, and then the exact title height of 24. Each ApplyHeight
			// blocks on Invoke.
			if (this.mGroupExpanded)
			{
				//collapse
				int fromHeight = this.Height;
				for (int i = fromHeight; i > mTitlePanel.Height; i--)
				{
					if (i % 5 == 0)
					{
						ApplyHeight(i);
						System.Threading.Thread.Sleep(10);
					}
				}
				ApplyHeight(mTitlePanel.Height);
				this.mGroupExpanded = false;
				this.mToggling = false;
			}
			else
			{
				//expand
				int currTop = mTitlePanel.Bottom + 10;
				for (int i = 0; i < this.Controls.Count; i++)
				{
					AutobahnMenuItem2 currItem = this.Controls[i] as AutobahnMenuItem2;
					if (null != currItem)
					{
						ApplyTop(currItem, currTop);
						currTop += currItem.Height;
					}
				}
				int finalHeight = currTop + 10;
				for (int i = mTitlePanel.Height; i < finalHeight; i++)
				{
					if (i % 5 == 0)
					{
						ApplyHeight(i);
						System.Threading.Thread.Sleep(10);
					}
				}
				ApplyHeight(finalHeight);
				this.mGroupExpanded = true;
				this.mToggling = false;
			}
		}

		private delegate void ApplyHeightHandler(int height);

		/// <summary>
		/// When called from the worker thread, Invoke re-enters this method synchronously on the UI
		/// thread and then returns. Setting Height raises SizeChanged, which repaints the title and
		/// flips the arrow at the collapsed height.
		/// </summary>
		private void ApplyHeight(int height)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new ApplyHeightHandler(ApplyHeight), new object[] { height });
				return;
			}
			this.Height = height;
			if (null != mParent)
				mParent.ArrangeLayout();
		}

		private delegate void ApplyTopHandler(AutobahnMenuItem2 item, int top);

		/// <summary>
		/// Uses the same marshalling pattern as ApplyHeight, so that item Top values are set only
		/// on the UI thread.
		/// </summary>
		private void ApplyTop(AutobahnMenuItem2 item, int top)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new ApplyTopHandler(ApplyTop), new object[] { item, top });
				return;
			}
			item.Top = top;
		}

		private void mTitlePanel_MouseMove(object sender, MouseEventArgs e)
		{
			// The hit box starts at y=1, while Paint draws at y=3. The title is repainted only
			// when the hover state flips, not on every mouse move.
			System.Drawing.Rectangle indicatorRect = new Rectangle(mTitlePanel.Right - 20, 1, 18, 18);
			if (mMouseOnIcon)
				if (!indicatorRect.Contains(e.X, e.Y))
				{
					mMouseOnIcon = false;
					mTitlePanel.Refresh();
				}
				else
					return;
			else
				if (indicatorRect.Contains(e.X, e.Y))
				{
					mMouseOnIcon = true;
					mTitlePanel.Refresh();
				}
			return;
		}

		private void AutobahnMenuGroup_ControlRemoved(object sender, ControlEventArgs e)
		{
			ArrangeLayout();
		}
	}
	#endregion
}
