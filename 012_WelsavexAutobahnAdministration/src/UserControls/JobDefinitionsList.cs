/*
 * Displays job definitions in a single-select, full-row details list with columns for id, name,
 * last run, type and status. It notifies subscribers when the selection changes or a row is
 * double-clicked. Callers fill it through AddJob, UpdateJob and RemoveJob, and read or set the
 * current job by id through SelectedJob. Clicking a column header sorts the rows by that column's
 * text, and each click reverses the direction. Resizing the control spreads the column widths by
 * fixed fractions of the list width.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Administration.Events;

namespace Welsavex.Autobahn.Administration.UserControls
{
	public class JobDefinitionsList : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ColumnHeader mJobID;
		private System.Windows.Forms.ColumnHeader mJobName;
		private System.Windows.Forms.ColumnHeader mLastRun;
        private System.Windows.Forms.ColumnHeader mJobType;
		private System.Windows.Forms.ColumnHeader mJobStatus;
		private System.Windows.Forms.ListView mJobDefinitions;
		private System.Windows.Forms.GroupBox mGroupBox;
		/// <summary>
		/// Id text of the selected row, empty when nothing is selected; both the selection handler
		/// and the SelectedJob setter write it.
		/// </summary>
		private string mSelectedJob = string.Empty;
        /// <summary>
        /// Direction used by the next header click. It starts false, so the first click sorts
        /// descending.
        /// </summary>
        private bool mIsASC = false;
		/// <summary>
		/// Handlers are combined into this field through the event's add and remove accessors. The
		/// field stays null while nobody subscribes, which the raise sites check before calling it.
		/// </summary>
		private JobSelectedEvent jobSelectedEvent;
        public event JobSelectedEvent JobSelectedEventHandler
        {
            add
            {
                jobSelectedEvent = (JobSelectedEvent)System.Delegate.Combine(jobSelectedEvent, value);
            }
            remove
            {
                jobSelectedEvent = (JobSelectedEvent)System.Delegate.Remove(jobSelectedEvent, value);
            }
        }

        /// <summary>
        /// Holds the double-click handlers in the same way: combined by the accessors and null when
        /// there are none.
        /// </summary>
        private jobDoubleEvent mJobDoubleEvent;
        public event jobDoubleEvent jobDoubleEvent
        {
            add
            {
                mJobDoubleEvent = (jobDoubleEvent)Delegate.Combine(mJobDoubleEvent, value);
            }
            remove
            {
                mJobDoubleEvent = (jobDoubleEvent)Delegate.Remove(mJobDoubleEvent, value);
            }
        }
 
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        public JobDefinitionsList()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // Header clicks and resizes are wired here, after the designer code has created the
            // list view.
            mJobDefinitions.ColumnClick += new ColumnClickEventHandler(mJobDefinitions_ColumnClick); 
            this.SizeChanged += new EventHandler(JobDefinitionsList_SizeChanged);
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.mGroupBox = new System.Windows.Forms.GroupBox();
            this.mJobDefinitions = new System.Windows.Forms.ListView();
            this.mJobID = new System.Windows.Forms.ColumnHeader();
            this.mJobName = new System.Windows.Forms.ColumnHeader();
            this.mLastRun = new System.Windows.Forms.ColumnHeader();
            this.mJobType = new System.Windows.Forms.ColumnHeader();
            this.mJobStatus = new System.Windows.Forms.ColumnHeader();
            this.mGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mGroupBox
            // 
            this.mGroupBox.Controls.Add(this.mJobDefinitions);
            this.mGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mGroupBox.Location = new System.Drawing.Point(0, 0);
            this.mGroupBox.Name = "mGroupBox";
            this.mGroupBox.Size = new System.Drawing.Size(472, 448);
            this.mGroupBox.TabIndex = 0;
            this.mGroupBox.TabStop = false;
            this.mGroupBox.Text = "Autobahn DX Job Definitions";
            // 
            // mJobDefinitions
            // 
            this.mJobDefinitions.AutoArrange = false;
            this.mJobDefinitions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.mJobID,
            this.mJobName,
            this.mLastRun,
            this.mJobType,
            this.mJobStatus});
            this.mJobDefinitions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mJobDefinitions.FullRowSelect = true;
            this.mJobDefinitions.GridLines = true;
            this.mJobDefinitions.HideSelection = false;
            this.mJobDefinitions.Location = new System.Drawing.Point(3, 16);
            this.mJobDefinitions.MultiSelect = false;
            this.mJobDefinitions.Name = "mJobDefinitions";
            this.mJobDefinitions.Size = new System.Drawing.Size(466, 429);
            this.mJobDefinitions.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.mJobDefinitions.TabIndex = 1;
            this.mJobDefinitions.UseCompatibleStateImageBehavior = false;
            this.mJobDefinitions.View = System.Windows.Forms.View.Details;
            this.mJobDefinitions.DoubleClick += new System.EventHandler(this.mJobDefinitions_DoubleClick);
            this.mJobDefinitions.SelectedIndexChanged += new System.EventHandler(this.mJobDefinitions_SelectedIndexChanged);
            // 
            // mJobID
            // 
            this.mJobID.Text = "Job ID";
            this.mJobID.Width = 43;
            // 
            // mJobName
            // 
            this.mJobName.Text = "Job Name";
            this.mJobName.Width = 257;
            // 
            // mLastRun
            // 
            this.mLastRun.Text = "Last Run";
            this.mLastRun.Width = 73;
            // 
            // mJobType
            // 
            this.mJobType.Text = "Job Type";
            this.mJobType.Width = 70;
            // 
            // mJobStatus
            // 
            this.mJobStatus.Text = "Status";
            this.mJobStatus.Width = 59;
            // 
            // JobDefinitionsList
            // 
            this.Controls.Add(this.mGroupBox);
            this.Name = "JobDefinitionsList";
            this.Size = new System.Drawing.Size(472, 448);
            this.mGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        public string SelectedJob
        {
            get { return mSelectedJob; }
            // The value is stored even when no row matches it. Otherwise the first row whose id
            // text equals it is selected.
            set 
            { 
                mSelectedJob = value;

                for (int i = 0; i < mJobDefinitions.Items.Count; i++)
                {
                    if (mSelectedJob == mJobDefinitions.Items[i].Text)
                    {
                        mJobDefinitions.Items[i].Selected = true;
                        return;
                    }
                }
            }//end set
            
        }

        /// <summary>
        /// Appends a row without checking for an existing id, so repeated calls produce duplicate
        /// rows; a blank id or a blank status adds nothing. The sub-items follow the id, which is
        /// held in the item text, in column order.
        /// </summary>
        public void AddJob(string jobID, string jobName, string lastRun, string jobType, string status)
        {
            ListViewItem item = new ListViewItem();
            Debug.Assert(null != item);

            if(String.Empty != jobID && String.Empty != status)
            {
                item.Text = jobID;
                item.SubItems.Add(jobName);         //JobName
                item.SubItems.Add(TimetoString(lastRun, status));    //LastRun
                item.SubItems.Add(jobType);
                item.SubItems.Add(status);          //Status
                mJobDefinitions.Items.Add(item);
            }
        }

        /// <summary>
        /// Removes the rows whose id text matches; any exception during the scan is caught and
        /// ignored.
        /// </summary>
        public void RemoveJob(string jobID)
        {
            try
            {
                for (int i = 0; i < mJobDefinitions.Items.Count; i++)
                {
                    if (mJobDefinitions.Items[i].Text == jobID)
                    {
                        mJobDefinitions.Items[i].Remove();
                    }
                }
            }
            catch(Exception){}
        }//end RemoveJob

        public void RemoveAll()
        {
            mJobDefinitions.Items.Clear();
        }
       
        /// <summary>
        /// Rewrites the first row with this id in place, or adds the job through AddJob when no row
        /// matches. An id that is empty or all whitespace is ignored.
        /// </summary>
        public void UpdateJob(string jobID, string jobName, string lastRun, string jobType, string status)
        {
            bool matchMade = false;

            if (jobID.Trim() == String.Empty)
            {
                //Do nothing no JobID
            }
            else
            {
                try
                {
                    for (int i = 0; i < mJobDefinitions.Items.Count; i++)
                    {
                        if (mJobDefinitions.Items[i].Text == jobID)
                        {
                            // Sub-item indexes 1 to 4 follow the column order set in
                            // InitializeComponent: name, last run, type, status.
                            mJobDefinitions.Items[i].SubItems[1].Text = jobName;
                            mJobDefinitions.Items[i].SubItems[2].Text = TimetoString(lastRun, status);
                            mJobDefinitions.Items[i].SubItems[3].Text = jobType;
                            mJobDefinitions.Items[i].SubItems[4].Text = status;
                            matchMade = true;

                            break;
                        }
                    }

                    //Match is not found, so add the job to the list
                    if (!matchMade)
                    {
                        AddJob(jobID, jobName, lastRun, jobType, status);
                    }
                }
                catch(Exception) 
                {
                    MessageBox.Show("Error updating Job Definition list.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }//end UpdateJob

        /// <summary>
        /// Formats the last-run text for display. Empty input stays empty. A non-empty time with a
        /// NotStarted status shows "Not run". Any other time is parsed and shown as day,
        /// abbreviated month and year, two spaces, then 24-hour time. Text that cannot be parsed
        /// gives an empty cell.
        /// </summary>
        private string TimetoString(string strTime, string jobStatus)
        {
            string result = String.Empty;

            if (String.Empty == strTime)
            {
                result = strTime;
            }
            else
            {
                try
                {
                    if (JobStateValue.NotStarted == jobStatus)
                    {
                        result = "Not run";
                    }
                    else
                    {
                        result = DateTime.Parse(strTime).ToString("dd-MMM-yyyy  HH:mm:ss");
                    }
                }
                catch
                {
                    result = String.Empty;
                }
                
            }

            return result;
        }

        private void mJobDefinitions_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A non-empty selection reports the row's id and name. Losing the selection also
            // raises the event, with both fields empty, so subscribers hear when nothing is
            // selected.
            if (mJobDefinitions.SelectedItems.Count > 0)
            {
                mSelectedJob = mJobDefinitions.SelectedItems[0].Text;
                if (jobSelectedEvent != null)
                {

                    JobSelectedEventArgs args = new JobSelectedEventArgs();
                    args.JobID = mJobDefinitions.SelectedItems[0].Text;
                    args.JobName = mJobDefinitions.SelectedItems[0].SubItems[1].Text;

                    jobSelectedEvent(this, args);
                }
            }
            else
            {
                mSelectedJob = String.Empty;
                JobSelectedEventArgs args = new JobSelectedEventArgs();
                args.JobID = String.Empty;
                args.JobName = String.Empty;
                if (jobSelectedEvent != null)
                {
                    jobSelectedEvent(this, args);
                }
            }
        }

        private void JobDefinitionsList_Load(object sender, System.EventArgs e)
        {
            foreach (ListViewItem item in mJobDefinitions.Items)
            {
                if (item.Text == mSelectedJob)
                {
                    item.Selected = true;
                }
            }
        }

        private void mJobDefinitions_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The new comparer captures the current direction before the flag flips; true sorts
            // ascending and false descending. One flag serves all columns, so clicking a different
            // column continues the alternation instead of restarting it.
            mJobDefinitions.ListViewItemSorter = new ListViewItemComparer(e.Column, mIsASC);
            mIsASC = !mIsASC;
            mJobDefinitions.Sort();
        }

        private void JobDefinitionsList_SizeChanged(object sender, EventArgs e)
        {
            int cWidth = 0;
            // The loop stops before the last column, which takes the remaining width. With five
            // columns the first four get 8, 45, 22 and 13 percent: for a 500 pixel list that is
            // 40, 225, 110 and 65, and the status column gets 500 - 440 - 4 = 56.
            for (int i = 0; i < mJobDefinitions.Columns.Count - 1; i++)
            {
                if (i == 0)
                {
                    mJobDefinitions.Columns[i].Width = (int)(mJobDefinitions.Width * 0.08);
                }
                if (i == 1)
                {
                    mJobDefinitions.Columns[i].Width = (int)(mJobDefinitions.Width * 0.45);
                }
                if (i == 2)
                {
                    mJobDefinitions.Columns[i].Width = (int)(mJobDefinitions.Width * 0.22);
                }
                if (i == 3)
                {
                    mJobDefinitions.Columns[i].Width = (int)(mJobDefinitions.Width * 0.13);
                }
                if (i == 4)
                {
                    mJobDefinitions.Columns[i].Width = (int)(mJobDefinitions.Width * 0.12);
                }

                cWidth += mJobDefinitions.Columns[i].Width;
            }

            if (mJobDefinitions.Columns.Count > 0)            
                mJobDefinitions.Columns[mJobDefinitions.Columns.Count-1].Width = mJobDefinitions.Width - cWidth - 4;            
        }

        /// <summary>
        /// The event carries empty arguments with no job data; the current job id is available
        /// through SelectedJob.
        /// </summary>
        private void mJobDefinitions_DoubleClick(object sender, EventArgs e)
        {
            jobDoubleEventArgs args = new jobDoubleEventArgs();
            if (mJobDoubleEvent != null)
            {
                mJobDoubleEvent(this, args);
            }
        }
    }


    /// <summary>
    /// Orders rows by the text of one column using String.Compare, negated for descending order.
    /// The comparison is textual, so numeric ids sort as strings: ascending puts "10" before "9".
    /// The parameterless constructor sorts column 0 descending, because mSort defaults to false.
    /// </summary>
    public class ListViewItemComparer : IComparer
    {
        private int col;
        private bool mSort = false;
        public ListViewItemComparer()
        {
            col = 0;
        }

        public ListViewItemComparer(int column, bool bSort)
        {
            mSort = bSort;
            col = column;
        }

        public int Compare(object x, object y)
        {
            if (mSort)
            {
                return String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
            }
            else
            {
                return -String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
            }

        }
    }
}
