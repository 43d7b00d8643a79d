using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;

namespace Welsavex.Autobahn.Service.States
{
    /// <summary>
    /// This class stores the state of the threads that are executing a job
    /// </summary>
    public class JobExecutionThreadSet
    {
        /// <summary>
        /// The mutex used to lock accesses to the static members of this class.
        /// </summary>
        private static System.Threading.Mutex mMutex = null;
        /// <summary>
        /// mJobIds stores the id for each job that has been started
        /// </summary>
        private static ArrayList mJobIds = null;
        /// <summary>
        /// mThreads stores the thread for each job that has been started. The
        /// array list must be the same length as the mJobIds array list.
        /// </summary>
        private static ArrayList mThreads = null;

        /// <summary>
        /// Creates both lists before the mutex so that every member holds a non-null list from the
        /// first access to the class.
        /// </summary>
        static JobExecutionThreadSet()
        {
            mJobIds = new ArrayList();
            Debug.Assert(null != mJobIds);
            mThreads = new ArrayList();
            Debug.Assert(null != mThreads);

            // A named mutex is a kernel object visible to other processes in the same session, so
            // another process that opens this class name shares the same lock.
            mMutex = new System.Threading.Mutex(false, typeof(JobExecutionThreadSet).Name);
            Debug.Assert(null != mMutex);
        }
        /// <summary>
        /// This is used when locking/unlocking any accesses to the static members
        /// of this class.
        /// </summary>
        /// <returns>True on success otherwise false.</returns>
        public static bool Lock()
        {            
            // Blocks until the mutex is held. The caller must pair each Lock with an Unlock on the
            // same thread, because ReleaseMutex throws when the calling thread does not own the
            // mutex.
            return mMutex.WaitOne();
        }
        /// <summary>
        /// Unlock the thread instance set
        /// </summary>
        public static void Unlock()
        {
            mMutex.ReleaseMutex();
        }

        /// <summary>
        /// This method stores a JobExecutionThreadMethod instance in this set.
        /// This class keeps track of our threads. We do this so that, when
        /// the service receives a 'STOP' message, we can call each
        /// running thread to terminate. That means, the service does not have
        /// to wait for running jobs to finish execution.
        /// </summary>
        /// <param name="jobId">The job instance identifier that will be
        /// executing in the thread instance.</param>
        /// <param name="thread">The thread that is executing the job with the
        /// ID that was provided in the first variable.</param>
        public static void AddThread(string jobId, Welsavex.Autobahn.Service.Threads.JobExecutionThreadMethod thread)
        {
            // The two lists are parallel: entry i of mThreads runs the job at entry i of mJobIds.
            // Every change must add or remove at the same index in both lists.
            Debug.Assert(mJobIds.Count == mThreads.Count);

            // A duplicate job id is ignored, so the first thread registered for an id is the one
            // that StopThread will reach.
            if (mJobIds.Contains(jobId) == false)
            {
                mJobIds.Add(jobId);
                mThreads.Add(thread);
            }                        
        }
        /// <summary>
        /// This method stops running threads. It is called when the service
        /// receives a 'STOP' message, to stop running jobs (and their
        /// execution threads).
        /// </summary>
        /// <param name="jobId">The unique job ID of the thread to stop.</param>
        public static void StopThread(string jobId)
        {
            Debug.Assert(mJobIds.Count == mThreads.Count);
            try
            {
                // Logging failures are swallowed so that an event log write can never prevent a
                // job from being stopped.
                System.Diagnostics.EventLog.WriteEntry(AutobahnService.SERVICE_NAME, "JobExecutionThreadSet.StopThread()");
            }
            catch (System.Exception)
            {
            }

            if (mJobIds.Contains(jobId))
            {
                int index = mJobIds.IndexOf(jobId);
                // The "as" cast yields null for an entry that is not a JobExecutionThreadMethod.
                // Such an entry is skipped for StopJob but still removed below.
                Welsavex.Autobahn.Service.Threads.JobExecutionThreadMethod thread = mThreads[index] as Welsavex.Autobahn.Service.Threads.JobExecutionThreadMethod;
                if (null != thread)
                {
                    thread.StopJob();
                    try
                    {
                        System.Diagnostics.EventLog.WriteEntry(AutobahnService.SERVICE_NAME, "JobExecutionThreadSet.StopThread() 2");
                    }
                    catch (System.Exception)
                    {
                    }
                }
                
                // The entry is removed even when no thread was stopped, so a second StopThread
                // call for the same id does nothing.
                mJobIds.RemoveAt(index);
                mThreads.RemoveAt(index);
            }
        }
        /// <summary>
        /// This method stops all the threads in the array lists.
        /// </summary>
        public static void StopAllThreads()
        {
            Debug.Assert(mJobIds.Count == mThreads.Count);
            // Each thread is asked to stop without being waited on, so jobs may still be running
            // when the lists are cleared.
            for (int i = 0; i < mJobIds.Count; ++i)
            {
                Welsavex.Autobahn.Service.Threads.JobExecutionThreadMethod thread = mThreads[i] as Welsavex.Autobahn.Service.Threads.JobExecutionThreadMethod;
                if (null != thread)
                    thread.StopJob();
            }
            mJobIds.Clear();
            mThreads.Clear();
        }
        /// <summary>
        /// This method removes a running (or completed) thread from the list.
        /// </summary>
        /// <param name="jobId">The unique ID of the thread, i.e., the
        /// execution has the same job id as the thread.</param>
        public static void RemoveThread(string jobId)
        {
            Debug.Assert(mJobIds.Count == mThreads.Count);

            // An unknown id does nothing, so it is harmless to remove a thread that was already
            // stopped.
            if (mJobIds.Contains(jobId))
            {
                int index = mJobIds.IndexOf(jobId);
                mJobIds.RemoveAt(index);
                mThreads.RemoveAt(index);
            }            
        }

    }

