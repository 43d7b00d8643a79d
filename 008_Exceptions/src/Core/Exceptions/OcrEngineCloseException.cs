/*
 * Defines a serializable exception that adds no fields of its own; both public constructors pass
 * the message and optional inner exception straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Core.Exceptions
{
    [Serializable()]
    public class OcrEngineCloseException : Exception
    {
        public OcrEngineCloseException(string message) : base(message)
        {
        }
        public OcrEngineCloseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// The serialization runtime calls this to rebuild the exception from its stored base
        /// state.
        /// </summary>
        protected OcrEngineCloseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
