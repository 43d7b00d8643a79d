/*
 * Exception subclass with no members of its own; both constructors pass straight to Exception.
 */
using System;

namespace Welsavex.Autobahn.Common.Exceptions
{
	public class UpdateJobDefinitionException: Exception
	{
		public UpdateJobDefinitionException(){}

		public UpdateJobDefinitionException(string message) : base(message){}
	}

}
