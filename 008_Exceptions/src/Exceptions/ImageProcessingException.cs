/*
 * Defines a serializable exception whose four constructors each delegate to the matching Exception
 * constructor, so it stores nothing beyond base state.
 */
using System;
using System.Runtime.Serialization;

namespace Exceptions
{
    [Serializable()]
    public class ImageProcessingException : Exception
    {
        /// <summary>
        /// With no message passed, Message returns the system-supplied default text.
        /// </summary>
        public ImageProcessingException()
        {
        }

        public ImageProcessingException(string message) : base(message)
        {
        }

        public ImageProcessingException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ImageProcessingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
