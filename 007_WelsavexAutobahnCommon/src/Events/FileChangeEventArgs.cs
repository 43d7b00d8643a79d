using System;

namespace Welsavex.Autobahn.Common.Events
{
	/// <summary>
	/// The full path of the file a FileChangesListener saw created, changed or deleted.
	/// </summary>
	public class FileChangeEventArgs : EventArgs
	{
		public string FilePath = string.Empty;
	}
}
