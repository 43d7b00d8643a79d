/*
 * Declares the job operations Job implements: starting, bounded or unbounded waiting, stopping,
 * clearing errors and status queries as text.
 */
namespace Welsavex.Autobahn.API
{
    public interface IJob
    {
        void Start();
        void WaitForExit(int ms);
        void WaitForExit();
        void Dispose();
        void Stop();
        void ClearError(string jobstatusPath);
        string Jobstatus();
        string JobFinished();
    }
}
