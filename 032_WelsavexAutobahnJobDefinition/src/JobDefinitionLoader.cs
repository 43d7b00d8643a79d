namespace Welsavex.Autobahn.JobDefinition
{
    using System;
    using System.IO;
    using System.Diagnostics;

    using Welsavex.Autobahn.Common;
    using Welsavex.Autobahn.Common.Exceptions;
    using Welsavex.Autobahn.IO;

    /// <summary>
    /// Class for load a job definition
    /// </summary>
    public class JobDefinitionLoader : IJobDefinitionLoader
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public JobDefinitionLoader()
        {
        }

        /// <summary>
        /// Load job definition from job definition directory
        /// </summary>
        /// <param name="jobDefDir">Job definition directory</param>
        /// <param name="jobID">Job ID</param>
        /// <returns>Job definition</returns>
        public string LoadJobDefinition(string jobDefDir, string jobID)
        {
            // Stays empty only until the load succeeds; every failure path throws instead of
            // returning it.
            string theJobDefinition = string.Empty;
            string jobDefinitionFile = Path.Combine(jobDefDir, string.Format("{0}.xml", jobID));

            // if the job file does not exist
            if (!File.Exists(jobDefinitionFile))
            {
                // Checked before the try so this message reaches the caller instead of the generic
                // one below.
                throw new LoadJobDefinitionException(string.Format("Job {0} does not exist", jobID));
            }

            // Any failure while reading, whatever its cause, is rethrown with one generic message
            // and the original exception is dropped.
            try
            {
                AutobahnFile jobFile = new AutobahnFile();
                Debug.Assert(null != jobFile);
                theJobDefinition = jobFile.LoadTextFile(jobID, jobDefinitionFile);
            }
            catch (Exception)
            {
                throw new LoadJobDefinitionException("Failed to load the job definition");
            }
            return theJobDefinition;
        }
    }
}
