using System.Collections;

namespace Welsavex.Autobahn.Administration.Globals
{
	/// <summary>
	/// One table of values shared by the tabs of the process, and the keys they use in it.
	/// </summary>
	public class AdministrationGlobals
	{
		public const string KeyCurrentTipLabel = "CurrentTipLabel";
		public const string KeyJobBeingEdited = "JobBeingEdited";
		public const string JobDefFilesListener = "JobDefFilesListener";
		public const string JobStatusFilesListener = "JobStatusFilesListener";

		private static Hashtable mSharedProperties = new Hashtable();

		public static Hashtable GetSharedProperties()
		{
			return mSharedProperties;
		}
	}
}
