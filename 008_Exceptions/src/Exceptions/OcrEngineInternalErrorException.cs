/*
 * Defines a serializable Exception subclass with no fields of its own; each constructor delegates
 * to the base constructor with the same parameters.
 */
using System;
using System.Runtime.Serialization;

namespace Exceptions
{
    [Serializable()]
    public class OcrEngineInternalErrorException : Exception
    {
        public OcrEngineInternalErrorException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The causing exception is kept in InnerException, so its own stack trace remains
        /// available.
        /// </summary>
        public OcrEngineInternalErrorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected OcrEngineInternalErrorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
