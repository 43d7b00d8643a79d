/*
 * Runs one job of the service and records the outcome in the job's status file, a text log, a CSV
 * log and status events. Run reloads the definition and lets Check decide whether the job may
 * start. It then registers the run in the static JobExecutionStateSet and JobExecutionThreadSet,
 * empties the work folder, and has StartJobExecution copy the source into the first step's folder.
 * For each step, the run waits for a slot in StepTypeStateSet if the step type allows only one
 * instance, runs the step as an external process whose output is streamed into the log, and then
 * releases the slot. FinishJobExecution publishes the last step's target, archives, moves or
 * deletes the source files, and releases the registration. Errors pass between methods through
 * mErrorMessage and the step exit code, and many failure paths end by aborting the current thread.
 */
namespace Welsavex.Autobahn.Service.Threads
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using System.Xml;
    using Welsavex.Autobahn.Common;
    using Welsavex.Autobahn.JobDefinition;
    using Welsavex.Autobahn.Common.ShareObjects;
    using Welsavex.Autobahn.Service.States;
    using System.Management;

    /// <summary>
    /// Holds the state of one job run. StopJob, the RunModel and RunAtOnce accessors and both
    /// StopJobExecution overloads lock on the instance, so a stop request cannot interleave with
    /// the stop check made after each output line of a step. During a step, CaptureStepError runs
    /// on a second thread and shares mProcess and the text log with the step thread.
    /// </summary>
    public class JobExecutionThreadMethod
    {
		/// <summary>
		/// Working definition for this run. Run replaces it with a freshly parsed copy, and the
		/// private methods read it directly; the public property only hands out separately loaded
		/// copies.
		/// </summary>
		private JobDefinition mJobDefinition = null;
		/// <summary>
		/// Performs the filtered copy of source files into the first step's folder and keeps the
		/// list of names it found too long, which logCsv turns into CSV rows.
		/// </summary>
		private CopyFiles mCopyFiles = new CopyFiles();
		/// <summary>
		/// Checked case-insensitively for the substring DEBUG, which suppresses every deletion of
		/// source files and of temporary step files. It is also compared exactly with isparallel
		/// when events are raised.
		/// </summary>
		private string mRunModel = string.Empty;
		/// <summary>
		/// When true, Check ignores the schedule and only refuses to start while another instance
		/// of the job is registered.
		/// </summary>
		private bool mRunAtOnce = false;
		/// <summary>
		/// Paths of the text and CSV logs, filled by Run once the job has been registered. While
		/// mLogFile is empty, most error branches write to the event log instead, and AppendToFile
		/// returns without writing.
		/// </summary>
		private string mLogFile = string.Empty;
		private string mCSVLogFile = string.Empty;
		private string mLogInfo = string.Empty;
		/// <summary>
		/// Sequence number parsed from the step most recently started by ExecuteStep. Zero means no
		/// step has started; FinishJobExecution compares it with JobSteps to tell whether the last
		/// step was reached.
		/// </summary>
		private int mCurrentStepSequence = 0;
		/// <summary>
		/// Process of the running step. CaptureStepError reads it on its own thread, and StopJob
		/// reads it to kill the process tree.
		/// </summary>
		private Process mProcess = null;
		/// <summary>
		/// Set by StopJob, or by StartJobExecution when the service is stopping. ExecuteStep checks
		/// it after each output line through StopJobExecution, and a set flag also keeps a nonzero
		/// exit code from failing the step.
		/// </summary>
		private bool mStopFlag = false;
		/// <summary>
		/// Last error message recorded by any method. A non-empty value at the end of the run
		/// blocks archiving and deleting in FinishJobExecution and turns the final notification
		/// into FinishedWithErrors.
		/// </summary>
		private string mErrorMessage = string.Empty;
		/// <summary>
		/// Holds the CSV header plus the rows that GetCSVContents and logCsv collect in
		/// mCSVMessage; it is written once at the end of Run.
		/// </summary>
		private string mCSVLogContent = string.Empty;
		private string mCSVMessage = string.Empty;
		private string st = string.Empty;

		/// <summary>
		/// The getter returns null when no definition is stored. Otherwise it returns a new
		/// JobDefinition loaded from the stored one's text, or null if that load fails, so callers
		/// receive their own object rather than the field.
		/// </summary>
		public JobDefinition JobDefinition
		{
			get
			{
				lock(this)
				{
					if(null == mJobDefinition)
					{
						return null;
					}

					JobDefinition def = new JobDefinition();
					Debug.Assert(null != def);

					if(!def.Load(mJobDefinition.ToString()))
					{
						def = null;
					}

					return def;
				}
			}
			set
			{
				lock(this)
				{
					// A null value is ignored and keeps the previous definition; a value whose
					// text fails to load clears the field.
					if(null == value)
					{
						return;
					}

					mJobDefinition = new JobDefinition();
					Debug.Assert(null != mJobDefinition);

					if(!mJobDefinition.Load(value.ToString()))
					{
						mJobDefinition = null;
					}			
				}
			}
		}

		/// <summary>
		/// When true, StartJobExecution writes the resolved filter limit, filter type and filter
		/// file settings to the text log.
		/// </summary>
		private static  bool debug = false;


		/// <summary>
		/// Cleared when a step ends with FinishedWithErrors and set again at the end of Run.
		/// FinishJobExecution only archives, moves or deletes source files while it is true.
		/// </summary>
		public bool isCompletedSuccessfully = true;

		/// <summary>
		/// FinishStepExecution and FinishJobExecution read this under the same lock when deciding
		/// whether DEBUG mode forbids deletions.
		/// </summary>
		public String RunModel
		{
			get
			{
				lock(this)
				{
					return mRunModel;
				}
			}

			set
			{
				lock(this)
				{
					System.Console.WriteLine("[Job Execution State]");
					System.Console.WriteLine("\tSet RunAtOnce:" + value);
					mRunModel = value;
				}
			}
		}

		/// <summary>
		/// Check reads the field behind this property to choose between the immediate and the
		/// scheduled start rules.
		/// </summary>
		public bool RunAtOnce
		{
			get
			{
				lock(this)
				{
					return mRunAtOnce;
				}
			}

			set
			{
				lock(this)
				{
					System.Console.WriteLine("[Job Execution State]");
					System.Console.WriteLine("\tSet RunAtOnce:" + value);
					mRunAtOnce = value;
				}
			}
		}

        public JobExecutionThreadMethod()
        {
        }

        /// <summary>
        /// Returns true only when the job may start now, and on that path leaves
        /// JobExecutionStateSet locked for Run to register the instance and unlock it. Requires
        /// mJobDefinition to be set; a null definition is reported on the console only.
        /// </summary>
        private bool Check()
        {
            if (null == mJobDefinition)
            {
                System.Console.Error.WriteLine("[Error]");
                System.Console.Error.WriteLine("\tJob definition is null. Job execution thread exited.");
                return false;
            }

            // A status file whose state is Running or Error stops the job before any lock is
            // taken.
            if (!CanJobBeRun(mJobDefinition.JobId))
            {
                return false;
            }

            // A lock failure is logged to the event log or text log. The status file is then
            // rewritten as Running, which also stamps JobLastRun with the current time.
            if (!JobExecutionStateSet.Lock())
            {
                string message = "[JobExecutionStateSet] Failed to call JobExecutionStateSet.Lock in JobExecutionThreadMethod.Run";

                try
                {
                    mErrorMessage = message;
                    if (string.Empty == mLogFile)
                    {
                        System.Diagnostics.EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, System.Diagnostics.EventLogEntryType.Error);
                    }
                    else
                    {
                        AppendToFile(mLogFile, message);
                    }
                }
                catch (Exception)
                {
                }

                System.Console.Error.WriteLine(message);
                UpdateJobStatus(mJobDefinition, JobStateValue.Running, mLogFile, mCSVLogFile);
                return false;
            }
            

            System.Console.WriteLine("[Job Execution State]");
            System.Console.WriteLine("\tRunAtOnce:" + mRunAtOnce);
            // Immediate start skips the schedule, but a registered instance of the same job still
            // takes precedence. In that case a FinishedOK notification with step sequence
            // int.MinValue is raised and Check returns false; the error handling below runs only
            // if JobSteps is not a number.
            if (mRunAtOnce)
            {
                System.Console.WriteLine("[Job Execution State]");
                System.Console.WriteLine("\tJob instance count:" + JobExecutionStateSet.JobInstanceCount(mJobDefinition.JobId));
                if (0 < JobExecutionStateSet.JobInstanceCount(mJobDefinition.JobId))
                {
                    try
                    {
                        NotifyJobStatus(mJobDefinition.JobId, string.Empty, int.Parse(mJobDefinition.JobSteps), int.MinValue, false, false, JobStatus.Jobstatus.FinishedOK.ToString(), false);
                    }
                    catch (FormatException e)
                    {
                        mErrorMessage = "[FormatException] In JobExecutionThreadMethod.Run, while calling NotifyJobStatus. AUTOBAHN ERROR:" + e.Message;
                        
                        if (string.Empty == mLogFile)
                        {
                            System.Diagnostics.EventLog.WriteEntry(AutobahnService.SERVICE_NAME, mErrorMessage, System.Diagnostics.EventLogEntryType.Error);
                        }
                        else
                        {
                            AppendToFile(mLogFile, mErrorMessage);
                        }


                        // SendEmailOnError and StopOnError are compared with TRUE
                        // case-insensitively. removeThread then releases the registration and may
                        // abort this thread.
                        if (mJobDefinition.SendEmailOnError.ToUpper() == "TRUE")
                        {
                            SendEmail(mJobDefinition, mLogFile);
                        }

                        if (mJobDefinition.StopOnError.ToUpper() == "TRUE")
                        {
                            UpdateJobStatus(mJobDefinition, JobStateValue.Error, mLogFile, mCSVLogFile);
                        }

                        removeThread(mJobDefinition.JobId);
                    }
                    
                    return false;
                }
            }
            else
            {

				
				// Scheduled start: CheckTimeToRun decides whether the job is due, and a due job is
				// still refused while another instance is registered.
				if (!CheckTimeToRun(mJobDefinition))
				{
					System.Console.WriteLine("[Job Execution State]");
					System.Console.WriteLine("\tIt's not the time to execute the job.");
					return false;
				}
				else
				{
					System.Console.WriteLine("[Job Execution State]");
					System.Console.WriteLine("\tPrepare to execute the job.");
				}
                
            	// Unlike the immediate branch, this one sets the status to Error and removes the
            	// thread only when StopOnError is TRUE. Otherwise the refusal is printed and, if
            	// configured, mailed.
            	if (0 < JobExecutionStateSet.JobInstanceCount(mJobDefinition.JobId))
            	{
                	string message = string.Format("Can not start job because there is a running instance. JobID:{0}", mJobDefinition.JobId);
                	System.Console.Error.WriteLine("[Error]");
	                System.Console.Error.WriteLine("\t" + message);

                	if (mJobDefinition.SendEmailOnError.ToUpper() == "TRUE")
                	{
                    		SendEmail(mJobDefinition, mLogFile);
                	}
		
                	if (mJobDefinition.StopOnError.ToUpper() == "TRUE")
                	{
                    		UpdateJobStatus(mJobDefinition, JobStateValue.Error, mLogFile, mCSVLogFile);
						removeThread(mJobDefinition.JobId);

                	}

                	return false;
            	}
            }

            return true;
        }

        /// <summary>
        /// Reads job_status_{id}.xml from the job status directory and refuses the job when its
        /// state is Running or Error, so this check never starts a job left in Error.
        /// </summary>
        private bool CanJobBeRun(string jobID)
        {
            JobStatus status = new JobStatus();
            Debug.Assert(null != status);
            string statusFilePath = ConfigSetting.GetJobStatusDir();
            statusFilePath = Path.Combine(statusFilePath, string.Format("job_status_{0}.xml", jobID));

            status.Load(statusFilePath);
            if (JobStateValue.Running == status.JobState || JobStateValue.Error == status.JobState)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Thread entry point for one run; the definition must have been set through the property
        /// first. The order matters: registration comes before log creation, the work folder is
        /// reset before StartJobExecution copies files into it, and the step loop runs before
        /// FinishJobExecution releases the registration.
        /// </summary>
        public void Run()
        {
			
            try
            {
               
				Autobahn.JobDefinition.JobDefinitionLoader loader = new JobDefinitionLoader();
				String jobid;
				jobid = mJobDefinition.JobId;
				// The file {JobDefineDir}\{jobid}.xml is preferred when it exists, so the run uses
				// the definition as it is on disk now; otherwise the text of the stored definition
				// is reparsed.
				string definitionString = File.Exists(Path.Combine(ConfigSetting.GetJobDefineDir(), jobid + ".xml")) ? loader.LoadJobDefinition(ConfigSetting.GetJobDefineDir(),jobid) : mJobDefinition.ToString();

				mJobDefinition = new JobDefinition();
				Debug.Assert(null != mJobDefinition);

				// A failed load leaves mJobDefinition null. Check reports that and returns false,
				// and the notification below is skipped because it needs the job id.
				if(!mJobDefinition.Load(definitionString.ToString()))
				{
					mJobDefinition = null;
				}
                
                if (!Check())
                {
                    // mErrorMessage holds the reason Check recorded, or is empty when Check
                    // refused for a reason it only printed.
                    if (null != mJobDefinition)
                        NotifyJobStatus(mJobDefinition.JobId, mErrorMessage, int.Parse(mJobDefinition.JobSteps), mCurrentStepSequence, true, true, JobStatus.Jobstatus.FinishedWithErrors.ToString(), true);
                    return;
                }

                // This thread is about to execute a job successfully. 
                // Global states must be updated.
                JobExecutionStateSet.AddJobInstance(mJobDefinition.JobId);

                // The thread set has its own lock. JobExecutionStateSet, locked in Check, is still
                // held here and is released after the instance count is printed.
                JobExecutionThreadSet.Lock();
                JobExecutionThreadSet.AddThread(mJobDefinition.JobId, this);
                JobExecutionThreadSet.Unlock();

                System.Console.WriteLine("[Job Execution State]");
                System.Console.WriteLine("\tJob instance count of job " + mJobDefinition.JobId + " is " + JobExecutionStateSet.JobInstanceCount(mJobDefinition.JobId));
                JobExecutionStateSet.Unlock();

                // Logs are created only after registration; until then mLogFile is empty and
                // errors go to the event log.
                mLogFile = CreateLogFile(mJobDefinition);
                mCSVLogFile = CreateCSVLogFile(mJobDefinition);

                string jobSourceType = mJobDefinition.JobSourceType.ToUpper();

                if (null != mJobDefinition.JobWork)
                {
                    // The work folder is emptied except for a top-level subfolder named exactly
                    // errors. Substring(Length + 1) removes JobWork and one separator: with
                    // JobWork W, the entry W\errors yields errors and is kept, while W\tmp yields
                    // tmp and is deleted with its contents.
                    if (true == Directory.Exists(mJobDefinition.JobWork))
                    {
                        // Clear the work folder, keeping only the errors folder
                        string[] dir = Directory.GetDirectories(mJobDefinition.JobWork);
                        foreach (string li in dir)
                        {
                            string dirName = li.Substring(mJobDefinition.JobWork.Length + 1);
                            if (dirName != "errors")
                                Directory.Delete(li, true);
                        }

                        string[] filesArray = Directory.GetFiles(mJobDefinition.JobWork, "*", SearchOption.TopDirectoryOnly);
                        foreach (string li in filesArray)
                        {
                            File.Delete(li);
                        }
                    }
                    else
                    {
                        Directory.CreateDirectory(mJobDefinition.JobWork);
                    }
                }

                // Copies or filters the source into the first step's folder and marks the job
                // Running. If the service is stopping or the copy fails in a way that aborts, the
                // thread ends before any step runs.
                StartJobExecution(mJobDefinition);

                JobStep[] steps = mJobDefinition.AllJobSteps;
                // A null step list ends the run with FinishedWithErrors; an empty array instead
                // passes through the loop and reaches FinishJobExecution with an empty exit code.
                if (null == steps)
                {
                    mErrorMessage = "There is no job step";
                    NotifyJobStatus(mJobDefinition.JobId, mErrorMessage, int.Parse(mJobDefinition.JobSteps), mCurrentStepSequence, true, true, JobStatus.Jobstatus.FinishedWithErrors.ToString(), true);
                    return;
                }

                System.Console.WriteLine("[Job Execution State]");
                System.Console.WriteLine("\tPrepare to execute steps.");

                string exitCode = string.Empty;
                string tempStepFile = string.Empty;
                mCSVLogContent = "Job Start,Source File,Job Target,Job Stopped,Success\r\n";

                // With more than one step the work folder is forced on, so FinishJobExecution
                // copies the last step's target to the job target and archives from the work copy
                // of the source.
                if (1 < steps.Length)
                {
                    mJobDefinition.UseWorkFolder = "true";

                }

                // Each step first waits for a slot if its type allows one instance, then runs its
                // process, then releases the slot and deletes the temporary step file, even when
                // the step failed.
                for (int i = 0; i < steps.Length; i++)
                {
                    WaitForStepToFinish(steps[i]);
                    ExecuteStep(steps[i], out tempStepFile, out exitCode,steps.Length);
                    FinishStepExecution(steps[i], tempStepFile, exitCode);

                    // 如果当前步骤出错那就断开
                    if (exitCode == JobStatus.Jobstatus.FinishedWithErrors.ToString())
                    {
                        // Clearing the flag before FinishJobExecution runs keeps that method from
                        // touching the source files.
                        isCompletedSuccessfully = false;

                        if (mJobDefinition.SendEmailOnError.ToUpper() == "TRUE")
                        {
                            SendEmail(mJobDefinition, mLogFile);
                        }

                        // With StopOnError TRUE the job is marked Error and removeThread may abort
                        // this thread; FinishJobExecution is not called on this path.
                        if (mJobDefinition.StopOnError.ToUpper() == "TRUE")
                        {
                            UpdateJobStatus(mJobDefinition, JobStateValue.Error, mLogFile, mCSVLogFile);
                            removeThread(mJobDefinition.JobId);
                            return;
                        }

                        // Otherwise the loop stops and FinishJobExecution receives
                        // FinishedWithErrors. With a step started, it logs and mails the failure,
                        // then releases the registration.
                        break;
                    }
                }
                mCSVLogContent += mCSVMessage;
                // TrimEnd with an empty character array trims trailing white space, removing the
                // last row's line break before AppendToFile adds its own.
                AppendToFile(mCSVLogFile, mCSVLogContent.TrimEnd(new char[] { }));

                FinishJobExecution(mJobDefinition, exitCode);
                isCompletedSuccessfully = true;

            }
            catch (Exception e)
            {
				// Every exception raised inside the try reaches this handler, including the one
				// raised by the thread aborts in removeThread and the StopJobExecution methods.
				// The exception goes to the event log even when a text log exists.
				if(e != null){
					 EventLog.WriteEntry(AutobahnService.SERVICE_NAME, e.Message, EventLogEntryType.Error);
				}
                mCSVLogContent += mCSVMessage;
                // The CSV rows gathered so far are still written, and FinishJobExecution runs with
                // FinishedWithErrors so the instance and thread registrations are released.
                NotifyJobStatus(mJobDefinition.JobId, e.Message, int.Parse(mJobDefinition.JobSteps), mCurrentStepSequence, true, true, JobStatus.Jobstatus.FinishedWithErrors.ToString(), true);
                AppendToFile(mCSVLogFile, mCSVLogContent.TrimEnd(new char[] { }));
                FinishJobExecution(mJobDefinition, JobStatus.Jobstatus.FinishedWithErrors.ToString());
            }
        }

        /// <summary>
        /// Under the instance lock this sets the stop flag, announces completion, and has
        /// StopJobExecution kill the step's process tree and mark the job Stopped. Killing the
        /// process ends its output, which ends ExecuteStep's read loop, and the set flag keeps the
        /// resulting nonzero exit code from failing the step.
        /// </summary>
        public void StopJob()
        {
            lock (this)
            {
                mStopFlag = true;
                string message = "AUTOBAHN DX JOB COMPLETE " + System.DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss");
                NotifyJobStatus(mJobDefinition.JobId, message, 0, mCurrentStepSequence, true, false, JobStatus.Jobstatus.FinishedOK.ToString(), false);
                AppendToFile(mLogFile, message);

                StopJobExecution(mProcess, "1");
            }
            try
            {
                EventLog.WriteEntry(AutobahnService.SERVICE_NAME, "JobExecutionThreadMethod.StopJob() is called");
            }
            catch (Exception)
            {
            }
        }

        // precondition:none
        // postcondition:none
        // purpose: to get the schedule of the job
		public bool CheckTimeToRun(JobDefinition jobDef)
		{
			// Decides whether a scheduled job is due now from the job's status file and schedule
			// fields. OncePerDay jobs are due once the time of day passes ScheduleAt, at most once
			// per day. Continuous jobs are due inside their From to To window once the Every
			// interval has passed since the last run. Any other schedule type, a parse error or a
			// missing status returns false.
			bool bRunNow = false;
			DateTime now = System.DateTime.Now;
			JobStatus jobStatus = LoadJobStatus(jobDef.JobId);
            // Stands in for a full day when the last run falls on an earlier date.
            string maxTime = "23:59:59";
            DateTime maxtimeOfDay = DateTime.Parse(maxTime);
            // first check if job status 
            if (null != jobStatus &&
				((JobStateValue.Error == jobStatus.JobState) || 
				(JobStateValue.Running == jobStatus.JobState)))
			{
				// A job whose status says Error or Running is never due. A missing status passes
				// this test and is rejected by each schedule branch.
				return false;
			}

			// Schedule type names are compared case-insensitively.
			if(JobScheduleTypes.OncePerDay.ToUpper() == jobDef.ScheduleType.ToUpper())
			{             
                DateTime timeToRun = DateTime.MaxValue;
				DateTime lastRun = DateTime.MaxValue;
			
				if(null == jobStatus)
				{				
						string message = "[Invalid Job Status] In JobExecutionThreadMethod.CheckTimeToRun.";				
						try
						{
							EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, EventLogEntryType.Error);
						}
						catch(Exception)
						{
						}	
						Console.Error.WriteLine(message);	
						return false;
				}
			
				// NotStarted leaves lastRun at MaxValue; the already-ran test below excludes that
				// state anyway.
				if(JobStateValue.NotStarted != jobStatus.JobState)
				{
					try
					{
						lastRun = DateTime.Parse(jobStatus.JobLastRun);
					}
					catch(FormatException e)
					{
						string message = "[FormatException] In JobExecutionThreadMethod.CheckTimeToRun. AUTOBAHN ERROR:" + e.Message;

						try
						{
							mErrorMessage = message;
							if(string.Empty == mLogFile)
							{
								EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, EventLogEntryType.Error);
							}
							else
							{
								AppendToFile(mLogFile, message);
							}
						}
						catch(Exception)
						{

						}	

						Console.Error.WriteLine(message);
						return false;
					}	
				}
			
				try
				{
					// Only the time of day of ScheduleAt is used.
					timeToRun = DateTime.Parse(jobDef.ScheduleAt);
				}
				catch(FormatException e)
				{
					string message = string.Format("Invalid time format found in job definition. JobID:{0}. AUTOBAHN ERROR:{1}", jobDef.JobId, e.Message);

					try
					{
						mErrorMessage = message;
						if(string.Empty == mLogFile)
						{
							EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, EventLogEntryType.Error);
						}
						else
						{
							AppendToFile(mLogFile, message);
						}
					}
					catch(Exception)
					{

					}

					Console.Error.WriteLine(message);
					return false;
				}

				// The job has already run today when lastRun is later than today's midnight and at
				// or after ScheduleAt's time of day. With ScheduleAt 02:00, a run at 02:00:05
				// today blocks further runs, while a run at 01:00 today or any run yesterday does
				// not.
				if ((DateTime.Today < lastRun && JobStateValue.NotStarted != jobStatus.JobState) && (lastRun.TimeOfDay.Subtract(timeToRun.TimeOfDay).TotalSeconds >= 0))
				{
					return false;
				}

				Console.WriteLine("[CheckTimeToRun]");
				Console.WriteLine("\tNow:" + now.TimeOfDay + " TimeToRun:" + timeToRun.TimeOfDay);

				// Due for the rest of the day once now's time of day is at or past ScheduleAt, so
				// a service started at 03:00 still runs a 02:00 job that day.
				if (now.TimeOfDay.Subtract(timeToRun.TimeOfDay).TotalSeconds >= 0)
				{
					bRunNow = true;
				}
            }
            else
			if(JobScheduleTypes.Continuous.ToUpper() == jobDef.ScheduleType.ToUpper())
			{
                DateTime timeFrom = DateTime.MaxValue;
				DateTime timeTo = DateTime.MaxValue;
				DateTime lastRun = DateTime.MaxValue;
				int interval = int.MaxValue;

				try
				{
					timeFrom = DateTime.Parse(jobDef.ScheduleFrom);
					timeTo = DateTime.Parse(jobDef.ScheduleTo);

					// The 'to' time is too early, set the 'to' time to the end of the current day
					if (timeFrom >= timeTo)
					{
						// A window from 22:00 to 02:00 becomes 22:00 today to 02:00 tomorrow,
						// which makes sameDay false below.
						timeTo = timeTo.AddDays(1);
					}

					// Units are compared case-insensitively. An unknown unit leaves interval at
					// int.MaxValue seconds, so span never reaches it and the job is never due. A
					// ScheduleEvery too large for int makes int.Parse throw OverflowException,
					// which this FormatException handler does not catch.
					if(JobScheduleEveryUnits.Hours.ToUpper() == jobDef.ScheduleEveryUnits.ToUpper())
					{
						interval = 3600 * int.Parse(jobDef.ScheduleEvery);
					}
					else
						if(JobScheduleEveryUnits.Minutes.ToUpper() == jobDef.ScheduleEveryUnits.ToUpper())
					{					
						interval = 60 * int.Parse(jobDef.ScheduleEvery);
					}
					else
						if(JobScheduleEveryUnits.Seconds.ToUpper() == jobDef.ScheduleEveryUnits.ToUpper())
					{					
						interval = int.Parse(jobDef.ScheduleEvery);
					}
				}
				catch(FormatException e)
				{
					string message = string.Format("Wrong time format found in job definition.\r\nJob ID:{0}.\r\nAUTOBAHN ERROR:{1}", jobDef.JobId, e.Message);

					try
					{
						mErrorMessage = message;
						if(string.Empty == mLogFile)
						{
							EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, EventLogEntryType.Error);
						}
						else
						{
							AppendToFile(mLogFile, message);
						}
					}
					catch(Exception)
					{}
					Console.Error.WriteLine("[Error]");
					Console.Error.WriteLine("\t" + message);
					return false;
				}

                // A zero or negative ScheduleEvery is rejected here.
                if (0 >= interval || timeFrom >= timeTo)
				{
					string message = string.Format("Wrong schedule settings found in job definition.\r\nJob ID:{0}.", jobDef.JobId);

					try
					{
						mErrorMessage = message;
						if(string.Empty == mLogFile)
						{
							EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, EventLogEntryType.Error);
						}
						else
						{
							AppendToFile(mLogFile, message);
						}
					}
					catch(Exception)
					{}
					Console.Error.WriteLine("[Error]");
					Console.Error.WriteLine("\t" + message);

					return false;
				}
				
				Console.WriteLine("[Job Execution State]");
				Console.WriteLine("\tnow.TimeOfDay:" + now.TimeOfDay);
				Console.WriteLine("\tstartTime.TimeOfDay:" + timeFrom.TimeOfDay);
				Console.WriteLine("\tendTime.TimeOfDay:" + timeTo.TimeOfDay);

				// A window that crosses midnight (timeTo moved to the next day) is open from timeFrom
				// to midnight and from midnight to timeTo.
				bool sameDay = timeFrom.Date == timeTo.Date;
				// Before the start time. A same-day window rejects it outright; an overnight
				// window rejects it only when now is also after the end. With 22:00 to 02:00,
				// 10:00 is rejected here and 23:00 is not; with 08:00 to 18:00, 07:00 is rejected.
				if(now.TimeOfDay < timeFrom.TimeOfDay && (sameDay || now.TimeOfDay > timeTo.TimeOfDay))
				{
					return false;
				}

				// After the end time, by the mirrored rule: with 08:00 to 18:00, 19:00 is
				// rejected, and with 22:00 to 02:00, 01:00 passes both tests.
				if(now.TimeOfDay > timeTo.TimeOfDay && (sameDay || now.TimeOfDay < timeFrom.TimeOfDay))
				{
					return false;
				}

				// Continuous jobs reject a missing status only after the window test, so nothing
				// is logged outside the window.
				if(null == jobStatus)
				{
					string message = string.Format("Failed to load job status file. Job ID:{0}", jobDef.JobId);

					try
					{
						mErrorMessage = message;
						if(string.Empty == mLogFile)
						{
							EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, EventLogEntryType.Error);
						}
						else
						{
							AppendToFile(mLogFile, message);
						}
					}
					catch(Exception)
					{}
					Console.Error.WriteLine("[Error]");
					Console.Error.WriteLine("\t" + message);

					return false;
				}

				if(JobStateValue.NotStarted != jobStatus.JobState)
				{
					try
					{
						lastRun = DateTime.Parse(jobStatus.JobLastRun);
					}
					catch(FormatException e)
					{
						string message = "[FormatException] In JobExecutionThreadMethod.CheckTimeToRun. AUTOBAHN ERROR:" + e.Message;

						try
						{
							mErrorMessage = message;

							if(string.Empty == mLogFile)
							{
								EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, EventLogEntryType.Error);
							}
							else
							{
								AppendToFile(mLogFile, message);
							}	
						}
						catch(Exception)
						{}

						Console.Error.WriteLine("[Error]");
						Console.Error.WriteLine("\t" + message);
						return false;
					}	
				}
				else
				{
					// For a job that never ran, lastRun is set one interval before the window
					// start, so the first run is due as soon as the window opens. From 08:00 with
					// 900 seconds gives 07:45, and at 08:00 the span is 900 seconds.
					lastRun = timeFrom.Subtract(new TimeSpan(interval/3600, (interval%3600)/60, (interval%3600)%60));
				}
				
				TimeSpan span;

				// When lastRun is on an earlier date, 23:59:59 stands in for the day change,
				// however many days have passed. A last run yesterday at 23:50 with now at 00:05
				// gives 00:05 + 23:59:59 - 23:50 = 00:14:59, which is 899 seconds, so a 900-second
				// job is not yet due.
				if(DateTime.Now.Date > lastRun.Date)
				{
					span = DateTime.Now.TimeOfDay + maxtimeOfDay.TimeOfDay - lastRun.TimeOfDay;
				}
				else
				{
					// Same day: a plain difference of times of day. Because JobLastRun is stamped
					// when the job is marked Running, intervals are measured from start to start.
					span = DateTime.Now.TimeOfDay.Subtract(lastRun.TimeOfDay);
				}

				Console.WriteLine("[Job Execution State]");
				Console.WriteLine("\tlastRun.TimeOfDay:" + lastRun.TimeOfDay);
				Console.WriteLine("\tnow.TimeOfDay:" + now.TimeOfDay);
				Console.WriteLine("\tspan:" + span.ToString());
				Console.WriteLine("\tinterval:" + interval);


				if (span.TotalSeconds >= interval)
				{
					bRunNow = true;
				}
			}
			
			return bRunNow;
		}

		/// <summary>
		/// Rewrites the job's status file. Running also stamps JobLastRun as yyyy-MM-dd HH:mm:ss,
		/// the value CheckTimeToRun parses; Stopped and Error only set the state, and any other
		/// state string keeps the stored state. The log paths are replaced in every case, and a
		/// status file that cannot be loaded is left untouched.
		/// </summary>
		private void UpdateJobStatus(JobDefinition jobDef, string state, string logFilePath, string CSVLogFilePath)
		{
			JobStatus status = LoadJobStatus(jobDef.JobId);

			if(null == status)
			{
				string message = "[Job Status] In JobExecutionThreadMethod.UpdateJobStatus. Failed to load job status file. JobID:" + jobDef.JobId;

				try
				{
					mErrorMessage = message;
					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, EventLogEntryType.Error);
					}
					else
					{
						AppendToFile(mLogFile, message);
					}
				}
				catch(Exception)
				{

				}
				
				Console.Error.WriteLine(message);
				return;
			}

			string statusFilePath = Path.Combine(ConfigSetting.GetJobStatusDir(), string.Format("job_status_{0}.xml", jobDef.JobId));
			if(JobStateValue.Running == state)
			{
				status.JobState = JobStateValue.Running;
				status.JobLastRun = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			}
			else 
				if(JobStateValue.Stopped == state)
			{
				status.JobState = JobStateValue.Stopped;
				}
			else if(JobStateValue.Error == state)
				{
				status.JobState = JobStateValue.Error;
			}
			status.LogFilePath = logFilePath;
			status.CSVLogFilePath = CSVLogFilePath;

			if(!status.Update(statusFilePath))
			{
				string message = "[Job Status] In JobExecutionThreadMethod.UpdateJobStatus. Failed to update job status file. JobID:" + jobDef.JobId;

				try
				{
					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, EventLogEntryType.Error);
					}
					else
					{
						AppendToFile(mLogFile, message);
					}
				}
				catch(Exception)
				{}
				
				Console.Error.WriteLine(message);
			}
		}

		/// <summary>
		/// Prepares the first step: writes the start line, aborts the thread if the service is
		/// stopping, marks the job Running, resets file attributes in the source and copies the
		/// source into the first step's source folder. A File source is copied to the path given as
		/// that step's SourceFiles. A Folder or Tree source is filter-copied only when the work
		/// folder is used or the job has more than one step. Skipped files and copy errors are
		/// handled after the copy.
		/// </summary>
		private void StartJobExecution(JobDefinition jobDef)
		{
			string skipped = string.Empty;
			string exceptionMessage = string.Empty;
			string message = string.Empty;

			if(null == jobDef)
			{
				return;
			}

			mErrorMessage = string.Empty;
			AppendToFile(mLogFile, "AUTOBAHN DX 3.03.130201.01 JOB START " + System.DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss"));
			Console.WriteLine("[Job Execution State]");
			Console.WriteLine ("Log file created. Path=" + mLogFile);

			// If the Autobahn service is stopping, we should stop this thread
			if(AutobahnService.IsStopping())
			{
				exceptionMessage = string.Format("Stopping Job {0} because the Autobahn service is being stopped", jobDef.JobId);

				try
				{
					mErrorMessage = exceptionMessage;

					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Warning);
					}
					else
					{
						AppendToFile(mLogFile, exceptionMessage);
					}

					NotifyJobStatus(jobDef.JobId, exceptionMessage, int.Parse(jobDef.JobSteps), mCurrentStepSequence, true, true, JobStatus.Jobstatus.FinishedWithErrors.ToString(), true);
					AppendToFile(mLogFile, "AUTOBAHN DX JOB COMPLETE " + System.DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss"));
				}
				catch(Exception)
				{

				}

				// A job that starts while the service stops is stopped here, before its steps.
				mStopFlag = true;
				// Because the flag is set, this overload marks the job Stopped, runs
				// FinishJobExecution and aborts the thread.
				StopJobExecution(JobStatus.Jobstatus.FinishedWithErrors.ToString());
				return;
			}

            // Marking the job Running stamps JobLastRun now, before any file is copied.
            UpdateJobStatus(jobDef, JobStateValue.Running, mLogFile, mCSVLogFile);

			JobStep[] steps = jobDef.AllJobSteps;
			JobStep jobStep = null;
			// With no steps, nothing is copied.
			if (0 == steps.Length)
			{
				return;
			}

			jobStep = steps[0];//第一步


			try
			{
				String sourceType = jobDef.JobSourceType.ToUpper();

                // File attributes are reset to Normal before copying, recursively for a Tree
                // source.
                removeAttribute(jobDef.JobSource, sourceType == JobSourceTypes.Tree.ToUpper());

                Console.WriteLine("[Job Execution State]");
                Console.WriteLine("Job source is " + jobDef.JobSource + ". Source files of the first step:" + jobStep.StepDetails[JobStepDetails.TagSourceFiles]);
                Console.WriteLine("Job source type is;" + sourceType);
                if (sourceType == JobSourceTypes.File.ToUpper())
                {
                    // For a File source, SourceFiles names the destination file itself, and its
                    // parent folder is created first.
                    string source = jobStep.StepDetails[JobStepDetails.TagSourceFiles];

                    //copy by file  
                    string destPath = Directory.GetParent(source).FullName;
                    if (!Directory.Exists(destPath))
                    {
                        Directory.CreateDirectory(destPath);
                    }
					File.Copy(jobDef.JobSource, source, true);//如果源文件和目标路径一样的话会出错
                    Console.WriteLine("[Job Execution State]");
                    Console.WriteLine("\tCopying files to work directory");
                }
                else
                    if(sourceType == JobSourceTypes.Folder.ToUpper() || sourceType == JobSourceTypes.Tree.ToUpper())
                    {
                        // UseWorkFolder is compared case-insensitively with true; Run has already
                        // forced it on for multi-step jobs.
                        if (jobDef.UseWorkFolder.ToLower() == "true" || int.Parse(jobDef.JobSteps) > 1)
					{
						// Filter names are compared case-sensitively. The limit starts at zero for
						// the unprocessed-PDF filters.
						if ((jobDef.JobFilterFile == "unprocessedpdf")  || (jobDef.JobFilterFile == "unprocessedpdflimit"))
						{
							 jobDef.JobFilterLimit = 0;
							 AppendToFile(mLogFile, "\nJob will be limited to unprocessed PDFs.");
						}
						
						// For the limit filters, JobFilterType may carry a count after a
						// semicolon. *.pdf;50 becomes type *.pdf with limit 50; *.pdf;abc becomes
						// type *.pdf, keeps limit 0 and logs the bad value; a type without a
						// semicolon keeps limit 0 with no message.
						if ((jobDef.JobFilterFile == "includelimit")  || (jobDef.JobFilterFile == "unprocessedpdflimit"))
						{
							jobDef.JobFilterLimit = 0;
							// split the filter type as it may be padded with a number
							// Also need to strip all except numbers
							string[] filterItem = jobDef.JobFilterType.Split(';');
							if (filterItem.Length == 2)
							{
								int newVal = 0;
								jobDef.JobFilterType =  filterItem[0];
								if (int.TryParse (filterItem[1], out newVal))
								{
									jobDef.JobFilterLimit = newVal;
									AppendToFile(mLogFile, "\nJob will be limited to : " + jobDef.JobFilterLimit + " documents.");
								}
								else // failed to read a number - limit not set
								{
									AppendToFile(mLogFile, "\nInvalid Limit Value :" + filterItem[1] + " - no limit applied");
								}
							}
							
						}
						
						if (debug)
						{
							AppendToFile(mLogFile, "\nLimit=" + jobDef.JobFilterLimit + " Filter=" + jobDef.JobFilterType +
						                     "END File=" + jobDef.JobFilterFile + "END");
						}
						
						// GetFilterFile returns text listing the files it skipped; an empty result
						// means nothing was skipped.
						skipped = mCopyFiles.GetFilterFile(mLogFile,jobDef.JobFilterLimit, jobDef.JobFilterFile, jobDef.JobFilterType, jobDef.JobSource,
                                                jobStep.StepDetails[JobStepDetails.TagSourceFiles], sourceType == JobSourceTypes.Tree.ToUpper(),
						                                  mJobDefinition);

                            }
                        
                        Console.WriteLine("[Job Execution State]");
                        Console.WriteLine("\tCopying directory");
                    }
					

            }
			catch(FileNotFoundException e1)//捕获文件找不到异常
			{
				// A copy failure is only recorded here; the skipped-file checks run first, and the
				// recorded message is handled at the end of the method.
				exceptionMessage = string.Format("Cannot copy source files to work directory {0}.\r\nFrom {1} Because the specified path name is too long.\r\n AUTOBAHN ERROR:{2}", jobStep.StepDetails[JobStepDetails.TagSourceFiles], jobDef.JobSource, e1.Message);
			}
			catch(DirectoryNotFoundException e2)//目录找不到异常
			{
				exceptionMessage = string.Format("Stopping Job {0} because the Autobahn service is being stopped", jobStep.StepDetails[JobStepDetails.TagSourceFiles], jobDef.JobSource, e2.Message);
			}
			catch(Exception e3)
			{
				exceptionMessage = string.Format("Cannot copy source files to work directory {0}.\r\nFrom {1} Because the specified path name is too long.\r\n AUTOBAHN ERROR:{2}", jobStep.StepDetails[JobStepDetails.TagSourceFiles], jobDef.JobSource, e3.StackTrace);
			}

			// If files were skipped and FileLength contains rue (so true or True), the job only
			// warns: the list is logged and notified as FinishedOK, and logCsv adds a CSV row per
			// too-long name. Without that setting, any skipped file aborts the job.
			if (!string.IsNullOrEmpty (skipped) && jobDef.FileLength.Contains("rue"))
			{
				message = "\nThe following files will be skipped ";
				NotifyJobStatus(jobDef.JobId, message + skipped, int.Parse(jobDef.JobSteps), mCurrentStepSequence, true, true, JobStatus.Jobstatus.FinishedOK.ToString(), true);
                UpdateJobStatus(jobDef, JobStateValue.Running, mLogFile, mCSVLogFile);

				AppendToFile(mLogFile, message + skipped);
				logCsv();

			}
			else
			{
				// Abort path: the status becomes Error and removeThread releases the registration.
				// Then, if removeThread has not already ended the thread,
				// StopJobExecutionOnException runs FinishJobExecution and aborts.
				if (!string.IsNullOrEmpty (skipped))
				{
					message = "\nThe job was aborted because the concatenation of the following file(s) and one of the folders below should not exceed 260 characters. See details below: \r\n";
					NotifyJobStatus(jobDef.JobId, message + skipped, int.Parse(jobDef.JobSteps), mCurrentStepSequence, true, true, JobStatus.Jobstatus.FinishedWithErrors.ToString(), true);
                UpdateJobStatus(jobDef, JobStateValue.Error, mLogFile, mCSVLogFile);

					AppendToFile(mLogFile, message + skipped);
					removeThread(jobDef.JobId);

					StopJobExecutionOnException(JobStatus.Jobstatus.FinishedWithErrors.ToString());
				}	
			}

			// A recorded copy error ends the job either way. A StopOnError other than FALSE
			// (compared case-insensitively, so an empty value counts) sets Error and removes the
			// thread; FALSE goes through StopJobExecutionOnException instead.
			if(string.Empty != exceptionMessage)
			{
				try
				{
					mErrorMessage = exceptionMessage;

					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Error);
					}
					else
					{
						AppendToFile(mLogFile, exceptionMessage);
					}

					if(jobDef.SendEmailOnError.ToUpper() == "TRUE")
					{
						SendEmail(jobDef, mLogFile);
					}

					if(jobDef.StopOnError.ToUpper() != "FALSE")
					{
						UpdateJobStatus(jobDef, JobStateValue.Error, mLogFile, mCSVLogFile);

						removeThread(jobDef.JobId);

						return;
					}

					StopJobExecutionOnException(JobStatus.Jobstatus.FinishedWithErrors.ToString());
				}
				catch(Exception)
				{}

				Console.Error.WriteLine("[Error]");
				Console.Error.WriteLine("\t" + exceptionMessage);
			}
		}

		/// <summary>
		/// Closes a run in three phases. First it reports a failure, or publishes the last step's
		/// target to the job target. Next, when all steps finished cleanly, it archives, moves or
		/// deletes the source files as JobInputFile says. Finally, under the JobExecutionStateSet
		/// lock, it releases the instance and thread registrations, marks the job Stopped and sends
		/// the final notification. Error paths with StopOnError other than FALSE return early
		/// through removeThread.
		/// </summary>
		private void FinishJobExecution(JobDefinition jobDef, string exitCode)
		{  
			string message = "An error occured when copying the work files to the job's target folder.\r\nJob ID:{0}.\r\nAUTOBAHN ERROR:{1}.";
			string exceptionMessage = string.Empty;
			string jobInput = string.Empty;

			// Once a step has started, any exit code other than FinishedOK, including the
			// FinishedWithWarnings of a stopped step, takes this branch; with no step started,
			// neither branch runs.
			if((JobStatus.Jobstatus.FinishedOK.ToString() != exitCode) && (0 < mCurrentStepSequence))
			{
				try
				{
					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, string.Format("AUTOBAHN ERROR : Job has terminated with an error. Job ID:{0}", jobDef.JobId), EventLogEntryType.Warning);
					}
					else
					{
						AppendToFile(mLogFile, string.Format("AUTOBAHN ERROR : Job has terminated with an error. Job ID:{0} - Status:" + JobStatus.Jobstatus.FinishedOK.ToString() + "/" + exitCode, jobDef.JobId));
					}

					if(jobDef.SendEmailOnError.ToUpper() == "TRUE")
					{
						SendEmail(jobDef, mLogFile);
					}
				}
				catch(Exception)
				{
				}
			}
			else
				if((0 < mCurrentStepSequence) && (int.Parse(jobDef.JobSteps) == mCurrentStepSequence))//最后一步的话，把文件复制到总的Target中
			{
				JobStep[] steps = jobDef.AllJobSteps;
				if(null != steps && 0 < steps.Length)
				{
					JobStep jobStep = steps[steps.Length - 1];

					try
					{
						if(!Directory.Exists(jobDef.JobTarget))
						{
							Directory.CreateDirectory(jobDef.JobTarget);
						}

						// The last step's target is copied into the job target only when that
						// folder exists and the work folder is used; otherwise the job target is
						// only created.
						if(Directory.Exists(jobStep.StepDetails[JobStepDetails.TagTarget]) && (jobDef.UseWorkFolder.ToLower() == "true"))
						{
							mCopyFiles.CopyTargetDirectory(jobStep.StepDetails[JobStepDetails.TagTarget], jobDef.JobTarget, true);
						}
					}
					catch(DirectoryNotFoundException e)
					{
						exceptionMessage = string.Format(message, jobDef.JobId, e.Message);
					}
					catch(FileNotFoundException e)
					{
						exceptionMessage = string.Format(message, jobDef.JobId, e.Message);
					}
					catch(Exception e)
					{
						exceptionMessage = string.Format("Failed to move the file to the archive or target folder.\r\nJob ID:{0}.\r\nAUTOBAHN ERROR:{1}.", jobDef.JobId, e.Message);
					}

					if(string.Empty != exceptionMessage)
					{
						try
						{
							mErrorMessage = exceptionMessage;
							NotifyJobStatus(jobDef.JobId, exceptionMessage, int.Parse(jobDef.JobSteps), mCurrentStepSequence, true, true, JobStatus.Jobstatus.FinishedWithErrors.ToString(), true);

							if(string.Empty == mLogFile)
							{
								EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Error);
							}
							else
							{
								AppendToFile(mLogFile, exceptionMessage);
							}

							if(jobDef.SendEmailOnError.ToUpper() == "TRUE")
							{
								SendEmail(jobDef, mLogFile);
							}

							if(jobDef.StopOnError.ToUpper() != "FALSE")
							{
								UpdateJobStatus(jobDef, JobStateValue.Error, mLogFile, mCSVLogFile);

								removeThread(jobDef.JobId);

								return;
							}
						}
						catch(Exception)
						{
						}

						Console.Error.WriteLine(exceptionMessage);
						// mErrorMessage stays set, so the archive phase below is skipped.
						exceptionMessage = string.Empty;
					}
				}
			}

			try
			{
				// Source files are touched only after a clean last step: FinishedOK, the last
				// sequence reached, no recorded error, and isCompletedSuccessfully set.
				if((JobStatus.Jobstatus.FinishedOK.ToString() == exitCode) && 
				   (0 < mCurrentStepSequence) && (int.Parse(jobDef.JobSteps) == mCurrentStepSequence) && 
				   (string.IsNullOrEmpty(mErrorMessage)))
				{
					JobStep[] steps = mJobDefinition.AllJobSteps;

					jobInput = jobDef.JobInputFile.ToUpper();

					if (isCompletedSuccessfully)
					{

						// JobInputFile is compared case-insensitively; a value not listed here
						// leaves the source untouched.
						switch (jobInput)
						{
						case "ARCHIVE":
							if(!Directory.Exists(jobDef.JobArchive))
							{
								Directory.CreateDirectory(jobDef.JobArchive);
							}

							// With the work folder, the archive receives renamed copies taken from
							// the first step's source folder rather than from the original source.
							if(jobDef.UseWorkFolder.ToLower() == "true")
							{
								RenameCopyDirectory(steps[0].StepDetails[JobStepDetails.TagSourceFiles], jobDef.JobArchive, jobDef.JobSourceType.ToUpper() == JobSourceTypes.Tree.ToUpper(), jobDef.JobRename);
							}
							else
							{
								RenameCopyDirectory(jobDef.JobSource, jobDef.JobArchive, jobDef.JobSourceType.ToUpper() == JobSourceTypes.Tree.ToUpper(), jobDef.JobRename);
							}

							// no delete mode when debugging
							if (RunModel.ToUpper().IndexOf("DEBUG") < 0)
							{
								// Only files whose names appear in the first step's source folder
								// are deleted from JobSource, so files that arrived after the copy
								// or were filtered out stay.
								DeleteMatch(jobDef.JobSource, steps[0].StepDetails[JobStepDetails.TagSourceFiles]);
							}
							break;

						// Same copy as ARCHIVE, but the source files are kept.
						case "ARCHIVECOPY":
							if(!Directory.Exists(jobDef.JobArchive))
							{
								Directory.CreateDirectory(jobDef.JobArchive);
							}

							if(jobDef.UseWorkFolder.ToLower() == "true")
							{
								RenameCopyDirectory(steps[0].StepDetails[JobStepDetails.TagSourceFiles], jobDef.JobArchive, jobDef.JobSourceType.ToUpper() == JobSourceTypes.Tree.ToUpper(), jobDef.JobRename);
							}
							else
							{
								RenameCopyDirectory(jobDef.JobSource, jobDef.JobArchive, jobDef.JobSourceType.ToUpper() == JobSourceTypes.Tree.ToUpper(), jobDef.JobRename);
							}
							//不用删除原文件
							break;

						case "LEAVE":
							break;

						// Copies the first step's source folder, renamed, into the job target,
						// then removes the matching source files.
						case "TARGET":
							RenameCopyDirectory(steps[0].StepDetails[JobStepDetails.TagSourceFiles], jobDef.JobTarget, jobDef.JobSourceType.ToUpper() == JobSourceTypes.Tree.ToUpper(), jobDef.JobRename);

							// no delete mode when debugging
							if (RunModel.ToUpper().IndexOf("DEBUG") < 0)
							{
								DeleteMatch(jobDef.JobSource, steps[0].StepDetails[JobStepDetails.TagSourceFiles]);
							}
							break;

						case "DELETE":
							// Deletion is refused when files in error are to be left alone. A File
							// source deletes JobSource itself, and folder sources delete only the
							// matching files.
							if (jobDef.JobInError.ToUpper().StartsWith("TAKE NO ACTION"))
							{
								AppendToFile(mLogFile,"WARNING - Cannot delete source files as \"No Action\" is set for files in error");
							}
							else
							{
								if(JobSourceTypes.File.ToUpper() == jobDef.JobSourceType.ToUpper())
								{
									// no delete mode when debugging
									if (RunModel.ToUpper().IndexOf("DEBUG") < 0)
									{
										File.Delete(jobDef.JobSource);						 
									}
								}
								else
									if((JobSourceTypes.Folder.ToUpper() == jobDef.JobSourceType.ToUpper()) || (JobSourceTypes.Tree.ToUpper() == jobDef.JobSourceType.ToUpper()))
								{
									// no delete mode when debugging
									if (RunModel.ToUpper().IndexOf("DEBUG") < 0)
									{
										DeleteMatch(jobDef.JobSource, steps[0].StepDetails[JobStepDetails.TagSourceFiles]);
									}
								}
							}

							break;
						}
					}
				}
			}
			catch(DirectoryNotFoundException e)
			{
				// File errors from any of the cases land here under the same message.
				exceptionMessage = string.Format("Failed to delete work directory.\r\nJob ID:{0}.\r\nAUTOBAHN ERROR:{1}.", jobDef.JobId, e.Message);
			}
			catch(Exception e)
			{
				exceptionMessage = string.Format("Failed to delete work directory.\r\nJob ID:{0}.\r\nAUTOBAHN ERROR:{1}.", jobDef.JobId, e.Message);
			}

			if(string.Empty != exceptionMessage)
			{
				try
				{
					mErrorMessage = exceptionMessage;
					NotifyJobStatus(jobDef.JobId, exceptionMessage, int.Parse(jobDef.JobSteps), mCurrentStepSequence, true, true, JobStatus.Jobstatus.FinishedWithErrors.ToString(), true);

					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Error);
					}
					else
					{
						AppendToFile(mLogFile, exceptionMessage);
					}

					if(jobDef.SendEmailOnError.ToUpper() == "TRUE")
					{
						SendEmail(jobDef, mLogFile);
					}

					if(jobDef.StopOnError.ToUpper() != "FALSE")
					{
						UpdateJobStatus(jobDef, JobStateValue.Error, mLogFile, mCSVLogFile);

						removeThread(jobDef.JobId);


						return;
					}
				}
				catch(Exception)
				{
				}

				Console.Error.WriteLine(exceptionMessage);
				exceptionMessage = string.Empty;
			}

			// The final release needs the JobExecutionStateSet lock. If the lock cannot be taken,
			// the registration stays unless StopOnError leads to removeThread.
			if(!JobExecutionStateSet.Lock())
			{
				exceptionMessage = "[JobExecutionStateSet] Failed to call JobExecutionStateSet.Lock in JobExecutionThreadMethod.FinishJobExecution";

				try
				{
					mErrorMessage = exceptionMessage;
					NotifyJobStatus(jobDef.JobId, exceptionMessage, int.Parse(jobDef.JobSteps), mCurrentStepSequence, true, true, JobStatus.Jobstatus.FinishedWithErrors.ToString(), true);
					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Error);
					}
					else
					{
						AppendToFile(mLogFile, exceptionMessage);
					}

					if(jobDef.SendEmailOnError.ToUpper() == "TRUE")
					{
						SendEmail(jobDef, mLogFile);
					}

					if(jobDef.StopOnError.ToUpper() != "FALSE")
					{
						UpdateJobStatus(jobDef, JobStateValue.Error, mLogFile, mCSVLogFile);

						removeThread(jobDef.JobId);

						return;
					}
				}
				catch(Exception)
				{}

				Console.Error.WriteLine(exceptionMessage);
			}
			else
			{
				// The instance count and thread registration are removed and the status set to
				// Stopped while the lock is held; the lock is released before the completion line
				// and the final notification.
				JobExecutionStateSet.RemoveJobInstance(jobDef.JobId);
				JobExecutionThreadSet.Lock();
				JobExecutionThreadSet.RemoveThread(mJobDefinition.JobId);
				JobExecutionThreadSet.Unlock();
				UpdateJobStatus(jobDef, JobStateValue.Stopped, mLogFile, mCSVLogFile);

				JobExecutionStateSet.Unlock();
			
				AppendToFile(mLogFile, "AUTOBAHN DX JOB COMPLETE " + System.DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss"));

				// A recorded error turns the final notification into FinishedWithErrors. Unless
				// StopOnError is FALSE, it also marks the job Error and calls removeThread, which
				// may abort this thread.
				if(!string.IsNullOrEmpty(mErrorMessage))
				{
					NotifyJobStatus(jobDef.JobId, mErrorMessage, int.Parse(jobDef.JobSteps), mCurrentStepSequence, true, true, JobStatus.Jobstatus.FinishedWithErrors.ToString(), true);

					if(jobDef.SendEmailOnError.ToUpper() == "TRUE")
					{
						SendEmail(jobDef, mLogFile);
					}

					if(jobDef.StopOnError.ToUpper() != "FALSE")
					{
						UpdateJobStatus(jobDef, JobStateValue.Error, mLogFile, mCSVLogFile);

						removeThread(jobDef.JobId);

					}
				}
				else
				{
					// Without a recorded error, an exit code of FinishedWithErrors marks the job
					// Error; any other code leaves it Stopped.
					if(exitCode == JobStatus.Jobstatus.FinishedWithErrors.ToString())
					{
						NotifyJobStatus(jobDef.JobId, string.Empty, int.Parse(jobDef.JobSteps), mCurrentStepSequence, true, true, JobStatus.Jobstatus.FinishedWithErrors.ToString(), true);
						UpdateJobStatus(jobDef, JobStateValue.Error, mLogFile, mCSVLogFile);
					}
					else
					{
						NotifyJobStatus(jobDef.JobId, string.Empty, int.Parse(jobDef.JobSteps), mCurrentStepSequence, true, true, JobStatus.Jobstatus.FinishedWithWarnings.ToString(), true);
						UpdateJobStatus(jobDef, JobStateValue.Stopped, mLogFile, mCSVLogFile);
					}
				}                

			} 
		}

		/// <summary>
		/// Deletes from src every file whose name also appears in work1, recursing into each
		/// subfolder of work1 together with the matching subfolder of src; folders themselves are
		/// not removed. With work1 holding a.pdf and sub\b.pdf, src\a.pdf and src\sub\b.pdf are
		/// deleted. A src subfolder that does not exist makes File.Delete throw, which
		/// FinishJobExecution reports.
		/// </summary>
		private void DeleteMatch(string src, string work1)
		{
			#region 
			string[] fileList = Directory.GetFiles(work1);

			if (fileList != null && 0 < fileList.Length)
			{    
				for (int i = 0; i < fileList.Length; i++)
				{
					Console.WriteLine("[Job Execution State]");
					Console.WriteLine("\t" + fileList[i]);
					File.Delete(Path.Combine(src, Path.GetFileName(fileList[i])));
				}
			}

			// 都在work1里拿到文件夹，然后去src里找到并且删除
			string[] directoryName = Directory.GetDirectories(work1);

			if (directoryName != null && 0 < directoryName.Length)
			{
				string directorysName = string.Empty;
				for (int i = 0; i < directoryName.Length; i++)
				{
					Console.WriteLine("[Job Execution State]");
					Console.WriteLine("\t" + directoryName[i]);
					// The relative name is what follows work1, with leading separators trimmed so
					// Path.Combine does not treat it as rooted.
					directorysName = directoryName[i].Substring(work1.Length);
					directorysName = directorysName.TrimStart(new char[]{'\\', '/'});
					DeleteMatch(Path.Combine(src, directorysName), Path.Combine(work1, directorysName));
				}
			}
			#endregion
		}

		/// <summary>
		/// Releases this job's instance count and thread registration and unlocks
		/// JobExecutionStateSet. When Unlock reports true, the current thread is aborted, so a
		/// caller's following return runs only otherwise.
		/// </summary>
		private void removeThread(string thisJobId)
		{
			JobExecutionStateSet.RemoveJobInstance(thisJobId);
			JobExecutionThreadSet.Lock();
			JobExecutionThreadSet.RemoveThread(thisJobId);
			JobExecutionThreadSet.Unlock();

			if (JobExecutionStateSet.Unlock() == true)
			{
				System.Threading.Thread.CurrentThread.Abort(); 
				KillProcessAndChildren(mProcess.Id);
				
			}
		}

		/// <summary>
		/// For step types whose Multithread setting is No, waits until no other job runs an
		/// instance of that type, then registers one, which FinishStepExecution removes after the
		/// step. The wait is a busy loop that takes and releases the StepTypeStateSet lock with no
		/// pause. It ends still holding the lock, so the check and the registration happen as one
		/// step.
		/// </summary>
		private void WaitForStepToFinish(JobStep step)
		{
			bool stepTypeLimitReached = false;
			string message;
			StepType stepType;
			stepType = StepDefinitionSet.Get(step.StepType);

			// A missing step type is logged, and the step goes on to ExecuteStep, which reports
			// the same problem and fails the step.
			if(null == stepType)
			{
				message = "[Missing StepType] In JobExecutionThreadMethod.WaitForStepToFinish.";
				try
				{
					mErrorMessage = message;
					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, EventLogEntryType.Error);
					}
					else
					{
						AppendToFile(mLogFile, message);
						NotifyJobStatus(mJobDefinition.JobId, message, int.Parse(mJobDefinition.JobSteps), mCurrentStepSequence, true, true, JobStatus.Jobstatus.FinishedWithErrors.ToString(), true);
					}
				}
				catch(Exception)
				{}

				Console.Error.WriteLine("[Error]");
				Console.Error.WriteLine("\t" + message);
				return;
			}

			// Can only run it single thread
			if(AutobahnBooleanValues.No.ToUpper() == (stepType[StepType.Multithread] as string).ToUpper())
			{
				do
				{
					// On lock failure, the step runs without a registered instance.
					if(!StepTypeStateSet.Lock())
					{
						message = "Failed to call StepTypeStateSet.Lock in JobExecutionThreadMethod.WaitForStepToFinish";

						try
						{
							mErrorMessage = message;
							if(string.Empty == mLogFile)
							{
								EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, EventLogEntryType.Error);
							}
							else
							{
								AppendToFile(mLogFile, message);
								NotifyJobStatus(mJobDefinition.JobId, message, int.Parse(mJobDefinition.JobSteps), mCurrentStepSequence, true, true, JobStatus.Jobstatus.FinishedWithErrors.ToString(), true);
							}
						}
						catch(Exception)
						{}

						Console.Error.WriteLine(message);
						return;
					}

					stepTypeLimitReached = 0 < StepTypeStateSet.StepTypeInstanceCount(step.StepType);
					if(stepTypeLimitReached)
					{
						StepTypeStateSet.Unlock();
					}
				} while(stepTypeLimitReached);

				StepTypeStateSet.AddStepTypeInstance(step.StepType);
				StepTypeStateSet.Unlock();
			}
		}

		/// <summary>
		/// Runs one step as an external process. It records the step sequence, creates the step's
		/// source and target folders, builds the command from the step type's Command setting and
		/// writes the temporary step file. It then streams standard output into the log and
		/// notifications while a second thread copies standard error, and finally appends CSV rows.
		/// exitCode starts as FinishedOK; any failure makes it FinishedWithErrors, and a stop
		/// mid-step makes it FinishedWithWarnings.
		/// </summary>
		private void ExecuteStep(JobStep step, out string tempStepFile, out string exitCode,int stepLength)
		{
			string stopMessage = "AUTOBAHN WARINING: Job:" + mJobDefinition.JobId + " is stopped because the Autobahn service is being stopped";
			int pos = int.MinValue;
			string process = string.Empty;
			string processArgs = string.Empty;
			string exceptionMessage = string.Empty;

			string csv = string.Empty;

			// Get the time before running the process.
			DateTime tmpDate = System.DateTime.Now;
				
			JobStep[] steps = mJobDefinition.AllJobSteps;//获取每一步
			
			tempStepFile = string.Empty;
			//tmpStepFile 每个步骤计划文件的名称
			exitCode = JobStatus.Jobstatus.FinishedOK.ToString();

			if (null == step || null == mJobDefinition)
			{
				exitCode = JobStatus.Jobstatus.FinishedWithErrors.ToString();
				return;
			}

			try
			{
				// A non-numeric sequence fails the step and leaves mCurrentStepSequence at its
				// previous value.
				mCurrentStepSequence = int.Parse(step.StepSequence);
			}
			catch(FormatException e)
			{
				exceptionMessage = string.Format("Wrong step is found.\r\nJob ID:{0}.\r\nStep sequence:{1}.\r\nAUTOBAHN ERROR:{2}", mJobDefinition.JobId, step.StepSequence, e.Message);

				try
				{
					mErrorMessage = exceptionMessage;

					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Error);
					}
					else
					{
						AppendToFile(mLogFile, exceptionMessage);
					}
				}
				catch(Exception)
				{
				}

				Console.Error.WriteLine("[Error]");
				Console.Error.WriteLine("\t" + exceptionMessage);
				exitCode = JobStatus.Jobstatus.FinishedWithErrors.ToString();
				return;
			}

			Console.WriteLine("[Job Execution State]");
			Console.WriteLine("\tPrepare to execute step. Step sequence:" + mCurrentStepSequence);

			try
			{
				DirectoryInfo source = new DirectoryInfo(step.StepDetails[JobStepDetails.TagSourceFiles]);
				Debug.Assert(null != source);

				if(!source.Exists)
				{
					source.Create();
				}

				DirectoryInfo target = new DirectoryInfo(step.StepDetails[JobStepDetails.TagTarget]);
				Debug.Assert(null != target);

				if(!target.Exists)
				{
					target.Create();
				}

			}
			catch(ArgumentNullException e)
			{
				exceptionMessage = string.Format("Can not create work directory.\r\nJob ID:{0}.\r\n Step sequence:{1}.\r\nAUTOBAHN ERROR:{2}", mJobDefinition.JobId, step.StepSequence, e.Message);
			}
			catch(ArgumentException e)
			{
				exceptionMessage = string.Format("Can not create work directory.\r\nJob ID:{0}.\r\n Step sequence:{1}.\r\nAUTOBAHN ERROR:{2}", mJobDefinition.JobId, step.StepSequence, e.Message);
			}
			catch(DirectoryNotFoundException e)
			{
				exceptionMessage = string.Format("Can not create work directory.\r\nJob ID:{0}.\r\n Step sequence:{1}.\r\nAUTOBAHN ERROR:{2}", mJobDefinition.JobId, step.StepSequence, e.Message);
			}
			catch(IOException e)
			{
				exceptionMessage = string.Format("Can not create work directory.\r\nJob ID:{0}.\r\n Step sequence:{1}.\r\nAUTOBAHN ERROR:{2}", mJobDefinition.JobId, step.StepSequence, e.Message);
			}
			catch(System.Security.SecurityException e)
			{
				exceptionMessage = string.Format("Can not create work directory.\r\nJob ID:{0}.\r\n Step sequence:{1}.\r\nAUTOBAHN ERROR:{2}", mJobDefinition.JobId, step.StepSequence, e.Message);
			}

			// When a text log exists, the method returns right after logging; the console lines
			// below run only when the message went to the event log.
			if(string.Empty != exceptionMessage)
			{
				try
				{
					mErrorMessage = exceptionMessage;
					exitCode = JobStatus.Jobstatus.FinishedWithErrors.ToString();

					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Error);
					}
					else
					{
						AppendToFile(mLogFile, exceptionMessage);
						return;
					}
				}
				catch(Exception)
				{
				}

				Console.Error.WriteLine("[Error]");
				Console.Error.WriteLine("\t" + exceptionMessage);

				exceptionMessage = string.Empty;
			}
			else
			{
				Console.WriteLine("[Job Execution State]");
				Console.WriteLine("\tWork directories are created");

				StepType stepType = StepDefinitionSet.Get(step.StepType);
				
				if(null == stepType)
				{
					exceptionMessage = "[Missing StepType] In JobExecutionThreadMethod.ExecuteStep.";
					exitCode = JobStatus.Jobstatus.FinishedWithErrors.ToString();

					try
					{
						mErrorMessage = exceptionMessage;
						if(string.Empty == mLogFile)
						{
							EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Error);
						}
						else
						{
							AppendToFile(mLogFile, exceptionMessage);
							return;
						}
					}
					catch(Exception)
					{
					}

					Console.Error.WriteLine("[Error]");
					Console.Error.WriteLine("\t" + exceptionMessage);

					return;
				}
				
				process = stepType[StepType.Command] as string;

				if(null == process)
				{
					exceptionMessage = "[Invalid StepType] In JobExecutionThreadMethod.ExecuteStep.";
					exitCode = JobStatus.Jobstatus.FinishedWithErrors.ToString();

					try
					{
						mErrorMessage = exceptionMessage;
						if(string.Empty == mLogFile)
						{
							EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Error);
						}
						else
						{
							AppendToFile(mLogFile, exceptionMessage);
						}
					}
					catch(Exception)
					{
					}

					Console.Error.WriteLine("[Error]");
					Console.Error.WriteLine("\t" + exceptionMessage);

					return;
				}

				process.Trim();
				// The command is split at its first space into the executable and the argument
				// template, and a command without a space is rejected. With
				// %AUTOBAHNROOT%\bin\tool.exe -job %TEMPJOBFILE%, the executable is
				// %AUTOBAHNROOT%\bin\tool.exe and the arguments keep their leading space. An
				// executable path that contains a space is split inside the path.
				pos = process.IndexOf(" ");
				if(0 > pos)
				{
					exceptionMessage = "[Invalid StepType] In JobExecutionThreadMethod.ExecuteStep.";
					exitCode = JobStatus.Jobstatus.FinishedWithErrors.ToString();

					try
					{
						mErrorMessage = exceptionMessage;
						if(string.Empty == mLogFile)
						{
							EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Error);
						}
						else
						{
							AppendToFile(mLogFile, exceptionMessage);
							return;
						}
					}
					catch(Exception)
					{
					}

					Console.Error.WriteLine("[Error]");
					Console.Error.WriteLine("\t" + exceptionMessage);

					return;
				}

				processArgs = process.Substring(pos);
				process = process.Substring(0, pos);

				// The temporary step file is written before the command is formatted; only its
				// file name, not its folder, replaces %TEMPJOBFILE%.
				tempStepFile = CreateTempStepFile(step);
				Console.WriteLine("[Job Execution State]");
				Console.WriteLine("\tTemporary step file:" + tempStepFile);
				process = FormatCommand(process);//给路径扩展 加配置文件里气的路径
				// The arguments end with a fixed literal followed by JobSource, read through the
				// public property, which parses a fresh copy of the definition on each read.
				processArgs = FormatCommandArgs(processArgs, Path.GetFileName(tempStepFile)) + " {||A/?/?A?A??AA?A/A*||} " + this.JobDefinition.JobSource;

				Console.WriteLine("[Job Execution State]");
				Console.WriteLine("\tExecutable name:" + process + ".\r\n\tCommand arguments:" + processArgs);

				mLogInfo = string.Empty;

				DirectoryInfo sourceFolder = new DirectoryInfo(step.StepDetails[JobStepDetails.TagSourceFiles]);
				// The source listing is taken before the process starts and is later compared with
				// the target folder for the CSV rows.
				FileInfo[] sourceList = sourceFolder.GetFiles("*.*",SearchOption.AllDirectories);
				//produce the csv log file

				csv = DateTime.Now.ToString() + ",";// record the time string.
				st = csv;
				// tmpDate marks the step start; GetCSVContents uses it to choose which source
				// files get FALSE rows when the target stays empty.
				tmpDate = System.DateTime.Now;
				
				try
				{
					using(mProcess = new Process())
					{
						Debug.Assert(null != mProcess);
						mProcess.StartInfo.FileName = process;
						mProcess.StartInfo.Arguments = processArgs;
						mProcess.StartInfo.Verb = "Open";
						mProcess.StartInfo.CreateNoWindow = true;// no window open with no need to write error message
						mProcess.StartInfo.RedirectStandardOutput = true;// redirect the standard output.
						// UseShellExecute must be false for standard output and standard error to
						// be redirected.
						mProcess.StartInfo.UseShellExecute = false;
						mProcess.StartInfo.RedirectStandardError = true; // Capture the standard error
						mProcess.Start();
						
						// Start a new thread to capture the standard error while the standard output is captured in the current thread
						Thread errorThread = new Thread(new ThreadStart(CaptureStepError));
						Debug.Assert(null != errorThread);
						// Reading standard error on its own thread keeps the child from blocking
						// on a full error pipe while this thread waits for output lines.
						errorThread.Start();

						// Capture the standard output
						using(StreamReader outputReader = mProcess.StandardOutput)
						{
							Debug.Assert(null != outputReader);

							string output = string.Empty;
							int jobStepCount = 0;

							
							try
							{
								// JobSteps is needed only for the progress notifications. When it
								// is not a number the step fails and, with a text log, the method
								// returns before the process output is read.
								jobStepCount = int.Parse(mJobDefinition.JobSteps);
							}
							catch(FormatException e)
							{
								exceptionMessage = string.Format("Wrong format found in job definition. Job ID:{0}. Step Sequence:{1}. AUTOBAHN ERROR:{2}", mJobDefinition.JobId, step.StepSequence, e.Message);
								exitCode = JobStatus.Jobstatus.FinishedWithErrors.ToString();

								try
								{
									mErrorMessage = exceptionMessage;
									if(string.Empty == mLogFile)
									{
										EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Error);
									}
									else
									{
										AppendToFile(mLogFile, exceptionMessage);
										return;
									}
								}
								catch(Exception)
								{
								}

								exceptionMessage = string.Empty;
							}

							while(true)
							{
								// Call StreamReader.ReadLine() to block the current thread if the buffer does not contain any data. Then the thread will sleep until new data comes.
								// It may cause a potential ThreadAbortException when the thread is interrupted to sleep.
								output = outputReader.ReadLine();

								if(null == output)
								{
									break;
								}
								else
								{
									// Each output line goes to the text log and is raised as a
									// progress notification that neither stops the step nor
									// finishes the job.
									AppendToFile(mLogFile, output);
									NotifyJobStatus(mJobDefinition.JobId, output, jobStepCount, mCurrentStepSequence, true, false, JobStatus.Jobstatus.FinishedOK.ToString(), false);
									
									// A stop check follows every line: once the flag is set, the
									// process tree is killed, the job marked Stopped, and the step
									// ends with FinishedWithWarnings. A silent process is checked
									// only when it writes its next line or exits.
									if(StopJobExecution(mProcess, JobStatus.Jobstatus.FinishedWithWarnings.ToString()))
									{
										exitCode = JobStatus.Jobstatus.FinishedWithWarnings.ToString();
										break;
									}
									
									if(output.StartsWith("Exit Code : "))
									{
										string exitCodeString = output.Substring("Exit Code : ".Length);
										int temp = 0;

										try
										{
											temp = int.Parse(exitCodeString);
										}
										catch
										{
										}
									}
								}
								
								// A 10 ms pause follows each line.
								Thread.Sleep(10);
							}
						}

						// Make sure the error thread exity normally
						errorThread.Join();
						// Joining first ensures every error line is in the log before the exit
						// code is judged.
						mProcess.WaitForExit();
						
						// Any nonzero exit code fails the step, whatever the output said, unless StopJob
						// ended the process.
						if(0 != mProcess.ExitCode && !mStopFlag)
						{
							exitCode = JobStatus.Jobstatus.FinishedWithErrors.ToString();
							AppendToFile(mLogFile, "Error Exit Code : " + mProcess.ExitCode);
						}
						// CSV rows are added only when the process ran to its end; a thrown
						// exception skips them.
						GetCSVContents(csv, step, sourceList,tmpDate);

					}
				}
				catch(ThreadAbortException)
				{
					// An abort during the read, raised by StopJobExecution or removeThread, is
					// logged as a service-stop warning; exitCode keeps the value it had.
					AppendToFile(mLogFile, stopMessage);
				}
				catch (Win32Exception e)
				{
					exceptionMessage = string.Format("Error occurs when staring process to execute job step.\r\n Job ID:{0}\r\nStep sequence:{1}\r\n Executable name:{2}\r\n Executable arguments:{3}\r\nAUTOBAHN ERROR:{4}", mJobDefinition.JobId, step.StepSequence, process, processArgs, e.Message);
				}
				catch(Exception e)
				{
					exceptionMessage = string.Format("Error occurs when staring process to execute job step.\r\n Job ID:{0}\r\nStep sequence:{1}\r\n Executable name:{2}\r\n Executable arguments:{3}\r\nAUTOBAHN ERROR:{4}", mJobDefinition.JobId, step.StepSequence, process, processArgs, e.Message);
				}

				// Start and read failures fail the step and are logged, and mErrorMessage keeps
				// the text for the final report.
				if(string.Empty != exceptionMessage)
				{
					try
					{
						mErrorMessage = exceptionMessage;
						exitCode = JobStatus.Jobstatus.FinishedWithErrors.ToString();

						if(string.Empty == mLogFile)
						{
							EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Error);
						}
						else
						{
							AppendToFile(mLogFile, exceptionMessage);
						}
					}
					catch(Exception)
					{
					}

					Console.Error.WriteLine(exceptionMessage);
				}
			}
		}

		/// <summary>
		/// Sends the error mail with SMTP settings from the configuration and addresses from the
		/// job. %JOBNAME% and %JOBID% in the title and %LOGFILE% in the body are replaced
		/// case-sensitively; the title Job %JOBID% failed, for job 42, becomes Job 42 failed. Any
		/// exception while sending returns false.
		/// </summary>
		private static bool SendEmail(JobDefinition jobDefinition, string logFilePath)
		{
			string outgoingMailServerName = ConfigSetting.GetServerName();
			string outgoingMailServerPort = ConfigSetting.GetServerPort();
			string outgoingMailServerUserId = ConfigSetting.GetUserName();
			string outgoingMailServerPwd = ConfigSetting.GetPassword();

			SendMail SMTPSend = new SendMail();
			SMTPSend.ServerName = outgoingMailServerName;
			SMTPSend.ServerPort = outgoingMailServerPort;
			SMTPSend.UserName = outgoingMailServerUserId;
			SMTPSend.ServerPwd = outgoingMailServerPwd;
			SMTPSend.FromEmail = jobDefinition.FromEmail;
			SMTPSend.ToEmail = jobDefinition.ToEmail;
			string emailTitle = string.Empty;
			emailTitle = jobDefinition.EmailTitle;

			if(-1 < emailTitle.IndexOf("%JOBNAME%"))
			{
				emailTitle = emailTitle.Replace("%JOBNAME%", jobDefinition.JobName);
			}

			if(-1 < emailTitle.IndexOf("%JOBID%"))
			{
				emailTitle = emailTitle.Replace("%JOBID%", jobDefinition.JobId);
			}

			SMTPSend.EmailTitle = emailTitle;

			string messageBody = string.Empty;
			messageBody = jobDefinition.EmailMessage;

			if(-1 < messageBody.IndexOf("%LOGFILE%"))
			{
				messageBody = messageBody.Replace("%LOGFILE%", logFilePath);
			}
			
			SMTPSend.EmailMessage = messageBody;
			try
			{
				return SMTPSend.SendTheMail();
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Recreates the folder tree under dirInfo as empty folders under parent, depth first,
		/// pausing 50 ms before each level and each created folder; files are not copied.
		/// </summary>
		private void CreateDirStructure(DirectoryInfo dirInfo, DirectoryInfo parent)
		{
			Thread.Sleep(50);

			if(dirInfo.Exists)
			{
				DirectoryInfo[] subDirs = dirInfo.GetDirectories();
				for (int i = 0; i < subDirs.Length; i++)
				{
					if (string.Empty != subDirs[i].Name)
					{
						DirectoryInfo subDir = parent.CreateSubdirectory(subDirs[i].Name);
						if (null != subDir)
						{
							Thread.Sleep(50);
							CreateDirStructure(subDirs[i], subDir);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs after every step, failed or not. It deletes the temporary step file unless RunModel
		/// contains DEBUG, then removes one instance of the step type from StepTypeStateSet,
		/// whatever the type's Multithread setting.
		/// </summary>
		private void FinishStepExecution(JobStep step, string tempStepFile, string exitCode)
		{
			if(RunModel.ToUpper().IndexOf("DEBUG") < 0 && string.Empty != tempStepFile)
			{
				File.Delete(tempStepFile);
			}

			if(!StepTypeStateSet.Lock())
			{
				string message = "[StepTypeStateSet] Failed to call StepTypeStateSet.Lock in JobExecutionThreadMethod.FinishStepExecution";

				try
				{
					mErrorMessage = message;
					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, EventLogEntryType.Error);
					}
					else
					{
						AppendToFile(mLogFile, message);
					}
				}
				catch(Exception)
				{
				}

				Console.Error.WriteLine(message);
				
				return;
			}
			StepTypeStateSet.RemoveStepTypeInstance(step.StepType);
			StepTypeStateSet.Unlock();
		}

		/// <summary>
		/// Acts only when the stop flag is set: it marks the job Stopped, runs FinishJobExecution
		/// with the given exit code and aborts the current thread, all while holding the instance
		/// lock.
		/// </summary>
		private void StopJobExecution(string exitCode)
		{
			lock(this)
			{
				if(mStopFlag)
				{
					UpdateJobStatus(mJobDefinition, JobStateValue.Stopped, mLogFile, mCSVLogFile);
					FinishJobExecution(mJobDefinition, exitCode);

					Thread.CurrentThread.Abort();
				}
			}
		}

		/// <summary>
		/// Unconditional variant used after fatal errors: it marks the job Error, runs
		/// FinishJobExecution so the registration is released, then aborts the current thread.
		/// </summary>
		private void StopJobExecutionOnException(string exitCode)
		{
			UpdateJobStatus(mJobDefinition, JobStateValue.Error, mLogFile, mCSVLogFile);
			FinishJobExecution(mJobDefinition, exitCode);
			
			Thread.CurrentThread.Abort();
		}

		/// <summary>
		/// When the flag is set, kills the step's process tree, marks the job Stopped and returns
		/// true; kill failures are logged but still count as stopped. With the flag clear it does
		/// nothing and returns false.
		/// </summary>
		private bool StopJobExecution(Process process, string exitCode)
		{
			bool stopped = false;
			string message = string.Empty;

			lock(this)
			{
				if(mStopFlag)
				{
					try
					{
						KillProcessAndChildren(process.Id);
					}
					catch(Win32Exception e)
					{
						message = string.Format("Failed to kill the process before stopping job execution. File name:{0}. Job ID:{1}. AUTOBAHN ERROR:{2}", process.StartInfo.FileName, mJobDefinition.JobId, e.Message);
					}
					catch(SystemException e)
					{
						message = string.Format("Failed to kill the process before stopping job execution. File name:{0}. Job ID:{1}. AUTOBAHN ERROR:{2}", process.StartInfo.FileName, mJobDefinition.JobId, e.Message);
					}
					catch(Exception e)
					{
						message = string.Format("Failed to kill the process before stopping job execution. File name:{0}. Job ID:{1}. AUTOBAHN ERROR:{2}", process.StartInfo.FileName, mJobDefinition.JobId, e.Message);
					}

					if(string.Empty != message)
					{
						try
						{
							if(string.Empty == mLogFile)
							{
								EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, EventLogEntryType.Error);
							}
							else
							{
								AppendToFile(mLogFile, message);
							}
						}
						catch(Exception)
						{
						}
					}

					stopped = true;
					UpdateJobStatus(mJobDefinition, JobStateValue.Stopped, mLogFile, mCSVLogFile);
				}
			}

			return stopped;
		}

		/// <summary>
		/// Returns the job's status loaded from job_status_{id}.xml, or null when the file cannot
		/// be loaded.
		/// </summary>
		private JobStatus LoadJobStatus(string jobId)
		{
			string statusFilePath = string.Empty;
			JobStatus status = null;

			statusFilePath = Path.Combine(ConfigSetting.GetJobStatusDir(), string.Format("job_status_{0}.xml",jobId));
			status = new JobStatus();
			Debug.Assert(null != status);

			if(!status.Load(statusFilePath))
			{
				status = null;
			}

			return status;
		}

		/// <summary>
		/// Runs on the helper thread started by ExecuteStep and copies each line of the step's
		/// standard error into the text log until the stream ends. The named mutex in AppendToFile
		/// serializes these writes with the output lines written by the step thread.
		/// </summary>
		private void CaptureStepError()
		{
			int jobStepCount = 0;

			try
			{
				jobStepCount = int.Parse(mJobDefinition.JobSteps);
			}
			catch(FormatException e)
			{
				string message = string.Format("Wrong format found in job definition. Job ID:{0}. Step Sequence:{1}. AUTOBAHN ERROR:{2}", mJobDefinition.JobId, mCurrentStepSequence, e.Message);

				try
				{
					mErrorMessage = message;
				if(string.Empty == mLogFile)
				{
					EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, EventLogEntryType.Error);
				}
				else
				{
					AppendToFile(mLogFile, message);
				}
				}
				catch(Exception)
				{
				}
				
				message = string.Empty;
			}
			
			using(StreamReader errorReader = mProcess.StandardError)
			{
				string output = string.Empty;
				while(true)
				{
					// Call StreamReader.ReadLine() to block the current thread if the buffer does not contain any data. Then the thread will sleep until new data comes.
					// It may cause a potential ThreadAbortException when the thread is interrupted to sleep.
					output = errorReader.ReadLine();
					if(null != output)
					{
						AppendToFile(mLogFile, output);
					}
					else
					{
						// No more data to read
						// No need to sleep any more
						break;
					}
					
					Thread.Sleep(10);
				}
			}
		}

		/// <summary>
		/// Appends one line to a file and does nothing for an empty path. A named mutex built from
		/// the file name without extension serializes writers across threads and processes, so
		/// job7.txt and job7.csv share the mutex job7. FileShare.ReadWrite lets others read the
		/// file meanwhile, and write errors are recorded in mErrorMessage and reported to the text
		/// log or the event log.
		/// </summary>
		private void AppendToFile(string filePath, string content)
		{
			string exceptionMessage = string.Empty;

			if(string.Empty == filePath)
			{
				return;
			}

			Mutex mutex = new Mutex(false, Path.GetFileNameWithoutExtension(filePath));
			Debug.Assert(null != mutex);

			if(!mutex.WaitOne())
			{
				exceptionMessage = "[Mutex] In JobExecutionThreadMethod.AppendToFile. Failed to call WaitOne on mutex.";

				try
				{
					mErrorMessage = exceptionMessage;
					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Error);
					}
					else
					{
						AppendToFile(mLogFile, exceptionMessage);
					}
				}
				catch(Exception)
				{
				}

				Console.Error.WriteLine("[Error]");
				Console.Error.WriteLine("\t" + exceptionMessage);
				return;
			}

			try
			{
				using(FileStream fs = new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
				{
            			Debug.Assert(null != fs);

					using(StreamWriter sw = new StreamWriter(fs))
					{
                			Debug.Assert(null != sw);

						sw.WriteLine(content);

						sw.Close();
					}
				}
			}
			catch(IOException e)
			{
				exceptionMessage = "[IOException] In JobExecutionThreadMethod.AppendToFile. AUTOBAHN ERROR:" + e.Message;
			}
			catch(ObjectDisposedException e)
			{
				exceptionMessage = "[ObjectDisposedException] In JobExecutionThreadMethod.AppendToFile. AUTOBAHN ERROR:" + e.Message;
			}
			catch(Exception e)
			{
				exceptionMessage = "[ObjectDisposedException] In JobExecutionThreadMethod.AppendToFile. AUTOBAHN ERROR:" + e.Message;
			}

			// The mutex is released after the write whether or not it failed, since the handlers
			// above swallow the exception.
			mutex.ReleaseMutex();

			if(string.Empty != exceptionMessage)
			{
				try
				{
					mErrorMessage = exceptionMessage;
					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Error);
					}
					else
					{
						AppendToFile(mLogFile, exceptionMessage);
					}
				}
				catch(Exception)
				{
				}

				Console.Error.WriteLine("[Error]");
				Console.Error.WriteLine("\t" + exceptionMessage);
			}
		}

		/// <summary>
		/// Returns the text log path for this run, creating its folder and an empty file marked
		/// NotContentIndexed. Without JobLogFile the path is logs\{jobid}\{timestamp}.txt under the
		/// root directory. A JobLogFile containing %TIMESTAMP% gets the timestamp substituted, and
		/// any other JobLogFile is used as given. Any failure returns an empty string, which sends
		/// later messages to the event log.
		/// </summary>
		private string CreateLogFile(JobDefinition jobDef)
		{
			string logFileFolder = ConfigSetting.GetRootDir();
			string logFilePath = logFileFolder;
			string exceptionMessage = string.Empty;

			if(null == jobDef)
			{
				return string.Empty;
			}

            if (null == jobDef.JobLogFile || string.Empty == jobDef.JobLogFile.Trim())
            {
                DateTime now = System.DateTime.Now;
                // The timestamp is yyyyMMddHHmmss followed by the three digits of the millisecond:
                // 47 ms gives 0, 4 and 7, so the name ends in 047.txt.
                string fileName = string.Format(now.ToString("yyyyMMddHHmmss") + "{0}{1}{2}.txt", now.Millisecond / 100, (now.Millisecond % 100) / 10, (now.Millisecond % 100) % 10);

                try
				{
					logFilePath = Path.Combine(logFilePath, "logs");
					logFilePath = Path.Combine(logFilePath, jobDef.JobId);
					if(!Directory.Exists(logFilePath))
					{
						Directory.CreateDirectory(logFilePath);
					}
					logFilePath = Path.Combine(logFilePath, fileName);
				}
				catch(DirectoryNotFoundException e)
				{
					exceptionMessage = "[DirectoryNotFoundException] In JobExecutionThreadMethod.CreateLogFile. AUTOBAHN ERROR:" + e.Message;
				}
				catch(Exception e)
				{
					exceptionMessage = "[Exception] 2561 In JobExecutionThreadMethod.CreateLogFile. AUTOBAHN ERROR:" + e.Message;
				}
            }
            else
            {
                if (-1 < jobDef.JobLogFile.IndexOf("%TIMESTAMP%"))
                {
                    DateTime now = System.DateTime.Now;
                    string fileName = string.Format(now.ToString("yyyyMMddHHmmss") + "{0}{1}{2}", now.Millisecond / 100, (now.Millisecond % 100) / 10, (now.Millisecond % 100) % 10);

                    try
					{
					DirectoryInfo parent = null;
                    logFilePath = jobDef.JobLogFile.Replace("%TIMESTAMP%", fileName);
					parent = Directory.GetParent(logFilePath);
					if(!parent.Exists)
					{
						parent.Create();
					}
					}
					catch(DirectoryNotFoundException e)
					{
						exceptionMessage = "[DirectoryNotFoundException] In JobExecutionThreadMethod.CreateLogFile. AUTOBAHN ERROR:" + e.Message;
					}
					catch(Exception e)
					{
						exceptionMessage = "[Exception] 2590 In JobExecutionThreadMethod.CreateLogFile. AUTOBAHN ERROR:" + e.Message + "/" + e.StackTrace;
					}
				}
				else
				{
					string logFileFolderPath = Directory.GetParent(jobDef.JobLogFile).FullName;

					if(!Directory.Exists(logFileFolderPath))
					{
						try
						{
							Directory.CreateDirectory(logFileFolderPath);
							logFilePath = jobDef.JobLogFile;
						}
						catch(Exception e)
						{
							logFilePath = "";
							exceptionMessage = "[Exception] 2609 In JobExecutionThreadMethod.CreateLogFile. AUTOBAHN ERROR:" + e.Message + "/" + e.StackTrace;
						}

					}
					else
					{
						logFilePath = jobDef.JobLogFile;
					}
                }
            }

			if(!File.Exists(logFilePath))
			{
				try
				{
					using(FileStream fs = File.Create(logFilePath))
					{
						if(null != fs)
						{
							fs.Close();
						}
					}

					// When creating the log file, set the file attributes so that the file will not be indexed by SharePoint.
					File.SetAttributes(logFilePath, FileAttributes.NotContentIndexed);
				}
				catch(Exception e)
				{
					exceptionMessage = "[Exception] 2635 In JobExecutionThreadMethod.CreateLogFile. AUTOBAHN ERROR:" + e.Message + "/" + e.StackTrace;
				}
			}

			if(string.Empty != exceptionMessage)
			{
				try
				{
					mErrorMessage = exceptionMessage;

					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Error);
					}
					else
					{
						AppendToFile(mLogFile, exceptionMessage);
					}
				}
				catch(Exception)
				{
				}

				Console.Error.WriteLine(exceptionMessage);
				return string.Empty;
			}
			return logFilePath;
		}

		/// <summary>
		/// Same path rules as CreateLogFile, with a .csv extension for the default name. Here,
		/// though, creating the empty file is not inside a try, so a failure there propagates to
		/// Run's handler, and a failure writing the error report is rethrown wrapped in a new
		/// Exception.
		/// </summary>
		private string CreateCSVLogFile(JobDefinition jobDef)
		{
			string logFileFolder = ConfigSetting.GetRootDir();
			string logFilePath = logFileFolder;
			string exceptionMessage = string.Empty;

			if(null == jobDef)
			{
				return string.Empty;
			}

			if(null == jobDef.JobCSVLogFile || string.Empty == jobDef.JobCSVLogFile.Trim())
			{
				DateTime now = System.DateTime.Now;
				string fileName = string.Format(now.ToString("yyyyMMddHHmmss") + "{0}{1}{2}.csv", now.Millisecond/100, (now.Millisecond % 100)/10, (now.Millisecond%100)%10);

                try
				{
					logFilePath = Path.Combine(logFilePath, "logs");
					logFilePath = Path.Combine(logFilePath, jobDef.JobId);
					if(!Directory.Exists(logFilePath))
					{
						Directory.CreateDirectory(logFilePath);
					}
					logFilePath = Path.Combine(logFilePath, fileName);
            }
                catch(DirectoryNotFoundException e)
			{
					exceptionMessage = "[DirectoryNotFoundException] In JobExecutionThreadMethod.CreateLogFile. AUTOBAHN ERROR:" + e.Message;
				}
				catch(Exception e)
				{
					exceptionMessage = "[Exception] 2704 In JobExecutionThreadMethod.CreateLogFile. AUTOBAHN ERROR:" + e.Message + "/" + e.StackTrace;
				}
			}
			else
			{
				if(-1 < jobDef.JobCSVLogFile.IndexOf("%TIMESTAMP%"))
				{
					DateTime now = System.DateTime.Now;
					string fileName = string.Format(now.ToString("yyyyMMddHHmmss") + "{0}{1}{2}", now.Millisecond/100, (now.Millisecond % 100)/10, (now.Millisecond%100)%10);

                    try
					{
					DirectoryInfo parent = null;
					logFilePath = jobDef.JobCSVLogFile.Replace("%TIMESTAMP%", fileName);
					parent = Directory.GetParent(logFilePath);
					if(!parent.Exists)
					{
						parent.Create();
					}
					}
					catch(DirectoryNotFoundException e)
					{
						exceptionMessage = "[DirectoryNotFoundException] In JobExecutionThreadMethod.CreateLogFile. AUTOBAHN ERROR:" + e.Message;
				}
				catch(Exception e)
				{
						exceptionMessage = "[Exception] 2730 In JobExecutionThreadMethod.CreateLogFile. AUTOBAHN ERROR:" +  e.Message +  "/" + e.StackTrace;
					}
				}
				else
				{

					string logFileFolderPath = Directory.GetParent (jobDef.JobCSVLogFile).FullName; 
					if(!Directory.Exists(logFileFolderPath))
			{
						try
						{
							 Directory.CreateDirectory(logFileFolderPath);
							logFilePath = jobDef.JobCSVLogFile;
						}
						catch(Exception e)
						{
							logFilePath = string.Empty;
							exceptionMessage = "[DirectoryNotFoundException] In JobExecutionThreadMethod.CreateLogFile. AUTOBAHN ERROR:" +  e.Message;
						}
					
				}
				else
				{
						logFilePath = jobDef.JobCSVLogFile;
					}
				}
			}

			if(!File.Exists(logFilePath))
			{
				using(FileStream fs = File.Create(logFilePath))
				{
					if(null != fs)
					{
						fs.Close();
					}
				}

				// When creating the log file, set the file attributes so that the file will not be indexed by SharePoint.
				File.SetAttributes(logFilePath, FileAttributes.NotContentIndexed);
			}

			if(string.Empty != exceptionMessage)
			{
				try
				{
					mErrorMessage = exceptionMessage;

					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, exceptionMessage, EventLogEntryType.Error);
					}
					else
					{
						AppendToFile(mCSVLogFile, exceptionMessage);
					}
				}
				catch(Exception e)
				{
					string mess = "Write Event Log Error!";
					throw new Exception(mess + e);
				}

				Console.Error.WriteLine(exceptionMessage);
				return string.Empty;
			}

			return logFilePath;
		}



		/// <summary>
		/// Writes the step's settings to a GUID-named .xml file in the temp directory, so
		/// concurrent steps never share a file, and returns its path, or an empty string when the
		/// step type is missing. The root element is named by the step type's Wrapper setting and
		/// holds StepDetails.
		/// </summary>
		private string CreateTempStepFile(JobStep step)
		{
			string tempStepFileFolder = string.Empty;
			string tempStepFilePath = string.Empty;
			string fileContent = string.Empty;
			StepType stepType = null;

			tempStepFileFolder = ConfigSetting.GetTempDir();
			tempStepFilePath = Path.Combine(tempStepFileFolder, string.Format("{0}.xml", Guid.NewGuid().ToString()));

			stepType = StepDefinitionSet.Get(step.StepType);
			if(null == stepType)
			{
				string message = "[Missing StepType] In JobExecutionThreadMethod.CreateTempStepFile.";

				try
				{
					mErrorMessage = message;
					if(string.Empty == mLogFile)
					{
						EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, EventLogEntryType.Error);
					}
					else
					{
						AppendToFile(mLogFile, message);
					}
				}
				catch(Exception)
				{
				}

				Console.Error.WriteLine(message);
				return string.Empty;
			}

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			Debug.Assert(null != sb);
			
			using(System.IO.TextWriter sw = new StringWriter(sb))
			{
				Debug.Assert(null != sw);
				XmlTextWriter stepFileWriter = new XmlTextWriter(sw);
				Debug.Assert(null != stepFileWriter);

				stepFileWriter.Formatting = System.Xml.Formatting.Indented;
				stepFileWriter.WriteStartElement(stepType[StepType.Wrapper] as string);
				
				step.StepDetails.WriteTo(stepFileWriter, false);
				stepFileWriter.WriteEndElement();
				// The writer never emits a declaration, so one naming ISO8859-1 is prepended, and
				// the file is written in ISO-8859-1 to match it.
				fileContent = "<?xml version=\"1.0\" encoding=\"ISO8859-1\"?>";
				fileContent += sb.ToString();
				stepFileWriter = null;
			}
			
			using(StreamWriter outFile = new StreamWriter(tempStepFilePath, false, System.Text.Encoding.GetEncoding("ISO-8859-1")))
			{
				Debug.Assert(null != outFile);
				outFile.Write(fileContent);
				outFile.Close();
			}

			File.SetAttributes(tempStepFilePath, FileAttributes.NotContentIndexed);
			
			return tempStepFilePath;
		}

		/// <summary>
		/// Replaces %AUTOBAHNROOT% and %AUTOBAHNTEMP% with the configured root and temp folders;
		/// the placeholders are case-sensitive.
		/// </summary>
		private string FormatCommand(string command)
		{
			command = command.Replace("%AUTOBAHNROOT%", ConfigSetting.GetRootDir());
			return command.Replace("%AUTOBAHNTEMP%", ConfigSetting.GetTempDir());
		}

		/// <summary>
		/// Applies the same folder placeholders, then replaces %TEMPJOBFILE% with the step file's
		/// name.
		/// </summary>
		private string FormatCommandArgs(string commandArgs, string jobFileName)
		{
			commandArgs = FormatCommand(commandArgs);
			return commandArgs.Replace("%TEMPJOBFILE%", jobFileName);
		}

		/// <summary>
		/// Packs the arguments into a JobExecutionStatusEventArgs and fires it through
		/// AutobahnService.JobExecutive; with no executive set, nothing is raised. HasParallelJob
		/// is true only when RunModel is exactly isparallel.
		/// </summary>
		private void NotifyJobStatus(string jobId, string logInfo, int jobStepsCount, int stepSequence, bool stepStarted, bool stepStopped, string exitCode, bool jobFinished)
		{
			JobExecutionStatusEventArgs eventArgs = new JobExecutionStatusEventArgs();
			Debug.Assert(null != eventArgs);
			eventArgs.JobID = jobId;
			eventArgs.LogInfo = logInfo;
			eventArgs.JobStepsCount = jobStepsCount;
			eventArgs.StepSequence = stepSequence;
			eventArgs.StepStarted = stepStarted;
			eventArgs.StepStopped = stepStopped;
			eventArgs.ExitCode = exitCode;
			eventArgs.JobFinished = jobFinished;
            if (mRunModel == "isparallel")
                eventArgs.HasParallelJob = true;
            else
                eventArgs.HasParallelJob = false;
			Console.WriteLine("[Job Execution State]");
			Console.WriteLine("\tNotifyJobStatus");
            if (null != AutobahnService.JobExecutive)
            {
                AutobahnService.JobExecutive.FireEvent(eventArgs);
            }
		}

		/// <summary>
		/// Builds a new file name from a template. The title is everything before the last dot and
		/// the extension everything after it, so scan.page1.pdf with %FILENAME%_%TIMESTAMP%.%EXT%
		/// becomes scan.page1_, then the 17-digit timestamp, then .pdf. A name without a dot keeps
		/// the whole name as title with an empty extension. A template without %FILENAME% gives
		/// every file the same name.
		/// </summary>
		private string rename(string oldName, string renameType)
		{

			string name = oldName;
			string[] nameArr = name.Split('.');//先获取点之前的文件名，再获取然后和timestamp之后的结尾拼接，EXT直接用。
			string title = string.Empty;//前面部分
			string ext = string.Empty;//后面部分
			DateTime now = System.DateTime.Now;
			string timeStamp = string.Format(now.ToString("yyyyMMddHHmmss") + "{0}{1}{2}", now.Millisecond / 100, (now.Millisecond % 100) / 10, (now.Millisecond % 100) % 10);

			if (nameArr.Length > 1)
			{
				title = "";
				for (int i = 0; i < nameArr.Length; i++)
				{
					if (i < nameArr.Length - 1)
					{
						if (i > 0)
						{
							title = title + "." + nameArr[i];
						}
						else
						{
							title = title + nameArr[i];
						}
					}
				}

				ext = nameArr[nameArr.Length - 1];
			}
			else
			{
				title = oldName;
				ext = "";
			}

			String newName = renameType;
			if (renameType.IndexOf("%FILENAME%") > -1)
			{
				newName = newName.Replace("%FILENAME%", title);
			}

			if (renameType.IndexOf("%TIMESTAMP%") > -1)
			{
				newName = newName.Replace("%TIMESTAMP%", timeStamp);
			}

			if (renameType.IndexOf("%EXT%") > -1)
			{
				newName = newName.Replace("%EXT%", ext);
			}

			return newName;
		}

		/// <summary>
		/// Copies the files directly in sourceDir into destDir under names built by rename,
		/// overwriting existing ones. With includeSubDirs, each subfolder is created under destDir
		/// and copied by CopyDir. destDir must already exist.
		/// </summary>
		private void RenameCopyDirectory(string sourceDir, string destDir, bool includeSubDirs, string renameType)
		{
			Console.WriteLine("[Job Execution State]");
			Console.WriteLine("\tCopying directory. Source directory:" + sourceDir + ". Target directory:" + destDir);

			string[] fileList = Directory.GetFiles(sourceDir);
			if (fileList != null && 0 < fileList.Length)
			{
				for (int i = 0; i < fileList.Length; i++)
				{
					Console.WriteLine("[Job Execution State]");
					Console.WriteLine("\t" + fileList[i]);
					File.Copy(fileList[i], Path.Combine(destDir, rename(Path.GetFileName(fileList[i]), renameType)), true);
				}
			}

			if (includeSubDirs)
			{
				string[] subDirList = Directory.GetDirectories(sourceDir);
				if (subDirList != null && 0 < subDirList.Length)
				{
					string subDir = string.Empty;
					for (int i = 0; i < subDirList.Length; i++)
					{
						Console.WriteLine("[Job Execution State]");
						Console.WriteLine("\t" + subDirList[i]);
						// The subfolder's name relative to sourceDir, with leading separators
						// trimmed so Path.Combine appends it to destDir.
						subDir = subDirList[i].Substring(sourceDir.Length);
						subDir = subDir.TrimStart(new char[]{'\\', '/'});
						subDir = Path.Combine(destDir, subDir);
						Directory.CreateDirectory(subDir);

						CopyDir(subDirList[i], subDir, renameType); 


					}
				}
			}
		}


		/// <summary>
		/// Sets every file's attributes to Normal, clearing read-only and hidden flags, and
		/// recurses into subfolders when includeSubDirs is true. A single too-long file path is
		/// passed over, and a too-long folder listing ends the call without visiting subfolders.
		/// Any other failure is notified and ends the job through StopJobExecutionOnException.
		/// </summary>
		private void removeAttribute(string sourceDir, bool includeSubDirs)
		{

			String warnning = "The file path is : ";
			String att = "The file path you you are trying to process is has a lenght greater than 259, the file path is : ";
			string SourceDir = string.Empty;

			Console.WriteLine("[Job Execution State]");
			Console.WriteLine("\tRemove the attribute of  Source directory:" + sourceDir);

			string ss = string.Empty;

			try
			{
				string[] fileList = Directory.GetFiles(sourceDir);
				if (fileList != null && 0 < fileList.Length)
				{
					for (int i = 0; i < fileList.Length; i++)
					{
						try
						{
							Console.WriteLine("[Job Execution State]");
							Console.WriteLine("\t" + fileList[i]);
							// ss keeps the last path handled so the failure notification can name
							// it.
							ss = Path.Combine(sourceDir, Path.GetFileName(fileList[i]));
							File.SetAttributes(Path.Combine(sourceDir, Path.GetFileName(fileList[i])), FileAttributes.Normal);
						}
						catch (PathTooLongException)
						{
						}
					}
				}
			}
			catch (PathTooLongException)
			{
				return;
			}
			catch (Exception e)
			{
				NotifyJobStatus(mJobDefinition.JobId, e.Message + warnning + ss, 0, mCurrentStepSequence, true, false, JobStatus.Jobstatus.FinishedOK.ToString(), false);
				StopJobExecutionOnException(JobStatus.Jobstatus.FinishedWithErrors.ToString());
			}

			if (includeSubDirs)
			{
				string[] subDirList = Directory.GetDirectories(sourceDir);
				if (subDirList != null && 0 < subDirList.Length)
				{
					string subDir = string.Empty;
					for (int i = 0; i < subDirList.Length; i++)
					{
						Console.WriteLine("[Job Execution State]");
						Console.WriteLine("\t" + subDirList[i]);

						removeAttribute(subDirList[i], includeSubDirs);
					}
				}
			}
		}
		//产生CSV文件内容
		private void GetCSVContents(String startTime, JobStep step, FileInfo[] SourceFiles, DateTime CreateFileTime)
		{
			// Adds CSV rows for one step, only for the listed conversion step types. Each row
			// holds the step start, the source file, the matching target or a blank, the current
			// time, and TRUE or FALSE.
			bool getFile = false;
			String temptargetFile = string.Empty;
			DirectoryInfo targetFolder = new DirectoryInfo(step.StepDetails[JobStepDetails.TagTarget]);
			FileInfo[] targetList = targetFolder.GetFiles("*.*", SearchOption.AllDirectories);


			// 只用来记录需要源文件和目标对应，如减负，转图说明步骤和csv记录等
			if (step.StepType == "tifftopdf" || step.StepType == "ocrimagepdf" || step.StepType == "pdftotiff" || step.StepType == "pdfprops" ||
			step.StepType == "compresspdf" || step.StepType == "optimizepdf" || step.StepType == "extracttext" || step.StepType == "topdf" || 
			step.StepType == "extendedtifftopdf" || step.StepType == "extendedocrimagepdf")
			{
				// When the step produced no target files at all, only source files created at or
				// after the step start get a FALSE row.
				if (SourceFiles.Length > 0 && targetList.GetLength(0) == 0)
				{
					foreach(FileInfo sourceFile in SourceFiles)
						{
						if (0 >= DateTime.Compare (CreateFileTime, sourceFile.CreationTime))
						{
							mCSVMessage = mCSVMessage + startTime + "," + sourceFile.FullName + ", ," + DateTime.Now.ToString() +  ",";
							// 没有对应的文件
							mCSVMessage += "FALSE\r\n";
						}

					}
						
				}
				else
				{
					foreach(FileInfo sourceFile in SourceFiles)
					{
						foreach(FileInfo targetFile in targetList)
						{
							// 如果目标文件跟源文件有对应，那么就要把CSV纪录进去
								if( targetFile.Name.Contains(sourceFile.Name.Substring(0,sourceFile.Name.Length-4)) )
							{
								temptargetFile = targetFile.FullName;
								getFile = true;
							}
						}
						if (getFile)
						{
							mCSVMessage = mCSVMessage + startTime + "," + sourceFile.FullName + "," + temptargetFile + "," + DateTime.Now.ToString() +  ",";
							mCSVMessage += "TRUE\r\n";
							getFile = false;
						}
						else
						{
							mCSVMessage = mCSVMessage + startTime + "," + sourceFile.FullName + ", ," + DateTime.Now.ToString() +  ",";
							// 没有对应的文件
							mCSVMessage += "FALSE\r\n";
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds one CSV row, marked File Name too long, for each name that the filtered copy found
		/// too long. Each name is appended directly to JobSource and to JobTarget, both read
		/// through the reparsing property, to form the two path columns.
		/// </summary>
		public void logCsv()
		{
			string str;
			if (mCopyFiles.LongFiles().Length >= 1)
			{
				string[] strArray = mCopyFiles.LongFiles();
				for (int i = 0; i < strArray.Length; i++)
				{
					str = strArray[i];
					mCSVMessage = string.Concat(new object[] { this.mCSVMessage, DateTime.Now.ToString(), ",", this.JobDefinition.JobSource, str, ",", this.JobDefinition.JobTarget, str, ",", DateTime.Now.ToString(), "," }) + "File Name too long\r\n";
				}
			}
		}

		/// <summary>
		/// Kills a process and all its descendants, children first, so none is left running when
		/// its parent dies. Children come from a WMI query on ParentProcessID. A process that has
		/// already exited makes GetProcessById or Kill throw, which is ignored. The process name is
		/// logged before the kill.
		/// </summary>
		private void KillProcessAndChildren(int pid)
		{    
			try
			{
			ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_Process Where ParentProcessID=" + pid);      
			ManagementObjectCollection moc = searcher.Get();    

			foreach (ManagementObject mo in moc)

			{        
				KillProcessAndChildren(Convert.ToInt32(mo["ProcessID"]));    
			}    
			}
			catch (NotImplementedException)
			{
				// No WMI (Mono): the kernel lists each thread's children; a process or thread that has ended is passed over.
				try
				{
				foreach (string task in Directory.GetDirectories("/proc/" + pid + "/task"))
					foreach (string child in File.ReadAllText(Path.Combine(task, "children")).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
						KillProcessAndChildren(int.Parse(child));
				}
				catch (IOException)
				{
				}
			}
			try
			{    
				Process proc = Process.GetProcessById(pid);
				AppendToFile(mLogFile,"Process killed Name : " + proc.ProcessName + " ID : " + pid);
				proc.Kill();
			}
			catch (ArgumentException)
			{    
			}
			catch (InvalidOperationException)
			{
			}
		}

        /// <summary>
        /// Recursively copies srcPath into aimPath, creating folders as needed; subfolder names are
        /// kept and only file names go through rename.
        /// </summary>
        public void CopyDir(string srcPath, string aimPath,string renType)
        {
            // 检查目标目录是否以目录分割字符结束如果不是则添加之
            if (aimPath[aimPath.Length - 1] != Path.DirectorySeparatorChar)
                aimPath += Path.DirectorySeparatorChar;
            // 判断目标目录是否存在如果不存在则新建之
            if (!Directory.Exists(aimPath))
                Directory.CreateDirectory(aimPath);
            // 得到源目录的文件列表，该里面是包含文件以及目录路径的一个数组
            string[] fileList = Directory.GetFileSystemEntries(srcPath);
            // 遍历文件列表
            foreach (string file in fileList)
            {
                //先当作目录处理如果存在这个目录就递归Copy该目录下面的文件

                if (Directory.Exists(file))
                    CopyDir(file, aimPath + Path.GetFileName(file),renType);
                // 否则直接Copy文件
                else
                {
                    // The existence test uses the original file name while the copy uses the
                    // renamed one: with the template %FILENAME%_x.%EXT%, a.pdf is copied to
                    // a_x.pdf unless a.pdf already exists in the target.
                    if (!File.Exists(aimPath + Path.GetFileName(file)))
                    {
                        File.Copy(file, aimPath + rename(Path.GetFileName(file), renType), true);
                    }
                }
            }
        }
    }
}
