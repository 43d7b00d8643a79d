/*
 * Declares the contract for reordering steps by drag and drop, plus a handler delegate for
 * property-spec events.
 */
using System.Windows.Forms;
using System.Drawing.Design;
using PropertyGridEx;
using Welsavex.Autobahn.JobDefinition;
using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Common.ShareObjects;

namespace Welsavex.Autobahn.Administration
{
	public interface IDragDropStep
	{
		/// <summary>
		/// Both methods identify steps by their sequence numbers, source first, then target.
		/// </summary>
		bool CanDrop(int sourceStepSequence, int targetStepSequence);
		void DropStep(int sourceStepSequence, int targetStepSequence);
	}

	public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);
}
