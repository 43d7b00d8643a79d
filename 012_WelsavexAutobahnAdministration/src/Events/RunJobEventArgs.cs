using Welsavex.Autobahn.Common.ShareObjects;
using System;

namespace Welsavex.Autobahn.Administration.Events 
{
    public class RunJobEventArgs : System.EventArgs
    {
        private string mJobID = string.Empty; 

        /// <summary>
        /// Defaults to the upper-cased test mode value, so an instance that never sets RunModel
        /// asks for a test start.
        /// </summary>
        private string mRunModel = JobExecutionStatusEventArgs.mTestModel.ToUpper();//Start mode: Test or Run

        /// <summary>
        /// Empty until set; nothing here checks the value.
        /// </summary>
        public string JobID //User choose a Job that want to be submitted.
        {
            set
            {
                mJobID = value;
            }
            get
            {
                return mJobID;
            }
        }

        public string RunModel//Set the start mode: Test or Run
        {
            set
            {
                mRunModel = value;
            }
            get
            {
                return mRunModel;
            }
        }

        public RunJobEventArgs(){}
    }
}
