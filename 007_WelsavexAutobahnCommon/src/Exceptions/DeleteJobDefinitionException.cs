using System;

namespace Welsavex.Autobahn.Common.Exceptions
{
    /// <summary>
    /// Class to specify a customised Exception.
    /// </summary>
    public class DeleteJobDefinitionException : Exception
    {
        /// <summary>
        /// Constructor of the class.
        /// </summary>
        public DeleteJobDefinitionException()
        {
        }

        /// <summary>
        /// Constructor of the class with parameter.
        /// </summary>
        /// <param name="message">The message to show.</param>
        public DeleteJobDefinitionException(string message)
            : base(message)
        {
        }
    }
}
