/*
 * Defines a serializable exception that carries only a message and an optional inner exception,
 * both stored by the Exception base class.
 */
using System;
using System.Runtime.Serialization;

namespace Core.Exceptions
{
    [Serializable()]
    public class OcrEngineInitializationException : Exception
    {
        public OcrEngineInitializationException(string message) : base(message)
        {
        }
        public OcrEngineInitializationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserializing an ISerializable type fails without this constructor, because the runtime
        /// looks it up by signature.
        /// </summary>
        protected OcrEngineInitializationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
