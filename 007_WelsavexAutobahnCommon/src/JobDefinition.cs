using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

namespace Welsavex.Autobahn.Common
{
	/// <summary>
	/// Description of a processing job.
	/// </summary>
	public class JobDefinition
	{
		/// <summary>
		/// The jobs's identity set by the Autobahn for Windows host application.
		/// </summary>
		public string JobId
		{
			get{ return mJobId; }
			set{ mJobId = value; }
		}

		/// <summary>
		/// The name of the job.
		/// </summary>
		public string JobName
		{
			get{ return mJobName; }
			set{ mJobName = value; }
		}

		/// <summary>
		/// <see cref="JobScheduleTypes" />.
		/// </summary>
		public string ScheduleType
		{
			get{ return mScheduleType; }
			set{ mScheduleType = value; }
		}

		/// <summary>
		/// <see cref="ScheduleEveryUnits" />.
		/// </summary>
		public string ScheduleEvery
		{
			get{ return mScheduleEvery; }
			set{ mScheduleEvery = value; }
		}

		/// <summary>
		/// <see cref="JobScheduleEveryUnits" />.
		/// </summary>
		public string ScheduleEveryUnits
		{
			get{ return mScheduleEveryUnits; }
			set{ mScheduleEveryUnits = value; }
		}
		
		/// <summary>
		/// If <see cref="ScheduleType" /> is <see cref="JobScheduleTypes.Continuous" /> then this defines the hour from which the job starts or 0.
		/// </summary>
		public string ScheduleFrom
		{
			get{ return mScheduleFrom; }
			set{ mScheduleFrom = value; }
		}
		
		/// <summary>
		/// If <see cref="ScheduleType" /> is <see cref="JobScheduleTypes.Continuous" /> then this defines the hour after which the job stops or 0.
		/// </summary>
		public string ScheduleTo
		{
			get{ return mScheduleTo; }
			set{ mScheduleTo = value; }
		}
		
		/// <summary>
		/// If <see cref="ScheduleType" /> is <see cref="JobScheduleTypes.OncePerDay" /> then this defines the hour at which the job runs.
		/// </summary>
		public string ScheduleAt
		{
			get{ return mScheduleAt; }
			set{ mScheduleAt = value; }
		}

		/// <summary>
		/// When not empty all job processing messages will be appended to this file.
		/// </summary>
		public string JobLogFile
		{
			get{ return mJobLogFile; }
			set{ mJobLogFile = value; }
		}

        /// <summary>
        /// When not empty all job processing messages will be appended to this CSV file.
        /// </summary>
        public string JobCSVLogFile
        {
            get { return mJobCSVLogFile; }
            set { mJobCSVLogFile = value; }
        }

		/// <summary>
		/// The number of processing steps which make up this Job.
		/// </summary>
		public string JobSteps
		{
			get{ return mJobSteps; }
			set{ mJobSteps = value; }
		}

		/// <summary>
		/// <see cref="JobSourceTypes" />
		/// </summary>
		public string JobSourceType
		{
			get{ return mJobSourceType; }
			set{ mJobSourceType = value; }
		}

		/// <summary>
		/// A file, folder or network path that will store the input files.
		/// </summary>
		public string JobSource
		{
			get{ return mJobSource; }
			set{ mJobSource = value; }
		}

		public string JobInError
		{
			get { return mJobInError; }
			set { mJobInError = value; }
		}

		public string JobReturnStructure
		{
			get { return mJobReturnStructure; }
			set { mJobReturnStructure = value; }
		}

		public string FileLength
		{
			get { return mFileLength; }
			set { mFileLength = value; }
		}

		/// <summary>
		/// A file or folder or network path that will store the job's output files.  This may be a zero-length string if the processing steps will output multiple files.
		/// </summary>
		public string JobTarget
		{
			get{ return mJobTarget; }
			set{ mJobTarget = value; }
		}

		/// <summary>
		/// Folder to move processed files into.
		/// </summary>
		public string JobArchive
		{
			get{ return mJobArchive; }
			set{ mJobArchive = value; }
		}

