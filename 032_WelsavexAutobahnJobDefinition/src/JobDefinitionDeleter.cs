namespace Welsavex.Autobahn.JobDefinition
{
    using System;
    using System.IO;

    using Welsavex.Autobahn.Common;
    using Welsavex.Autobahn.Common.Exceptions;
    using Welsavex.Autobahn.IO;

    /// <summary>
    /// A class for deleting job definition related files
    /// </summary>
    public class JobDefinitionDeleter : IJobDefinitionDeleter
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public JobDefinitionDeleter()
        {

        }

        /// <summary>
        /// Delete the job definition
        /// </summary>
        /// <param name="jobDefDir">Job definition directory</param>
        /// <param name="jobStatusDir">Job status directory</param>
        /// <param name="jobID">Job ID</param>
        /// <returns>If delete the file successfully, then return true, otherwise return false</returns>
        public bool DeleteJobDefinition(string jobDefDir, string jobStatusDir, string jobID)
        {
            // Both deletes are attempted in one try block, so if the definition file delete fails
            // the status file is never tried.
            bool retValue = true;

            string jobDefFile = Path.Combine(jobDefDir, string.Format("{0}.xml", jobID));
            string jobStatusFile = Path.Combine(jobStatusDir, string.Format("job_status_{0}.xml", jobID));

            try
            {
                // if the job file exists, then try to delete it
                if (File.Exists(jobDefFile))
                {
                    // A file that is already missing is skipped and does not count as a failure.
                    File.Delete(jobDefFile);
                }

                // if the job status file exists, then try to delete it
                if (File.Exists(jobStatusFile))
                {
                    File.Delete(jobStatusFile);
                }
            }

            // can not find the file.
            catch (FileNotFoundException)
            {
                // Every exception type ends the same way: the flag is cleared and the exception
                // below is thrown, so true is the only value ever returned.
                retValue = false;
            }
            catch (DirectoryNotFoundException)
            {
                retValue = false;
            }
            catch (Exception)
            {
                retValue = false;                
            }

            // if failed, then throw out an exception
            if (!retValue)
            {
                throw new DeleteJobDefinitionException("Can not delete the job definition completely");
            }

            return retValue;
        }
    }
}
