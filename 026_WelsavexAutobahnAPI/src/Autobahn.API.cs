/*
 * Runs one Autobahn job through a remote agent and tracks it through a status XML file. Both
 * constructors read the install root from the registry, load config/Autobahn.config to configure
 * RemoteJobExecutiveAgent, and build the path <root>/jobstatus/job_status_<id>.xml. Start records
 * that file's write time and asks the agent to run either the stored definition or the job ID.
 * WaitForExit, Stop and JobFinished then poll the file through GetJobStatus, which copies its
 * state into mJobStatus. The waits assume Start ran first, since they only trust status written
 * after Start's recorded timestamp.
 */
namespace Welsavex.Autobahn.API
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Diagnostics;

    using Microsoft.Win32;

    using Welsavex.Autobahn.IO;
    using Welsavex.Autobahn.Common;
    using Welsavex.Autobahn.Common.ShareObjects;

    public class Job : IJob
    {
        /// <summary>
        /// True when built from a definition file, so Start sends the whole definition text instead
        /// of the ID.
        /// </summary>
        private bool mTempJobFlag = false;
        private RemoteJobExecutiveAgent mAgent = null;
        private string mJobDef = string.Empty;
        private string mJobID = string.Empty;
        /// <summary>
        /// Passed unchanged as the run mode to both agent execute calls in Start.
        /// </summary>
        private string mRunModel = "";

        /// <summary>
        /// Reported as text by JobFinished; the waits set it true only when the job ended within
        /// any limit, and an Error state forces it back to false.
        /// </summary>
        private bool mFinished = false;
        private string mLogInfo = string.Empty;
        private string mJobStatus = JobStatus.Jobstatus.Unknow.ToString();
        /// <summary>
        /// Reused for every read; its state reaches mJobStatus only when Load returns true, so a
        /// failed read keeps the last known state.
        /// </summary>
        private JobStatus CurrentJobStatus = new JobStatus();
        private string JobStatusDir = null;
        private string CurrentJobStatusPath = null;

        object myLock = new Object();

        /// <summary>
        /// Status file timestamp taken by Start; a later timestamp means the service has written
        /// status for this run.
        /// </summary>
        DateTime lastWriteTime = new DateTime();

        public Job(int jobID)
        {
            // Configuration is read before the agent is created; a missing root or config file
            // throws from the constructor.
            InitializeRemoteConfig();

            mAgent = new RemoteJobExecutiveAgent();
            Debug.Assert(null != mAgent);

            GetJobStatusDirectory();

            mJobID = jobID.ToString();
            // For ID 7 this gives <root>/jobstatus/job_status_7.xml.
            CurrentJobStatusPath = Path.Combine(JobStatusDir, String.Format("job_status_{0}.xml", mJobID));

            mTempJobFlag = false;
        }

        public Job(String jobDefFile)
        {
            InitializeRemoteConfig();

            mAgent = new RemoteJobExecutiveAgent();
            Debug.Assert(null != mAgent);

            GetJobStatusDirectory();

            AutobahnFile file = new AutobahnFile();
            Debug.Assert(null != file);

            mJobDef = file.LoadTextFile("Job103", jobDefFile);
            // The ID is the inner text of the first child of the definition's root element, so
            // <Job><Id>42</Id>...</Job> yields "42"; malformed XML throws here.
            mJobID = GetJobID(mJobDef);
            CurrentJobStatusPath = Path.Combine(JobStatusDir, String.Format("job_status_{0}.xml", mJobID));

            mTempJobFlag = true;
        }

        public void Start()
        {
            mFinished = false;
            mJobStatus = JobStatus.Jobstatus.Busy.ToString();
            try
            {
                // Taken before the execute request so that any status write caused by this run
                // shows up as newer; for a missing file File.GetLastWriteTime returns a fixed
                // early date.
                lastWriteTime = File.GetLastWriteTime(CurrentJobStatusPath);
                if (mTempJobFlag)
                {
                    if (!mAgent.ExecuteTemporaryJob(mJobDef, mRunModel))
                    {
                        mFinished = false;
                        mJobStatus = JobStateValue.Error;
                        // This exception and any other non-network failure are caught below and
                        // only printed, so callers see Error through Jobstatus rather than an
                        // exception.
                        throw new Exception("Cannot start the job");
                    }
                }
                else
                {
                    if (!mAgent.ExecuteJob(mJobID, mRunModel))
                    {
                        mFinished = false;
                        mJobStatus = JobStateValue.Error;
                        throw new Exception("Cannot start the job");
                    }
                }
            }
            catch (System.Net.WebException)
            {
                mFinished = true;
                throw new Exception("Cannot connect to the Autobahn DX service");
            }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); }
        }

        /// <summary>
        /// Waits for a status newer than Start, then up to ms milliseconds for Stopped or Error;
        /// on timeout it asks the service to stop and waits without limit for a final state.
        /// </summary>
        public void WaitForExit(int ms)
        {
            // With ms = 1000, timeUsed goes 0, 500, 1000, 1500; the check uses <=, so three sleeps
            // run and the job may get up to 1.5 s before the stop request.
            int timeSlice = 500;
            double timeUsed = 0;
            // Polls every 300 ms until the status file is newer than Start's timestamp; if Start
            // already set Error, it returns at once without changing mFinished.
            while (mJobStatus != JobStateValue.Error)
            {
                if (lastWriteTime < CurrentWriteTime())
                {
                    GetJobStatus();
                    while ((mJobStatus != JobStateValue.Error) &&
                        (mJobStatus != JobStateValue.Stopped) &&
                        (timeUsed <= ms))
                    {
                        timeUsed += (double)timeSlice;
                        System.Threading.Thread.Sleep(timeSlice);
                        GetJobStatus();
                    }
                    // Timeout path: after the stop request it polls every 200 ms with no limit and
                    // leaves mFinished false, even when the job reaches Stopped.
                    if (timeUsed > ms)
                    {
                        mAgent.StopJob(mJobID);
                        while (true)
                        {
                            lock (this)
                            {
                                if ((mJobStatus == JobStateValue.Stopped) ||
                                    (mJobStatus == JobStateValue.Error))
                                {
                                    mFinished = false;
                                    return;
                                }
                            }
                            System.Threading.Thread.Sleep(200);
                            GetJobStatus();
                        }
                    }
                    mFinished = true;
                    return;
                }
                System.Threading.Thread.Sleep(300);
            }
        }

        /// <summary>
        /// Same start check as the timed overload, but it waits without limit for Stopped or Error
        /// and never asks the service to stop.
        /// </summary>
        public void WaitForExit()
        {
            while (mJobStatus != JobStateValue.Error)
            {
                if (lastWriteTime < CurrentWriteTime())
                {
                    GetJobStatus();
                    while ((mJobStatus != JobStateValue.Error) &&
                        (mJobStatus != JobStateValue.Stopped))
                    {
                        mFinished = false;
                        System.Threading.Thread.Sleep(300);
                        GetJobStatus();
                    }
                    mFinished = true;
                    return;
                }
                System.Threading.Thread.Sleep(300);
            }
        }

        /// <summary>
        /// Afterwards agent calls throw NullReferenceException; Start prints it and Stop turns it
        /// into Error.
        /// </summary>
        public void Dispose()
        {
            mAgent = null;
            mJobDef = null;
        }

        /// <summary>
        /// Returns the cached state only; Start, the waits, Stop and JobFinished are what refresh
        /// it from the file.
        /// </summary>
        public string Jobstatus()
        {
            return mJobStatus;
        }

        public void Stop()
        {
            try
            {
                // Stop polls every 10 ms with no limit until the status file shows Stopped or
                // Error; any exception, including a failed read, marks the job Error.
                mAgent.StopJob(mJobID);

                while (true)
                {
                    GetJobStatus();
                    if ((mJobStatus == JobStateValue.Error) ||
                        (mJobStatus == JobStateValue.Stopped))
                    { break; }

                    System.Threading.Thread.Sleep(10);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                mJobStatus = JobStateValue.Error;
            }
        }

        /// <summary>
        /// Reads the status file afresh; an Error state always reports "False" regardless of
        /// earlier waits.
        /// </summary>
        public string JobFinished()
        {
            GetJobStatus();
            if (mJobStatus == JobStateValue.Error)
            {
                mFinished = false;
            }
            return mFinished.ToString();
        }

        /// <summary>
        /// Works on the file at the given path, not on this job's own status path, and leaves
        /// mJobStatus unchanged until the next read.
        /// </summary>
        public void ClearError(string jobstatusPath)
        {
            // Parses the stored definition; jobs built from an ID use that ID instead.
            String jobDefStr = mTempJobFlag ? GetJobID(mJobDef) : mJobID;
            if (jobDefStr == string.Empty)
            {
                Console.WriteLine("Please Select a Job to Clear Error.");
                return;
            }

            JobStatus jobStatus = new JobStatus();
            Debug.Assert(null != jobStatus);

            // The state must still be Error when read; any other state leaves the file untouched.
            jobStatus.Load(jobstatusPath);

            if (jobStatus.JobState != JobStateValue.Error)
            {
                Console.WriteLine("The status of selected Job is not error.");
                return;
            }

            try
            {
                // Clearing means rewriting the state as Stopped; a false result from Update or an
                // exception is only printed.
                jobStatus.JobState = JobStateValue.Stopped;
                bool clearErrorState = jobStatus.Update(jobstatusPath);
                if (clearErrorState == false)
                {
                    Console.WriteLine("Error Clearing Error Job.");
                    return;
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Error Clearing Error Job.");
                return;
            }
        }
        
        /// <summary>
        /// Each appSettings key read here must exist, because a missing add element makes
        /// SelectSingleNode return null and the next access throws; a non-numeric remote.port
        /// throws from int.Parse.
        /// </summary>
        private void InitializeRemoteConfig()
        {
            String remoteHost = string.Empty;
            String remotePort = string.Empty;
            String remoteObject = string.Empty;
            String configFile = string.Empty;
            String smtpHost = string.Empty;
            String smtpPort = string.Empty;
            String userName = string.Empty;
            String password = string.Empty;

            String baseDir = GetAutobahnRoot();
            if ((null == baseDir) ||
                (String.Empty == baseDir))
            {
                throw new System.Configuration.ConfigurationException("Cannot find the location of Welsavex Autobahn");
            }

            // The config file lives in a config folder under the root found in the registry.
            configFile = Path.Combine(baseDir, @"config/Autobahn.config");
            XmlDocument doc = new XmlDocument();
            Debug.Assert(null != doc);

            doc.Load(configFile);
            if (null == doc.DocumentElement)
            {
                throw new FileNotFoundException("Cannot find the config file for Welsavex Autobahn");
            }
            // appSettings must be a direct child of the document element.
            XmlNode rootConfig = doc.DocumentElement["appSettings"];
            if (null == rootConfig)
            {
                throw new FileNotFoundException("Cannot find the config file for Welsavex Autobahn");
            }

            XmlNode hostConfig = rootConfig.SelectSingleNode("add[@key='remote.host']");
            remoteHost = hostConfig.Attributes["value"].Value;
            XmlNode portConfig = rootConfig.SelectSingleNode("add[@key='remote.port']");
            remotePort = portConfig.Attributes["value"].Value;
            XmlNode objectConfig = rootConfig.SelectSingleNode("add[@key='remote.objectname']");
            remoteObject = objectConfig.Attributes["value"].Value;
            XmlNode smtpHostConfig = rootConfig.SelectSingleNode("add[@key='servername']");
            smtpHost = smtpHostConfig.Attributes["value"].Value;
            XmlNode smtpPortConfig = rootConfig.SelectSingleNode("add[@key='smtpport']");
            smtpPort = smtpPortConfig.Attributes["value"].Value;
            XmlNode smtpUserConfig = rootConfig.SelectSingleNode("add[@key='username']");
            userName = smtpUserConfig.Attributes["value"].Value;
            XmlNode smtpPwdConfig = rootConfig.SelectSingleNode("add[@key='password']");
            password = smtpPwdConfig.Attributes["value"].Value;

            // init remote job execuetive agency client
            RemoteJobExecutiveAgent.ConfigureAgent(remoteHost, int.Parse(remotePort), remoteObject);
        }
        private DateTime CurrentWriteTime()
        {
            // Compared against lastWriteTime by both waits to detect fresh status.
            return File.GetLastWriteTime(CurrentJobStatusPath);
        }
        private void GetJobStatusDirectory()
        {
            // get location of Autobahn
            JobStatusDir = GetAutobahnRoot();

            // If the registry gives no root, Path.Combine throws for null and yields a relative
            // "jobstatus" for an empty string.
            JobStatusDir = Path.Combine(JobStatusDir, "jobstatus");
        }

        private void GetJobStatus()
        {
            // Builds the same path as CurrentJobStatusPath from JobStatusDir and mJobID.
            String statusPath = Path.Combine(JobStatusDir, String.Format("job_status_{0}.xml", mJobID));
            if (!CurrentJobStatus.Load(statusPath)) return;

            lock (myLock)
            {
                // Written under myLock, while the timeout loop in WaitForExit reads the state
                // under a lock on this.
                mJobStatus = CurrentJobStatus.JobState;
            }
        }

        private string GetAutobahnRoot()
        {
            string root = string.Empty;

            // Tries the native registry view first, then the 32-bit view under WOW6432Node; with
            // neither key it returns empty, and a missing or non-string Root value yields null.
            RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Welsavex\\Autobahn");
            if (null != key)
            {
                root = key.GetValue("Root") as string;
                key.Close();
            }
            else
            {
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Welsavex\\Autobahn");
                if (key != null)
                {
                    root = key.GetValue("Root") as string;
                    key.Close();
                }
            }

            return root;
        }

        private String GetJobID(String xmlText)
        {
            XmlDocument root = new XmlDocument();
            root.LoadXml(xmlText);
            XmlNode jobDefnNode = root.DocumentElement;
            return (jobDefnNode.ChildNodes[0].InnerText);
        }
    }
}
