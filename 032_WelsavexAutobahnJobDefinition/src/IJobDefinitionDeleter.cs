namespace Welsavex.Autobahn.JobDefinition
{
    /// <summary>
    /// JobDefinitionDeleter
    /// </summary>
    public interface IJobDefinitionDeleter
    {
        #region Public Methods And Operators

        /// <summary>
        ///  Delete a job definition
        /// </summary>
        /// <param name="jobDefDir">
        /// Job definition directory
        /// </param>
        /// <param name="jobStatusDir">
        /// Job status directory
        /// </param>
        /// <param name="jobID">
        /// Job ID to be deleted
        /// </param>
        /// <returns>
        /// If delete the file successfully, then return true, otherwise return false
        /// </returns>
        bool DeleteJobDefinition(string jobDefDir, string jobStatusDir, string jobID);

        #endregion
    }
}
