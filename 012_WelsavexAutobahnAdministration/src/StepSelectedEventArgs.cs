using System;

namespace Welsavex.Autobahn.Administration
{

	/// <summary>
	/// A plain struct, so unset fields default to 0 or null.
	/// </summary>
	public struct AutobahnProduct
	{
		public int ProductId;
		public string ProductName;
		public int MajorVersion;
		public int MinorVersion;
		public string EcryptionKey;
		public string PersistenceKey;
	}	
}

namespace Welsavex.Autobahn.Administration.Events
{
	public class StepSelectedEventArgs : EventArgs
	{
		/// <summary>
		/// Empty is 0, so a new instance reports no selection.
		/// </summary>
		public enum SelectionTypeValue
		{
			Empty=0,
			Step=1,
			TreeRoot=2
		}

		public StepSelectedEventArgs()
		{
		}

		/// <summary>
		/// Specifies if a step or tree root  was selected.
		/// </summary>
		public SelectionTypeValue SelectionType
		{
			get { return mSelectionType; }
			set { mSelectionType = value; }
		}

		/// <summary>
		/// Returns the SequenceId of the Step selected, 0 if TreeRoot or Empty selected.
		/// </summary>
		public int StepSequence
		{
			get { return mStepSequence; }
			set { mStepSequence = value; }
		}

		private SelectionTypeValue mSelectionType = SelectionTypeValue.Empty;
		private int mStepSequence = 0;
	}
}