		/// <summary>
		///There are two types of input file processing:-
		/// Use Filter -- the filter file match criteria will match one or more files available in the input folder.
		/// Use List -- a CSV list file contains fully qualified paths to the files to be processed.
		/// </summary>
		public string JobInputFile
		{
			get{ return mJobInputFile; }
			set{ mJobInputFile = value; }
		}

		/// <summary>
		/// The filter file match criteria such as *.tif.  Only used when the <see cref="JobFilterType" /> is <see cref="JobSourceTypes.File" />.
		/// </summary>
		public string JobFilterFile
		{
			get{ return mJobFilterFile; }
			set{ mJobFilterFile = value; }
		}

		/// <summary>
		/// When <see cref="JobSourceType" /> is <see cref="JobSourceTypes.Folder" /> or <see cref="JobSourceTypes.Tree" /> then <see cref="JobFilterType" /> for example *.bmp will match and process all files with this extension.
		/// </summary>
		public string JobFilterType
		{
			get{ return mJobFilterType; }
			set{ mJobFilterType = value; }
		}
		
		/// <summary>
		/// Load does not read this and ToString does not write it, so it lasts only on this
		/// instance.
		/// </summary>
		public int JobFilterLimit
		{
			get{ return mJobFilterLimit; }
			set{ mJobFilterLimit = value; }
		}
		
		/// <summary>
		/// Rename output files to this name format.
		/// </summary>
		public string JobRename
		{
			get{ return mJobRename; }
			set{ mJobRename = value; }
		}

		/// <summary>
		/// When not empty failed input files are moved to this folder.  <see cref="JobSourceType" />  applies; for <see cref="JobSourceTypes.Folder " /> and <see cref="JobSourceTypes.Tree" />: only files are moved; for <see cref="JobSourceTypes.Tree" /> the original directory structure is maintained when moving files into the archive folder.
		/// </summary>
		public string JobErrors
		{
			get{ return mJobErrors; }
			set{ mJobErrors = value; }
		}
		public string JobTemp
		{
			get{ return mJobTemp; }
			set{ mJobTemp = value; }
		}
       
        public string JobWork
        {
            get { return mJobWork; }
            set { mJobWork = value; }
        }
		
		/// <summary>
		/// All the processing steps.
		/// </summary>
		public JobStep[] AllJobSteps
		{
			get{ return mAllJobSteps; }
			set{ mAllJobSteps = value; }
		}
		
		/// <summary>
		/// 1== any error in processing any input file stops the whole job.  0 == continue processing the remaining input files.
		/// </summary>
		public string StopOnError
		{
			get{ return mStopOnError; }
			set{ mStopOnError = value; }
		}
		
		/// <summary>
		/// 1 to send email when in error state.
		/// </summary>
		public string SendEmailOnError
		{
			get{ return mSendEmailOnError; }
			set{ mSendEmailOnError = value; }
		}
		
		/// <summary>
		/// Sender address of the error email.
		/// </summary>
		public string FromEmail
		{
			get{ return mFromEmail; }
			set{ mFromEmail = value; }
		}
		
		/// <summary>
		/// Recipient addresses of the error email, separated by semicolons.
		/// </summary>
		public string ToEmail
		{
			get{ return mToEmail; }
			set{ mToEmail = value; }
		}
		
		/// <summary>
		/// Title of email
		/// </summary>
		public string EmailTitle
		{
			get{ return mEmailTitle; }
			set{ mEmailTitle = value; }
		}
		
		/// <summary>
		/// Body of email
		/// </summary>
		public string EmailMessage
		{
			get{ return mEmailMessage; }
			set{ mEmailMessage = value; }
		}

        /// <summary>
        /// Whether a work folder is used.
        /// </summary>
        public string UseWorkFolder
        {
            get { return mUseWorkFolder; }
            set { mUseWorkFolder = value; }
        }
		
		/// <summary>
		/// This is read-only and filled only by Load. ToString does not write these names back.
		/// </summary>
		public List<string> OutputFileNameList
		{
			get{ return mOutputFileNameList; }
		}
		
