/*
 * Event data carrying one user request string; it starts empty, not null, but the setter also
 * accepts null.
 */
using System;

namespace Welsavex.Autobahn.Administration.Events
{
	/// <summary>
	/// Summary description for UserRequestEventArgs.
	/// </summary>
	public class UserRequestEventArgs : System.EventArgs
	{
		private string mUserRequest = string.Empty;
		public UserRequestEventArgs()
		{
		}

		public string UserRequest
		{
			get
			{
				return this.mUserRequest;
			}
			set
			{
				this.mUserRequest = value;
			}
		}
	}
}
