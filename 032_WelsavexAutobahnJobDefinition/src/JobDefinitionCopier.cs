namespace Welsavex.Autobahn.JobDefinition
{
    using System;
    using System.IO;
    using System.Diagnostics;

    using Welsavex.Autobahn.Common;
    using Welsavex.Autobahn.Common.Exceptions;
    using Welsavex.Autobahn.IO;

    /// <summary>
    /// The class for copy an existed job definition to create a new job
    /// </summary>
    public class JobDefinitionCopier : IJobDefinitionCopier
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public JobDefinitionCopier()
        {
        }

        /// <summary>
        /// Copy an existed job definition to create a new job
        /// </summary>
        /// <param name="jobDefDir">Job definition directory</param>
        /// <param name="oldJobID">Job ID to be copied</param>
        /// <param name="jobStatusDir">Job status directory</param>
        /// <param name="newJobID">New job ID</param>
        /// <returns>true if it is successful to copy the job definition, otherwise return false</returns>
        public bool CopyJobDefinition(string jobDefDir, string oldJobID, string jobStatusDir, string newJobID)
        {
            // Checks run in this order: the source definition must exist, then neither new file
            // may exist; all three throw before anything is written.
            bool copied = false;

            string oldJobDefFile = Path.Combine(jobDefDir, string.Format("{0}.xml", oldJobID));
            string newJobDefFile = Path.Combine(jobDefDir, string.Format("{0}.xml", newJobID));

            string oldJobStatusFile = Path.Combine(jobStatusDir, string.Format("job_status_{0}.xml", oldJobID));
            string newJobStatusFile = Path.Combine(jobStatusDir, string.Format("job_status_{0}.xml", newJobID));

            // Job Status
            JobStatus oldJob = null;
            JobStatus newJob = null;

            if (!File.Exists(oldJobDefFile))
            {
                throw new CopyJobDefinitionException(string.Format(JobDefinitionErrors.JobDefNotExist, oldJobID));
            }

            if (File.Exists(newJobDefFile))
            {
                throw new CopyJobDefinitionException(string.Format("Failed to copy job. Job {0} has existed", newJobID));
            }

            if (File.Exists(newJobStatusFile))
            {
                throw new CopyJobDefinitionException(string.Format(JobDefinitionErrors.JobStatusExist, newJobID));
            }
            
            try
            {
                AutobahnFile file = new AutobahnFile();
                Debug.Assert(null != file);

                JobDefinition newJobDef = new JobDefinition();
                Debug.Assert(null != newJobDef);

                JobStep[] steps = null;
                JobStepDetails oldStepDetails = null;

                // load the old job definition and assign it to the new job def object
                newJobDef.Load(file.LoadTextFile(oldJobID, oldJobDefFile));

                // the job source filename
                string sourceFile = string.Empty;

                // get the source file name
                if (newJobDef.JobSource.IndexOf("\\") > -1)
                {
                    // the number 1 means the seperator length of the directory path
                    sourceFile = newJobDef.JobSource.Substring(newJobDef.JobSource.LastIndexOf("\\") + 1);
                }

                // revise the job variables
                newJobDef.JobId = newJobID;

                // get new job work directory path first
                string newJobWorkDir = ConfigSetting.GetWorkDir() + "\\Archive\\" + newJobDef.JobId;

                // The work folder sits directly under the work directory, while the archive goes
                // under its Archive subfolder. For ID 1002 these give ...\1002 and
                // ...\Archive\1002.
                newJobDef.JobWork = string.Format("{0}", Path.Combine(ConfigSetting.GetWorkDir(), newJobDef.JobId));                
                newJobDef.JobArchive = string.Format("{0}", newJobWorkDir);
                newJobDef.JobErrors = string.Format("{0}", Path.Combine(newJobDef.JobWork, "errors"));
                newJobDef.JobTemp = string.Format("{0}", Path.Combine(newJobDef.JobWork, "temp"));
                // The %TIMESTAMP% placeholder is kept literally in the path; it is not expanded
                // here.
                newJobDef.JobLogFile = string.Format("{0}\\%TIMESTAMP%.txt", Path.Combine(ConfigSetting.GetLogDir(), newJobDef.JobId));
                newJobDef.JobCSVLogFile = string.Format("{0}\\%TIMESTAMP%.csv", Path.Combine(ConfigSetting.GetLogDir(), newJobDef.JobId));
                // The old name is read before this assignment replaces it, giving a name such as
                // "Job 1002 (Copy of Job 1001)".
                newJobDef.JobName = string.Format("Job {0} (Copy of {1})", newJobDef.JobId, newJobDef.JobName);

                // revise the step variables
                steps = newJobDef.AllJobSteps;
                // Each step reads from work{n} and writes to work{n+1}, chaining step outputs. For
                // two steps this gives work1 to work2 and then work2 to work3, each ending in the
                // source file name.
                for (int index = 0; index < steps.Length; ++index)
                {
                    oldStepDetails = steps[index].StepDetails;
                    // sourceFile stays empty when JobSource has no backslash, so the path ends in
                    // "\".
                    oldStepDetails[JobStepDetails.TagSourceFiles] = string.Format("{0}\\work{1}\\{2}", newJobDef.JobWork, index + 1, sourceFile);
                    oldStepDetails[JobStepDetails.TagTarget] = string.Format("{0}\\work{1}\\{2}", newJobDef.JobWork, index + 2, sourceFile);

                    oldStepDetails[JobStepDetails.TagErrors] = string.Format("{0}", newJobDef.JobErrors);
                    oldStepDetails = null;
                }

                // create a new file to store the job.xml file
                copied = file.CreateFile(newJobID, newJobDefFile, newJobDef.ToString());

                // Load the job status file of the old job
                oldJob = new JobStatus();
                Debug.Assert(null != oldJob);

                // If the old status file fails to load, no new status file is made, yet the result
                // of creating the definition file is still returned.
                if (oldJob.Load(oldJobStatusFile))
                {
                    // Create the new job status
                    newJob = JobStatus.Create(newJobStatusFile);

                    // Short pauses placed around the status file creation and its rewrite.
                    System.Threading.Thread.Sleep(20);
                    if (newJob != null)
                    {
                        newJob.JobID = newJobID;
                        newJob.JobName = newJobDef.JobName;
                        newJob.JobState = JobStateValue.NotStarted;
                        newJob.JobLastRun = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        copied = newJob.Update(newJobStatusFile) && copied;
                        System.Threading.Thread.Sleep(20);
                    }
                    else
                    {
                        // A null status result undoes the definition file created above and
                        // reports false.
                        if (File.Exists(newJobStatusFile))
                        {
                            File.Delete(newJobStatusFile);
                        }

                        if (File.Exists(newJobDefFile))
                        {
                            File.Delete(newJobDefFile);
                        }

                        copied = false;
                    }
                }//if return value is true
            }//try
            catch (Exception)
            {
                // if unsuccessfully, then delete the new job file
                if (File.Exists(newJobStatusFile))
                {
                    // On any exception both new files are removed, so a failed copy leaves no
                    // partial job behind.
                    File.Delete(newJobStatusFile);
                }
                if (File.Exists(newJobDefFile))
                {
                    File.Delete(newJobDefFile);
                }

                throw new CopyJobDefinitionException("Failed to copy the job definition");

            }//exception

            return copied;
        }//function
    }//class
}//namespace
