using System.Windows.Forms;

namespace Welsavex.Autobahn.Administration
{
	/// <summary>
	/// Licence form shown from Run.ShowLicense.
	/// </summary>
	public class FrmAutobahnLicence : System.Windows.Forms.Form
	{
		public FrmAutobahnLicence()
		{
			this.Text = "Autobahn DX Licence";
		}
	}
}