		#region XML definition file tokens
		/// <summary>
		/// Load matches element names exactly and case-sensitively, so renaming a tag stops XML
		/// written before the change from being read.
		/// </summary>
		private readonly string TagAutobahnJob = "autobahnjob";
		private readonly string TagJobId = "jobid";
		private readonly string TagJobName = "jobname";
		private readonly string TagScheduleType = "scheduletype";
		private readonly string TagScheduleEvery = "scheduleevery";
		private readonly string TagScheduleEveryUnits = "scheduleeveryunits";
		private readonly string TagScheduleFrom = "schedulefrom";
		private readonly string TagScheduleTo = "scheduleto";
		private readonly string TagScheduleAt = "scheduleat";
		private readonly string TagJobLogFile = "joblogfile";
        /// <summary>
        /// The mixed case matters: an element spelled jobcsvlogfile would not be read.
        /// </summary>
        private readonly string TagJobCSVLogFile = "jobCSVlogfile";
		private readonly string TagJobSteps = "jobsteps";
		private readonly string TagJobSourceType = "jobsourcetype";
		private readonly string TagJobSource = "jobsource";
        private readonly string TagFileLength = "filelength";
        private readonly string TagJobInError = "jobinerror";
        private readonly string TagJobReturnStructure = "jobreturnstructure";		
		private readonly string TagJobTarget = "jobtarget";
		private readonly string TagJobArchive = "jobarchive";
		private readonly string TagJobInputFile = "inputfileprocessing";
		private readonly string TagJobFilterFile = "jobfilterfile";
		private readonly string TagJobFilterType = "jobfiltertype";
		private readonly string TagJobRename = "inputfilesrename";
		private readonly string TagJobErrors = "joberrors";
		private readonly string TagJobTemp = "jobtemp";
        private readonly string TagJobWork = "jobwork";
		private readonly string TagJobStep = "jobstep";
		private readonly string TagStopOnError = "stopprocessingonerror";
		private readonly string TagSendEmailOnError = "sendemailonerror";
		private readonly string TagFromEmail = "sendemailonerrorfromaddress";
		private readonly string TagToEmail = "sendemailonerrortoaddress";
		private readonly string TagEmailTitle = "sendemailonerrortitle";
		private readonly string TagEmailMessage = "sendemailonerrormessage";
        /// <summary>
        /// This is mixed case too, and it must match exactly.
        /// </summary>
        private readonly string TagUseWorkFolder = "JobUseWorkFolder";
		#endregion
		private readonly string TagMaxCores = "MaxCores";

		/// <summary>
		/// This holds the document from the last Load call; each call replaces it.
		/// </summary>
		private XmlDocument mDoc = null;
		
		// Declare the local fields which have Properties
		
		private string mJobId = string.Empty;
		private string mJobName = string.Empty;
		/// <summary>
		/// These defaults stay only until Load finds the matching tag. An empty element read back
		/// replaces them with an empty string.
		/// </summary>
		private string mScheduleType = JobScheduleTypes.AdHoc;
		private string mScheduleEvery = string.Empty;
		private string mScheduleEveryUnits = JobScheduleEveryUnits.Minutes;
		private string mScheduleFrom = string.Empty;
		private string mScheduleTo = string.Empty;
		private string mScheduleAt = string.Empty;
		private string mJobLogFile = string.Empty;
        private string mJobCSVLogFile = string.Empty;
		/// <summary>
		/// Counts, hours and flags are kept as text exactly as they appear in the XML; nothing here
		/// parses or range-checks them.
		/// </summary>
		private string mJobSteps = "0";

		private string mJobSourceType = JobSourceTypes.Folder;
		private string mJobSource = string.Empty;
        private string mJobInError = string.Empty;
        private string mJobReturnStructure = string.Empty;
        private string mFileLength = string.Empty;
		private string mJobTarget = string.Empty;
		private string mJobArchive = string.Empty;
		
