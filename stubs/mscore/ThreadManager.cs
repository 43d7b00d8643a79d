// Stand-in for the COM import "mscore" of the .NET runtime host (ICorThreadpool), which can't be
// had outside Windows: it hands the thread-pool limits on to System.Threading.ThreadPool.
using System.Threading;

namespace mscore
{
    public interface ICorThreadpool
    {
        void SetMaxThreads(int workerThreads, int completionPortThreads);
    }

    public class ThreadManager : ICorThreadpool
    {
        public void SetMaxThreads(int workerThreads, int completionPortThreads)
        {
            ThreadPool.SetMaxThreads(workerThreads, completionPortThreads);
        }
    }
}
