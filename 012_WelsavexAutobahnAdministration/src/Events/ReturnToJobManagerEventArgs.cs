/*
 * Event data that carries a job ID, set once by the constructor and read back through JobID.
 */
using System;

namespace Welsavex.Autobahn.Administration.Events
{
	public class ReturnToJobManagerEventArgs : EventArgs
	{
		public string JobID
		{
			get
			{	
				return this.mJobID;
			}
		}
		
		private string mJobID = string.Empty;

		public ReturnToJobManagerEventArgs(string jobId)
		{
			this.mJobID = jobId;
		}
	}
}
