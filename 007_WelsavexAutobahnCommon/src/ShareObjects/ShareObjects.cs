/*
 * Contract for a remote job runner: it starts a stored job by id or a temporary job from its
 * definition, stops a job by id, and reports status through an event.
 */
namespace Welsavex.Autobahn.Common.ShareObjects
{
	public interface IRemoteJobExecutive
	{
		event JobExecutionStatusEvent RemoteObjectEvent;
		bool ExecuteTemporaryJob(string jobDef, string runModel);
		bool ExecuteJob(string jobId, string runModel);
		bool StopJob(string jobId);
	}

	public delegate void JobExecutionStatusEvent(object sender, JobExecutionStatusEventArgs args);
}
