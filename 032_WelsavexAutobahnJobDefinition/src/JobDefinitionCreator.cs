/*
 * Turns job definition XML text into a pair of files: a definition file named after the parsed job
 * ID in the definition directory, and a job_status_ file in the status directory.
 * CreateJobDefinition parses the text with JobDefinition.Load to get the ID and name, and refuses
 * to continue if either file already exists. It writes the status record first and the definition
 * file only after that succeeds, and removes whatever it wrote when a step fails.
 * CreateJobDefinitionRecoveryFile follows the same status-then-definition order, using a built-in
 * template and the configured directories. CreateJobStatusOnError writes only a status record, in
 * the Error state, at a path given whole.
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
    /// JobDefinitionCreator
    /// </summary>
    public class JobDefinitionCreator : IJobDefinitionCreator
    {
        #region Public Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public JobDefinitionCreator()
        {

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create a new job definition
        /// </summary>
        /// <param name="jobDefDir">Job definition direcotry</param>
        /// <param name="jobDefinition">Job definition</param>
        /// <param name="jobStatusDir">Job status directory</param>
        /// <returns>If create the job definition successfully, then return true, otherwise return false</returns>
        public bool CreateJobDefinition(string jobDefDir, string jobDefinition, string jobStatusDir)
        {
            // Stays false unless both the status update and the definition file creation report
            // success; it is the method's only non-exception result.
            bool created = false;
            // Declared outside the try so the catch block can see which paths to clean up; while
            // they are still empty, the cleanup checks find nothing to delete.
            string jobDefionitionFile = string.Empty;
            string jobStatusFile = string.Empty;
            JobStatus jobStatus = null;

            try
            {
                JobDefinition newJobDefinition = new JobDefinition();
                Debug.Assert(null != newJobDefinition);
                // Parsing the text first is what supplies JobId and JobName; the raw input text,
                // not a reserialised copy, is what gets written to disk later.
                bool retValue = newJobDefinition.Load(jobDefinition);
                
                
                // the new job definition is invalid
                if (!retValue)
                {
                    throw new CreateJobDefinitionException("Can not create the job definition because the job definition is invalid");
                }

                // Example: JobId 1005 with jobDefDir D and jobStatusDir S gives D\1005.xml and
                // S\job_status_1005.xml, the same names the copier, loader, updater and deleter
                // build.
                jobDefionitionFile = Path.Combine(jobDefDir, string.Format("{0}.xml", newJobDefinition.JobId));
                jobStatusFile = Path.Combine(jobStatusDir, string.Format("job_status_{0}.xml", newJobDefinition.JobId));

                retValue = File.Exists(jobDefionitionFile);
                if (retValue)
                {
                    // Both paths are cleared before throwing, so the catch block's File.Exists
                    // checks return false for the empty strings and the files that already belong
                    // to that existing job are not deleted.
                    jobDefionitionFile = jobStatusFile = string.Empty;
                    throw new CreateJobDefinitionException(string.Format(JobDefinitionErrors.JobDefExist, newJobDefinition.JobId));
                }

                retValue = File.Exists(jobStatusFile);
                if (retValue)
                {
                    // Same reason as above: a status file that already exists for this ID must
                    // survive this failed create.
                    jobDefionitionFile = jobStatusFile = string.Empty;
                    throw new CreateJobDefinitionException(string.Format(JobDefinitionErrors.JobStatusExist, newJobDefinition.JobId));
                }

                // The status file is written before the definition file, so a definition file is
                // only created once its status record has been saved.
                jobStatus = JobStatus.Create(jobStatusFile);
                jobStatus.JobID = newJobDefinition.JobId;
                jobStatus.JobName = newJobDefinition.JobName;
                jobStatus.JobState = JobStateValue.NotStarted;
                // Formatted as year-month-day with 24-hour time, the same layout the other methods
                // here write.
                jobStatus.JobLastRun = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                created = jobStatus.Update(jobStatusFile);

                AutobahnFile file = new AutobahnFile();
                Debug.Assert(null != file);

                // if the job status file has been created, then create the job definition file
                if (created)
                {
                    // The original text is written under the parsed ID; if this returns false, the
                    // block below also removes the status file just written.
                    created = file.CreateFile(newJobDefinition.JobId, jobDefionitionFile, jobDefinition);
                }

                // if unsuccessful
                if (!created)
                {
                    // if the job definition has been created, then delete it
                    if (File.Exists(jobDefionitionFile))
                    {
                        // Cleanup for failures that return false rather than throw; the status
                        // file is removed with an empty job ID argument.
                        file.DeleteFile(newJobDefinition.JobId, jobDefionitionFile);
                    }

                    if (File.Exists(jobStatusFile))
                    {
                        file.DeleteFile(string.Empty, jobStatusFile);
                    }
                }
            }
            

            catch (Exception)
            {
                // if the job definition has been created, then delete it
                if (File.Exists(jobDefionitionFile))
                {
                    // Reached by any exception in the try, including the
                    // CreateJobDefinitionException thrown above for invalid input or existing
                    // files; it deletes whatever exists at the two paths, which are empty in the
                    // already-exists cases.
                    File.Delete(jobDefionitionFile);
                }

                if (File.Exists(jobStatusFile))
                {
                    File.Delete(jobStatusFile);
                }

                // The specific message raised inside the try is replaced with this generic one, so
                // callers only learn that creation failed.
                throw new CreateJobDefinitionException("Failed to create the job definition");
                
            }
            // false here means no exception occurred but the status update or the file creation
            // reported failure, and the cleanup above has already run.
            return created;
        }

        #pragma warning disable 1591

        /// <summary>
        /// Writes a placeholder job for jobID so that a job whose definition cannot be read still
        /// has a definition file and a status record. It has no try/catch and no existence checks,
        /// so exceptions from the file and status calls reach the caller.
        /// </summary>
        public bool CreateJobDefinitionRecoveryFile(string jobID)
        {
            bool created = false;
            string jobDefionitionFile = string.Empty;
            string jobStatusFile = string.Empty;
            JobStatus jobStatus = null;
            
            JobDefinition newJobDefinition = new JobDefinition();
            Debug.Assert(null != newJobDefinition);

            // Only the jobid element takes the jobID argument; every other element is fixed
            // template text.
            string jobDefinition = "<autobahnjob>\r\n  <jobid>" + jobID + "</jobid>\r\n  <jobname>Example : Convert TIFF to Searchable PDF</jobname>\r\n  <scheduletype>ad-hoc</scheduletype>\r\n  <scheduleevery />\r\n  <scheduleeveryunits />\r\n  <schedulefrom />\r\n  <scheduleto />\r\n  <scheduleat />\r\n  <stopprocessingonerror />\r\n  <sendemailonerror />\r\n  <sendemailonerrorfromaddress />\r\n  <sendemailonerrortoaddress />\r\n  <sendemailonerrortitle>Alert : Error Processing Autobahn Job %JOBNAME%(#%JOBID%)</sendemailonerrortitle>\r\n  <sendemailonerrormessage>Further processing of this job has been suspended.  Please see %LOGFILE%.</sendemailonerrormessage>\r\n  <jobsteps>1</jobsteps>\r\n  <jobsourcetype>folder</jobsourcetype>\r\n  <jobsource>C:\\Welsavex\\Autobahn DX\\samples\\tiff</jobsource>\r\n  <jobtarget>C:\\Welsavex\\Autobahn DX\\samples\\tiff_output</jobtarget>\r\n  <jobwork>C:\\Welsavex\\Autobahn DX\\work\\1001</jobwork>\r\n  <jobarchive>C:\\Welsavex\\Autobahn DX\\work\\Archive\\1001</jobarchive>\r\n  <inputfilesrename>%FILENAME%%TIMESTAMP%.%EXT%</inputfilesrename>\r\n  <joberrors>C:\\Welsavex\\Autobahn DX\\work\\1001\\errors</joberrors>\r\n  <joblogfile>C:\\Welsavex\\Autobahn DX\\logs\\1001\\%TIMESTAMP%.txt</joblogfile>\r\n  <jobCSVlogfile>C:\\Welsavex\\Autobahn DX\\logs\\1001\\%TIMESTAMP%.csv</jobCSVlogfile>\r\n  <jobtemp>C:\\Welsavex\\Autobahn DX\\work\\1001\\temp</jobtemp>\r\n  <JobUseWorkFolder>True</JobUseWorkFolder>\r\n  <inputfileprocessing>leave</inputfileprocessing>\r\n  <jobfilterfile>include</jobfilterfile>\r\n  <jobfiltertype>*.tif</jobfiltertype>\r\n  <jobreturnstructure>False</jobreturnstructure>\r\n  <jobinerror>Move to Error Folder</jobinerror>\r\n  <jobstep>\r\n    <stepsequence>1</stepsequence>\r\n    <steptype>tifftopdf</steptype>\r\n    <stepdetails>\r\n      <operation>tifftopdf</operation>\r\n      <sourcetype>folder</sourcetype>\r\n      <source>C:\\Welsavex\\Autobahn DX\\work\\1002\\work1\\tiff</source>\r\n      <target>C:\\Welsavex\\Autobahn DX\\work\\1002\\work2\\tiff</target>\r\n      <inerror>Move to Error Folder</inerror>\r\n      <returnstructure>False</returnstructure>\r\n      <errors>C:\\Welsavex\\Autobahn DX\\work\\1002\\errors</errors>\r\n      <tempfolder>C:\\Welsavex\\Autobahn DX\\work\\1002\\temp</tempfolder>\r\n      <joboptions />\r\n      <advancedflags />\r\n      <despeckle>0</despeckle>\r\n      <output>%FILENAME.pdf</output>\r\n      <onerrorcontinue>true</onerrorcontinue>\r\n      <language>0</language>\r\n      <ocrtextfile>false</ocrtextfile>\r\n      <deskew>false</deskew>\r\n      <createfolders>true</createfolders>\r\n      <textfile />\r\n      <ocr>true</ocr>\r\n      <autorotate>false</autorotate>\r\n      <engine>Balanced OCR</engine>\r\n      <pdfa>false</pdfa>\r\n      <threads>1</threads>\r\n      <docoptions />\r\n      <custom_script />\r\n      <custom_script_pre_job>N</custom_script_pre_job>\r\n      <custom_script_post_job>N</custom_script_post_job>\r\n      <custom_script_pre_folder>N</custom_script_pre_folder>\r\n      <custom_script_post_folder>N</custom_script_post_folder>\r\n      <custom_script_pre_file>N</custom_script_pre_file>\r\n      <custom_script_post_file>N</custom_script_post_file>\r\n      <custom_script_on_error>N</custom_script_on_error>\r\n      <logfile />\r\n    </stepdetails>\r\n    <attributevalues>\r\n      <attribute>\r\n        <attributeid>tifftopdf12</attributeid>\r\n        <currentvalue>No</currentvalue>\r\n      </attribute>\r\n      <attribute>\r\n        <attributeid>tifftopdf10</attributeid>\r\n        <currentvalue>No</currentvalue>\r\n      </attribute>\r\n      <attribute>\r\n        <attributeid>tifftopdf4</attributeid>\r\n        <currentvalue>Yes</currentvalue>\r\n      </attribute>\r\n      <attribute>\r\n        <attributeid>tifftopdf11</attributeid>\r\n        <currentvalue>Plain Text</currentvalue>\r\n      </attribute>\r\n      <attribute>\r\n        <attributeid>tifftopdf1</attributeid>\r\n        <currentvalue>%FILENAME.pdf</currentvalue>\r\n      </attribute>\r\n      <attribute>\r\n        <attributeid>tifftopdf6</attributeid>\r\n        <currentvalue>English</currentvalue>\r\n      </attribute>\r\n      <attribute>\r\n        <attributeid>tifftopdf9</attributeid>\r\n        <currentvalue>0</currentvalue>\r\n      </attribute>\r\n      <attribute>\r\n        <attributeid>tifftopdf3</attributeid>\r\n        <currentvalue>Yes</currentvalue>\r\n      </attribute>\r\n      <attribute>\r\n        <attributeid>tifftopdf5</attributeid>\r\n        <currentvalue>Balanced OCR</currentvalue>\r\n      </attribute>\r\n      <attribute>\r\n        <attributeid>tifftopdf14</attributeid>\r\n        <currentvalue>1</currentvalue>\r\n      </attribute>\r\n      <attribute>\r\n        <attributeid>tifftopdf8</attributeid>\r\n        <currentvalue>No</currentvalue>\r\n      </attribute>\r\n      <attribute>\r\n        <attributeid>tifftopdf13</attributeid>\r\n        <currentvalue />\r\n      </attribute>\r\n      <attribute>\r\n        <attributeid>tifftopdf2</attributeid>\r\n        <currentvalue>Yes</currentvalue>\r\n      </attribute>\r\n      <attribute>\r\n        <attributeid>tifftopdf7</attributeid>\r\n        <currentvalue>No</currentvalue>\r\n      </attribute>\r\n    </attributevalues>\r\n  </jobstep>\r\n</autobahnjob>";

            // A failed parse returns false without writing any file.
            bool retValue = newJobDefinition.Load(jobDefinition);
            
            if (!retValue)
            {
                return false;
            }

            // The directories come from ConfigSetting rather than from parameters; the file names
            // follow the same {id}.xml and job_status_{id}.xml pattern as CreateJobDefinition.
            jobDefionitionFile = Path.Combine(ConfigSetting.GetJobDefineDir(), string.Format("{0}.xml", newJobDefinition.JobId));
            jobStatusFile = Path.Combine(ConfigSetting.GetJobStatusDir(), string.Format("job_status_{0}.xml", newJobDefinition.JobId));

            jobStatus = JobStatus.Create(jobStatusFile);
            jobStatus.JobID = newJobDefinition.JobId;
            // The status name carries the instruction shown for the job, and the state is Stopped
            // rather than NotStarted.
            jobStatus.JobName = "Corrupt job definition. Double click or edit to redefine job and save again.";
            jobStatus.JobState = JobStateValue.Stopped;
            jobStatus.JobLastRun = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            created = jobStatus.Update(jobStatusFile);

            AutobahnFile file = new AutobahnFile();
            Debug.Assert(null != file);

            // if job Status file is created, create the job definition file
            if (created)
            {
                // Same order as CreateJobDefinition: the definition file is created only after the
                // status record is saved, and both files are removed below if either step reports
                // false.
                created = file.CreateFile(newJobDefinition.JobId, jobDefionitionFile, jobDefinition);
            }

            // unsuccessfull creation
            if (!created)
            {
                // cleanup the created files
                if (File.Exists(jobDefionitionFile))
                {
                    file.DeleteFile(newJobDefinition.JobId, jobDefionitionFile);
                }

                if (File.Exists(jobStatusFile))
                {
                    file.DeleteFile(string.Empty, jobStatusFile);
                }
            }
            return created;
        }
        
        /// <summary>
        /// jobStatusPath is the full status file path, used as given for both Create and Update.
        /// Only a status record is written, in the Error state, and any exception is turned into a
        /// false result.
        /// </summary>
        public bool CreateJobStatusOnError(string jobId, string jobStatusPath)
        {
            bool created = false;
            try
            {
                JobStatus jobStatus = null;
                jobStatus = JobStatus.Create(jobStatusPath);                
                jobStatus.JobID = jobId;
                jobStatus.JobName = "Recovered from a corrupt state. Double click and resave to load Job Status";
                jobStatus.JobState = JobStateValue.Error;
                jobStatus.JobLastRun = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                created = jobStatus.Update(jobStatusPath);
            }
            catch (Exception)
            {
                return false;
            }
            return created;
        }
        #pragma warning restore

        #endregion
    }
}
