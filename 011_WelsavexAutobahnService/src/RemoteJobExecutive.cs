using System;
using System.Threading;
using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Common.ShareObjects;
using Welsavex.Autobahn.Service.States;
using Welsavex.Autobahn.Service.Threads;

namespace Welsavex.Autobahn.Service
{
    /// <summary>
	/// This class represents the remote object by which the client communicates with the back end service
	/// </summary>
	public class RemoteJobExecutive : MarshalByRefObject, IRemoteJobExecutive
    {
        /// <summary>
        /// The subscriber list. Only the add and remove accessors below change it, and FireEvent
        /// reads it.
        /// </summary>
        private JobExecutionStatusEvent customEvent;

        public RemoteJobExecutive()
        {
        }

        /// <summary>
        /// Calls each subscriber on its own through BeginInvoke, because BeginInvoke throws on a
        /// delegate with more than one target. The caller does not wait for any handler to finish.
        /// </summary>
        public void FireEvent(JobExecutionStatusEventArgs args)
        {

            // With no subscribers, nothing is fired.
            if (customEvent != null)
            {

                Console.WriteLine("[Job Execution State]");
                Console.WriteLine("\tFireEvent");

                Delegate[] invokes = customEvent.GetInvocationList();

                foreach (JobExecutionStatusEvent t in invokes)
                {
                    t.BeginInvoke(this, args, null, null);
                    // Waits 5 ms after each dispatch, so the caller is held for roughly
                    // subscribers × 5 ms; 10 subscribers is about 50 ms.
                    Thread.Sleep(5);
                }
            }
        }

        /// <summary>
        /// Event through which the object communicates with other modules
        /// </summary>
        public event JobExecutionStatusEvent RemoteObjectEvent
        {
            // A compare-and-swap loop stands in for a lock. If another thread changed customEvent
            // between the read and the swap, the swap fails and the loop retries on the new list,
            // so no concurrent subscription is lost.
            add
            {
                JobExecutionStatusEvent prev;
                JobExecutionStatusEvent current = customEvent;
                do
                {
                    prev = current;
                    JobExecutionStatusEvent CombLocation =
                        (JobExecutionStatusEvent) Delegate.Combine(current, value);
                    // CompareExchange returns the value it found. The swap took effect only when
                    // that value equals prev.
                    current = Interlocked.CompareExchange(ref customEvent, CombLocation, current);
                } while (current != prev);
            }
            // Same retry loop as add. Removing a delegate that is not in the list leaves it
            // unchanged, and removing the last one sets it to null.
            remove
            {
                JobExecutionStatusEvent prev;
                JobExecutionStatusEvent current = customEvent;
                do
                {
                    prev = current;
                    JobExecutionStatusEvent RemvLocation =
                        (JobExecutionStatusEvent) Delegate.Remove(current, value);
                    current = Interlocked.CompareExchange(ref customEvent, RemvLocation, current);
                } while (current != prev);
            }
        }

        /// <summary>
		/// Stop a running job execution instance identified by job ID 
		/// </summary>
		/// <param name="jobID">
		/// The identifier of the job to be stopped
		/// </param>
		/// <returns>
		/// True if the execution is successfully stopped.
		/// </returns>
		public bool StopJob(string jobID)
        {

            // If the lock cannot be taken, nothing is stopped and false is returned. Every event
            // log write here is wrapped in an empty catch, so a logging failure never changes the
            // result.
            if (!JobExecutionThreadSet.Lock())
            {
                try
                {
                    System.Diagnostics.EventLog.WriteEntry(AutobahnService.SERVICE_NAME,
                        "Failed to call JobExecutionThreadSet.Lock in RemoteJobExecutive.StopJob");
                }
                catch (Exception)
                {
                }

                return false;
            }

            // stop the thread that executes the job with jobDef.JobId
            JobExecutionThreadSet.StopThread(jobID);

            // The lock is released before logging, so it is not held during the event log write.
            JobExecutionThreadSet.Unlock();

            try
            {
                System.Diagnostics.EventLog.WriteEntry(AutobahnService.SERVICE_NAME, "RemoteJobExecutive.StopJob() is called");
            }
            catch (Exception)
            {
            }

            // True means only that the lock was taken; it does not depend on whether StopThread
            // found a thread with that ID.
            return true;
        }


        /// <summary>
        /// Start an ad-hoc execution instance of the specified job
        /// </summary>
        /// <param name="jobID">
        /// The identifier of the job
        /// </param>
        /// <returns>
        /// True if the ad-hoc execution instance started successfully
        /// </returns>
        public bool ExecuteJob(string jobID, string runModel)
        {
            Console.WriteLine("[Job Execution State]");
            Console.WriteLine("\tPrepare to execute ad-hoc job:" + jobID);

            // Only jobs known to JobDefinitionSet can run this way. An unknown ID is logged as a
            // warning and returns false.
            Autobahn.Common.JobDefinition jobDef = JobDefinitionSet.Get(jobID);
            if (null == jobDef)
            {
                string eMsg = String.Format("The job to be executed does not exist. Job ID:{0}", jobID);
                try
                {
                    // log that the job failed to be executed
                    System.Diagnostics.EventLog.WriteEntry(AutobahnService.SERVICE_NAME, eMsg,
                        System.Diagnostics.EventLogEntryType.Warning);
                }
                catch (Exception)
                {
                }

                return false;
            }

            StartJob(jobDef, runModel);

            // StartJob skips a job that already has a running instance, so true does not prove
            // that a new run began.
            return true;
        }

