/*
 * Declares two exception types, LoadJobDefinitionException and CopyJobDefinitionException, that
 * add no state or behaviour of their own; each passes an optional message to Exception, so callers
 * tell them apart only by type.
 */
using System;

namespace Welsavex.Autobahn.Common.Exceptions
{
    public class LoadJobDefinitionException : Exception
    {
        public LoadJobDefinitionException()
        {
        }

        public LoadJobDefinitionException(string message)
            : base(message)
        {
        }
    }

    public class CopyJobDefinitionException : Exception
    {
        public CopyJobDefinitionException()
        {
        }

        public CopyJobDefinitionException(string message)
            : base(message)
        {
        }
    }
}
