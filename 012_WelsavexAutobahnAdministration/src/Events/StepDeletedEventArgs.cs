/*
 * Event data for a step deletion. It carries what the selection became afterwards (nothing, a step
 * or the tree root) and a step sequence number, both set after construction.
 */
using System;

namespace Welsavex.Autobahn.Administration.Events
{
	/// <summary>
	/// Summary description for StepDeletedEventArgs.
	/// </summary>
	public class StepDeletedEventArgs: System.EventArgs
	{
		public enum SelectionTypeValue {Empty, Step, TreeRoot};

		private SelectionTypeValue mSelectionType = SelectionTypeValue.Empty;
		public SelectionTypeValue SelectionType
		{
			get
			{
				return this.mSelectionType;
			}
			set
			{
				this.mSelectionType = value;
			}
		}
		/// <summary>
		/// Starts at zero; nothing here checks its range.
		/// </summary>
		private int mStepSequence = 0;
		public int StepSequence
		{
			get
			{
				return this.mStepSequence;
			}
			set
			{
				this.mStepSequence = value;
			}
		}
		
		public StepDeletedEventArgs()
		{

		}
	}
}
