/*
 * Sends and receives PipeMessage objects over a pipe, framing each one as a 4-byte length followed
 * by its BinaryFormatter bytes. SendMessage writes a frame, and RetrieveMessage reads one back:
 * first the length, then exactly that many bytes through ReadFully. It then deserializes them,
 * with PipeMessageBinder limiting which types may be built. Both ends must use this same framing.
 */
using System;
using System.Text;
using System.IO.Pipes;
using Welsavex.Communications;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Runtime.Serialization;

namespace PipeMessaging
{
    static class Utility
    {

        /// <summary>
        /// Serialize PipeMessage object and send it as a message over the pipe
        /// </summary>
        /// <param name="messageStream"></param>
        /// <param name="pipeMessage"></param>
        public static void SendMessage(PipeStream messageStream, PipeMessage pipeMessage)
        {
            // When the stream cannot write, the message is dropped without any error.
            if (messageStream.CanWrite)
            {
                MemoryStream buffer = new MemoryStream();
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(buffer, pipeMessage);

                // The prefix uses BitConverter's machine byte order. GetBuffer may hold more than
                // Length bytes, so Length bounds the write: a 300-byte payload sends 4 header
                // bytes, then 300.
                messageStream.Write(BitConverter.GetBytes((int)buffer.Length), 0, 4);
                messageStream.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
                messageStream.Flush();
            }
        }

        /// <summary>
        /// get actual message represented by a stream as PipeMessage object
        /// </summary>
        /// <param name="messageStream"></param>
        /// <returns></returns>
        public static PipeMessage RetrieveMessage(PipeStream messageStream)
        {
            // Any failure below, such as end of stream, a negative length or a rejected type,
            // makes the method return null.
            PipeMessage messageObj = null;
            byte[] headerBytes = new byte[4];
            try
            {
                ReadFully(messageStream, headerBytes, 4);
                int bufferLength = BitConverter.ToInt32(headerBytes, 0);
                MemoryStream buffer = new MemoryStream();
                // SetLength sizes the internal buffer so GetBuffer can be filled in place, and the
                // position stays at 0 for Deserialize.
                buffer.SetLength(bufferLength);
                ReadFully(messageStream, buffer.GetBuffer(), bufferLength);     
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Binder = new PipeMessageBinder();
                messageObj = (PipeMessage)binaryFormatter.Deserialize(buffer);
            }
            catch (Exception)
            {
            }
            return messageObj;
        }

        /// <summary>
        /// Lets only a PipeMessage, its Outcome and strings or primitive bodies be read from the pipe.
        /// </summary>
        sealed class PipeMessageBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // A name that does not resolve gives null and is rejected.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == typeof(PipeMessage) || type == typeof(Outcome) || type == typeof(string) || (type != null && type.IsPrimitive))
                {
                    return type;
                }
                throw new SerializationException(typeName);
            }
        }

        private static void ReadFully(Stream stream, byte[] data, int count)
        {
            int offset = 0;
            while (offset < count)
            {
                // Read may return fewer bytes than asked, so the loop repeats; zero means the pipe
                // ended mid-frame.
                int read = stream.Read(data, offset, count - offset);
                if (read == 0) throw new EndOfStreamException();
                offset += read;
            }
        }
    }
}
