namespace Welsavex.Autobahn.Common
{
	/// <summary>
	/// The values of a job status file's job state, compared with == to JobStatus.JobState.
	/// </summary>
	public class JobStateValue
	{
		public const string NotStarted = "NotStarted";
		public const string Running = "Running";
		public const string Stopped = "Stopped";
		public const string Error = "Error";
		public const string ServiceInterupted = "ServiceInterupted";
	}
}
