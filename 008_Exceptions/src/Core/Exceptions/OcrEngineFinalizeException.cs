/*
 * Defines a serializable Exception subclass with no extra state; it forwards its message, and any
 * inner exception, unchanged to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace Core.Exceptions
{
    [Serializable()]
    public class OcrEngineFinalizeException : Exception
    {
        public OcrEngineFinalizeException(string message) : base(message)
        {
        }
        public OcrEngineFinalizeException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores the message and inner exception when an instance is deserialized.
        /// </summary>
        protected OcrEngineFinalizeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
