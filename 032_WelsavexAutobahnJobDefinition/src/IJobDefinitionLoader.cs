namespace Welsavex.Autobahn.JobDefinition
{
    /// <summary>
    /// Interface for load job definition
    /// </summary>
    public interface IJobDefinitionLoader
    {
        /// <summary>
        /// Load job definition from job definition directory
        /// </summary>
        /// <param name="jobDefDir">job definition directory</param>
        /// <param name="jobID">job ID</param>
        /// <returns>A job definition</returns>
        string LoadJobDefinition(string jobDefDir, string jobID);
    }
}
