/*
 * Carries the state of a running job to event handlers, covering the job and log text, step counts
 * and flags, the exit code and completion. Every property is a plain get and set over a private
 * field, so the object holds only what the sender assigns.
 */
using System;

namespace Welsavex.Autobahn.Common.ShareObjects
{
    /// <summary>
    /// Marked serializable so that an instance can be serialized as a whole, private backing fields
    /// included.
    /// </summary>
    [Serializable]
    public class JobExecutionStatusEventArgs : System.EventArgs
    {
        public string JobID
        {
            get { return mJobID; }
            set { mJobID = value; }
        }

        public string LogInfo
        {
            get { return mLogInfo; }
            set { mLogInfo = value; }
        }

        public int JobStepsCount
        {
            get { return mJobStepsCount; }
            set { mJobStepsCount = value; }
        }

        public int StepSequence
        {
            get { return mStepSequence; }
            set { mStepSequence = value; }
        }

        public bool StepStarted
        {
            get { return mStepStarted; }
            set { mStepStarted = value; }
        }

        public bool StepStopped
        {
            get { return mStepStopped; }
            set { mStepStopped = value; }
        }

        public bool StepError
        {
            get { return mStepError; }
            set { mStepError = value; }
        }

        public string ExitCode
        {
            get { return mExitCode; }
            set { mExitCode = value; }
        }

        public bool JobFinished
        {
            get { return mJobFinished; }
            set { mJobFinished = value; }
        }

        public bool HasParallelJob
        {
            get { return mHasParallelJob; }
            set { mHasParallelJob = value; }
        }

        private string mJobID = string.Empty;
        private string mLogInfo = string.Empty;
        private bool mStepStarted = false;
        private bool mStepStopped = false;
        private bool mStepError = false;
        private bool mJobFinished = false;
        /// <summary>
        /// Both counters start at int.MinValue rather than 0, so an unassigned count or sequence
        /// differs from a real step number of 0.
        /// </summary>
        private int mJobStepsCount = int.MinValue;
        private int mStepSequence = int.MinValue;
        private string mExitCode = string.Empty;
        private bool mHasParallelJob = false;

        #region Constructors

        public JobExecutionStatusEventArgs()
        {
        }

        /// <summary>
        /// A static field belongs to the type, not to an instance, so serializing an instance does
        /// not carry this value with it.
        /// </summary>
        public static string mTestModel =string.Empty;
		#endregion
    }
}
