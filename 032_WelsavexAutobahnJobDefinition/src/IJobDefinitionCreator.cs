namespace Welsavex.Autobahn.JobDefinition
{
    /// <summary>
    /// IJobDefinitionCreator implements the job definition creator
    /// </summary>
    public interface IJobDefinitionCreator
    {
        #region Public Methods And Operators

        /// <summary>
        /// Create a new job definition
        /// </summary>
        /// <param name="jobDefDir">Job definition direcotry</param>
        /// <param name="jobDefinition">Job definition</param>
        /// <param name="jobStatusDir">Job status directory</param>
        /// <returns>If create the job definition successfully, then return true, otherwise return false</returns>
        bool CreateJobDefinition(string jobDefDir, string jobDefinition, string jobStatusDir);

        /// <summary>
        /// The implementation treats the first argument as a job ID and the second as the full path
        /// of the status file.
        /// </summary>
        bool CreateJobStatusOnError(string jobDefinition, string jobStatusDir);

        #endregion
    }
}
