/*
 * Connects from a background thread to a named pipe on the local machine and exchanges
 * newline-delimited text lines with the server at the other end. The constructor starts the reader
 * thread, which blocks until connected, raises PipeConnected(true), then raises MessageReceived
 * for each non-empty line read. SendMessage writes only once the pipe is connected. When the
 * server closes the pipe or reading fails, the reader ends the whole process with exit code 1.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Security.Principal;

namespace Welsavex.Communications
{
	public class PipeMessagingClient
	{
		/// <summary>
		/// Backing delegates for the two public events; they are invoked on the reader thread, so
		/// handlers should not assume they run on the caller's thread.
		/// </summary>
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

		public delegate void MessageReceivedHandler(string message);
		public delegate void PipeConnectionEventHandler(bool value);

		private Thread _readerThread;
		private bool _connected;
		private PipeClientConnection _pipeConnection;

		public PipeMessagingClient(string pipeName)
		{
			_pipeConnection = new PipeClientConnection();
			_connected = false;

			_readerThread = new Thread(new ParameterizedThreadStart(Read));
            _readerThread.IsBackground = true;
			_pipeConnection.pipeClient = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);

			_readerThread.Start(_pipeConnection);
		}

		public bool Connected
		{
			get
			{
				return _connected;
			}
		}

        /// <summary>
        /// Send a message
        /// </summary>
        /// <param name="message"></param>
        public void SendMessage(string message)
        {
            // The writer is created on the first send after connecting, so a message sent before
            // the reader thread's Connect completes is dropped without error; there is no catch
            // here, so write failures reach the caller.
            if (_pipeConnection.streamWriter == null && _pipeConnection.pipeClient.IsConnected)
            {
                    _pipeConnection.streamWriter = new StreamWriter(_pipeConnection.pipeClient);
            }
            if (_pipeConnection.streamWriter != null && _pipeConnection.pipeClient.CanWrite && _pipeConnection.pipeClient.IsConnected)
            {
                _pipeConnection.streamWriter.WriteLine(message);
                _pipeConnection.streamWriter.Flush();
            }
        }

		/// <summary>
		/// Read client data
		/// </summary>
		/// <param name="obj"></param>
		private void Read(object obj)
		{
			PipeClientConnection pipeconnection = (PipeClientConnection)obj;			

			try
			{
				// Blocks with no timeout until a server with this pipe name accepts the
				// connection.
				pipeconnection.pipeClient.Connect();
                _connected = true;

                if (PipeConnectedEvent != null)
                {
                    PipeConnectedEvent(true);
                }

				if (_pipeConnection.streamReader == null)
				{
					_pipeConnection.streamReader = new StreamReader(_pipeConnection.pipeClient);
				}
				while (true)
				{
					string input = pipeconnection.streamReader.ReadLine();

                    // Null means end of stream: the server closed its end, and the process exits
                    // with code 1.
                    if (input == null)
                    {
                        Environment.Exit(1);

                        if (PipeConnectedEvent != null)
                        {
                            PipeConnectedEvent(false);
                        }
                   
                        break;
                    }
					// Empty lines are skipped and not reported.
					if (input.Length > 0)
					{
						if (MessageReadEvent != null)
						{
							MessageReadEvent(input);
						}
					}
				}
			}
			catch (Exception)
			{
                Environment.Exit(1);
			}
			Environment.Exit(1);
		}
	}
}
