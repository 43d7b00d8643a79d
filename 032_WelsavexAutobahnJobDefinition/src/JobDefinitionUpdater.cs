/*
 * Replaces a stored job definition with new XML text and carries its name and schedule type into
 * the job's status record. The text is parsed to find the job ID, and both the definition file and
 * the job_status_ file must already exist. The status record is loaded and updated first, and the
 * definition file is overwritten only after that succeeds. Any exception inside, including its own
 * validation errors, comes out as one UpdateJobDefinitionException with a generic message.
 */
namespace Welsavex.Autobahn.JobDefinition
{
    using System;
    using System.IO;
    using System.Diagnostics;

    using Welsavex.Autobahn.Common;
    using Welsavex.Autobahn.Common.Exceptions;
    using Welsavex.Autobahn.IO;

    /// <summary>
    /// Class for update a job definition
    /// </summary>
    public class JobDefinitionUpdater : IJobDefinitionUpdater
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public JobDefinitionUpdater()
        {
        }

        /// <summary>
        /// Update job definition with the input definition
        /// </summary>
        /// <param name="jobDefDir">Job definition directory</param>
        /// <param name="jobDefinition">The input job definition</param>
        /// <param name="jobStatusDir">Job status directory</param>
        /// <returns>true if updating successfully, otherwise return false</returns>
        public bool UpdateJobDefinition(string jobDefDir, string jobDefinition, string jobStatusDir)
        {
            bool updated = false;
            string jobDefinitionFile = string.Empty;
            string jobStatusFile = string.Empty;

            try
            {
                JobDefinition newJobDefinition = new JobDefinition();
                Debug.Assert(null != newJobDefinition);
                // Parsing supplies JobId, JobName and ScheduleType; the unparsed input text is
                // what gets written to the file.
                bool retValue = newJobDefinition.Load(jobDefinition);
                
                // the new job definition is invalid
                if (!retValue)
                {
                    throw new UpdateJobDefinitionException("Can not update the job definition because the job definition is invalid");
                }

                jobDefinitionFile = Path.Combine(jobDefDir, string.Format("{0}.xml", newJobDefinition.JobId));
                jobStatusFile = Path.Combine(jobStatusDir, string.Format("job_status_{0}.xml", newJobDefinition.JobId));

                // Unlike creating, updating requires both files to exist already; these checks
                // throw, but the catch below replaces their messages.
                retValue = File.Exists(jobDefinitionFile);
                if (!retValue)
                {
                    throw new UpdateJobDefinitionException(string.Format(JobDefinitionErrors.JobDefNotExist, newJobDefinition.JobId));
                }

                retValue = File.Exists(jobStatusFile);
                if (!retValue)
                {
                    throw new UpdateJobDefinitionException(string.Format(JobDefinitionErrors.JobStatusNotExist, newJobDefinition.JobId));
                }

                JobStatus jobStatus = new JobStatus();
                Debug.Assert(null != jobStatus);
                // If the status file fails to load, nothing is written and the method returns
                // false without an exception.
                updated = jobStatus.Load(jobStatusFile);
                if (updated)
                {
                    jobStatus.JobName = newJobDefinition.JobName;
                    // The status record's JobType takes the definition's ScheduleType value.
                    jobStatus.JobType = newJobDefinition.ScheduleType;
                    updated = jobStatus.Update(jobStatusFile);
                }

                // if have updated the status file, then update the job definition file
                if (updated)
                {
                    AutobahnFile file = new AutobahnFile();
                    Debug.Assert(null != file);
                    // Runs only after the status update succeeded; if it returns false, the status
                    // file keeps the new name and type, since nothing is reverted.
                    updated = file.UpdateFile(newJobDefinition.JobId, jobDefinitionFile, jobDefinition);
                }
            }
            catch (Exception)
            {
                throw new UpdateJobDefinitionException("Can not update job definition. Please be sure your configuration is correct.");
            }
            return updated;
        }
    }
}