        /// <summary>
        /// Start an ad-hoc execution instance of the specified job definition expressed with XML string
        /// The difference between this function and ExecuteJob is that the jobDef specified in this function contain a temporary job definition
        /// which will not be listed in UI. The specified job definition would not be written to any configure file
        /// </summary>
        /// <param name="jobDef">
        /// The XML string of the job definition
        /// </param>
        /// <returns>
        /// True if the ad-hoc execution instance started successfully
        /// </returns>
        public bool ExecuteTemporaryJob(string jobDef, string runModel)
        {
            Autobahn.Common.JobDefinition tempJobDef = new Autobahn.Common.JobDefinition();
            System.Diagnostics.Debug.Assert(null != tempJobDef);

            // A definition that fails to load is logged in full as an error, and nothing is
            // started.
            if (!tempJobDef.Load(jobDef))
            {
                string eMsg = String.Format("The job to be executed is NOT valid. Job definition:{0}\r\n", jobDef);
                try
                {
                    // log the failure
                    System.Diagnostics.EventLog.WriteEntry(AutobahnService.SERVICE_NAME, eMsg,
                        System.Diagnostics.EventLogEntryType.Error);
                }
                catch (Exception)
                {
                }

                return false;
            }

            // create the job status file for the temporary job
            if (!CreateJobStatusFile(tempJobDef))
            {
                string eMsg = String.Format(
                    "Failed to create job status file for temporary job. Job definition:{0}\r\n", jobDef);
                try
                {
                    // log the failure
                    System.Diagnostics.EventLog.WriteEntry(AutobahnService.SERVICE_NAME, eMsg,
                        System.Diagnostics.EventLogEntryType.Error);
                }
                catch (Exception)
                {
                }

                return false;
            }

            // As with ExecuteJob, true only means the request reached StartJob.
            StartJob(tempJobDef, runModel);

            return true;
        }

        /// <summary>
        /// Create the job status file
        /// </summary>
        /// <param name="jobDef">
        /// The job definition
        /// </param>
        /// <returns>
        /// True if the job status file is created successfully
        /// </returns>
        private bool CreateJobStatusFile(Autobahn.Common.JobDefinition jobDef)
        {
            // The file name comes from the job ID, e.g. JobId "42" gives job_status_42.xml in the
            // status folder. An existing file is left untouched and counts as success.
            bool successful = true;

            string jobStatusFolder = ConfigSetting.GetJobStatusDir();
            string expectedFile = System.IO.Path.Combine(jobStatusFolder,
                String.Format("job_status_{0}.xml", jobDef.JobId));

            if (false == System.IO.File.Exists(expectedFile))
            {
                try
                {
                    JobStatus jobSta = JobStatus.Create(expectedFile);
                    System.Diagnostics.Debug.Assert(null != jobSta);

                    jobSta.JobID = jobDef.JobId;
                    jobSta.JobName = jobDef.JobName;
                    jobSta.JobState = JobStateValue.NotStarted;
                    // Local time in a fixed 24-hour format.
                    jobSta.JobLastRun = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // Success depends on Update's result, and any exception while creating or
                    // writing the file gives false.
                    successful = jobSta.Update(expectedFile);
                }
                catch (System.IO.FileNotFoundException)
                {
                    successful = false;
                }
                catch (System.IO.DirectoryNotFoundException)
                {
                    successful = false;
                }
                catch (System.Exception)
                {
                    successful = false;
                }
            }

            return successful;
        }

        /// <summary>
        /// Start an instance of the specified job
        /// </summary>
        /// <param name="jobDef">
        /// The definition of the job to be started
        /// </param>
        private void StartJob(Autobahn.Common.JobDefinition jobDef, string runModel)
        {
            // The instance count is read and the thread is started while JobExecutionStateSet's
            // lock is held.
            JobExecutionStateSet.Lock();

            // A job with one or more running instances is not started again, and the request is
            // dropped without an error.
            if (0 >= JobExecutionStateSet.JobInstanceCount(jobDef.JobId))
            {
                // create a thread method which will keep monitoring the job definition
                JobExecutionThreadMethod jobexecution = new JobExecutionThreadMethod();
                System.Diagnostics.Debug.Assert(null != jobexecution);
                jobexecution.JobDefinition = jobDef;
                jobexecution.RunModel = runModel;
                jobexecution.RunAtOnce = true;

                // create and start the thread which will keep monitoring the job definition
                Thread thread = new Thread(jobexecution.Run);
                System.Diagnostics.Debug.Assert(null != thread);
                thread.Start();
            }

            JobExecutionStateSet.Unlock();

            Console.WriteLine("[Job Execution State]");
            Console.WriteLine("\tAd-hoc job:" + jobDef.JobId + " is started");
        }
    }
}
