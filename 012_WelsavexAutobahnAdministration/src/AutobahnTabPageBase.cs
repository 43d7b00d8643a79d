/*
 * Gives every tab page derived from it a fixed two-column layout: a beige panel 280 pixels wide
 * docked left and a 610-pixel-wide panel docked right. The constructor builds both panels, and
 * LeftPanel and RightPanel expose them read-only so subclasses can place their own controls on
 * either side.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Welsavex.Autobahn.Administration
{
    /// <summary>
    /// Summary description for AutobahnTabPageBase.
    /// </summary>
    public class AutobahnTabPageBase: System.Windows.Forms.TabPage
	{
		private Panel mLeftPanel;
		private Panel mRightPanel;
		public AutobahnTabPageBase()
		{
			mLeftPanel = new Panel();
            mLeftPanel.Name = "Left Panel";
            mLeftPanel.Width = 280;
            mLeftPanel.Dock = DockStyle.Left;
            mLeftPanel.BackColor = Color.Beige;
            this.Controls.Add(mLeftPanel);

            mRightPanel = new Panel();
            mRightPanel.Name = "Right Panel";
            mRightPanel.Width = 610;
            mRightPanel.Height = 500;
            mRightPanel.Dock = DockStyle.Right;
            this.Controls.Add(mRightPanel);

		}

        public Panel LeftPanel
		{
			get
			{
                return mLeftPanel;
			}
		}
        public Panel RightPanel
		{
			get
			{
				return mRightPanel;
			}
		}

	}
}
