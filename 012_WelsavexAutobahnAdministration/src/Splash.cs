using System.Drawing;
using System.Windows.Forms;

namespace Welsavex.Autobahn.Administration
{
	/// <summary>
	/// The window shown while the program starts, with one line of status text.
	/// </summary>
	public class Splash : Form
	{
		private static Splash mSplash;
		private Label mStatus = new Label();

		private Splash()
		{
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.CenterScreen;
			Size = new Size(400, 120);
			Text = "Autobahn DX";
			mStatus.Dock = DockStyle.Bottom;
			Controls.Add(new Label { Text = "Autobahn DX", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
			Controls.Add(mStatus);
		}

		/// <summary>
		/// Hides Form.Show; DoEvents lets the splash paint before the caller goes on with start-up.
		/// </summary>
		public static new void Show()
		{
			mSplash = new Splash();
			((Form)mSplash).Show();
			Application.DoEvents();
		}

		public static string Status
		{
			set
			{
				// Before Show or after Close the status text is dropped.
				if (null != mSplash)
				{
					mSplash.mStatus.Text = value;
					Application.DoEvents();
				}
			}
		}

		public static new void Close()
		{
			if (null != mSplash)
			{
				((Form)mSplash).Close();
				mSplash = null;
			}
		}
	}
}
