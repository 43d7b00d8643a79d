/*
 * Defines a serializable exception with no extra state; its constructors pass every argument
 * through to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Exceptions
{
    [Serializable()]
    public class OcrRecognitionException : Exception
    {
        public OcrRecognitionException(string message) : base(message)
        {
        }
        public OcrRecognitionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Needed so deserialization can restore the base message and inner exception.
        /// </summary>
        protected OcrRecognitionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
