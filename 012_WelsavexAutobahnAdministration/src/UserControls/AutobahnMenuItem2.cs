/*
 * A collapsible menu entry drawn as a 16x16 icon with a clickable label, which can hold child
 * entries of the same type as nested controls. Children are kept in Controls and stacked under the
 * label. When collapsed, the item's height is cut back to the label's height, so the children sit
 * outside the visible area. Clicking the label toggles between expanded and collapsed and sends
 * the label text as a user request. Layout changes go out as ItemChanged, and children's events
 * are re-raised by their parent, so listeners on the top item hear about the whole subtree.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Welsavex.Autobahn.Administration.UserControls;
using Welsavex.Autobahn.Administration.Events;
using System.Diagnostics;

namespace Welsavex.Autobahn.Administration.UserControls
{
	public class AutobahnMenuItem2 : System.Windows.Forms.UserControl, IAutobahnMenuItem
	{
		/// <summary>
		/// Left offset, in pixels, that SizeChanged gives to each child entry.
		/// </summary>
		private const int ChildItemIndent = 16;
		
		/// <summary>
		/// RequestSent carries the clicked label's text. ItemChanged signals that this item's
		/// height or set of children changed.
		/// </summary>
		public event UserRequestEvent RequestSent;
		public event System.EventHandler ItemChanged;
		
		private readonly Color ItemBackColor = Color.FromArgb( 214, 223, 247 );
		private readonly Color ItemForeColor = Color.FromArgb( 61,105,204 );
		private readonly Color ItemForeColor2 = Color.FromArgb( 40,105,255 );

		private PictureBox mPic;
		private AutobahnLabel mLabel;
		
		private string mName = string.Empty;
		
		private ArrayList mChildItems;

		/// <summary>
		/// The picture and label are added before the ControlAdded handler is hooked, so adding
		/// them does not trigger ArrangeLayout. The initial height equals the label's 20 pixels,
		/// which is the collapsed state.
		/// </summary>
		public AutobahnMenuItem2(string name, string text, Image img)
			:
			base()
		{
			mPic = new PictureBox();
			mPic.Left = 0;
			mPic.Top = 0;
			mPic.Width = 16;
			mPic.Height = 16;
			mPic.SizeMode = PictureBoxSizeMode.StretchImage;
			mPic.Image = img;

			mLabel = new AutobahnLabel();
			mLabel.Left = mPic.Right + 4;
			mLabel.Top = 0;
			mLabel.Width = this.Width - mLabel.Left;
			mLabel.Height = 20;
			mLabel.BackColor = ItemBackColor;
			mLabel.ForeColor = ItemForeColor;
			mLabel.BorderStyle = BorderStyle.None;
			mLabel.TextAlign = ContentAlignment.TopLeft;
			mLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Regular);
			mLabel.Cursor = Cursors.Arrow;
			mLabel.MouseEnter += new EventHandler(mLabel_MouseEnter);
			mLabel.MouseLeave += new EventHandler(mLabel_MouseLeave);
			mLabel.Click += new EventHandler(mLabel_Click);

			this.Controls.Add(mPic);
			this.Controls.Add(mLabel);
			this.Height = mLabel.Height;
			this.ControlAdded += new ControlEventHandler(AutobahnMenuItem2_ControlAdded);
			this.SizeChanged += new EventHandler(AutobahnMenuItem2_SizeChanged);
			this.EnabledChanged += new EventHandler(AutobahnMenuItem2_EnabledChanged);
			
			mChildItems = new ArrayList();

			mLabel.Text = text;
			mName = name;
		}

		/// <summary>
		/// Only direct child entries are changed. Setting Enabled runs each child's EnabledChanged
		/// handler, which restyles its label.
		/// </summary>
		public void EnableAllChildItems(bool enabled)
		{
			AutobahnMenuItem2 item = null;
			
			for(int i = 0; i < this.Controls.Count; i++)
			{
				item = this.Controls[i] as AutobahnMenuItem2;
				
				if( null != item )
				{
					item.Enabled = enabled;
				}
			}
		}

		/// <summary>
		/// Children are stacked from the label's bottom in Controls order. Example: a label at top
		/// 0 with height 20, plus two 20-high children, puts them at tops 20 and 40 and gives a
		/// height of 60.
		/// </summary>
		public void Expand()
		{
			int height = mLabel.Bottom;

			for ( int i = 0; i < this.Controls.Count; i++)
			{
				AutobahnMenuItem2 item = this.Controls[i] as AutobahnMenuItem2;

				if(null != item)
				{
					item.Top = height;
					height += item.Height;
					
					Debug.WriteLine("child item added:" + item.GetName() + " " + item.Height + " " + item.Top + " " + height);
				}
			}

			this.Height = height;
			Debug.WriteLine( this.Height );
			
			if( null != ItemChanged )
			{
				ItemChanged( this, null );
			}
		}
		
		#region IAutobahnMenuItem Members

		public void SetName(string name)
		{
			mName = name;
		}

		public string GetName()
		{
			return mName;
		}

		public void SetText(string text)
		{
			mLabel.Text = text;
		}

		public string GetText()
		{
			return mLabel.Text;
		}

		public void SetImageIndex(int index)
		{
			// do nothing - not suported
		}
		
		public int GetImageIndex()
		{
			return 0; // not supported
		}
		
		public void SetImage(Image img)
		{
			mPic.Image = img;
		}
		
		public Image GetImage()
		{	
			return mPic.Image;
		}
		
		/// <summary>
		/// Items of any other IAutobahnMenuItem type are ignored with no error.
		/// </summary>
		public void AddChildItem(IAutobahnMenuItem item)
		{
			AutobahnMenuItem2 child = item as AutobahnMenuItem2;

			if(null != child)
			{
				child.Left = this.Left;
				child.Top = 0;
				child.Height = 20;
				child.Width = this.Width - child.Left;
				child.ItemChanged += new EventHandler(child_ItemChanged);
				child.RequestSent += new UserRequestEvent(child_RequestSent);
				// Adding the child triggers ControlAdded, which runs ArrangeLayout and collapses
				// this item to the label's height before ItemChanged is raised again below.
				this.Controls.Add(child);
				
				if( null != ItemChanged )
				{
					ItemChanged( this, null );
				}
			}
		}
		
		/// <summary>
		/// Searches direct children only and returns the first whose name matches. It returns null
		/// when none match.
		/// </summary>
		public IAutobahnMenuItem GetChildItem(string name)
		{
			AutobahnMenuItem2 item = null;

			for(int i = 0; i < this.Controls.Count; i++)
			{
				item = this.Controls[i] as AutobahnMenuItem2;

				if( null != item && (item.GetName() == name) )
				{
					return item; // found it!
				}
			}

			return null;
		}

		public void ClearChildItems()
		{
			for(int i = 0; i < this.Controls.Count; i++)
			{
				if(this.Controls[i] is AutobahnMenuItem2)
				{
					this.Controls.RemoveAt(i);
					// Removing a control shifts the later ones down one slot, so the index is
					// stepped back to avoid skipping the control that moved into this slot.
					i --;
				}
			}

			if( null != ItemChanged )
			{
				ItemChanged( this, null );
			}
		}

		#endregion

		#region Private Event Handlers

		/// <summary>
		/// Runs on each added control and always collapses the item back to the label's height.
		/// </summary>
		private void ArrangeLayout()
		{
			// the purpose of this function is to arrange its controls
			// once there is more than one control

			this.Height = mLabel.Height;

			if( null != ItemChanged )
			{
				ItemChanged( this, null );
			}
		}

		#endregion

		#region Private Methods

		private void mLabel_MouseEnter(object sender, EventArgs e)
		{
			// The hover colour is applied only when the item is enabled. The underline and hand
			// cursor are applied in either state.
			if( this.Enabled )
			{
				mLabel.ForeColor = ItemForeColor2;
			}
			
			mLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Underline);
			mLabel.Cursor = Cursors.Hand;
		}
		
		private void mLabel_MouseLeave(object sender, EventArgs e)
		{
			// A disabled item goes back to grey rather than to the normal colour.
			if( this.Enabled )
			{
				mLabel.ForeColor = ItemForeColor;
			}
			else
			{
				mLabel.ForeColor = Color.FromArgb(160,160,160);
			}
			
			mLabel.Font = new Font("Tahoma", 8.25f, FontStyle.Regular);
			mLabel.Cursor = Cursors.Arrow;
		}
		
		private void AutobahnMenuItem2_ControlAdded(object sender, ControlEventArgs e)
		{
			ArrangeLayout();
		}
		
		/// <summary>
		/// The children's positions are recomputed here, but this item's own height is not changed.
		/// A collapsed item stays collapsed while its hidden children are repositioned and
		/// indented.
		/// </summary>
		private void AutobahnMenuItem2_SizeChanged(object sender, EventArgs e)
		{
			mPic.Left = 0;
			mPic.Top = 0;
			mPic.Width = 16;
			mPic.Height = 16;

			mLabel.Left = mPic.Right + 4;
			mLabel.Width = this.Width - this.Left;

			{
				int height = mLabel.Bottom;
				
				for ( int i = 0; i < this.Controls.Count; i++)
				{
					AutobahnMenuItem2 item = this.Controls[i] as AutobahnMenuItem2;
				
					if(null != item)
					{
						item.Top = height;
						height += item.Height;
						item.Left = ChildItemIndent;
						item.Width = this.Width - item.Left;
						
						Debug.WriteLine("child item added:" + item.GetName() + " " + item.Height + " " + item.Top + " " + height);
					}
				}
			}
		}
		
		private void mLabel_Click(object sender, EventArgs e)
		{
			// A height equal to the label's height means the item is collapsed. In that case the
			// children are stacked below the label and the item grows to fit them. Otherwise the
			// item shrinks back to the label alone.
			if(this.Height == mLabel.Height)
			{
				int height = mLabel.Bottom;

				for ( int i = 0; i < this.Controls.Count; i++)
				{
					AutobahnMenuItem2 item = this.Controls[i] as AutobahnMenuItem2;

					if(null != item)
					{
						item.Top = height;
						height += item.Height;
						
						Debug.WriteLine("child item added:" + item.GetName() + " " + item.Height + " " + item.Top + " " + height);
					}
				}

				this.Height = height;
			}
			else
			{
				this.Height = mLabel.Height;
			}

			if( null != ItemChanged )
			{
				ItemChanged( this, null );
			}

			// The request is the label text, not the item's name. Tabs switch on this text, so
			// menu captions act as command strings.
			if( null != RequestSent )
			{
				UserRequestEventArgs args = new UserRequestEventArgs();
				
				Debug.Assert( null != args );

				args.UserRequest = mLabel.Text;
				this.RequestSent( this, args );
			}
		}

		/// <summary>
		/// The original sender is kept, so a click deep in the tree reaches the top item's
		/// listeners with the child that was actually clicked.
		/// </summary>
		private void child_RequestSent(object sender, UserRequestEventArgs args)
		{
			if( null != RequestSent )
			{
				RequestSent( sender ,args );
			}
		}
		
		/// <summary>
		/// Re-raises a child's layout change with the child as sender, so a parent listening on
		/// this item can re-lay itself out.
		/// </summary>
		private void child_ItemChanged(object sender, EventArgs e)
		{
			if( null != ItemChanged )
			{
				ItemChanged( sender, e );
			}
		}

		private void AutobahnMenuItem2_EnabledChanged(object sender, EventArgs e)
		{
			// enabled or not may change the 'look' of the control

			if( this.Enabled )
			{
				// actually this doesn't go back to its original color
				// but we won't worry about that

				mLabel.Cursor = Cursors.Hand;
				mLabel.ForeColor = ItemForeColor;
			}
			else
			{	
				// Disabled items show a grey label with an arrow cursor.
				mLabel.ForeColor = Color.FromArgb(160,160,160);
				mLabel.Cursor = Cursors.Arrow;
			}
		}

		#endregion

		#region Component Designer generated code
		
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// AutobahnMenuItem2
			// 
			this.Name = "AutobahnMenuItem2";
			this.Size = new System.Drawing.Size(139, 153);
			this.ResumeLayout(false);

		}
		#endregion
	}

	/// <summary>
	/// A Label whose Paint handler draws the text in a fixed Tahoma 8.25 regular font at the
	/// control's top-left corner.
	/// </summary>
	public class AutobahnLabel : Label
	{
		public AutobahnLabel()
		{
			this.Paint += new PaintEventHandler(AutobahnLabel_Paint);
		}

		private void AutobahnLabel_Paint(object sender, PaintEventArgs e)
		{
			Graphics g;
			Font font;
			Brush fontBrush;
			
			g = e.Graphics;
			font = new Font("Tahoma", 8.25f, FontStyle.Regular);
			// The brush uses the label's current ForeColor, so the colour changes made on hover
			// and on enable or disable show up in the drawn text.
			fontBrush = new SolidBrush(this.ForeColor);
			// draw text at the very left
			g.DrawString(this.Text, font, fontBrush, new Point(0, 0));
		}
	}
}
