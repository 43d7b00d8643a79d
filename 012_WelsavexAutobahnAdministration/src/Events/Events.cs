/*
 * Defines three event-argument classes derived from System.EventArgs: one carries no data, one
 * carries a job's ID and name as strings, and one carries a path kind chosen from a nested
 * enumeration. Each class has only a parameterless constructor, so callers fill the properties
 * after construction.
 */
using System;

namespace Welsavex.Autobahn.Administration.Events
{
    /// <summary>
    /// Adds no members to EventArgs.
    /// </summary>
    public class jobDoubleEventArgs : System.EventArgs
    {

        public jobDoubleEventArgs()
        {
        }

    }

    public class JobSelectedEventArgs : System.EventArgs
    {

        #region "Properties"

        public string JobID
        {
            get
            {
                return mJobID;
            }
            set
            {
                mJobID = value;
            }
        }

        public string JobName
        {
            get
            {
                return mJobName;
            }
            set
            {
                mJobName = value;
            }
        }
        #endregion

        #region "Methods"

        public JobSelectedEventArgs()
        {

        }
        #endregion

        #region "Member Variables"

        /// <summary>
        /// Both strings start as string.Empty; the setters store any value unchanged, including
        /// null.
        /// </summary>
        private string mJobID = string.Empty;
        private string mJobName = string.Empty;
        #endregion

    }

    /// <summary>
    /// This Class for Select a Path
    /// </summary>
    public class SelectPathEventArgs : System.EventArgs
    {

        #region "Properties"

        public PathTypeValue PathType
        {
            get
            {
                return mPathType;
            }
            set
            {
                mPathType = value;
            }
        }

        #endregion

        #region "Methods"

        public SelectPathEventArgs()
        {

        }
        #endregion

        #region "Member Variables"
        /// <summary>
        /// Starts at Empty, the zero member, which also equals default(PathTypeValue).
        /// </summary>
        private PathTypeValue mPathType = PathTypeValue.Empty;
        #endregion

        #region "Enumerations"
        /// <summary>
        /// Members have explicit values 0 through 8; the property setter does not reject other
        /// integers cast to this type.
        /// </summary>
        public enum PathTypeValue
        {
            Empty = 0,
            SourceFolder = 1,
            TargetFolder = 2,
            WorkFolder = 3,
            ErrorFolder = 4,
            LogFile = 5,
            ArchiveFolder = 6,
            CSVLogFile = 7,
            TempFolder = 8
        }
        #endregion

    }

}
