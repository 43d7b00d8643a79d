/*
 * Shows currently running jobs in a five-column details list (ID, name, start time, type, status),
 * one row per job ID, with the ID as each row's main text. Callers push changes through AddJob,
 * UpdateJob, RemoveJob and RemoveAll. UpdateJob falls back to AddJob when the ID is not yet
 * listed. AddJob in turn rewrites an existing row instead of adding a second one. Selecting a row
 * copies its ID into SelectedJobID, clicking a header re-sorts the rows, and resizing the control
 * rescales the columns.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;


namespace Welsavex.Autobahn.Administration.UserControls
{
	public class RunningJobsList : System.Windows.Forms.UserControl
	{


        /// <summary>
        /// Holds the job ID of the selected row, or empty when nothing is selected; only the
        /// selection handler keeps it current.
        /// </summary>
        private string mSelectedJobID = string.Empty;

        public string SelectedJobID
        {
            set
            {
                mSelectedJobID = value;
            }
            get
            {
                return mSelectedJobID;
            }
        }

        private System.Windows.Forms.GroupBox mGroupBox;

        private System.Windows.Forms.ListView mRunningJobs;
        private System.Windows.Forms.ColumnHeader mJobID;
        private System.Windows.Forms.ColumnHeader mJobName;
        private System.Windows.Forms.ColumnHeader mJobStarted;
        private System.Windows.Forms.ColumnHeader mJobType;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        private System.Windows.Forms.ColumnHeader mJobState;

        /// <summary>
        /// One direction flag shared by all columns, so each header click flips it regardless of
        /// which column was clicked before.
        /// </summary>
        private bool mIsASC = false;

		public RunningJobsList()
		{
			InitializeComponent();

            // Handlers are attached after InitializeComponent because the list view does not exist
            // before it runs.
            mRunningJobs.ColumnClick += new ColumnClickEventHandler(mRunningJobs_ColumnClick);

            this.SizeChanged += new EventHandler(RunningJobsList_SizeChanged);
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
            this.mRunningJobs = new System.Windows.Forms.ListView();
            this.mJobID = new System.Windows.Forms.ColumnHeader();
            this.mJobName = new System.Windows.Forms.ColumnHeader();
            this.mJobStarted = new System.Windows.Forms.ColumnHeader();
            this.mJobType = new System.Windows.Forms.ColumnHeader();
            this.mJobState = new System.Windows.Forms.ColumnHeader();
            this.mGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mGroupBox
            // 
            this.mGroupBox.BackColor = System.Drawing.SystemColors.Control;
            this.mGroupBox.Controls.Add(this.mRunningJobs);
            this.mGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mGroupBox.Location = new System.Drawing.Point(0, 0);
            this.mGroupBox.Name = "mGroupBox";
            this.mGroupBox.Size = new System.Drawing.Size(496, 280);
            this.mGroupBox.TabIndex = 0;
            this.mGroupBox.TabStop = false;
            this.mGroupBox.Text = "Currently Running Jobs";
            // 
            // mRunningJobs
            // 
            this.mRunningJobs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.mJobID,
            this.mJobName,
            this.mJobStarted,
            this.mJobType,
            this.mJobState});
            this.mRunningJobs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mRunningJobs.FullRowSelect = true;
            this.mRunningJobs.GridLines = true;
            this.mRunningJobs.Location = new System.Drawing.Point(3, 17);
            this.mRunningJobs.MultiSelect = false;
            this.mRunningJobs.Name = "mRunningJobs";
            this.mRunningJobs.Size = new System.Drawing.Size(490, 260);
            this.mRunningJobs.TabIndex = 0;
            this.mRunningJobs.View = System.Windows.Forms.View.Details;
            this.mRunningJobs.SelectedIndexChanged += new System.EventHandler(this.mRunningJobs_SelectedIndexChanged);
            // 
            // mJobID
            // 
            this.mJobID.Text = "Job ID";
            this.mJobID.Width = 58;
            // 
            // mJobName
            // 
            this.mJobName.Text = "Job Name";
            this.mJobName.Width = 88;
            // 
            // mJobStarted
            // 
            this.mJobStarted.Text = "Job Started";
            this.mJobStarted.Width = 152;
            // 
            // mJobType
            // 
            this.mJobType.Text = "Job Type";
            this.mJobType.Width = 92;
            // 
            // mJobState
            // 
            this.mJobState.Text = "Job Status";
            this.mJobState.Width = 94;
            // 
            // RunningJobsList
            // 
            this.BackColor = System.Drawing.Color.Wheat;
            this.Controls.Add(this.mGroupBox);
            this.Name = "RunningJobsList";
            this.Size = new System.Drawing.Size(496, 280);
            this.Load += new System.EventHandler(this.RunningJobsList_Load);
            this.mGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        private void mRunningJobs_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (mRunningJobs.SelectedItems.Count > 0)
            {
                // MultiSelect is off, so the first selected item is the only one; its Text is the
                // job ID column.
                mSelectedJobID = mRunningJobs.SelectedItems[0].Text;
            }
            else
            {
                mSelectedJobID = string.Empty;
            }
        }

        private void RunningJobsList_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// The new row is built first but only used when the ID is not already listed; otherwise it
        /// is discarded.
        /// </summary>
        public void AddJob(string jobID, string jobName, string lastRun, string jobType, string jobState)
        {
            bool bFound = false;
            ListViewItem lvi = null;

            ListViewItem item = new ListViewItem();
            Debug.Assert(null != item);

            item.Text = jobID;
            item.SubItems.Add(jobName);
            item.SubItems.Add(TimetoString(lastRun));
            item.SubItems.Add(jobType);
            item.SubItems.Add(jobState);


            // Scans every row for a matching ID; lvi is left pointing at the match only when
            // bFound is set.
            for (int i = 0; i < mRunningJobs.Items.Count; i++)
            {
                lvi = mRunningJobs.Items[i];
                if (jobID == lvi.SubItems[0].Text)
                {
                    bFound = true;
                    break;
                }
            }

            if (false == bFound)
            {
                mRunningJobs.Items.Add(item);
            }
            else
            {
                // Rewrites columns 1 to 4 of the existing row so an ID never appears twice; the ID
                // cell itself is untouched.
                lvi.SubItems[1].Text = jobName;
                lvi.SubItems[2].Text = TimetoString(lastRun);
                lvi.SubItems[3].Text = jobType;
                lvi.SubItems[4].Text = jobState;
            }
        }

        /// <summary>
        /// Deletes each row whose ID matches; any exception from the list is caught and ignored.
        /// </summary>
        public void RemoveJob(string jobID)
        {
            try
            {
                for (int i = 0; i < mRunningJobs.Items.Count; i++)
                {
                    if (mRunningJobs.Items[i].Text == jobID)
                    {
                        // Removing shifts later rows down one index, and the loop then moves on to
                        // the next index.
                        mRunningJobs.Items[i].Remove();
                        mRunningJobs.Refresh();
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        public void RemoveAll()
        {
            mRunningJobs.Items.Clear();
        }

        public void UpdateJob(string jobID, string jobName, string lastRun, string jobType, string jobState)
        {
            bool isFound = false;

            // Blank or whitespace-only IDs change nothing; Trim runs outside the try, so anything
            // it throws is not caught here.
            if (jobID.Trim() == string.Empty)
            {
                //Do nothing
            }
            else
            {
                try
                {
                    for (int i = 0; i < mRunningJobs.Items.Count; i++)
                    {
                        if (mRunningJobs.Items[i].Text == jobID)
                        {
                            mRunningJobs.Items[i].SubItems[1].Text = jobName;
                            mRunningJobs.Items[i].SubItems[2].Text = TimetoString(lastRun);
                            mRunningJobs.Items[i].SubItems[3].Text = jobType;
                            mRunningJobs.Items[i].SubItems[4].Text = jobState;
                            isFound = true;
                            break;
                        }
                    }
                    //if the job Cant Be found in the list, add it to the list
                    if (!isFound)
                    {
                        // AddJob scans the rows again and appends, since no match was found.
                        AddJob(jobID, jobName, lastRun, jobType, jobState);
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        private void RunningJobsList_SizeChanged(object sender, System.EventArgs e)
        {
            // Sums the widths given to all columns but the last, so the last can take what
            // remains.
            int width = 0;
            for (int i = 0; i < mRunningJobs.Columns.Count - 1; i++)
            {
                if (i == 0)
                {
                    mRunningJobs.Columns[i].Width = (int)(mRunningJobs.Width * 0.08);
                }
                if (i == 1)
                {
                    mRunningJobs.Columns[i].Width = (int)(mRunningJobs.Width * 0.45);
                }
                if (i == 2)
                {
                    mRunningJobs.Columns[i].Width = (int)(mRunningJobs.Width * 0.22);
                }
                if (i == 3)
                {
                    mRunningJobs.Columns[i].Width = (int)(mRunningJobs.Width * 0.13);
                }
                if (i == 4)
                {
                    mRunningJobs.Columns[i].Width = (int)(mRunningJobs.Width * 0.12);
                }
                width += mRunningJobs.Columns[i].Width;
            }
            if (mRunningJobs.Columns.Count > 0)
            {
                // With five columns and a list 500 pixels wide, columns 0 to 3 get 40, 225, 110
                // and 65, and this last column gets 500 - 440 - 4 = 56.
                mRunningJobs.Columns[mRunningJobs.Columns.Count - 1].Width = mRunningJobs.Width - width - 4;
            }
        }

        private void mRunningJobs_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // A new comparer is created on each click with the clicked column index and the
            // current flag.
            mRunningJobs.ListViewItemSorter = new ListViewItemComparer(e.Column, mIsASC);
            // The flag is flipped after use, so the first click passes false and a second click
            // passes true.
            mIsASC = !mIsASC;
            mRunningJobs.Sort();
        }

        private string TimetoString(string strTime)
        {
            string strDate = string.Empty;
            // An empty time stays empty instead of going through parsing.
            if (string.Empty == strTime)
            {
                strDate = strTime;
            }
            else
            {
                try
                {
                    // Parses with the current culture's rules, then shows day, short month name
                    // and year, then two spaces and a 24-hour time.
                    DateTime dt = DateTime.Parse(strTime);
                    strDate = dt.ToString("dd-MMM-yyyy  HH:mm:ss");
                }
                catch
                {
                    // Text that cannot be parsed, null included, shows as an empty cell rather
                    // than raising an error.
                    strDate = string.Empty;
                }
            }
            return strDate;
        }

    }
}
