/*
 * Runs the OCR front end: Main hands the arguments to TorsaNia.Run and turns its result, or any
 * exception, into the exit code. OcrProcessLauncher starts TorsaNiaProcess.exe on a background
 * thread and sets up a new named-pipe server each time. It blocks until the worker connects back
 * over that pipe. Messaging holds one outgoing command at a time and writes it to the pipe. It
 * parses the worker's replies and reports results to the shared TorsaNia object. FileOcrStatus
 * records a file path and its OCR attempt state.
 */
using System;
using Welsavex.Communications;
using TorsaNia.Core;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace TorsaNia.Core
{
	/// <summary>
	/// Bundles the two shared objects so they can pass through the single object parameter that a
	/// Thread start method accepts.
	/// </summary>
	class OcrProcessLauncherArguments
	{
		public Messaging messagingObject;
		public TorsaNia torsaNiaObject;

		public OcrProcessLauncherArguments(ref Messaging messaging, ref TorsaNia ocrObject)
		{
			this.messagingObject = messaging;
			this.torsaNiaObject = ocrObject;
		}
	}

	public class Program
	{
		static int Main(string[] args)
		{
			int returnCode = 0;
			TorsaNia torsaNia = new TorsaNia();

			try
			{
				returnCode = torsaNia.Run(args);
				//The object isn't disposed until TorsaNia.exe has exited, fatal errors from the OCR worker process 
				//can cause TorsaNia.exe to exit early, so ensure the object is fully released at this point.
				torsaNia = null; 
			}
			catch (Exception ex)
			{
				// Any exception ends the process at once with exit code 1, so the completion line
				// below is only printed after a normal return from Run.
				Console.Write("Exception thrown: " + ex.Message);
				torsaNia = null;
				Environment.Exit(1);
			}

			Console.WriteLine("Complete with exit code: " + returnCode);
			return returnCode;
		}
	}

	public class Messaging
	{
		/// <summary>
		/// Gates all console tracing in this class, including the echo of the worker's stdout and
		/// stderr.
		/// </summary>
		private bool _debugOutput = false;		
		private string _currentMessage;
		PipeMessagingServer _pipeMessagingServer;
		private bool _launchingProcess;
		private TorsaNia _torsaNia;

		public Messaging(TorsaNia torsaNia)
		{
			_torsaNia = torsaNia;
		}

		public bool LaunchingProcess
		{
			get
			{
				return _launchingProcess;
			}
			set
			{
				_launchingProcess = value;
			}
		}

		public string CurrentMessage
		{
			get
			{
				return _currentMessage;
			}
			set
			{
				_currentMessage = value;
			}
		}

		public bool DebugOutput
		{
			get
			{
				return _debugOutput;
			}
			set
			{
				_debugOutput = value;
			}
		}

		public PipeMessagingServer PipeMessagingServer
		{
			get
			{
				return _pipeMessagingServer;
			}
			set
			{
				_pipeMessagingServer = value;
			}
		}

		/// <summary>
		/// Once TorsaNia reports a fatal error, new messages are dropped, so whatever message is
		/// already pending stays unchanged.
		/// </summary>
		public void SetMessage(string message)
		{
			if (!_torsaNia.FatalError)
			{
				if (DebugOutput)
				{
					Console.WriteLine("Message set to " + message);
				}
				this._currentMessage = message;
			}
		}

		public void SendMessage()
		{
			// A message is sent only when one is pending, the pipe exists and is connected, and no
			// relaunch is in progress. Otherwise it stays queued for a later call.
			if (CurrentMessage != "" && this.PipeMessagingServer != null && PipeMessagingServer.pipeConnected && LaunchingProcess == false)
			{
				try
				{
					PipeMessagingServer.SendMessage(CurrentMessage);
					if (DebugOutput)
					{
						Console.WriteLine(CurrentMessage + " sent");
					}

					// Clearing after a successful send means each message goes out once. If the
					// pipe was disposed, the catch leaves the message pending.
					CurrentMessage = "";
				}
				catch (ObjectDisposedException) { }
			}
		}

		/// <summary>
		/// Handler for the Standard Output stream.
		/// </summary>
		public void ChildProcessStandardOutputDataHandler(Object sendingProcess, DataReceivedEventArgs outLine)
		{
			if (DebugOutput)
			{
				if (!String.IsNullOrEmpty(outLine.Data))
				{
					Console.WriteLine(outLine.Data);
				}
			}
		}

		/// <summary>
		/// Handler for the Standard Error stream.
		/// </summary>
		public void ChildProcessStandardErrorDataHandler(Object sendingProcess, DataReceivedEventArgs outLine)
		{
			if (DebugOutput)
			{
				if (!String.IsNullOrEmpty(outLine.Data))
				{
					Console.WriteLine(outLine.Data);
				}
			}
		}

		public void DecodeMessage(string message)
		{	
			bool processSuccess = false; //process was a success?
			if (DebugOutput)
			{
				Console.WriteLine("TorsaNia: " + message + " received");				
			}

			// The file path is the text between the first and second '='. For example,
			// "/done=C:\out\p3.tif" gives "C:\out\p3.tif".
			string[] subStrings = message.Split('=');
			string filePath = "";
			if (subStrings.Length > 1)
			{
				filePath = subStrings[1];
			}

            //process other output formats
			if(message.StartsWith("/hocr") || message.StartsWith("/txt") || message.StartsWith("/rtf") || message.StartsWith("/html"))
			{
				// Every '/' is stripped to get the format name, e.g. "/txt" becomes "txt". If
				// TorsaNia names another format, it is queued as the next command. An empty answer
				// ends the format sequence.
				string nextOutputFormat = _torsaNia.GetNextOutputFormat(message.Replace("/", ""));
				if (nextOutputFormat != "")
				{
                    SetMessage("/" + nextOutputFormat);
				}
				else
				{
					// Passing -1, -1 to Timer.Change disables the setup timer, since all output
					// formats are now configured and the worker is marked Ready.
					_torsaNia.OcrProcessSetupTimer.Change(-1, -1);
					_torsaNia.OcrProcessState = OcrProcessStatusEnum.Ready;
				}
			}
			else
			if (message.StartsWith("/done=") || message.StartsWith("/failed=") || message.StartsWith("/timeout=") || message.StartsWith("/preprocessingtimeout=") || message.StartsWith("/PreProcessTiffPageFailed=") )
			{
				// The page number comes from the result file's name without directory or
				// extension. It is only used in the trace messages below.
				int pageNumber = _torsaNia.GetPageNumberFromFileName(Path.GetFileNameWithoutExtension(filePath));
				if (message.IndexOf("/done=") == 0)
				{
					if (DebugOutput)
					{
						Console.WriteLine("OCR page " + pageNumber + " complete" );						
					}
					processSuccess = true;
				}
				else
				if (message.IndexOf("/PreProcessTiffPageFailed=") == 0)
				{
					if (DebugOutput)
					{
						// The preprocessing failure is reported only when debug output is on; the
						// result is still handed on below either way.
						_torsaNia.ReportPreprocessingFailure(subStrings);
					}
				}
				else
				if (message.IndexOf("/preprocessingtimeout=") == 0)
				{
					if (DebugOutput)
					{
						Console.WriteLine("OCR page " + pageNumber + " preprocessing timed out.");
					}
				}
				else
				if (message.IndexOf("/failed=") == 0)
				{
					if (DebugOutput)
					{
						Console.WriteLine("OCR page " + pageNumber + " failed." );
					}
				}
				else
				if (message.IndexOf("/timeout=") == 0)
				{
					if (DebugOutput)
					{
						Console.Write("OCR page " + pageNumber + " engine timed out:\n");
					}
				}

				// Any non-success result moves the worker to Stopped, but only while TorsaNia says
				// processing should continue. Every result in this branch, good or bad, is then
				// passed to HandleOcrResultStatus with its file path.
				if (!processSuccess && _torsaNia.ContinueProcessing())
				{
					_torsaNia.OcrProcessState = OcrProcessStatusEnum.Stopped;
				}
				_torsaNia.HandleOcrResultStatus(filePath, processSuccess);
			}
		}
	}

	/// <summary>
	/// Responsible for launching the OCR processing instance
	/// </summary>
	public class OcrProcessLauncher
	{
		private Process[] processList;
		Messaging messagingObject;
		TorsaNia torsaNiaObject;
		private Key _key = null;

		public OcrProcessLauncher(Messaging messagingObject, TorsaNia torsaNiaObject)
		{
			this.messagingObject = messagingObject;
			this.torsaNiaObject = torsaNiaObject;
            string workingFolder = torsaNiaObject.GetWorkingFolder();
            // Reads the key file from the working folder. Its concurrent-OCR count is used in the
            // message printed when no instance is launched.
            _key = License.GetKey(workingFolder + "\\key.dat");
		}

		private void UpdateProcessList()
		{
			// Finds running processes by the worker executable's name, without the .exe extension.
			processList = Process.GetProcessesByName("TorsaNiaProcess");			
		}

		private int GetNumberTorsaNiaProcesses()
		{
			UpdateProcessList();
			return processList.Length;
		}

		public bool LicensedInstancesRemaining()
		{
			return true;
		}

		public void LaunchOcrWorkerProcess()
		{
			if (LicensedInstancesRemaining())
			{
				// While this flag is set, Messaging.SendMessage holds back queued commands, so
				// none go to the pipe that is being replaced.
				messagingObject.LaunchingProcess = true;

				//abort previous OCR process thread as it is no longer required.
				if (torsaNiaObject.OcrProcessThread != null)
				{
					torsaNiaObject.OcrProcessThread.Abort();
				}

				//abort previous process if it is running as it is no longer required.
				if (torsaNiaObject.OcrProcess != null && torsaNiaObject.OcrProcess.HasExited == false)
					{
						// Kill is asynchronous, so the wait gives the old worker up to one second
						// to exit before a new one is started.
						torsaNiaObject.OcrProcess.Kill();
					torsaNiaObject.OcrProcess.WaitForExit(1000);
				}

				//close previous pipe server if it is running as it is no longer required.
				if (this.messagingObject.PipeMessagingServer != null)
				{
					this.messagingObject.PipeMessagingServer.Disconnect();
					this.messagingObject.PipeMessagingServer = null;
				}

				// The pipe server is keyed on this process's id. The message and connection
				// handlers are attached before the launcher thread starts, so an early connection
				// from the worker is not missed.
				this.messagingObject.PipeMessagingServer = new PipeMessagingServer(Process.GetCurrentProcess().Id.ToString());
				this.messagingObject.PipeMessagingServer.MessageReceived += new PipeMessagingServer.MessageReceivedHandler(this.messagingObject.DecodeMessage);
				this.messagingObject.PipeMessagingServer.PipeConnected += new PipeMessagingServer.PipeConnectionEventHandler(torsaNiaObject.PipeConnectionEventHandler);

				OcrProcessLauncherArguments arguments = new OcrProcessLauncherArguments(ref this.messagingObject, ref this.torsaNiaObject);
				torsaNiaObject.OcrProcessThread = new Thread(this.LaunchProcess);
				torsaNiaObject.OcrProcessThread.Start(arguments);

				// Blocks the caller until the worker connects back over the pipe, or until the
				// launcher thread has ended and the worker failed to start or exited first.
				while (!this.messagingObject.PipeMessagingServer.pipeConnected && (torsaNiaObject.OcrProcessThread.IsAlive || WorkerRunning(torsaNiaObject.OcrProcess)))
				{
					Thread.Sleep(100);
				}

				messagingObject.LaunchingProcess = false;

				// Reaching here unconnected means the launcher thread ended and the worker was not
				// running, so the launch is treated as failed.
				if (!this.messagingObject.PipeMessagingServer.pipeConnected)
				{
					throw new InvalidOperationException("OCR worker process did not connect.");
				}
			}
			else
			{
				Console.WriteLine("All {0} licensed OCR instances are currently in use, waiting for ongoing OCR process to complete.", _key.NumberConcurrentOcrs);
			}
		}

		// False once the worker has exited, or when it never started (HasExited then throws).
		private static bool WorkerRunning(Process worker)
		{
			try
			{
				// If the Process object was created but never started, HasExited throws
				// InvalidOperationException, which is mapped to false.
				return (worker != null) && !worker.HasExited;
			}
			catch (InvalidOperationException)
			{
				return false;
			}
		}

		private void LaunchProcess(Object ocrProcessLauncherArgs)
		{
			OcrProcessLauncherArguments args = (OcrProcessLauncherArguments)ocrProcessLauncherArgs;

			string appFolder = args.torsaNiaObject.GetWorkingFolder();
			// The worker executable is expected to sit in the same working folder as the key file.
			appFolder = Path.Combine(appFolder, "TorsaNiaProcess.exe");

			string arguments = args.torsaNiaObject.GetOcrWorkerProcessArgs();

			try
			{
				args.torsaNiaObject.OcrProcess = new Process();
				args.torsaNiaObject.OcrProcess.StartInfo.FileName = appFolder;
				args.torsaNiaObject.OcrProcess.StartInfo.Arguments = arguments;
				args.torsaNiaObject.OcrProcess.StartInfo.Verb = "Open";
				args.torsaNiaObject.OcrProcess.StartInfo.CreateNoWindow = true;
				args.torsaNiaObject.OcrProcess.StartInfo.RedirectStandardOutput = true;
				args.torsaNiaObject.OcrProcess.StartInfo.UseShellExecute = false;
				args.torsaNiaObject.OcrProcess.StartInfo.RedirectStandardError = false;
				// Both stream handlers only echo lines to the console when DebugOutput is set.
				args.torsaNiaObject.OcrProcess.OutputDataReceived += new DataReceivedEventHandler(args.messagingObject.ChildProcessStandardOutputDataHandler);
				args.torsaNiaObject.OcrProcess.ErrorDataReceived += new DataReceivedEventHandler(args.messagingObject.ChildProcessStandardErrorDataHandler);
				args.torsaNiaObject.OcrProcess.Start();
				args.torsaNiaObject.OcrProcess.BeginOutputReadLine();
				args.torsaNiaObject.OcrProcess.BeginErrorReadLine();

				// Keeps this thread alive until the pipe connects or the worker exits, then parks
				// on the worker until it exits; any start failure is swallowed here.
				while (args.messagingObject.PipeMessagingServer.pipeConnected == false && !args.torsaNiaObject.OcrProcess.HasExited)
				{
					Thread.Sleep(100);
				}

				// After the pipe connects, this thread stays alive by waiting on the worker. A
				// later relaunch aborts this thread and kills the worker.
				args.torsaNiaObject.OcrProcess.WaitForExit();
			}
			catch (Exception)
			{
			}
		}
	}

	public class FileOcrStatus
	{
		private OcrStatusEnum status;
		private string filePath;

		public FileOcrStatus(string filePath)
		{
			this.filePath = filePath;
			// Every tracked file starts at its first OCR attempt. Later changes to Status are made
			// through the setter.
			this.status = OcrStatusEnum.OcrFirstAttempt;
		}

		public string FilePath
		{
			get
			{
				return filePath;
			}

			set
			{
				filePath = value;
			}
		}

		public OcrStatusEnum Status
		{
			get { return status; }
			set { status = value; }
		}
	}
}
