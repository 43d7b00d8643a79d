namespace Welsavex.Autobahn.JobDefinition
{
    /// <summary>
    /// Format strings with one {0} placeholder, which takes the job ID.
    /// </summary>
    public class JobDefinitionErrors
    {
        #region Public Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public JobDefinitionErrors()
        {

        }

        #endregion

        #region Public Static Variables

        // The job does not exist
        public static string JobDefNotExist = "Job {0} does not exist";

        // Job has existed
        public static string JobDefExist = "Job {0} has existed";
        
        // Job status file does not exist
        public static string JobStatusNotExist = "Job status file for job {0} does not exist.";
        
        // Job status file has existed
        public static string JobStatusExist = "Job status file for job {0} has existed";

        #endregion
    }
}
