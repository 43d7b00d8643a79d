using System;


namespace Welsavex.Autobahn.Common.Exceptions
{
	/// <summary>
	/// Used to catch exceptions when creating a job definition file
	/// </summary>
	public class CreateJobDefinitionException : Exception
	{
		/// <summary>
		/// The default constructor
		/// </summary>
		public CreateJobDefinitionException(): base()
		{
		}

		/// <summary>
		/// The constructor which accepts a message to to be attached to the exception
		/// </summary>
		/// <param name="message"></param>
		public CreateJobDefinitionException(string message) : base(message)
		{
		}
	}
}