		private string mJobInputFile = string.Empty;
		private string mJobFilterFile = string.Empty;
		private string mJobFilterType = string.Empty;
		private int mJobFilterLimit = 0;
		private string mJobRename = string.Empty;
		private string mJobErrors = string.Empty;
		private string mJobTemp = string.Empty;
		private string mJobDeleteOnSuccess = string.Empty;
        private string mJobWork = string.Empty;
		private string mStopOnError = string.Empty;
		
		private string mSendEmailOnError = string.Empty;
		private string mFromEmail = string.Empty;
		private string mToEmail = string.Empty;
		private string mEmailTitle = string.Empty;
		private string mEmailMessage = string.Empty;

        private string mUseWorkFolder = string.Empty;

		private JobStep[] mAllJobSteps = null;
		private List<string> mOutputFileNameList = new List<string>();
		
		/// <summary>
		/// Instantiate an empty object ready for you to set the <see cref="Load" /> in which case, for example, you should set <see cref="ScheduleType" /> equal to <see cref="JobScheduleTypes.AdHoc" />.
		/// </summary>
        public JobDefinition()
		{
            
		}



        /// <summary>
        /// Parses the job XML into this instance. It returns false if the text is not well-formed
        /// or a step fails to load. Only tags that are present overwrite fields, so absent ones
        /// keep their defaults or values from an earlier Load or setter.
        /// </summary>
        public bool Load(string jobDefXml)
		{
			mDoc = new XmlDocument();
			try
			{
				// A parse failure returns before any property is assigned, so the object is
				// unchanged; the exception detail is discarded.
				mDoc.LoadXml(jobDefXml);
			} 
			catch( Exception e)
			{
				return false;
			}
			if( null == mDoc.DocumentElement)
			{
				return false;
			}
			
			// assign class members
			
			if( null!=mDoc.DocumentElement[TagJobId])
			{
				// The indexer looks only at direct children of the root and takes the first
				// element with exactly this name; later duplicates are ignored.
				mJobId = mDoc.DocumentElement[TagJobId].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagJobName])
			{
				mJobName = mDoc.DocumentElement[TagJobName].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagScheduleType])
			{
				mScheduleType = mDoc.DocumentElement[TagScheduleType].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagScheduleEvery])
			{
				mScheduleEvery = mDoc.DocumentElement[TagScheduleEvery].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagScheduleEveryUnits])
			{
				mScheduleEveryUnits = mDoc.DocumentElement[TagScheduleEveryUnits].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagScheduleFrom])
			{
				mScheduleFrom = mDoc.DocumentElement[TagScheduleFrom].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagScheduleTo])
			{
				mScheduleTo = mDoc.DocumentElement[TagScheduleTo].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagScheduleAt])
			{
				mScheduleAt = mDoc.DocumentElement[TagScheduleAt].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagJobLogFile])
			{
				mJobLogFile = mDoc.DocumentElement[TagJobLogFile].InnerText;
			}
            if (null != mDoc.DocumentElement[TagJobCSVLogFile])
            {
                mJobCSVLogFile = mDoc.DocumentElement[TagJobCSVLogFile].InnerText;
            }

			if( null!=mDoc.DocumentElement[TagJobSteps])
			{
				mJobSteps = mDoc.DocumentElement[TagJobSteps].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagJobSourceType])
			{
				mJobSourceType = mDoc.DocumentElement[TagJobSourceType].InnerText;
			}

            if (null!=mDoc.DocumentElement[TagJobInError])
            {
                mJobInError = mDoc.DocumentElement[TagJobInError].InnerText;
            }

            if (null != mDoc.DocumentElement[TagJobReturnStructure])
            {
                mJobReturnStructure = mDoc.DocumentElement[TagJobReturnStructure].InnerText;
            }

            if (null != mDoc.DocumentElement[TagFileLength])
            {
                mFileLength = mDoc.DocumentElement[TagFileLength].InnerText;
            }

            if (null!=mDoc.DocumentElement[TagJobSource])
            {
                mJobSource = mDoc.DocumentElement[TagJobSource].InnerText;
            }

			if( null!=mDoc.DocumentElement[TagJobTarget])
			{
				mJobTarget = mDoc.DocumentElement[TagJobTarget].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagJobArchive])
			{
				mJobArchive = mDoc.DocumentElement[TagJobArchive].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagJobInputFile])
			{
				mJobInputFile = mDoc.DocumentElement[TagJobInputFile].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagJobFilterFile])
			{
				mJobFilterFile = mDoc.DocumentElement[TagJobFilterFile].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagJobFilterType])
			{
				mJobFilterType = mDoc.DocumentElement[TagJobFilterType].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagJobRename])
			{
				mJobRename = mDoc.DocumentElement[TagJobRename].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagJobErrors])
			{
				mJobErrors = mDoc.DocumentElement[TagJobErrors].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagJobTemp])
			{
				mJobTemp = mDoc.DocumentElement[TagJobTemp].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagJobWork])
			{
				mJobWork = mDoc.DocumentElement[TagJobWork].InnerText;
            }

			if( null!=mDoc.DocumentElement[TagStopOnError])
			{
				mStopOnError = mDoc.DocumentElement[TagStopOnError].InnerText;
			}
	
			if( null!=mDoc.DocumentElement[TagSendEmailOnError])
			{
				mSendEmailOnError = mDoc.DocumentElement[TagSendEmailOnError].InnerText;
			}
			if( null!=mDoc.DocumentElement[TagFromEmail])
			{
				 mFromEmail = mDoc.DocumentElement[TagFromEmail].InnerText;
			}
            if (null != mDoc.DocumentElement[TagToEmail])
            {
				mToEmail = mDoc.DocumentElement[TagToEmail].InnerText;
			}
            if (null != mDoc.DocumentElement[TagEmailTitle])
            {
				mEmailTitle = mDoc.DocumentElement[TagEmailTitle].InnerText;
			}
            if (null != mDoc.DocumentElement[TagEmailMessage])
            {
				mEmailMessage = mDoc.DocumentElement[TagEmailMessage].InnerText;
            }
            if (null != mDoc.DocumentElement[TagUseWorkFolder])
            {
                mUseWorkFolder = mDoc.DocumentElement[TagUseWorkFolder].InnerText;
            }
			// build list of outputs
			
			XmlNodeList outputList = mDoc.GetElementsByTagName("output");
			// GetElementsByTagName searches the whole document at any depth, so output elements
			// nested inside job steps are collected too, in document order. Entries are appended,
			// so repeated Load calls accumulate names.
			if( outputList.Count > 0 )
			{
				foreach( XmlNode output in outputList )
				{
					mOutputFileNameList.Add(output.InnerText);
				}
			}
			
			// Steps start at the first jobstep child, and the loop then hands every following
			// sibling to JobStep.Load, whatever its name. So jobstep elements must be the last
			// children of the root.
			XmlNode nd = mDoc.DocumentElement[TagJobStep];
            if (null != nd)
            {
				ArrayList al;
				al = new ArrayList();
				do
				{
					JobStep js;
					js = new JobStep();
					// A rejected step makes Load return false. Fields and output names assigned
					// above stay changed, and AllJobSteps keeps its previous value.
					if( !js.Load(nd.OuterXml) )
					{
						return false;
					}
                    al.Add(js);
					XmlNode hold = nd.NextSibling;
					nd = hold;
				} while( null!=nd );
				// This is replaced only when at least one jobstep exists; otherwise AllJobSteps
				// keeps its previous value, which is null on a new instance.
				mAllJobSteps = (JobStep[])al.ToArray(typeof(JobStep));
			}

			return true;
		}
		
		// This section organizes the definition
		// into a string for execution as an XML
		// Job Definition
		
		public override string ToString()
		{
			// Serializes to the XML that Load reads, without an XML declaration. Calling it
			// changes the object: empty email title and message receive default text, and in
			// job-manager mode several path fields are overwritten. So every call, including from
			// a debugger or string formatting, can alter state.
			StringBuilder sb = new StringBuilder();
			Debug.Assert(null!=sb);
			
			TextWriter tw = new StringWriter(sb);
			Debug.Assert(null!=tw);
			
			XmlTextWriter xw = new XmlTextWriter(tw);
			Debug.Assert(null!=xw);
			
			xw.Formatting = Formatting.Indented;

			xw.WriteStartElement(TagAutobahnJob);
			WriteElement(xw, TagJobId, mJobId);
			WriteElement(xw, TagJobName, mJobName);
			WriteElement(xw, TagScheduleType, mScheduleType);
			WriteElement(xw, TagScheduleEvery, mScheduleEvery);
			WriteElement(xw, TagScheduleEveryUnits, mScheduleEveryUnits);
			WriteElement(xw, TagScheduleFrom, mScheduleFrom);
			WriteElement(xw, TagScheduleTo, mScheduleTo);
			WriteElement(xw, TagScheduleAt, mScheduleAt);
			
			WriteElement(xw, TagStopOnError, mStopOnError);
			
			WriteElement(xw, TagSendEmailOnError, mSendEmailOnError);
			WriteElement(xw, TagFromEmail, mFromEmail);
			WriteElement(xw, TagToEmail, mToEmail);
			// The %JOBNAME%, %JOBID% and %LOGFILE% placeholders are written literally. The default
			// is stored back into the field, so later calls see it as set.
			if( null==mEmailTitle || ""== mEmailTitle)
			{
				mEmailTitle = "Alert : Error Processing Autobahn Job %JOBNAME%(#%JOBID%)";
			}
			WriteElement(xw, TagEmailTitle, mEmailTitle);
			if( null==mEmailMessage || ""== mEmailMessage )
			{
				mEmailMessage = "Further processing of this job has been suspended.  Please see %LOGFILE%.";
			}
			WriteElement(xw, TagEmailMessage, mEmailMessage);

			// This is written as stored and is not checked against the length of AllJobSteps.
			WriteElement(xw, TagJobSteps, mJobSteps);

            // The flag is read from the JobStep type rather than from this instance, so it governs
            // every definition serialized while it is set. Source type, source and target then
            // come from FilesGet, and the matching fields keep their own values.
            if (true == JobStep.isSaveToJobManager)
            {
                // With work dir C:\W, log dir C:\L and IDNumber 42, these give work C:\W\42,
                // archive C:\W\Archive\42, errors C:\W\42\errors, temp C:\W\42\temp and log
                // C:\L\42\%TIMESTAMP%.txt.
                mJobWork = String.Format(@"{0}", Path.Combine(ConfigSetting.GetWorkDir(), FilesGet.IDNumber));
                mJobArchive = String.Format(@"{0}", Path.Combine(ConfigSetting.GetWorkDir() + @"\Archive\", FilesGet.IDNumber));
                mJobErrors = String.Format(@"{0}", Path.Combine(ConfigSetting.GetWorkDir(), FilesGet.IDNumber.ToString()+ @"\errors"));
                mJobLogFile = String.Format(@"{0}\%TIMESTAMP%.txt", Path.Combine(ConfigSetting.GetLogDir(), FilesGet.IDNumber));
                // %FILENAME%, %TIMESTAMP% and %EXT% are kept as literal text.
                mJobRename = @"%FILENAME%%TIMESTAMP%.%EXT%";
                mJobCSVLogFile = String.Format(@"{0}\%TIMESTAMP%.csv", Path.Combine(ConfigSetting.GetLogDir(), FilesGet.IDNumber));
                mJobTemp = String.Format(@"{0}", Path.Combine(ConfigSetting.GetWorkDir(), FilesGet.IDNumber + @"\temp"));
                mUseWorkFolder = @"true";

                WriteElement(xw, TagJobSourceType, FilesGet.sourceType);
                WriteElement(xw, TagJobSource, FilesGet.sourceFolder);
                WriteElement(xw, TagJobTarget, FilesGet.targFolder);
                WriteElement(xw, TagJobWork, mJobWork);
                WriteElement(xw, TagJobArchive, mJobArchive);
                WriteElement(xw, TagJobRename, mJobRename);
                WriteElement(xw, TagJobErrors, mJobErrors);
                WriteElement(xw, TagJobLogFile, mJobLogFile);
                WriteElement(xw, TagJobCSVLogFile, mJobCSVLogFile);

                WriteElement(xw, TagJobTemp, mJobTemp);
                WriteElement(xw, TagUseWorkFolder, mUseWorkFolder);
            }
            else
            {
                WriteElement(xw, TagJobSourceType, mJobSourceType);
                WriteElement(xw, TagJobSource, mJobSource);
                WriteElement(xw, TagJobTarget, mJobTarget);
                WriteElement(xw, TagJobWork, mJobWork);
                WriteElement(xw, TagJobArchive, mJobArchive);
                WriteElement(xw, TagJobRename, mJobRename);
                WriteElement(xw, TagJobErrors, mJobErrors);
                WriteElement(xw, TagJobLogFile, mJobLogFile);
                WriteElement(xw, TagJobCSVLogFile, mJobCSVLogFile);

                WriteElement(xw, TagJobTemp, mJobTemp);
                WriteElement(xw, TagUseWorkFolder, mUseWorkFolder);
            }
			// These elements and the steps below are written the same way in both modes.
			WriteElement(xw, TagJobInputFile, mJobInputFile);
			WriteElement(xw, TagJobFilterFile, mJobFilterFile);
			WriteElement(xw, TagJobFilterType, mJobFilterType);
            WriteElement(xw, TagJobReturnStructure, mJobReturnStructure);
            WriteElement(xw, TagFileLength, mFileLength);
            WriteElement(xw, TagJobInError, mJobInError);
			
			// Steps come last so that Load's sibling walk from the first jobstep meets only steps.
			if( null!=mAllJobSteps )
			{
				for( int i=0; i<mAllJobSteps.Length; i++ )
				{
					mAllJobSteps[i].WriteTo(xw,true);
				}
			}

			xw.WriteEndElement();

			return sb.ToString() ;
		}
		
		/// <summary>
		/// The element is always written, even for an empty value, and Load reads it back as an
		/// empty string.
		/// </summary>
		private void WriteElement(XmlWriter xw, string tagName, string text)
		{
			xw.WriteStartElement(tagName);
			xw.WriteString(text);
			xw.WriteEndElement();
		}
	}

	/// <summary>
	/// When to start the Job.
	/// </summary>
	/// <remarks>
	/// See also <a href="file:..\Autobahn.Library.General\doc\AdHoc.htm">ad-hoc</a>,
	/// <a href="file:..\Autobahn.Library.General\doc\Continuous.htm" >continuous</a>,
	/// <a href="file:..\Autobahn.Library.General\doc\OncePerDay.htm">once per day</a>
	/// </remarks>
	public struct JobScheduleTypes
	{
		/// <summary>
		/// These are stored in ScheduleType as text; Load keeps whatever string the XML holds, even
		/// one not in this set.
		/// </summary>
		public static readonly String AdHoc = "ad-hoc";
		public static readonly String Continuous = "continuous";
		public static readonly String OncePerDay = "onceperday";
	}

	/// <summary>
	/// Job schedule unit type.
	/// </summary>
	public struct JobScheduleEveryUnits
	{
		public static readonly String Hours = "hours";
		public static readonly String Minutes = "minutes";
		public static readonly String Seconds = "seconds";
	}

	/// <summary>
	/// What to process.
	/// </summary>
	/// <remarks>
	/// See also <a href="file:..\Autobahn.Library.General\doc\File.htm">file</a>,
	/// <a href="file:..\Autobahn.Library.General\doc\Folder.htm" >folder</a>,
	/// <a href="file:..\Autobahn.Library.General\doc\Tree.htm">tree</a>
	/// </remarks>
	public struct JobSourceTypes
	{
		public static readonly String File = "file";
		public static readonly String Folder = "folder";
		public static readonly String Tree = "tree";
	}

	/// <summary>
	/// Other flags in this class use other spellings: UseWorkFolder is written as "true", and
	/// StopOnError is documented as 1 or 0.
	/// </summary>
	public struct AutobahnBooleanValues
	{
		public static readonly String Yes = "Yes";
		public static readonly String No = "No";
	}
}