    /// <summary>
    /// This class stores the count for all jobs that have been started
    /// but not finished.
    /// </summary>
    public class JobExecutionStateSet
    {
        /// <summary>
        /// a mutex
        /// </summary>
        static private System.Threading.Mutex mMutex = null;
        /// <summary>
        /// a hashtable indexed by a job id. The value is the amount of running
        /// jobs.
        /// </summary>
        /// <remarks>the hashtable key is by the job id and it's value is the count
        /// of that job that is running. </remarks>
        private static Hashtable mStates = null;

        static JobExecutionStateSet()
        {
            mStates = new Hashtable();
            Debug.Assert(null != mStates);

            mMutex = new System.Threading.Mutex(false, typeof(JobExecutionStateSet).Name);
            Debug.Assert(null != mMutex);
        }
        /// <summary>
        /// This is used when locking/unlocking any accesses to the static members
        /// of this class.
        /// </summary>
        /// <returns>Always true.</returns>
        public static bool Lock()
        {
            // This returns true without waiting on the mutex, so callers get no exclusion from
            // this Lock.
            return true;
        }
        /// <summary>
        /// This is used when locking/unlocking any accesses to the static members
        /// of this class.
        /// </summary>
        /// <returns>True if successfully unlocked.</returns>
        public static bool Unlock()
        {
            try
            {
                // ReleaseMutex throws ApplicationException when this thread does not own the
                // mutex. The call still reports false instead of throwing.
                mMutex.ReleaseMutex();
            }
            catch (System.ApplicationException)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Counts one more running copy of the job. A first start stores 1, and each later start
        /// for the same id adds one.
        /// </summary>
        public static void AddJobInstance(String jobID)
        {
            if (mStates.Contains(jobID))
            {
                // The values are boxed ints, so this unboxing cast is valid only while every
                // stored value is an int.
                int count = (int)mStates[jobID];
                mStates[jobID] = ++count;
            }
            else
            {
                mStates[jobID] = 1;
            }
        }
        /// <summary>
        /// Removes one running copy. The key is dropped when the count would reach zero, so the
        /// table never holds a zero or negative count. An unknown id does nothing.
        /// </summary>
        public static void RemoveJobInstance(String jobID)
        {
            if (mStates.Contains(jobID))
            {
                int count = (int)mStates[jobID];
                if (1 < count)
                {
                    mStates[jobID] = --count;
                }
                else
                {
                    mStates.Remove(jobID);
                }
            }
        }

        /// <summary>
        /// Returns 0 for a job id that has no running copies.
        /// </summary>
        public static int JobInstanceCount(String jobID)
        {
            int count = 0;
            if (mStates.Contains(jobID))
            {
                count = (int)mStates[jobID];
            }
            return count;
        }
    }
}
