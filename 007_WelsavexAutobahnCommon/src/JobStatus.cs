using System;
using System.IO;
using System.Xml;
using Welsavex.Autobahn.IO;

namespace Welsavex.Autobahn.Common
{
	/// <summary>
	/// The status file of one job, jobstatus\job_status_&lt;id&gt;.xml.
	/// </summary>
	public class JobStatus
	{
		public enum Jobstatus { Unknow, Busy, JOBRUN, Success, Failure, FinishedOK, FinishedWithErrors, FinishedWithWarnings }

		/// <summary>
		/// Every read and write of a status file goes through AutobahnFile under this one mutex
		/// name.
		/// </summary>
		private const string MutexName = "AutobahnJobStatus";
		private const string TagRoot = "jobstatus";
		/// <summary>
		/// Tags and mValues go by the same index; a new field needs an entry in both and a property
		/// at that index.
		/// </summary>
		private static readonly string[] Tags = { "jobid", "jobname", "jobstate", "joblastrun", "jobtype", "logfilepath", "csvlogfilepath" };
		/// <summary>
		/// A new status starts as not started, with every other field empty.
		/// </summary>
		private string[] mValues = { "", "", JobStateValue.NotStarted, "", "", "", "" };

		public string JobID { get { return mValues[0]; } set { mValues[0] = value; } }
		public string JobName { get { return mValues[1]; } set { mValues[1] = value; } }
		public string JobState { get { return mValues[2]; } set { mValues[2] = value; } }
		/// <summary>yyyy-MM-dd HH:mm:ss</summary>
		public string JobLastRun { get { return mValues[3]; } set { mValues[3] = value; } }
		public string JobType { get { return mValues[4]; } set { mValues[4] = value; } }
		public string LogFilePath { get { return mValues[5]; } set { mValues[5] = value; } }
		public string CSVLogFilePath { get { return mValues[6]; } set { mValues[6] = value; } }

		public JobStatus()
		{
		}

		/// <summary>
		/// Loads the status file of the job from the job status folder.
		/// </summary>
		public JobStatus(string jobId)
		{
			// A file that can't be read leaves the defaults, because the result of Load is not
			// checked here.
			Load(Path.Combine(ConfigSetting.GetJobStatusDir(), string.Format("job_status_{0}.xml", jobId)));
		}

		/// <summary>
		/// Creates the status file (an empty status) and returns its status.
		/// </summary>
		public static JobStatus Create(string path)
		{
			JobStatus status = new JobStatus();
			// The file is written with the default values: empty fields and a not-started state.
			if (!new AutobahnFile().CreateFile(MutexName, path, status.ToXml()))
			{
				throw new IOException("Can not create job status file " + path);
			}
			return status;
		}

		public bool Load(string path)
		{
			try
			{
				string content = new AutobahnFile().LoadTextFile(MutexName, path);
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(content);
				for (int i = 0; i < Tags.Length; i++)
				{
					XmlNode node = doc.DocumentElement.SelectSingleNode(Tags[i]);
					// A missing element becomes empty rather than its default, so a file without
					// jobstate reads as an empty state.
					mValues[i] = (null == node) ? string.Empty : node.InnerText;
				}
				return true;
			}
			catch (Exception)
			{
				// Any read or parse error returns false and leaves the previous values.
				return false;
			}
		}

		public bool Update(string path)
		{
			return new AutobahnFile().UpdateFile(MutexName, path, ToXml());
		}

		private string ToXml()
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
			XmlElement root = doc.CreateElement(TagRoot);
			doc.AppendChild(root);
			for (int i = 0; i < Tags.Length; i++)
			{
				root.AppendChild(doc.CreateElement(Tags[i])).InnerText = mValues[i];
			}
			return doc.OuterXml;
		}
	}
}
