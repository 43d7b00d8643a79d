namespace Welsavex.Autobahn.Administration
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;

	using Common;

	using Welsavex.Autobahn.Administration.Events;
	using Welsavex.Autobahn.Administration.Globals;
	using Welsavex.Autobahn.Administration.UserControls;
	using Welsavex.Autobahn.IO;

	using Welsavex.Autobahn.JobDefinition;

	/// <summary>
	/// Summary description for Designer.
	/// </summary>
	public class Designer : TabBase, IDragDropStep
	{
		#region Public members

		public static bool FirstSelectionIsStep = false;
		// UI Menu Items
		private const string CmdSave = "Save";
		private const string CmdAddStep = "Add Step";
		private const string CmdDeleteStep = "Delete Step";
		private const string CmdRunNow = "Run Now";

		#endregion
		#region Private members

		private JobStepsTree mJobStepsTree;
		private JobProperties mJobProperties = new JobProperties();
		private StepProperties mStepProperties = new StepProperties();

		private bool mIsRoot = true;
		private bool mIsCreating = true;

		private ArrayList mStepStepType = new ArrayList();
		private ArrayList mStepStepProperties = new ArrayList();
		// Add For Add ImageList
		private ArrayList mStepStepImageList = new ArrayList();

		private AutobahnMenuItem2 mAddStepMenu = null;

		ModuleChange SingleModule = ModuleChange.CreateModuleChange();

		// Indicator to see if the Designer is changed or not
		private bool mChanged = false;

		private bool mIsEmail = false;

		#endregion

		#region Events

		/// <summary>
		/// Invoke ChildForm START button being clicked
		/// </summary>
		public event RunJobEvent RunJobEventHandler;

		/// <summary>
		/// Invoke ChildForm mNewJobSaved_EventHandler
		/// </summary>
		public event System.EventHandler NewJobSaved;

		#endregion

		#region Initialization

		private readonly ArrayList mAllStepTypes = new ArrayList();
		private int mStepTypeTotalCount = 0;
		private ArrayList mAvailableStepTypes = new ArrayList();

		public Designer()
		{
			LoadAllStepTypes();

			// ***** register to listen on the local events
			mJobProperties.SelectPathEventHandler += new SelectFolderEvent(OnSelectPathEvent);

			// The tree is built after LoadAllStepTypes so it gets the filled step-type list and
			// image list.
			mJobStepsTree = new JobStepsTree(this, mAllStepTypes, mImageList);
			mJobStepsTree.Left = 2;
			mJobStepsTree.StepSelectedEventHandler += new StepSelectedEvent(OnStepSelectedEvent);
			mJobStepsTree.StepDeletedEventHandler += new StepDeletedEvent(OnStepDeletedEvent);

			mJobProperties.Left = mJobStepsTree.Width + 4;
			mJobProperties.EditEventHandler += new System.EventHandler(mJobProperties_EditEventHandler);

			mStepProperties.Top = 296;

			mStepProperties.Top = mJobProperties.Bottom + 4;
			mStepProperties.Left = mJobStepsTree.Width + 4;
			mStepProperties.Height = mJobStepsTree.Height - mJobProperties.Height - 4;
			mStepProperties.Width = mJobProperties.Width;

			LeftPanel.Controls.Add(mExplorer);
			RightPanel.Controls.Add(mJobStepsTree);
			RightPanel.Controls.Add(mJobProperties);
			RightPanel.Controls.Add(mStepProperties);

			this.SizeChanged += new EventHandler(Designer_SizeChanged);
			FillAllMenuItems();
			this.Name = "Designer";
			this.Text = "Designer";
		}

		#endregion

		#region Public Methods

		public override bool ControlsEnabled
		{
			set
			{
				mExplorer.Enabled = value;
				mJobProperties.Enabled = value;
				mJobStepsTree.Enabled = value;
				mStepProperties.Enabled = value;
			}
		}

		// Indicates whether the job or any step has been modified
		public bool Changed
		{
			set
			{
				try
				{
					mChanged = value;
					mJobProperties.Changed = value;
					mStepProperties.Changed = value;
				}
				catch
				{
				}
			}
			get
			{
				// The job counts as changed if the designer flag or either property panel reports
				// a change.
				return mChanged || mJobProperties.Changed ? true : mStepProperties.Changed;
			}
		}

		#endregion

		#region User Controls

		/// <summary>
		/// Overwrites the default implementation to control User Controls
		/// </summary>
		protected override void InitializeUserControl()
		{
		}

		#endregion

		#region Task methods that must override in Descendants

		/// <summary>
		/// Applies the custom title and name for the task panel
		/// </summary>
		protected override string mTaskName { get { return "Designer Tasks"; } }

		/// <summary>
		/// Applies the custom title and name for the task panel
		/// </summary>
		protected override string mTaskTitle { get { return "Designer Tasks"; } }

		/// <summary>
		/// Adds custom icons images for the task panel
		/// </summary>
		protected override void AddTaskImages(string imageDir)
		{
			try
			{
				string strImageDir = ConfigSetting.GetImageDir();
				// Add mage into ImageList
				mImageList.Images.Add(Image.FromFile(Path.Combine(strImageDir, "save.gif")));
				mImageList.Images.Add(Image.FromFile(Path.Combine(strImageDir, "add-step.gif")));
				mImageList.Images.Add(Image.FromFile(Path.Combine(strImageDir, "delete-step.gif")));
				mImageList.Images.Add(Image.FromFile(Path.Combine(strImageDir, "run-now.gif")));
				mImageList.Images.Add(Image.FromFile(Path.Combine(strImageDir, "return-to-job-manager.gif")));
				// The LineReference images
				mImageList.Images.Add(Image.FromFile(Path.Combine(strImageDir, "reference-guide-book-.gif")));
				mImageList.Images.Add(Image.FromFile(Path.Combine(strImageDir, "license.gif")));
			}
			catch (FileNotFoundException)
			{
				MessageBox.Show("Cannot open icon file.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Adds the menu items for the task panel
		/// </summary>
		protected override void AddTaskMenus()
		{
			// Images before mStepTypeTotalCount are the step-type icons, so the task icons from
			// AddTaskImages come after them; e.g. with 10 step types, Save uses image 10 and Run
			// Now image 13.
			AutobahnMenuItem2 mnuSave = new AutobahnMenuItem2(CmdSave, CmdSave, mImageList.Images[mStepTypeTotalCount]);
			Debug.Assert(null != mnuSave);
			AutobahnMenuItem2 mnuAddStep = new AutobahnMenuItem2(CmdAddStep, CmdAddStep, mImageList.Images[mStepTypeTotalCount + 1]);
			Debug.Assert(null != mnuAddStep);
			mAddStepMenu = mnuAddStep;
			AutobahnMenuItem2 mnuDeleteStep = new AutobahnMenuItem2(CmdDeleteStep, CmdDeleteStep, mImageList.Images[mStepTypeTotalCount + 2]);
			Debug.Assert(null != mnuDeleteStep);
			AutobahnMenuItem2 mnuRun = new AutobahnMenuItem2(CmdRunNow, CmdRunNow, mImageList.Images[mStepTypeTotalCount + 3]);
			Debug.Assert(null != mnuRun);
			mTasks.AddItem(mnuSave);
			mTasks.AddItem(mnuAddStep);
			mTasks.AddItem(mnuDeleteStep);
			mTasks.AddItem(mnuRun);
		}

		/// <summary>
		/// Handles the event that should be handled by designer
		/// </summary>
		/// <param name="sender">Object who rasied the event</param>
		/// <param name="args">Argument instance that containing event data</param>
		protected override void OnUserRequestEvent(object sender, UserRequestEventArgs args)
		{
			switch (args.UserRequest)
			{
				case Designer.CmdSave:
					if (AdministrationGlobals.GetSharedProperties().ContainsKey(AdministrationGlobals.KeyJobBeingEdited))
					{
						SaveJobDefinition(true);
					}
				else
				{
					MessageBox.Show("You can save this job but you should create a new or modify one.", "Autobahn Administration",
						MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			break;
			case Designer.CmdAddStep:
				break;
			case Designer.CmdDeleteStep:
				Debug.WriteLine("OnUserRequestEvent CmdDeleteStep");
			DeleteStep();
			break;
			case Designer.CmdRunNow:
				Debug.WriteLine("Request:Run Now");
			RunNow();
			break;
			case "Return to Job Manager":
				DoReturn();
			break;
			case "Getting Started":
			case "Reference Guide":
			case "About Autobahn DX":
				TabHelper.HandleMenuClick(args.UserRequest);
			break;
			default:
			Debug.WriteLine("OnUserRequestEvent CmdAddStep");
			// Any request without a case above is read as an Add Step child item whose text is a
			// step type name.
			AddStep(StepType.GetStepTypeByName(args.UserRequest));
			break;
			}
        }
		protected override void DoReturn()
		{
			base.DoReturn(mJobProperties.JobID);
		}
		#endregion
		
		#region Private Methods

		private void OnSelectPathEvent(object sender, SelectPathEventArgs args)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			Debug.Assert(null != openFileDialog);

			FolderBrowserDialog fbd = new FolderBrowserDialog();
			Debug.Assert(null != fbd);

			try
			{
				switch (args.PathType)
				{
					case SelectPathEventArgs.PathTypeValue.SourceFolder:
				{
					// set the path to current source foler to the FolderBrowserDialog
					fbd.SelectedPath = mJobProperties.SourceFolder;

					// once we get an OK
					if (DialogResult.OK == fbd.ShowDialog())
					{
						// and if the selected path is not the same as the source folder
						if (fbd.SelectedPath != mJobProperties.SourceFolder)
						{
							// set the current job's source folder to the selected path
							mJobProperties.SourceFolder = fbd.SelectedPath;

							// set changed indicator to trigger save once
							mChanged = true;
						}
					}
				}
					break;
					case SelectPathEventArgs.PathTypeValue.TargetFolder:
				{
					fbd.SelectedPath = mJobProperties.TargetFolder;
					if (DialogResult.OK == fbd.ShowDialog())
					{
						if (fbd.SelectedPath != mJobProperties.TargetFolder)
						{
							mJobProperties.TargetFolder = fbd.SelectedPath;
							mChanged = true;
						}
					}
				}
					break;
					case SelectPathEventArgs.PathTypeValue.ArchiveFolder:
				{
					fbd.SelectedPath = mJobProperties.ArchiveFolder;
					if (DialogResult.OK == fbd.ShowDialog())
					{
						if (fbd.SelectedPath != mJobProperties.ArchiveFolder)
						{
							mJobProperties.ArchiveFolder = fbd.SelectedPath;
							mChanged = true;
						}
					}
				}
					break;
					case SelectPathEventArgs.PathTypeValue.WorkFolder:
				{
					fbd.SelectedPath = mJobProperties.WorkFolder;
					if (DialogResult.OK == fbd.ShowDialog())
					{
						if (fbd.SelectedPath != mJobProperties.WorkFolder)
						{
							mJobProperties.WorkFolder = fbd.SelectedPath;
							mChanged = true;
						}
					}
				}
					break;
					case SelectPathEventArgs.PathTypeValue.TempFolder:
				{
					fbd.SelectedPath = mJobProperties.TempFolder;
					if (DialogResult.OK == fbd.ShowDialog())
					{
						if (fbd.SelectedPath != mJobProperties.TempFolder)
						{
							mJobProperties.TempFolder = fbd.SelectedPath;
							mChanged = true;
						}
					}
				}
					break;
					case SelectPathEventArgs.PathTypeValue.ErrorFolder:
				{
					fbd.SelectedPath = mJobProperties.ErrorFolder;
					if (DialogResult.OK == fbd.ShowDialog())
					{
						if (fbd.SelectedPath != mJobProperties.ErrorFolder)
						{
							mJobProperties.ErrorFolder = fbd.SelectedPath;
							mChanged = true;
						}
					}
				}
					break;
					case SelectPathEventArgs.PathTypeValue.LogFile:
				{
					openFileDialog.FileName = mJobProperties.LogFile;
					openFileDialog.Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
					// The extension test is case-sensitive, so ".TXT" selects the All Files
					// filter.
					if (".txt" == Path.GetExtension(mJobProperties.LogFile))
					{
						openFileDialog.FilterIndex = 1;
					}
					else
					{
						openFileDialog.FilterIndex = 2;
					}
					if (DialogResult.OK == openFileDialog.ShowDialog())
					{
						if (openFileDialog.FileName != mJobProperties.LogFile)
						{
							mJobProperties.LogFile = openFileDialog.FileName;
							mChanged = true;
						}
					}
				}
					break;
					case SelectPathEventArgs.PathTypeValue.CSVLogFile:
				{
					openFileDialog.FileName = mJobProperties.CSVLogFile;
					openFileDialog.Filter = "CSV Files (*.csv)|*.csv";
					if (DialogResult.OK == openFileDialog.ShowDialog())
					{
						if (openFileDialog.FileName != mJobProperties.CSVLogFile)
						{
							mJobProperties.CSVLogFile = openFileDialog.FileName;
							mChanged = true;
						}
					}
				}
					break;
					default:
				{
				}
					break;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// when a Step is selected in the steps tree, load the selected step type's properties in the step properties grid
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		public void OnStepSelectedEvent(object sender, StepSelectedEventArgs args)
		{
			try
			{
				// check if the selected item is the treenode root or not
				if (StepSelectedEventArgs.SelectionTypeValue.TreeRoot == args.SelectionType)
				{
					mIsRoot = true;
					// and is root, so initialize the step properties grid
					mStepProperties.Reset();
				}
				else
				{ // if not root
					mIsRoot = false;

					// update steps when select other step
					mStepProperties.PropertyStates = (StepPropertyState[])mStepStepProperties[mJobStepsTree.SelectedStepSequence];
				}
				// always
				ReLoadAllStepTypes(mIsRoot, mJobStepsTree.TreeHigh, mJobStepsTree.SelectedStepSequence);
			}
			catch (System.Exception)
			{
			}
		}

		private void mJobProperties_EditEventHandler(object sender, EventArgs e)
		{
			mJobStepsTree.JobName = mJobProperties.JobName;

			Label lblRightControlTop = AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.KeyCurrentTipLabel] as Label;
			if (null != lblRightControlTop)
			{
				lblRightControlTop.Text = String.Format("{0}(#{1})", mJobProperties.JobName, mJobProperties.JobID);
			}
		}

		private void Designer_SizeChanged(object sender, System.EventArgs e)
		{
			RightPanel.Width = this.Width - LeftPanel.Width;
			mExplorer.SetHeight(LeftPanel.Height);
			mJobStepsTree.Height = RightPanel.Height;
			mJobProperties.Left = mJobStepsTree.Right + 2;
			mJobProperties.Width = RightPanel.Width - mJobStepsTree.Width - 4;
			mStepProperties.Left = mJobStepsTree.Right + 2;
			mStepProperties.Width = RightPanel.Width - mJobStepsTree.Width - 4;
			mStepProperties.Height = RightPanel.Height - mJobProperties.Height - 4;
		}

		public void LoadJobDefinition(bool isCreating)
		{
			mIsCreating = isCreating;

			Hashtable sharedProperties = AdministrationGlobals.GetSharedProperties();

			JobDefinition jobDef = new JobDefinition();
			jobDef.Load(sharedProperties[AdministrationGlobals.KeyJobBeingEdited].ToString());

			// Load Job Properties
			SetJobProperties(jobDef);

			// Delete all Steps Properties
			mJobStepsTree.DeleteAllSteps();

			mJobStepsTree.JobName = jobDef.JobName;
			mJobStepsTree.Focus();

			if (isCreating == false)
			{
				// Load all Job Steps
				SetJobSteps(jobDef);
				ReLoadAllStepTypes(true, mJobStepsTree.TreeHigh, 0);
				FirstSelectionIsStep = true;
				mJobStepsTree.Focus();

				// Refresh the step properties after returning from the job list
				TreeNode e = new TreeNode();
				TreeViewEventArgs e2 = new TreeViewEventArgs(e);
				mJobStepsTree.mStepsTree_AfterSelect(this, e2);

				// Reset after loading, so a job that was only opened does not count as modified.
				mChanged = false;
				mJobProperties.Changed = false;
				mStepProperties.Changed = false;
			}
			else
			{
				mStepStepType.Clear();
				mStepStepProperties.Clear();
				mStepStepImageList.Clear();
				mStepProperties.Reset();
				ReLoadAllStepTypes(true, 0, 0);

				Label lblRightControlTop = AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.KeyCurrentTipLabel] as Label;
				if (null != lblRightControlTop)
				{
					lblRightControlTop.Text = String.Format("{0}(#{1})", jobDef.JobName, jobDef.JobId);
				}

				// A new job starts marked as changed so it is saved before anything else.
				mChanged = true;
				mJobProperties.Changed = true;
				mStepProperties.Changed = true;
			}
		}

		public void ResetPage()
		{
			mJobProperties.Reset();
			mStepProperties.Reset();
			mJobStepsTree.DeleteAllSteps();

			mChanged = false;
		}

		private void SetJobProperties(JobDefinition jobDef)
		{
			mJobProperties.JobID = jobDef.JobId;
			mJobProperties.JobName = jobDef.JobName;
			mJobProperties.IsUseWorkFolder = SetIsUseWorkFolder(jobDef.UseWorkFolder);
			mJobProperties.SourceFolder = jobDef.JobSource;
			mJobProperties.TargetFolder = jobDef.JobTarget;
			mJobProperties.FilterType = jobDef.JobFilterType;


			// set default for JobArchive value equivalent to : %work_folder%archive\(job id)
			mJobProperties.ArchiveFolder = SetArchiveFolder(jobDef.JobArchive, jobDef.JobId);

			mJobProperties.InputFile = jobDef.JobInputFile;
			mJobProperties.FilterFile = jobDef.JobFilterFile;
			mJobProperties.Rename = SetRename(jobDef.JobRename);

			// set default for JobErrors value equivalent to : %work_folder%(jobid)\errors
			mJobProperties.WorkFolder = SetWorkFolder(jobDef.JobWork, jobDef.JobId);

			mJobProperties.ErrorFolder = SetErrorsFolder(jobDef.JobErrors, jobDef.JobId);
			mJobProperties.TempFolder = SetTempFolder(jobDef.JobTemp, jobDef.JobId);
			mJobProperties.LogFile = SetLogFile(jobDef.JobLogFile, jobDef.JobId, "TIMESTAMP%.txt");
			mJobProperties.CSVLogFile = SetLogFile(jobDef.JobCSVLogFile, jobDef.JobId, "TIMESTAMP%.csv");
			mJobProperties.InError = jobDef.JobInError;
			mJobProperties.ReturnStructure = SetIsReturnStructure(jobDef.JobReturnStructure);
			mJobProperties.FileLength = this.SetIsSkipFileLength(jobDef.FileLength);

			// Folder sources process a single folder; any other source type is read as including
			// subfolders.
			if (jobDef.JobSourceType == JobSourceTypes.Folder)
			{
				mJobProperties.ProcessSubFolders = false;
			}
			else
			{
				mJobProperties.ProcessSubFolders = true;
			}

		}

		/// <summary>
		/// An empty archive setting falls back to &lt;work dir&gt;\Archive\&lt;job id&gt;.
		/// </summary>
		private string SetArchiveFolder(string archiveFolder, string jobID)
		{
			string JobArchive = string.Empty;
			// if (ArchiveFolder value of the job definition is empty , set default )
			if (string.Empty == archiveFolder)
			{
				string strWorkDir = Path.Combine(ConfigSetting.GetWorkDir(), "Archive");
				JobArchive = Path.Combine(strWorkDir, jobID);
			}
			else
			{
				JobArchive = archiveFolder;
			}

			return JobArchive;
		}

		private string SetRename(string rename)
		{
			string JobRename = string.Empty;

			// if (outputName value of the job definition is empty , set default )
			if (string.Empty == rename)
			{
				// The default rename template keeps the file name, adds a timestamp and keeps the
				// extension.
				JobRename = @"%FILENAME%%TIMESTAMP%.%EXT%";

			}
			else
			{
				JobRename = rename;
			}

			return JobRename;
		}

		private string SetWorkFolder(string workFolder, string jobID)
		{
			string JobWork = string.Empty;
			// if (JobWork value of the job definition is empty , set default )
			if (string.Empty == workFolder)
			{
				string strWorkDir = ConfigSetting.GetWorkDir();
				JobWork = Path.Combine(strWorkDir, jobID);
			}
			else
			{
				JobWork = workFolder;
			}

			return JobWork;
		}

		private bool SetIsUseWorkFolder(string UseWorkFolder)
		{
			// Only "true" in any letter case gives true; any other text gives false, and a null
			// value throws.
			if (UseWorkFolder.ToLower() == "true")
			{
				return true;
			}
			else
				return false;
		}
        
		private bool SetIsReturnStructure(string ReturnStructure)
		{
			if (ReturnStructure.ToLower() == "true")
			{
				return true;
			}
			else
				return false;
		}


		private bool SetIsSkipFileLength(string fileLenght)
		{
			if (fileLenght.ToLower() == "true")
			{
                return true;
            }
			else
				return false;
		}
		private string SetErrorsFolder(string errorsFolder, string jobID)
		{
			string JobErrors = string.Empty;
			// if (JobErrors value of the job definition is empty , set default )
			if (string.Empty == errorsFolder)
			{
				string strWorkDir = ConfigSetting.GetWorkDir();
				// An empty errors setting falls back to <work dir>\<job id>\errors.
				JobErrors = Path.Combine(strWorkDir, String.Format("{0}" + Path.DirectorySeparatorChar + "errors", jobID));
			}
			else
			{
				JobErrors = errorsFolder;
			}

			return JobErrors;
		}

		private string SetTempFolder(string tempFolder, string jobID)
		{
			string JobTemp = string.Empty;

			// if (JobTemp value of the job definition is empty , set default )
			if (string.Empty == tempFolder)
			{
				string strWorkDir = ConfigSetting.GetWorkDir();
				// An empty temp setting falls back to <work dir>\<job id>\temp.
				JobTemp = Path.Combine(strWorkDir, String.Format("{0}" + Path.DirectorySeparatorChar + "temp", jobID));
			}
			else
			{
				JobTemp = tempFolder;
			}

			return JobTemp;
		}

		private string SetLogFile(string logFile, string jobID, string fileType)
		{
			string JobLogFile = string.Empty;

			// if (JobLogFile value of the job definition is empty , set default )
			if (string.Empty == logFile)
			{
				string strLogDir = ConfigSetting.GetLogDir();
				// The default log file is <log dir>\<job id>\%TIMESTAMP%.txt or .csv; the
				// placeholder stays in the string.
				JobLogFile = Path.Combine(strLogDir, String.Format("{0}" + Path.DirectorySeparatorChar + "%" + fileType, jobID));
			}
			else
			{
				JobLogFile = logFile;
			}

			return JobLogFile;
		}

		private void SetJobSteps(JobDefinition jobDef)
		{
			if (null != jobDef.AllJobSteps)
			{
				JobStep[] arrJobSteps = jobDef.AllJobSteps;

				mStepStepType.Clear();
				mStepStepProperties.Clear();

				// The shared step counter is reset before re-adding steps from the loaded
				// definition.
				JobStepsTree.steps = 0;

				for (int i = 0; i < arrJobSteps.Length; i++)
				{
					StepType stepType = StepType.GetStepTypeByName(arrJobSteps[i].StepType);
					JobStepAttributeValues attributeValues = arrJobSteps[i].AttributeValues;
					JobStepDetails stepDetails = arrJobSteps[i].StepDetails;

					mStepProperties.StepTypeDefinition = stepType;
					// Each step's saved values are laid over its type's attribute list, so
					// attributes missing from the file keep their type defaults.
					mStepProperties.PropertyStates = ParsePropertyStates(stepType, arrJobSteps[i].AttributeValues);

					// Steps are added at increasing indices, so Insert(i) appends and keeps file
					// order.
					mStepStepType.Insert(i, stepType);
					mStepStepProperties.Insert(i, mStepProperties.PropertyStates);
					mJobStepsTree.AddStep(i, (string)stepType[StepType.Name], stepType);
				}

				mStepProperties.Reset();
			}
		}

		private StepPropertyState[] ParsePropertyStates(StepType stepType, JobStepAttributeValues attributeValues)
		{
			ArrayList alPropertyState = new ArrayList();
			ArrayList attributes = (ArrayList)stepType[StepType.Attributes];

			foreach (StepTypeAttribute attribute in attributes)
			{
				StepPropertyState propertyState = new StepPropertyState();

				propertyState.StepTypeAttributeId = (string)attribute[StepTypeAttribute.AttributeId];

				propertyState.PropertyName = (string)attribute[StepTypeAttribute.AttributeName];

				propertyState.Category = (string)attribute[StepTypeAttribute.AttributeCategory];

				// A password attribute is not an "else if" branch, so the Value test below is also
				// run on it; only the Value and Option branches exclude each other.
				if (StepTypeAttribute.Password.ToUpper() == ((string)attribute[StepTypeAttribute.AttributeType]).ToUpper())
				{
					propertyState.PropertyValueType = StepPropertyState.PropertyValueTypes.PasswordValue;

					if (null != attributeValues[propertyState.StepTypeAttributeId])
					{
						propertyState.DefaultValue = attributeValues[propertyState.StepTypeAttributeId].CurrentValue;
					}
					propertyState.CurrentValue = propertyState.DefaultValue;
				}

				if (StepTypeAttribute.Value.ToUpper() == ((string)attribute[StepTypeAttribute.AttributeType]).ToUpper())
				{
					propertyState.PropertyValueType = StepPropertyState.PropertyValueTypes.StringValue;

					if (null != attributeValues[propertyState.StepTypeAttributeId])
					{
						propertyState.DefaultValue = attributeValues[propertyState.StepTypeAttributeId].CurrentValue;
					}
					propertyState.CurrentValue = propertyState.DefaultValue;
				}
				else if (StepTypeAttribute.Option.ToUpper() == ((string)attribute[StepTypeAttribute.AttributeType]).ToUpper())
				{
					propertyState.PropertyValueType = StepPropertyState.PropertyValueTypes.OptionalValue;

					ArrayList alOptions = (ArrayList)attribute[StepTypeAttribute.AttributeOptions];

					AutobahnPropertyGridColl prGridColl = new AutobahnPropertyGridColl();

					if (null != attributeValues[propertyState.StepTypeAttributeId])
					{
						prGridColl.DefaultValue = attributeValues[propertyState.StepTypeAttributeId].CurrentValue;
					}

					for (int i = 0; i < alOptions.Count; i++)
					{
						StepTypeAttributeOption option = (StepTypeAttributeOption)alOptions[i];
						// Empty or null option values are left out of the drop-down.
						if (null != option[StepTypeAttributeOption.Value] && (string)option[StepTypeAttributeOption.Value] != string.Empty)
							prGridColl.Add(option[StepTypeAttributeOption.Value]);

					}

					propertyState.ValueType = typeof(AutobahnPropertyGridColl);

					// The default is replaced only when some options exist; the current value
					// always points to the option collection.
					if (prGridColl.Count > 0)
					{
						propertyState.DefaultValue = prGridColl;
					}

					propertyState.CurrentValue = prGridColl;
				}

				propertyState.Tag = attribute;

				alPropertyState.Add(propertyState);
			}

			return (StepPropertyState[])alPropertyState.ToArray(typeof(StepPropertyState));
		}

		public void LoadAllStepTypes()
		{
			string stepTypeFolder = ConfigSetting.GetStepTypeDefineDir();
			string[] stepTypeFiles;

			StepType step = null;

			mAllStepTypes.Clear();
			// The image list is cleared with the step types so that image i keeps matching step
			// type i, which FillAllMenuItems relies on.
			mImageList.Images.Clear();

			try
			{
				// Get all XML files that have been configured.
				stepTypeFiles = Directory.GetFiles(stepTypeFolder, "*.xml");

				if (stepTypeFiles.Length > 0)
				{
					// Get all Step Icons through JobDefinition file come from the primitive file.
					string iconDir = ConfigSetting.GetImageDir();
					string icon = string.Empty;

					AutobahnFile autoFile = new AutobahnFile();
					Debug.Assert(null != autoFile);

					for (int i = 0; i < stepTypeFiles.Length; i++)
					{

						step = new StepType(autoFile.LoadTextFile(Path.GetFileName(stepTypeFiles[i]), stepTypeFiles[i]));
						Debug.Assert(null != step);
						mAllStepTypes.Add(step);
						// get the step icon path
						icon = Path.Combine(iconDir, step[StepType.IconFile] as string);

						// add the step type icon to the application image list
						mImageList.Images.Add(Image.FromFile(icon));

						step = null;
					}
					// This marks where the step icons end and the task icons begin; it stays 0
					// when the folder has no XML files or loading fails.
					mStepTypeTotalCount = mImageList.Images.Count;
				}
			}
			catch (FileNotFoundException)
			{
				MessageBox.Show("Cannot open Step Type file.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			catch (System.Exception)
			{
				MessageBox.Show("Error processing Step Type.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void SetCurrentStepTypes(string inputType, string outputType)
		{
			// Create a local variable for the step type definition
			StepType stepType = null;
			mAvailableStepTypes.Clear();

			// For initialize valid step type
			for (int i = 0; i < mAllStepTypes.Count; i++)
			{
				// Get the step type definition from the all step types file
				stepType = mAllStepTypes[i] as StepType;

				string strStepTypeName = string.Empty;

				strStepTypeName = stepType[StepType.Name] as string;

				// Block ocrimage when Ocr module is disabled
				string strStepType;
				// A disabled module hides its steps from the Add Step menu; RunNow checks the
				// saved job file against the licence again.
				if (!System.Convert.ToBoolean(SingleModule.Ocr_Enabled))
				{
					strStepType = stepType[StepType.Name] as string;
					if (strStepType == "OCR Image-Only PDF")
						continue;
				}

				// Block extended OCR steps when the Extended OCR module is disabled
				if (!System.Convert.ToBoolean(SingleModule.ExtendedOcr_Enabled))
				{
					strStepType = stepType[StepType.Name] as string;
					if (strStepType == "Extended Convert TIFF to PDF" 
						||strStepType == "Extended Merge TIFFs to PDF"
						|| strStepType == "Extended OCR Image PDF")
						continue;
				}
				// With both filters empty, as at the root of an empty job, every licensed step
				// type is offered.
				if (string.Empty == inputType && string.Empty == outputType)
				{
					// if inputType and outputType are both empty Strings
					strStepTypeName = stepType[StepType.Name] as string;
					// Indices are stored, not step types, so FillAvailableStepTypes can look each
					// one up in mAllStepTypes by position.
					mAvailableStepTypes.Add(i);
				}
				else
				{
					// "Convert Any File to PDF" is hidden when the preceding output is already
					// pdf.
					if (inputType == "pdf" && strStepTypeName == "Convert Any File to PDF")
						continue;
					// firstly we compare the input type with output type to select the step types
					if (string.Empty != inputType && string.Empty == outputType)
					{
						if (CompareInputTypeAndOutputType((string)stepType[StepType.ValidInputType], inputType))
						{
							strStepTypeName = (string)stepType[StepType.Name];
							mAvailableStepTypes.Add(i);
						}
					}
					else if (inputType == string.Empty && outputType != string.Empty)
					{
						if (CompareInputTypeAndOutputType((string)stepType[StepType.OutputType], outputType))
						{
							strStepTypeName = (string)stepType[StepType.Name];
							mAvailableStepTypes.Add(i);
						}
					}
					else
					{
						// the input type and output type are both validate
						if (CompareInputTypeAndOutputType((string)stepType[StepType.ValidInputType], inputType)
							&& CompareInputTypeAndOutputType((string)stepType[StepType.OutputType], outputType))
						{
							strStepTypeName = (string)stepType[StepType.Name];
							mAvailableStepTypes.Add(i);
						}
					}
				}
				// clear the stepType after comparing
				stepType = null;
			}

		}

		private void FillAllMenuItems()
		{
			AutobahnMenuItem2 menu = null;

			menu = mTasks.GetItem(Designer.CmdAddStep) as AutobahnMenuItem2;

			menu.ClearChildItems();

			StepType stepType = null;
			string strName = string.Empty;

			for (int i = 0; i < mAllStepTypes.Count; i++)
			{
				// then Get the step type definition from the all step types file
				stepType = mAllStepTypes[i] as StepType;

				// Then Change Menu Item Status
				strName = (string)stepType[StepType.Name];

				// Menu item i takes image i, which is valid because each step type adds exactly
				// one icon in the same order.
				AutobahnMenuItem2 subItem = new AutobahnMenuItem2(strName, strName, mImageList.Images[i]);
				menu.AddChildItem(subItem);

				stepType = null;
			}

			// expand all child menu items
			menu.Expand();

			// default disabled
			mAddStepMenu.EnableAllChildItems(false);
		}

		private void FillAvailableStepTypes(string inputType, string outputType)
		{
			Debug.WriteLine(inputType + ":" + outputType);

			SetCurrentStepTypes(inputType, outputType);

			AutobahnMenuItem2 menu = null;

			// we first grey out all step type that the root step can take when we select a sub step
			mAddStepMenu.EnableAllChildItems(false);
			// Create a local variable for the step type definition
			StepType stepType = null;
			string strName = string.Empty;

			for (int j = 0; j < mAvailableStepTypes.Count; j++)
			{
				// Get the step type definition from the all step types file
				stepType = mAllStepTypes[(int)mAvailableStepTypes[j]] as StepType;

				strName = stepType[StepType.Name] as string;

				menu = mAddStepMenu.GetChildItem(strName) as AutobahnMenuItem2;
				Debug.Assert(null != menu);
				if (null != menu)
				{
					menu.Enabled = true;
				}

				stepType = null;
				strName = string.Empty;
			}
		}


		public void SaveJobDefinition(bool showUI)
		{
			bool IsValidation = this.SaveValidation();

			if (IsValidation == false)
				return;

			// This flag is set before building the XML, which marks the save as coming from the
			// designer.
			JobStep.isSaveToJobManager = false;
			// save Job Properties
			this.GetXmlJobProperties();

			// save Job Steps
			CommonOperation.GetXmlJobDefinition(mStepStepType, mStepStepProperties);

			// The creating flag tells the save whether this job is new; once saved it is cleared
			// so later saves update the same job.
			if (CommonOperation.SaveJobDefinition(mIsCreating) == true)
			{
				if (showUI == true)
				{
					CommonOperation.ShowInfomationMessage("Job Definition saved.");
				}
				if (mIsCreating)
				{
					// Update Job Properties for Job Tree
					mIsCreating = false;
					// A new job needs a subscriber to NewJobSaved, because it is invoked without a
					// null check.
					NewJobSaved(null, null);
				}

				mChanged = false;
				// Reset so that the changed flags no longer block the focus change
				mJobProperties.Changed = false;
				mStepProperties.Changed = false;
			}
			else
			{
				CommonOperation.ShowMessage("Error saving Job Defintion.");
			}
		}


		private void GetXmlJobProperties()
		{
			Hashtable sharedProperties = AdministrationGlobals.GetSharedProperties();

			JobDefinition jobDef = new JobDefinition();
			// Starting from the stored definition keeps any fields this screen does not edit.
			jobDef.Load(sharedProperties[AdministrationGlobals.KeyJobBeingEdited].ToString());

			// job id
			jobDef.JobId = mJobProperties.JobID;

			// job name
			jobDef.JobName = mJobProperties.JobName;

			// job source folder
			jobDef.JobSource = mJobProperties.SourceFolder;

			// job target folder
			jobDef.JobTarget = mJobProperties.TargetFolder;

			// job archive folder
			jobDef.JobArchive = mJobProperties.ArchiveFolder;

			// input file
			jobDef.JobInputFile = mJobProperties.InputFile;

			// job filter file
			jobDef.JobFilterFile = mJobProperties.FilterFile;

			// job fiter type
			jobDef.JobFilterType = mJobProperties.FilterType;

			// job rename
			jobDef.JobRename = mJobProperties.Rename;

			// job work folder
			jobDef.JobWork = mJobProperties.WorkFolder;

			// erros folder
			jobDef.JobErrors = mJobProperties.ErrorFolder;

			// log file
			jobDef.JobLogFile = mJobProperties.LogFile;

			// CSV log file
			jobDef.JobCSVLogFile = mJobProperties.CSVLogFile;

			// job temp folder
			jobDef.JobTemp = mJobProperties.TempFolder;


			jobDef.UseWorkFolder = mJobProperties.IsUseWorkFolder.ToString();

			jobDef.JobInError = mJobProperties.InError;


			jobDef.JobReturnStructure = mJobProperties.ReturnStructure.ToString();
			jobDef.FileLength = mJobProperties.FileLength.ToString();

			if (mJobProperties.ProcessSubFolders == false)
			{
				jobDef.JobSourceType = JobSourceTypes.Folder;
			}
			else
			{
				jobDef.JobSourceType = JobSourceTypes.Tree;
			}
				// The edited definition is written back as XML into the shared properties, which
				// CommonOperation then saves.
				sharedProperties[AdministrationGlobals.KeyJobBeingEdited] = jobDef.ToString();
			
		}

		/// <summary>
		/// Add step at specific sequence
		/// </summary>
		/// <param name="stepType"> the step type will be added </param>
		private void AddStep(StepType stepType)
		{
			if ((string)stepType[StepType.Name] == "Sharepoint Upload")
			{
				MessageBox.Show("When using Sharepoint Upload set the Job Target folder to be a dummy empty folder.  See the reference guide for more information.", "Autobahn Administration",
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			if ((string)stepType[StepType.Name] == "Sharepoint Download")
			{
				MessageBox.Show("When using Sharepoint Download set the Job Source folder to be a dummy empty folder.  See the reference guide for more information.", "Autobahn Administration",
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			if ((string)stepType[StepType.Name] == "Read Mailbox")
			{
				MessageBox.Show("When using Read Mailbox set the Job Source folder to be a dummy empty folder.  See the reference guide for more information.", "Autobahn Administration",
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			}


			if ((string)stepType[StepType.Name] == "Send Documents")
			{
				MessageBox.Show("When using Send Documents set the Job Target folder to be a dummy empty folder.  See the reference guide for more information.", "Autobahn Administration",
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			if (mIsRoot == true)
			{
				// sepcially, the root has no children, we just need to make sure the inputtype of the first Step Type must be empty
				if (CanAdd(mIsRoot, mJobStepsTree.TreeHigh, stepType, mJobStepsTree.SelectedStepSequence))
				{
					// Add step type to the ArrayList
					mStepStepType.Insert(0, stepType);

					// First Fire Event
					mStepProperties.StepTypeDefinition = stepType;
					mStepStepProperties.Insert(0, mStepProperties.PropertyStates);

					// Second Reset Properties
					mStepProperties.Reset();

					// add tree node
					mJobStepsTree.AddStep(0, (string)stepType[StepType.Name], stepType);
					// With more than one step, intermediate files need a work folder, so it is
					// turned on.
					if (JobStepsTree.steps > 1)
					{
						mJobProperties.IsUseWorkFolder = true;
					}

					// Source and target folder checks in SaveValidation are skipped only when the
					// root step is one of these two types.
					if ((string)stepType[StepType.Name] == "Send Documents"
						|| (string)stepType[StepType.Name] == "Read Mailbox")
					{
						mIsEmail = true;
					}
					else
					{
						mIsEmail = false;
					}

					mChanged = true;

					Debug.WriteLine(String.Format("IsRoot:{0}, AddStepSequence:{1}, stepType:{2}", mIsRoot, 0, stepType[StepType.Name]));
				}
			}
			else
			{
				if (CanAdd(mIsRoot, mJobStepsTree.TreeHigh, stepType, mJobStepsTree.SelectedStepSequence))
				{
					// Add step type to the ArrayList
					mStepStepType.Insert(mJobStepsTree.SelectedStepSequence + 1, stepType);

					mStepProperties.StepTypeDefinition = stepType;
					mStepStepProperties.Insert(mJobStepsTree.SelectedStepSequence + 1, mStepProperties.PropertyStates);
					// After the new step's defaults are stored, the grid goes back to showing the
					// selected step's type.
					mStepProperties.StepTypeDefinition = mStepStepType[mJobStepsTree.SelectedStepSequence] as StepType;

					mJobStepsTree.AddStep(mJobStepsTree.SelectedStepSequence + 1, stepType[StepType.Name] as string, stepType);
					mChanged = true;

					Debug.WriteLine(String.Format("IsRoot:{0}, AddStepSequence:{1}, stepType:{2}", mIsRoot, (mJobStepsTree.SelectedStepSequence + 1), stepType[StepType.Name]));
				}
			}
			// First Always Enabled All Menu Items
			ReLoadAllStepTypes(mIsRoot, mJobStepsTree.TreeHigh, mJobStepsTree.SelectedStepSequence);
		}

		/// <summary>
		/// Delete the specific Step
		/// </summary>
		public void DeleteStep()
		{
			// if we can delete this step from the input type anb output type, then delete it.
			if (CanDelete(mIsRoot, mJobStepsTree.TreeHigh, mJobStepsTree.SelectedStepSequence) == true)
			{
				// delete the specific step
				int seq = mJobStepsTree.SelectedStepSequence;
				// The lists change only if the tree removed the node, so tree and lists keep the
				// same length.
				if (mJobStepsTree.DeleteStep(mJobStepsTree.SelectedStepSequence) == true)
				{
					StepType deleteStepType = null;

					// seq holds the index from before the tree deletion, because the tree may
					// change its selection afterwards.
					deleteStepType = mStepStepType[seq] as StepType;

					Debug.WriteLine(String.Format("Delete: IsRoot:{0}--DeleteSequence:{1}--DeleteStepType:{2}", mIsRoot, seq, deleteStepType[StepType.StepTypeId] as string));

					mStepStepType.RemoveAt(seq);
					mStepStepProperties.RemoveAt(seq);

					mChanged = true;
				}
				// after we have delete the specific step, we reload the available step type
				ReLoadAllStepTypes(mIsRoot, mJobStepsTree.TreeHigh, mJobStepsTree.SelectedStepSequence);
			}
		}

		private void RunNow()
		{
			DialogResult DlgResult = DialogResult.No;
			try
			{
				if (SingleModule.Job_Core_Module_Key == "SERVERTRIAL" || SingleModule.Job_Core_Module_Key == "EXTENDEDOCRTRIAL"
					|| SingleModule.Job_Core_Module_Key == "EXTENDEDOCRASIANTRIAL" || SingleModule.Job_Core_Module_Key == "EXTENDEDOCRIHQCTRIAL"
					|| SingleModule.Job_Core_Module_Key == "EXTENDEDOCRASIANIHQCTRIAL" || SingleModule.Job_Core_Module_Key == "MULTICORETRIAL")
				{
					DlgResult = MessageBox.Show("This is a trial version of Welsavex Autobahn DX.\nAll documents produced will have a stamp, watermark or other feature to make it clear the document was produced by a trial version of the product. If the source and target folders are the same the original file may be overwritten.  \nDo you want to continue?",
						"Autobahn Administration", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
					if (DlgResult != DialogResult.Yes)
						return;
				}

				Debug.WriteLine("Called RunNow()");
				// First save the selected Job First anyway

				// Before jobdefinition is run,need to validation 
				if (SaveValidation())
				{
					// The job is saved before running so the run uses the definition on disk,
					// which the checks below read.
					SaveJobDefinition(false);
				}
				else
				{
					return;
				}

				// Check if the selected Job is running or not
				// Check Job id
				string strJobId = mJobProperties.JobID;

				JobStatus status = new JobStatus();
				Debug.Assert(null != status);
				string filePath = ConfigSetting.GetJobStatusDir();
				filePath = Path.Combine(filePath, string.Format(@"job_status_{0}.xml", strJobId));
				// A job in an error state must be cleared on the monitor screen before it can run
				// again.
				status.Load(filePath);

				if (status.JobState == JobStateValue.Error)
				{
					MessageBox.Show("The selected job is in an error state.  Please clear the error using the monitor screen before attempting to run again.",
						"Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				// Get Job Definitions Dir
				string jobFilesDir = ConfigSetting.GetJobDefineDir();

				// Check if job id is spaces
				if (String.Empty == strJobId)
				{
					MessageBox.Show("Job ID cannot be blank.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}

				// Check if the file exists or not
				FileInfo fileJobName = new FileInfo(Path.Combine(jobFilesDir, strJobId + ".xml"));
				if (!fileJobName.Exists)
				{
					MessageBox.Show("Please save the Job before running.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}

				if (IsRunning(strJobId) == true)
				{
					MessageBox.Show("This job is already running!", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				string jobFile = ConfigSetting.GetJobDefineDir();
				jobFile = Path.Combine(jobFile, string.Format(@"{0}.xml", strJobId));
				bool IsTiff = true;
				string strFileName = String.Empty;
				JobDefinitionLoader loader = new JobDefinitionLoader();
				string strXml = loader.LoadJobDefinition(ConfigSetting.GetJobDefineDir(), strJobId);
				JobDefinition jd = new JobDefinition();
				Debug.Assert(null != jd);
				jd.Load(strXml);

				JobStep[] steps = jd.AllJobSteps;
				foreach (JobStep js in steps)
				{
					// These operations write their output under the original name, which with
					// deleted input files could remove both the source and the result.
					if (js.StepDetails["operation"] == "ocrimagepdf"
						|| js.StepDetails["operation"] == "compresspdf"
						|| js.StepDetails["operation"] == "topdf"
						|| js.StepDetails["operation"] == "pdfprops")
					{
						strFileName = js.StepDetails["output"];
						// An output of "%FILENAME" or "%FILENAME.PDF" in any case reuses the
						// input's name.
						if (strFileName == "%FILENAME" || strFileName.ToUpper() == "%FILENAME.PDF")
						{
							IsTiff = false;
							break;
						}
					}
				}

				// Folders are compared trimmed and case-insensitively, since Windows paths ignore
				// case.
				if (mJobProperties.SourceFolder.ToLower().Trim() == mJobProperties.TargetFolder.ToLower().Trim() && mJobProperties.InputFile.ToLower() == "delete" && IsTiff == false)
				{
					MessageBox.Show("You cannot have the same source folder and target folder with:\n-'Input Files' set to 'Delete Input files' and\n-'Output File Name' to '" + strFileName + "'\n\n This will delete both the original files and output files.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				if (SingleModule.Ocr_Enabled.ToUpper() == "FALSE")
				{
					// The number is the module code passed to validateStepEnable for ordinary OCR
					// steps.
					if (!SingleModule.validateStepEnable(jobFile, 2))
					{
						MessageBox.Show("This job has some OCR steps which are not allowed with your current license.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return;
					}
				}

				if (SingleModule.ExtendedOcr_Enabled.ToUpper() == "FALSE")
				{
					if (!SingleModule.validateStepEnable(jobFile, 3))
					{
						MessageBox.Show("This job has some Extended OCR steps which are not allowed with your current license.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return;
					}
				}

				if (null != RunJobEventHandler)
				{
					RunJobEventArgs args = new RunJobEventArgs();

					args.JobID = strJobId;
				  
					// When HasParallelJob is true, the run mode is sent as "isparallel"; otherwise
					// RunModel stays unset.
					if (SingleModule.HasParallelJob(jobFile))
					{
						args.RunModel = "isparallel";
					}
					
					RunJobEventHandler(this, args);
					}

			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString(), "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private bool IsRunning(string jobId)
		{
			bool isRunning = false;

			JobStatus jobStatus = new JobStatus(jobId);

			if (JobStateValue.Running == jobStatus.JobState)
			{
				isRunning = true;
			}

			return isRunning;
		}

		private bool SaveValidation()
		{
			bool isValid = true;

			if (mJobProperties.JobID == String.Empty)
			{
				isValid = false;
				MessageBox.Show("Job ID cannot be blank.  Cannot save Job.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return isValid;
			}

			if (String.Empty == mJobProperties.JobName.Trim())
			{
				isValid = false;
				MessageBox.Show("Job Name cannot be blank.  Cannot save Job.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return isValid;
			}

			// Folder checks are skipped only when mIsEmail is set.
			if (false == this.mIsEmail)
			{
				if (!Directory.Exists(mJobProperties.SourceFolder))
				{
					isValid = false;
					MessageBox.Show("Source Folder cannot be invalid.  Cannot save Job.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return isValid;
				}
				// One trailing slash or backslash is removed so stored folders have no final
				// separator.
				if (mJobProperties.SourceFolder.EndsWith(@"\") || mJobProperties.SourceFolder.EndsWith("/"))
				{
					mJobProperties.SourceFolder = mJobProperties.SourceFolder.Remove(mJobProperties.SourceFolder.Length - 1);
				}

				if (String.Empty == mJobProperties.TargetFolder.Trim())
				{
					isValid = false;
					MessageBox.Show("Target Folder cannot be blank.  Cannot save Job.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return isValid;
				}
				if (mJobProperties.TargetFolder.EndsWith(@"\") || mJobProperties.TargetFolder.EndsWith("/"))
				{
					mJobProperties.TargetFolder = mJobProperties.TargetFolder.Remove(mJobProperties.TargetFolder.Length - 1);
				}

			}

			if (String.Empty == mJobProperties.ArchiveFolder.Trim())
			{
				isValid = false;
				MessageBox.Show("Archive Folder cannot be blank.  Cannot save Job.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return isValid;
			}

			if (String.Empty == mJobProperties.Rename.Trim())
			{
				isValid = false;
				MessageBox.Show("Input File Renaming cannot be blank.  Cannot save Job.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return isValid;
			}

			if (String.Empty == mJobProperties.WorkFolder.Trim())
			{
				isValid = false;
				MessageBox.Show("Work Folder cannot be blank.  Cannot save Job.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return isValid;
			}

			if (String.Empty == mJobProperties.ErrorFolder.Trim())
			{
				isValid = false;
				MessageBox.Show("Error Folder cannot be blank.  Cannot save Job.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return isValid;
			}

			// A job with no steps cannot be saved.
			if (0 == mJobStepsTree.TreeHigh)
			{
				isValid = false;
				MessageBox.Show("No Job Steps have been defined.  Cannot save Job.", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return isValid;
			}

			return isValid;
		}

		private bool CompareInputTypeAndOutputType(string strIn, string strOut)
		{
			bool	isCompareResult = false;

			// "*" on either side acts as a wildcard; otherwise the two type strings must match
			// exactly and case-sensitively.
			if( strIn == "*" || strOut == "*" || strIn == strOut)
			{
				isCompareResult = true;
			}

			return isCompareResult;
		}

		/// <summary>
		/// Check whether the source step can be put at the specific position in the Step array list.
		/// </summary>
		/// <param name="isRoot">if the source step the root step the steps tree</param>
		/// <param name="rootHigh">the rootnode's height,u see it is right for a binary tree, when the treenode is null, rootHigh is 0</param>
		/// <param name="stepType"> the source step to operate </param>
		/// <param name="targetSeqence"> the source Step's sequence</param>
		/// <returns></returns>
		private bool CanAdd(bool isRoot, int rootHigh, StepType stepType, int targetSeqence)
		{
			bool canAdd = false;

			if (isRoot == true)
			{
				if (0 == rootHigh)
				{
					canAdd = true;
				}
				else
				{
					// Inserting above the root: the new step's output type must satisfy the
					// current first step's valid input type, with "*" on either side accepted as a
					// match.
					string inputTypeOfRoot = (string)((StepType)mStepStepType[0])[StepType.ValidInputType];
					string stepNameOfRoot = (string)((StepType)mStepStepType[0])[StepType.Name];
					if ((string)stepType[StepType.OutputType] == "pdf" && stepNameOfRoot == "Convert Any File to PDF")
					{
						MessageBox.Show("You cannot add a step that generates a PDF output before 'Convert Any File to PDF'", "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						return false;
					}
					if (CompareInputTypeAndOutputType(inputTypeOfRoot, (string)stepType[StepType.OutputType]))
					{
						canAdd = true;
					}
				}
			}
			else
			{
				// Inserting after the selected step: its input must accept the selected step's
				// output, and unless it becomes the last step its output must fit the next step's
				// valid input.
				if (CompareInputTypeAndOutputType(stepType[StepType.ValidInputType] as string, ((StepType)mStepStepType[targetSeqence])[StepType.OutputType] as string))
				{
					// either the target step is the last in the steps tree, or the output type of target step  can be accepted by the next step
					if (rootHigh == (targetSeqence + 1))
					{
						canAdd = true;
					}

					else if (CompareInputTypeAndOutputType(stepType[StepType.OutputType] as string, ((StepType)mStepStepType[targetSeqence + 1])[StepType.ValidInputType] as string))
					{
						canAdd = true;
					}
				}
			}

			return canAdd;
		}

		/// <summary>
		/// Check whether the target step can be delete in the Step array list.
		/// </summary>
		/// <param name="isRoot">if the target step the root step the steps tree</param>
		/// <param name="rootHigh">the rootnode's height,u see it is right for a binary tree, when the treenode is null, rootHigh is 0</param>
		/// <param name="targetStepSequence"> target Step's sequence</param>
		/// <returns></returns>
		private bool CanDelete(bool isRoot, int rootHigh, int targetStepSequence)
		{
			bool canDelete = false;

			string inputType = string.Empty;
			string outputType = string.Empty;

			// The root node is the job itself, not a step, so it can never be deleted.
			if (isRoot == true)
			{
				canDelete = false;
			}
			else
			{
				// The first and last steps can always be removed because only one neighbour
				// remains; a middle step needs its predecessor's output to fit its successor's
				// input so the chain stays valid.
				if (targetStepSequence == rootHigh - 1 || targetStepSequence == 0)
				{
					canDelete = true;
				}
				else
				{
					// Indices sequence - 1 and sequence + 1 are in range here because the first
					// and last positions were handled above.
					inputType = (string)((StepType)mStepStepType[targetStepSequence + 1])[StepType.ValidInputType];
					outputType = (string)((StepType)mStepStepType[targetStepSequence - 1])[StepType.OutputType];

					if (CompareInputTypeAndOutputType(inputType, outputType))
					{
						canDelete = true;
					}
				}
			}

			return canDelete;
		}

		/// <summary>
		/// Enables the Add Step menu items that fit at the selected position
		/// </summary>
		/// <param name="isRoot"></param>
		/// <param name="rootHigh"></param>
		/// <param name="sourceStepSequence"></param>
		private void ReLoadAllStepTypes(bool isRoot, int rootHigh, int sourceStepSequence)
		{
			mAddStepMenu.Expand();

			string strSourceStepOutputType = string.Empty;
			string strTargetStepInputType = string.Empty;

			if (isRoot == true)
			{
				if (0 == rootHigh)
				{
				}
				else
				{
					// At the root, only the first step's input constrains what may be added, so
					// the output filter stays empty and only the input filter is set.
					strTargetStepInputType = ((StepType)mStepStepType[0])[StepType.ValidInputType] as string;
				}
			}
			else
			{
				// the targetStepSequence is the last node in the steps tree
				if (rootHigh == (sourceStepSequence + 1))
				{
					// For the last step, the next-step input filter stays empty, so only the input
					// filter is applied in the menu.
					strSourceStepOutputType = ((StepType)mStepStepType[sourceStepSequence])[StepType.OutputType] as string;
				}
				else
				{
					strSourceStepOutputType = ((StepType)mStepStepType[sourceStepSequence])[StepType.OutputType] as string;
					strTargetStepInputType = ((StepType)mStepStepType[(sourceStepSequence + 1)])[StepType.ValidInputType] as string;
				}
			}

			Debug.WriteLine("ReLoadAllStepTypes is called. and isRoot:" + isRoot.ToString());

			// Within this call the output type becomes the input filter and the next step's input
			// becomes the output filter, matching what CanAdd later requires.
			FillAvailableStepTypes(strSourceStepOutputType, strTargetStepInputType);

			return;
		}

		/// <summary>
		/// Check whether we can drop source step on another step or not.
		/// </summary>
		/// <param name="sourceStepSequence"></param>
		/// <param name="targetStepSequence"></param>
		/// <returns></returns>
		public bool CanDrop(int sourceStepSequence, int targetStepSequence)
		{
			bool canDrop = false;

			// Default
			string outputType = string.Empty;
			string inputType = string.Empty;
			string validInputType = string.Empty;

			outputType = (string)((StepType)mStepStepType[sourceStepSequence])[StepType.OutputType];
			inputType = (string)((StepType)mStepStepType[targetStepSequence])[StepType.ValidInputType];

			// Dragging a step is handled as a delete followed by an insert, so the source must
			// first pass the same neighbour check that a delete needs.
			if (CanDelete(mIsRoot, mJobStepsTree.TreeHigh, sourceStepSequence) == true)
			{ // if we can Delete the source step we are going to drag
				canDrop = true;
				Debug.WriteLine(string.Format("Can Drop Delete is {0}", canDrop));
			}
			if (canDrop)
			{
				// check can be moved to another step
				if (CanMove(mIsRoot, mJobStepsTree.TreeHigh, sourceStepSequence, targetStepSequence))
				{
					canDrop = true;
				}
				else
				{
					canDrop = false;
				}
			}

			return canDrop;
		}

		/// <summary>
		/// if the source step can be moved to the target step
		/// </summary>
		/// <param name="isRoot"></param>
		/// <param name="rootHigh"></param>
		/// <param name="sourceSequence"></param>
		/// <param name="targetSequence"></param>
		/// <returns></returns>
		private bool CanMove(bool isRoot, int rootHigh, int sourceSequence, int targetSequence)
		{
			bool canMove = false;

			if (isRoot == true)
			{
				canMove = false;
			}
			else
			{

				// The target step's valid input must accept the source's output, and unless the
				// target is first, the source's input must accept the output of the step before
				// the target.
				if (CompareInputTypeAndOutputType(((StepType)mStepStepType[targetSequence])[StepType.ValidInputType] as string, ((StepType)mStepStepType[sourceSequence])[StepType.OutputType] as string))
				{
					// comment for root step
					if (0 == targetSequence)
					{
						canMove = true;
					}
					else if (CompareInputTypeAndOutputType(((StepType)mStepStepType[targetSequence - 1])[StepType.OutputType] as string, ((StepType)mStepStepType[sourceSequence])[StepType.ValidInputType] as string))
					{
						canMove = true;
					}
				}
			}

			return canMove;
		}

		/// <summary>
		/// Drop source step to target step
		/// </summary>
		/// <param name="sourceStepSequence"> the source step's sequence</param>
		/// <param name="targetStepSequence"> the target step's sequence</param>
		public void DropStep(int sourceStepSequence, int targetStepSequence)
		{
			// Firstly get the source Step Type
			StepType sourceStepType = (StepType)mStepStepType[sourceStepSequence];
			// Get a copy of source step that we are going to insert
			StepPropertyState[] sourceStepPropState = (StepPropertyState[])mStepStepProperties[sourceStepSequence];

			// there is two condition
			// first we are going to moved the source step node up, that is to say sourceStepSequence greater than targetStepSequence;
			if (sourceStepSequence > targetStepSequence)
			{
				// Moving up: inserting first shifts the source one place down, so the old entry is
				// removed at sourceStepSequence + 1; e.g. moving 3 to 1 inserts at 1 and removes
				// at 4.
				mStepStepType.Insert(targetStepSequence, sourceStepType);
				mStepStepType.RemoveAt(sourceStepSequence + 1);

				mStepStepProperties.Insert(targetStepSequence, sourceStepPropState);
				mStepStepProperties.RemoveAt(sourceStepSequence + 1);
			}
			else if (sourceStepSequence < targetStepSequence)
			{// second we are going to moved the source step node down
				// Moving down: inserting at the higher index leaves the source at its own index,
				// so it is removed there; the list then has the moved step one place before
				// targetStepSequence.
				mStepStepType.Insert(targetStepSequence, sourceStepType);
				mStepStepType.RemoveAt(sourceStepSequence);

				mStepStepProperties.Insert(targetStepSequence, sourceStepPropState);
				mStepStepProperties.RemoveAt(sourceStepSequence);
			}
		}

		#endregion


		private void OnStepDeletedEvent(object sender, StepDeletedEventArgs args)
		{
			DeleteStep();
		}

		private void ChangeModulesState()
		{

		}
	}
}
