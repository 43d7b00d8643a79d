/*
 * Hosts the server end of a named pipe for a single client and exchanges newline-delimited text
 * lines with it. The constructor creates the pipe and starts a background reader thread, which
 * waits for a client, raises PipeConnected(true), forwards each non-empty line through
 * MessageReceived, and raises PipeConnected(false) when the client closes its end. SendMessage
 * writes once a client is connected, and Disconnect closes the streams to stop the exchange.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Security.Principal;

namespace Welsavex.Communications
{
	/// <summary>
	/// Holds the server pipe and the text reader and writer layered over it; the reader thread and
	/// SendMessage both work through this one object.
	/// </summary>
	public class PipeServerConnection
	{
		public NamedPipeServerStream pipeServer;
		public StreamReader streamReader;
		public StreamWriter streamWriter;
	}

    public class PipeMessagingServer
    {
        private MessageReceivedHandler MessageReadEvent;
        private PipeConnectionEventHandler PipeConnectedEvent;

        public event MessageReceivedHandler MessageReceived
        {
            add
            {
                MessageReadEvent += value;
            }
            remove
            {
                MessageReadEvent -= value;
            }
        }

        public event PipeConnectionEventHandler PipeConnected
        {
            add
            {
                PipeConnectedEvent += value;
            }
            remove
            {
                PipeConnectedEvent -= value;
            }
        }

        public delegate void SendMessageEventHandler(string message);
        public delegate void MessageReceivedHandler(string message);
        public delegate void PipeConnectionEventHandler(bool value);

        private Thread _readerThread;
        private PipeServerConnection _pipeConnection;
        /// <summary>
        /// Set true by the reader thread once a client connects, and set false when reading fails.
        /// </summary>
        public bool pipeConnected;

        public PipeMessagingServer( string pipeName)
        {
            pipeConnected = false;
            _pipeConnection = new PipeServerConnection();
            _readerThread = new Thread(new ParameterizedThreadStart(Read));
            _readerThread.IsBackground = true;
            _readerThread.Name = "PipeReader";
            // A maximum of one instance means only one client can hold this pipe name at a time;
            // byte mode means message boundaries come only from the newline written by WriteLine
            // and consumed by ReadLine.
            _pipeConnection.pipeServer = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            _readerThread.Start(_pipeConnection);
        }

        /// <summary>
        /// send messages
        /// </summary>
        /// <param name="message"></param>
        public void SendMessage(string message)
        {
            try
            {
                // The writer is created on the first send after a client connects; sends made
                // before that are dropped without error.
                if (_pipeConnection.streamWriter == null && _pipeConnection.pipeServer.IsConnected)
                {
                    _pipeConnection.streamWriter = new StreamWriter(_pipeConnection.pipeServer);
                }
                if (_pipeConnection.streamWriter != null && _pipeConnection.pipeServer.CanWrite && _pipeConnection.pipeServer.IsConnected)
                {
                    _pipeConnection.streamWriter.WriteLine(message);
                    _pipeConnection.streamWriter.Flush();
                }

            }
            catch (Exception)
            {
                if (PipeConnectedEvent != null)
                {
                    pipeConnected = false;
                    PipeConnectedEvent(false);
                }
            }
        }

        /// <summary>
        /// close pipe connection
        /// </summary>
        public void Disconnect()
        {
            // Closing the pipe also ends the reader thread: a blocked ReadLine either returns null
            // or throws, and Read handles both cases. Exceptions from closing are ignored.
            try
            {
                if (_pipeConnection.streamReader != null)
                {
                    _pipeConnection.streamReader.Close();
                }
                if (_pipeConnection.streamWriter != null)
                {
                    _pipeConnection.streamWriter.Close();
                }
                if (_pipeConnection.pipeServer != null)
                {
                    _pipeConnection.pipeServer.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// read messages from pipe
        /// </summary>
        /// <param name="obj"></param>
        private void Read(object obj)
        {
            PipeServerConnection pipeconnection = (PipeServerConnection)obj;

            try
            {
                // Blocks until one client connects; the thread serves that single connection and
                // then ends, with no loop to accept another.
                pipeconnection.pipeServer.WaitForConnection();
                pipeConnected = true;
                if (PipeConnectedEvent != null)
                {
                    PipeConnectedEvent(true);
                }
                // Disposing this reader at the end of the block also closes the underlying pipe
                // stream.
                using (StreamReader reader = new StreamReader(pipeconnection.pipeServer))
                {
                    while (true)
                    {
                        string input = reader.ReadLine();
                        // Null means the client closed its end of the pipe.
                        if (input == null)
                        {
                            if (PipeConnectedEvent != null)
                            {
                                pipeConnected = false;
                                PipeConnectedEvent(false);
                            }
                            break;
                        }
                        if (input.Length > 0)
                        {
                            if (MessageReadEvent != null)
                            {
                                MessageReadEvent(input);
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
                pipeConnected = false;
            }
        }
    }
}
