namespace Welsavex.Autobahn.JobDefinition
{
    /// <summary>
    /// A interface for copy job definition. Which is used to implement an existed job definition to create a new job
    /// </summary>
    public interface IJobDefinitionCopier
    {
        /// <summary>
        /// Copy an existed job definition to create a new job
        /// </summary>
        /// <param name="jobDefDir">Job definition directory</param>
        /// <param name="oldJobID">Old job ID to be copied</param>
        /// <param name="jobStatusDir">Job status directory</param>
        /// <param name="newJobID">New job ID</param>
        /// <returns>true if it is successful to copy the job definition, otherwise return false</returns>
        bool CopyJobDefinition(string jobDefDir, string oldJobID, string jobStatusDir, string newJobID);
    }
}
