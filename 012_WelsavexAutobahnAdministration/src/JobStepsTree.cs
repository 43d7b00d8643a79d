/*
 * Shows a job's steps as children of a single root node in a TreeView, lets the user reorder them
 * by dragging, and reports selections and Delete-key presses through events. The root is created
 * in InitializeInstance, and every step index used here is a position among the root's children.
 * Callers add steps with AddStep and remove them with DeleteStep or DeleteAllSteps. During a drag,
 * ItemDrag records the source, DragOver moves the selection under the cursor, and DragDrop reads
 * that selection as the target and asks the IDragDropStep object whether to move the step. Node
 * colors are reset on selection, on focus loss and when the control is enabled or disabled.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics; 
using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Administration.Events;

namespace Welsavex.Autobahn.Administration
{
	public class JobStepsTree : System.Windows.Forms.UserControl
	{
		#region Attributes / Properties
		private System.Windows.Forms.GroupBox mGroupBox;
		private System.Windows.Forms.TreeView mStepsTree;

		/// <summary>
		/// Consulted in DragDrop: CanDrop decides whether a move is allowed, and DropStep is told
		/// about every move that is allowed.
		/// </summary>
		private IDragDropStep mDragDropQueryObject;
        /// <summary>
        /// Known step types; AddStep uses the position of a type in this list as the image index
        /// for nodes of that type.
        /// </summary>
        private ArrayList mAllStepTypes;

        private ImageList mImageList;

        /// <summary>
        /// Static, so this count is shared by every JobStepsTree instance; AddStep increments it
        /// and DeleteStep decrements it.
        /// </summary>
        public static int steps = 0;
        private int mSelectedStepSequence = Int32.MinValue; 
		/// <summary>
		/// Returns 0 when nothing or the root is selected, and otherwise the selected node's
		/// position among the steps, so the first step also yields 0.
		/// </summary>
		public int SelectedStepSequence
		{
			get
			{			
				if( ( mStepsTree.SelectedNode == null ) ||
					( null == mStepsTree.SelectedNode.Parent ) )
					return 0;
				else
					return mStepsTree.Nodes[0].Nodes.IndexOf( mStepsTree.SelectedNode );
			}
		} // property.

        /// <summary>
        /// Number of step nodes under the root, not counting the root itself.
        /// </summary>
        public int TreeHigh
        {
            get { return mStepsTree.Nodes[0].Nodes.Count; }
        }

		/// <summary>
		/// Drag state: ItemDrag stores the dragged step's position and image, DragDrop stores the
		/// drop position and then uses all three.
		/// </summary>
		int mSourceIndex = 0;
		int mSourceImgIndex = 0;
		int mTargetIndex = 0;

        /// <summary>
        /// Text of the root node; DeleteAllSteps resets it to the text InitializeInstance gave it.
        /// </summary>
        public string JobName
        {
            get { return mStepsTree.Nodes[0].Text; }
            set { mStepsTree.Nodes[0].Text = value; }
        }

        /// <summary>
        /// Gets/Sets the imageList for TreeView.
        /// </summary>
        /// <seealso cref ="ImageList"/>
        public ImageList TreeImageList
        {
            set
            {
                mStepsTree.ImageList = value;
            }
            get
            {
                return mStepsTree.ImageList;
            }
        }
		#endregion

		#region Members
        public event StepSelectedEvent StepSelectedEventHandler;
        public event StepDeletedEvent StepDeletedEventHandler;
        public event TreeViewEventHandler DefaultSelect;
		private ArrayList mStepStepType = new ArrayList();
		private StepProperties mStepProperties = new StepProperties();
		private ArrayList mStepStepProperties = new ArrayList();
        private Color mNodeSelectionColor = Color.FromArgb(10,36,106);
        private System.ComponentModel.Container components = null;
		#endregion

		#region Construction/Destruction
		public JobStepsTree( IDragDropStep queryObject )
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            InitializeInstance(queryObject, null, null);
		}

        public JobStepsTree( IDragDropStep queryObject, ArrayList stepTypes, ImageList stepTypeImgList)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            InitializeInstance( queryObject, stepTypes, stepTypeImgList );
        }

		/// <summary>
		/// Shared by both constructors and run after InitializeComponent, because it uses
		/// mStepsTree. A null stepTypes becomes an empty list, and AddStep then finds no image for
		/// any node.
		/// </summary>
		private void InitializeInstance( IDragDropStep queryObject, ArrayList stepTypes, ImageList stepTypeImgList )
		{
            mAllStepTypes = (null != stepTypes) ? stepTypes : new ArrayList();
            mImageList = stepTypeImgList;
			Debug.Assert( !( null == queryObject) );
			mDragDropQueryObject = queryObject;
            mStepsTree.ImageList = mImageList;		
			mStepsTree.Nodes.Add("Job Name");
            if (null != mImageList)
            {
                // The root gets an image index equal to the image count, one past the last image
                // in the list.
                mStepsTree.Nodes[0].ImageIndex = mImageList.Images.Count;
                mStepsTree.Nodes[0].SelectedImageIndex = mImageList.Images.Count;
            }

            // These handlers reset or repaint node colors when the control is enabled or disabled
            // and when the tree loses focus.
            this.EnabledChanged += new EventHandler(JobStepsTree_EnabledChanged);
            mStepsTree.LostFocus += new EventHandler(mStepsTree_LostFocus);
		} // InitializeInstance.
 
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
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.mGroupBox = new System.Windows.Forms.GroupBox();
            this.mStepsTree = new System.Windows.Forms.TreeView();
            this.mGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mGroupBox
            // 
            this.mGroupBox.BackColor = System.Drawing.SystemColors.Control;
            this.mGroupBox.Controls.Add(this.mStepsTree);
            this.mGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mGroupBox.Location = new System.Drawing.Point(0, 0);
            this.mGroupBox.Name = "mGroupBox";
            this.mGroupBox.Size = new System.Drawing.Size(256, 550);
            this.mGroupBox.TabIndex = 0;
            this.mGroupBox.TabStop = false;
            this.mGroupBox.Text = "Job Steps";
            // 
            // mStepsTree
            // 
            this.mStepsTree.AllowDrop = true;
            this.mStepsTree.BackColor = System.Drawing.SystemColors.Window;
            this.mStepsTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mStepsTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mStepsTree.ItemHeight = 20;
            this.mStepsTree.Location = new System.Drawing.Point(3, 16);
            this.mStepsTree.Name = "mStepsTree";
            this.mStepsTree.Scrollable = false;
            this.mStepsTree.Size = new System.Drawing.Size(250, 531);
            this.mStepsTree.TabIndex = 0;
            this.mStepsTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.mStepsTree_DragDrop);
            this.mStepsTree.DragOver += new System.Windows.Forms.DragEventHandler(this.mStepsTree_DragOver);
            this.mStepsTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.mStepsTree_AfterSelect);
            this.mStepsTree.DragEnter += new System.Windows.Forms.DragEventHandler(this.mStepsTree_DragEnter);
            this.mStepsTree.KeyUp += new System.Windows.Forms.KeyEventHandler(this.mStepsTree_KeyUp);
            this.mStepsTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.mStepsTree_ItemDrag);
            // 
            // JobStepsTree
            // 
            this.Controls.Add(this.mGroupBox);
            this.Name = "JobStepsTree";
            this.Size = new System.Drawing.Size(266, 550);
            this.mGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region Public Interface
		/// <summary>
		/// Adds a new node in the TreeView for the specified step 
		/// at the given index position.
		/// </summary>
		/// <param name="index">The sequence number of the step.</param>
		/// <param name="stepName">The name of the step.</param>
		public void AddStep(int index, string stepName, StepType stepType)
		{
			Debug.Assert( ! ( null == stepType ));
            TreeNode node = new TreeNode(stepName);
			Debug.Assert( ! ( null == node ));

            // Matches step types by their StepTypeId value. The first match's position becomes the
            // image index, and with no match the node keeps its default image index.
            for(int i = 0; i < mAllStepTypes.Count; ++i)
            {
                if ((stepType[StepType.StepTypeId] as string) == ((mAllStepTypes[i] as StepType)[StepType.StepTypeId] as string))
                {
                    node.ImageIndex = i;
                    node.SelectedImageIndex = i;
                    break;
                }
            }

            // Inserting at index moves the step at that position, and every step after it, down by
            // one; index must lie between 0 and the current step count.
            mStepsTree.Nodes[0].Nodes.Insert(index, node);        	
			if( ! mStepsTree.Nodes[0].IsExpanded )
				mStepsTree.Nodes[0].Expand();

            steps++;		
		}// public void AddStep(int index, string stepName, StepType stepType).
				
		public TreeNode GetTreeLeaf(int i)
		{
			return mStepsTree.Nodes[0].Nodes[i];
		}
	
		#endregion

		#region Public Methods

        /// <summary>
        /// Deletes the currently selected step.
        /// </summary>
        /// <returns><see cref="true"/> if the selected step deleted sucessfully 
        /// <see cref="false"/>; otherwise false.</returns>
        public bool DeleteStep(int stepSequence)
        {
            bool flag = false;   
            // Returns false without removing anything when no node is selected. The root cannot be
            // removed, so selecting it also gives false.
            if (null == mStepsTree.SelectedNode) return flag;
            if (!(null == mStepsTree.SelectedNode.Parent))
            {	
				mStepsTree.SelectedNode.Remove();
				flag = true;
				// Focuses the tree control again after the node is removed.
				mStepsTree.Select(); 
            }
            steps--;            
            return flag;
        }

        /// <summary>
        /// Deletes all steps.
        /// </summary>
        /// <returns><see cref="true"/> if all steps deleted sucessfully 
        /// <see cref="false"/>; otherwise false.</returns>
        public bool DeleteAllSteps()
        {
            bool flag = false;
            int x = 0;
            // x stays 0: each Remove shifts the remaining steps up, so the loop keeps removing the
            // first step until none remain. flag becomes true only if at least one step existed.
            while (x < mStepsTree.Nodes[0].Nodes.Count)
            {
                // mStepsTree.Nodes[0].Nodes points to treenode step
                // Selected treenode step must have parent treenode; job steps, this is its parent treenode
                // TreeNode.Remove() was used to remove the treenode step
                mStepsTree.Nodes[0].Nodes[x].Remove();
                flag = true;
            }
            mStepsTree.Nodes[0].Text = "Job Name";
            return flag;
        }

        public void SetNodeImage(int stepSequence, int index)
        {
        }
		#endregion

		#region TreeNode events handling
		
        
        /// <summary>
        /// Root selections count as step selections while Designer.FirstSelectionIsStep is set, and
        /// the flag is cleared after the first such selection. The root's Index is 0, so in that
        /// case SetBackColor selects the first step.
        /// </summary>
        public void mStepsTree_AfterSelect( object sender, TreeViewEventArgs e)
		{
			StepSelectedEventArgs args = new StepSelectedEventArgs();
            if (e.Node.Parent != null || Designer.FirstSelectionIsStep)
            {
                //this is not RootNode of TreeView
                args.SelectionType = StepSelectedEventArgs.SelectionTypeValue.Step;
                mSelectedStepSequence = e.Node.Index;
                SetBackColor(false, mSelectedStepSequence);
                Designer.FirstSelectionIsStep = false;
            }
            else
            {
                //this is RootNode of TreeView
                args.SelectionType = StepSelectedEventArgs.SelectionTypeValue.TreeRoot;
                mSelectedStepSequence = e.Node.Index;
                SetBackColor(true, mSelectedStepSequence);
            }
		    // Raised for every selection, whether root or step, after the colors are reset.
		    StepSelectedEventHandler(this,args);
		}// public void mStepsTree_AfterSelect( object sender, System.Windows.Forms.TreeViewEventArgs e).
        
		
		/// <summary>
		/// Raised from KeyUp when Delete is released. It only notifies listeners and removes no
		/// node; nodes are removed through DeleteStep.
		/// </summary>
		private void mStepsTree_AfterDelete( object sender )
		{
			StepDeletedEventArgs args = new StepDeletedEventArgs();
			StepDeletedEventHandler(this, args );
		}// private void mStepsTree_AfterDelete( object sender ).

        /// <summary>
        /// Clears the highlight from every step node. For a step selection it also clears the
        /// root's colors and makes the step at nodeIndex the selected node.
        /// </summary>
        private void SetBackColor(bool isRoot, int nodeIndex)
        {
            TreeNode treeNode = null;
            //Reset the colors of all step nodes of TreeView
            for (int i = 0; i < mStepsTree.Nodes[0].Nodes.Count; ++i)
            {
                treeNode = mStepsTree.Nodes[0].Nodes[i];
                if (null != treeNode)
                {
                    //Remove the backColor and foreColor.
                    treeNode.BackColor = Color.Empty;
                    treeNode.ForeColor = Color.Black;
                }
                treeNode = null;
            }
            //Select and set the Selected node of TreeNode
            if (isRoot)
            {
                //if this is RootNode of TreeView,Do nothing
            }
            else
            { //Select the node according to the nodeIndex of TreeNode

                mStepsTree.Nodes[0].BackColor = Color.Empty;
                mStepsTree.Nodes[0].ForeColor = Color.Black;
                // If that step is already selected this changes nothing; otherwise the selection
                // moves to the step at nodeIndex.
                mStepsTree.SelectedNode = mStepsTree.Nodes[0].Nodes[nodeIndex];
            }
        }
		#endregion

		#region TreeNode Drag Drop Events operation
		
		
		private void mStepsTree_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
            // The root cannot be dragged; only step nodes start a drag.
            if (((TreeNode)e.Item).Parent == null)
            {
                //Root node do nothing
            }
            else
            {
                mSourceIndex = ( e.Item as TreeNode ).Index;
                mSourceImgIndex = ( e.Item as TreeNode ).ImageIndex;
                // The drag data is the node's text, but DragDrop does not read it and works from
                // mSourceIndex and mSourceImgIndex instead.
                mStepsTree.DoDragDrop( e.Item.ToString(), DragDropEffects.Move );
            }
		}

		private void mStepsTree_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Every drag that enters the tree is accepted as a move.
			e.Effect = DragDropEffects.Move;
		}
	
		
		private void mStepsTree_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// The target is whichever step DragOver last selected under the cursor.
			mTargetIndex = mStepsTree.SelectedNode.Index;
			if ( mDragDropQueryObject != null && mDragDropQueryObject.CanDrop( mSourceIndex, mTargetIndex ) )
			{
                TreeNode src = mStepsTree.Nodes[0].Nodes[mSourceIndex];
				// Inserts a new node built from the source's text and image, then removes the
				// original, allowing for the shift the insert caused. With source 3 and target 1,
				// the copy goes in at 1, the original moves to 4, and RemoveAt(4) removes it. With
				// source 1 and target 3, the copy goes in at 3 ahead of the old target,
				// RemoveAt(1) removes the original, and the copy ends at 2.
				if (mSourceIndex > mTargetIndex)
				{
					mStepsTree.Nodes[0].Nodes.Insert(mTargetIndex, new TreeNode(src.Text, mSourceImgIndex, mSourceImgIndex));
					mStepsTree.Nodes[0].Nodes.RemoveAt(mSourceIndex + 1);
				}
				else if (mSourceIndex < mTargetIndex)
				{
					mStepsTree.Nodes[0].Nodes.Insert(mTargetIndex, new TreeNode(src.Text, mSourceImgIndex, mSourceImgIndex));
					mStepsTree.Nodes[0].Nodes.RemoveAt(mSourceIndex);
				}
				// Called for every allowed drop, including one where source and target are equal
				// and the tree is left unchanged.
				mDragDropQueryObject.DropStep( mSourceIndex, mTargetIndex );
			}
		}// private void mStepsTree_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)


		private void mStepsTree_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Selects the step whose bounds contain the cursor, after converting the cursor from
			// screen to tree coordinates; that selection becomes the drop target.
			for(int i = 0 ; i < mStepsTree.Nodes[0].Nodes.Count ; ++i )
			{
				if( mStepsTree.Nodes[0].Nodes[i].Bounds.Contains( mStepsTree.PointToClient( new System.Drawing.Point(e.X, e.Y)) ) )
				{
					mStepsTree.SelectedNode = mStepsTree.Nodes[0].Nodes[i];
				}
			}
		}
		#endregion
        #region JobStepsTree_EnabledChanged
	    
        /// <summary>
        /// Gives the root and its steps the tree's own colors, which removes any selection
        /// highlight. Only the two levels the tree uses are visited.
        /// </summary>
        private void JobStepsTree_EnabledChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < mStepsTree.Nodes.Count; i++)
            {
                mStepsTree.Nodes[i].BackColor = mStepsTree.BackColor;
                mStepsTree.Nodes[i].ForeColor = mStepsTree.ForeColor;
                for (int j = 0; j < mStepsTree.Nodes[i].Nodes.Count; j++)
                {
                    mStepsTree.Nodes[i].Nodes[j].BackColor = mStepsTree.BackColor;
                    mStepsTree.Nodes[i].Nodes[j].ForeColor = mStepsTree.ForeColor;
                }
            }
        }
        #endregion

        /// <summary>
        /// Paints the selected node in mNodeSelectionColor with white text, so it still looks
        /// selected after focus leaves the tree; SetBackColor and the enabled handler clear these
        /// colors again.
        /// </summary>
        private void mStepsTree_LostFocus(object sender, EventArgs e)
        {
            
                mStepsTree.SelectedNode.BackColor = mNodeSelectionColor;
                mStepsTree.SelectedNode.ForeColor = Color.White; //white
            
        }

        #region mStepsTree_KeyUp
        
        private void mStepsTree_KeyUp(object sender, KeyEventArgs e)
        {
            // Compares the key's name, ignoring case, with Delete.
            if (e.KeyCode.ToString().ToUpper() == "DELETE")
            {
                mStepsTree_AfterDelete(this);
            }
        }
        #endregion

    }// public class JobStepsTree : System.Windows.Forms.UserControl.
}
