/*
 * Defines a serializable exception that only wraps a message and an optional cause, handing both
 * to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Exceptions
{
    [Serializable()]
    public class OcrFileSaveException : Exception
    {
        public OcrFileSaveException(string message) : base(message)
        {
        }
        public OcrFileSaveException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets the runtime rebuild the exception during deserialization.
        /// </summary>
        protected OcrFileSaveException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
