namespace Welsavex.Autobahn.JobDefinition
{
    /// <summary>
    /// Interface for update an existed job definition
    /// </summary>
    public interface IJobDefinitionUpdater
    {
        /// <summary>
        /// Update job definition with the input job definition
        /// </summary>
        /// <param name="jobDefDir">Job definition directory</param>
        /// <param name="jobDefinition">The input job definition</param>
        /// <param name="jobStatusDir">Job status directory</param>
        /// <returns>true if updating successfully, otherwise return false</returns>
        bool UpdateJobDefinition(string jobDefDir, string jobDefinition, string jobStatusDir);
    }
}
