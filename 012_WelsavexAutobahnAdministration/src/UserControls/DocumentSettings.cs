/*
 * A settings dialog for a document conversion job, covering four tabs: security, metadata, viewer
 * display options, and conversion settings. On Load it binds each combo box to a list from
 * BindingFields. If FilesGet.loadPath is not empty, it then fills the controls from a QuickJob's
 * values. OK saves the combo indexes into private fields, sets FilesGet.iscancle to false and
 * copies every control's value into FilesGet fields, mostly as strings. Cancel sets the flag to
 * true and closes without copying anything. The combo boxes must be bound before loadXMLFile runs,
 * because it selects entries by index and by item value.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.XPath;
using Welsavex.Autobahn.Common;

namespace Welsavex.Autobahn.Administration.UserControls
{
	/// <summary>
	/// All shared results leave this form through FilesGet fields; the form exposes no properties
	/// of its own.
	/// </summary>
	public class DocumentSettings : System.Windows.Forms.Form
	{
		#region private controls
		private System.Windows.Forms.TabControl tabDocument;
		private System.Windows.Forms.TabPage tabSecurity;
		private System.Windows.Forms.TabPage tabMetadata;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.TabPage tabOption;
		private System.Windows.Forms.TabPage tabSetting;
		private System.Windows.Forms.GroupBox gbSecurity;
		private System.Windows.Forms.Label lbPassword;
		private System.Windows.Forms.GroupBox gbTarget;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.TextBox txtOwnerPassword;
		private System.Windows.Forms.TextBox txtUserPassword;
		private System.Windows.Forms.Label lbOwnerPassword;
		private System.Windows.Forms.Label lbUserPassword;
		private System.Windows.Forms.ComboBox cmbStrength;
		private System.Windows.Forms.Label lbStrength;
		private System.Windows.Forms.GroupBox gbPermissions;
		private System.Windows.Forms.CheckBox cbDegraded;
		private System.Windows.Forms.CheckBox cbScreen;
		private System.Windows.Forms.CheckBox cbAnnotations;
		private System.Windows.Forms.CheckBox cbModify;
		private System.Windows.Forms.CheckBox cbAssembly;
		private System.Windows.Forms.CheckBox cbFill;
		private System.Windows.Forms.CheckBox cbCopy;
		private System.Windows.Forms.CheckBox cbPrinting;
		private System.Windows.Forms.CheckBox cbAll;
		private System.Windows.Forms.GroupBox gbMetadata;
		private System.Windows.Forms.TextBox txtCreator;
		private System.Windows.Forms.TextBox txtKeywords;
		private System.Windows.Forms.TextBox txtSubject;
		private System.Windows.Forms.TextBox txtTitle;
		private System.Windows.Forms.TextBox txtAuthor;
		private System.Windows.Forms.Label lbCreator;
		private System.Windows.Forms.Label lbKeywords;
		private System.Windows.Forms.Label lbSubject;
		private System.Windows.Forms.Label lbTitle;
		private System.Windows.Forms.Label lbAuthor;
		private System.Windows.Forms.GroupBox gbSettings;
		private System.Windows.Forms.GroupBox gbDisPlayModes;
		private System.Windows.Forms.CheckBox cbHideToolbar;
		private System.Windows.Forms.CheckBox cbHideMenuBar;
		private System.Windows.Forms.ComboBox cmbScreenMode;
		private System.Windows.Forms.Label lbScreenMode;
		private System.Windows.Forms.ComboBox cmbPageMode;
		private System.Windows.Forms.Label lbPageMode;
		private System.Windows.Forms.ComboBox cmbLayout;
		private System.Windows.Forms.Label lbLayout;
		private System.Windows.Forms.CheckBox cbFit;
		private System.Windows.Forms.CheckBox cbCenter;
		private System.Windows.Forms.CheckBox cbHideUI;
		private System.Windows.Forms.GroupBox gbControl;
		private System.Windows.Forms.GroupBox gbConversionSettings;
		private System.Windows.Forms.TextBox txtError;
		private System.Windows.Forms.TextBox txtTimeout;
		private System.Windows.Forms.Label lbError;
		private System.Windows.Forms.Label lbTimeout;
		private System.Windows.Forms.TextBox txtScale;
		private System.Windows.Forms.ComboBox cmbHeading;
		private System.Windows.Forms.Label lbPrintScale;
		private System.Windows.Forms.Label lbDepth;
		private System.Windows.Forms.CheckBox cbColor;
		private System.Windows.Forms.CheckBox cbExcel;
		private System.Windows.Forms.CheckBox cbHyperlinks;
		private System.Windows.Forms.CheckBox cbBookmarks;
		private System.Windows.Forms.TextBox txtFooter;
		private System.Windows.Forms.TextBox txtHeader;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lbHeader;
		private System.Windows.Forms.GroupBox gbImageSetting;
		private System.Windows.Forms.CheckBox cbDownSizing;
		private System.Windows.Forms.ComboBox cmbCompression;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lbCompression;
		private System.Windows.Forms.ComboBox cmbSubstitution;
		private System.Windows.Forms.ComboBox cmbEmbdding;
		private System.Windows.Forms.Label lbSubstitution;
		private System.Windows.Forms.Label lbEmbedding;
		private System.Windows.Forms.Label lbDPI;
		private System.Windows.Forms.TextBox txtDPI;
		private System.Windows.Forms.TextBox txtJPEG;
		private System.Windows.Forms.GroupBox gbPageSetting;
		private System.Windows.Forms.CheckBox cbFontType;
		private System.Windows.Forms.Label lbWidth;
		private System.Windows.Forms.Label lbHeight;
		private System.Windows.Forms.Label lbRight;
		private System.Windows.Forms.Label lbLeft;
		private System.Windows.Forms.Label lbBottom;
		private System.Windows.Forms.Label lbTop;
		private System.Windows.Forms.Label lbPaper;
		private System.Windows.Forms.TextBox txtWidth;
		private System.Windows.Forms.TextBox txtHeight;
		private System.Windows.Forms.TextBox txtRight;
		private System.Windows.Forms.TextBox txtLeft;
		private System.Windows.Forms.TextBox txtBottom;
		private System.Windows.Forms.TextBox txtTop;
		private System.Windows.Forms.ComboBox cmbPaper;
		private System.Windows.Forms.PictureBox pbError;
		#endregion
		/// <summary>
		/// Holds designer components; Dispose releases them along with the form.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region private fields
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only on an explicit dispose, not when called from a
			// finalizer.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Permission tokens that getFields joins into FilesGet.permissions. Every token except the
		/// last ends in a comma, so checking All and Copy gives "allowall,allowcopy,". loadXMLFile
		/// looks for the same words without commas.
		/// </summary>
		private string all="allowall,";
		private string content="allowmodifycontents,";
		private string annotations="allowmodifyannotations,";
		private string reader="allowscreenreaders,";
		private string degradedPrinting="allowdegradedprinting,";
		private string printing="allowprinting,";
		private string copy="allowcopy,";
		private string fillin="allowfillin,";
		/// <summary>
		/// This token has no trailing comma and a capitalised form; loadXMLFile searches for
		/// exactly "AllowAssembly".
		/// </summary>
		private string assembly="AllowAssembly";

		/// <summary>
		/// Combo indexes saved by btnOK_Click; -1 means no selection. GetComboboxSelectIndex writes
		/// them back to the combo boxes.
		/// </summary>
		private int layoutIndex=-1;
		private int pageModeIndex=-1;
		private int screenModeIndex=-1;
		private int compressionIndex=-1;
		private int embddingIndex=-1;
		private int substitutionIndex=-1;
		private int paperIndex=-1;

		/// <summary>
		/// Starts true, so the form counts as cancelled unless OK was clicked; closing by other
		/// means does not touch FilesGet.iscancle.
		/// </summary>
		private bool isCancel=true;

		/// <summary>
		/// Supplies the item lists that DocumentSettings_Load binds to the combo boxes.
		/// </summary>
		private BindingFields bindFields=new BindingFields();

		#endregion
		
		public DocumentSettings()
		{
			InitializeComponent();
		}


		/// <summary>
		/// Binding happens before loading, so the index and item assignments in loadXMLFile have
		/// lists to select from.
		/// </summary>
		private void DocumentSettings_Load(object sender, System.EventArgs e)
		{
			//Data Bind:
			cmbStrength.DataSource=bindFields.cmbStrengthText;
			cmbPageMode.DataSource=bindFields.cmbPageModeText;
			cmbLayout.DataSource=bindFields.cmbLayoutText;
			cmbScreenMode.DataSource=bindFields.cmbScreenModeText;
			cmbHeading.DataSource=bindFields.cmbHeadingText;
			cmbCompression.DataSource=bindFields.cmbCompressionText;
			cmbEmbdding.DataSource=bindFields.cmbEmbddingText;
			cmbSubstitution.DataSource=bindFields.cmbSubstitutionText;
			cmbPaper.DataSource=bindFields.paperOrientationText;

			//Set Value:
			if(FilesGet.loadPath!=String.Empty)
			{
				// Runs only when a load path has been set; otherwise the controls keep the
				// defaults left by binding.
				loadXMLFile();
			}

		}

		/// <summary>
		/// Index 1 is the encrypted choice and enables the target passwords and permissions. Any
		/// other index, including -1, disables them, empties both password boxes and unchecks every
		/// checkbox in gbPermissions. That way a non-encrypted choice never carries stale
		/// permissions into getFields.
		/// </summary>
		private void cmbStrength_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(cmbStrength.SelectedIndex==1)
			{
				gbPermissions.Enabled=true;
				txtOwnerPassword.Enabled=true;
				txtUserPassword.Enabled=true;
			}
			else
			{
				gbPermissions.Enabled=false;
				txtUserPassword.Enabled=false;
				txtOwnerPassword.Enabled=false;
				txtUserPassword.Text="";
				txtOwnerPassword.Text="";
				// Only CheckBox children are touched; the group holds the nine permission boxes.
				foreach(Control c in gbPermissions.Controls)
				{
					if(c is System.Windows.Forms.CheckBox)
					{
						CheckBox cb=(CheckBox)c;
						cb.Checked=false;
					}
				}
			}
		}

		/// <summary>
		/// Index 4 is the full-screen mode, the same index loadXMLFile uses for PageModeFullScreen.
		/// Only then can a non-full-screen mode be chosen; otherwise that box is disabled and
		/// cleared to -1, so FilesGet.screeIndex ends up -1.
		/// </summary>
		private void cmbPageMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(cmbPageMode.SelectedIndex==4)
			{
				cmbScreenMode.Enabled=true;
			}
			else
			{
				cmbScreenMode.Enabled=false;
				cmbScreenMode.SelectedIndex=-1;
			}
		}

		/// <summary>
		/// Closes without calling getFields, so the FilesGet settings values stay as they were.
		/// </summary>
		private void btnCancel_Click(object sender,EventArgs e)
		{
			isCancel=true;
			FilesGet.iscancle=true;
			this.Close();
		}

		/// <summary>
		/// The indexes are captured before getFields and Close, while the controls still hold the
		/// user's choices.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			layoutIndex=cmbLayout.SelectedIndex;
			pageModeIndex=cmbPageMode.SelectedIndex;
			screenModeIndex=cmbScreenMode.SelectedIndex;
			compressionIndex=cmbCompression.SelectedIndex;
			embddingIndex=cmbEmbdding.SelectedIndex;
			substitutionIndex=cmbSubstitution.SelectedIndex;
			paperIndex=cmbPaper.SelectedIndex;

			isCancel=false;
			// Cleared before getFields runs, so the flag reads false even if getFields stops
			// partway through an exception.
			FilesGet.iscancle=false;
			getFields();
      
			this.Close();
		}

		/// <summary>
		/// The folder icon next to the error-folder box opens a picker; cancelling the picker
		/// leaves the text unchanged.
		/// </summary>
		private void pbError_Click(object sender, System.EventArgs e)
		{
			// New folders cannot be created from the picker because ShowNewFolderButton is false.
			FolderBrowserDialog dlg= new FolderBrowserDialog();
			dlg.ShowNewFolderButton=false;
			if(dlg.ShowDialog()==DialogResult.OK)
			{
				txtError.Text=dlg.SelectedPath;
			}
		}

		/// <summary>
		/// Turns a combo item's text into "true" or "false". Convert.ToString on a null item
		/// returns an empty string, so no selection gives "false".
		/// </summary>
		private string getSelect(string selectStirng)
		{
			if(selectStirng==String.Empty)
			{
				return "false";
			}
			else
			{
				return "true";
			}
		}

		/// <summary>
		/// bool.ToString gives "True" or "False"; lowercasing gives "true" or "false" for FilesGet.
		/// </summary>
		public string getCheck(bool check)
		{
			return check.ToString().ToLower();
		}

		/// <summary>
		/// Returns null for an unchecked box. String concatenation treats null as empty, so
		/// unchecked permissions simply drop out of the joined list.
		/// </summary>
		public string getString(bool check,string str)
		{
			if(check)
			{
				return str;
			}
			else
			{
				return null;
			}
		}

		#region private methods

		/// <summary>
		/// Fills every tab from a new QuickJob. An exception anywhere stops the rest of the load
		/// silently, leaving later controls at their bound defaults.
		/// </summary>
		private void loadXMLFile()
		{
			try
			{	
				//Security Tabpage:
				QuickJob job=new QuickJob();
				// The password boxes are filled before the strength is chosen. If choosing index 0
				// raises cmbStrength_SelectedIndexChanged, the target passwords are cleared again.
				txtPassword.Text=job.getInnerText("DocumentPassword");
				txtUserPassword.Text=job.getInnerText("UserPassword");
				txtOwnerPassword.Text=job.getInnerText("OwnerPassword");

				// Only the exact text "None" gives index 0; any other value, including null,
				// selects the encrypted entry.
				if(job.getInnerText("Strength")=="None")
				{
					cmbStrength.SelectedIndex=0;
				}
				else
				{
					cmbStrength.SelectedIndex=1;
				}
				// The Permissions text is read again for each box, and each box is checked when it
				// contains its own token.
				cbAll.Checked=job.Contain(job.getInnerText("Permissions"),"allowall");
				cbModify.Checked=job.Contain(job.getInnerText("Permissions"),"allowmodifycontents");
				cbAnnotations.Checked=job.Contain(job.getInnerText("Permissions"),"allowmodifyannotations");
				cbScreen.Checked=job.Contain(job.getInnerText("Permissions"),"allowscreenreaders");
				cbDegraded.Checked=job.Contain(job.getInnerText("Permissions"),"allowdegradedprinting");
				cbPrinting.Checked=job.Contain(job.getInnerText("Permissions"),"allowprinting");
				cbCopy.Checked=job.Contain(job.getInnerText("Permissions"),"allowcopy");
				cbFill.Checked=job.Contain(job.getInnerText("Permissions"),"allowfillin");
				cbAssembly.Checked=job.Contain(job.getInnerText("Permissions"),"AllowAssembly");


				//Metadata:
				txtAuthor.Text=job.getInnerText("Author");
				txtTitle.Text=job.getInnerText("Title");
				txtSubject.Text=job.getInnerText("Subject");
				txtKeywords.Text=job.getInnerText("Keywords");
				txtCreator.Text=job.getInnerText("Creator");

				//Option page:
				if(job.getInnerText("PageLayoutSinglePage")!=null)
				{
					// The layout checks run in order and each match overwrites the previous one.
					// With several layout entries present, the last match wins, for example
					// FacingRight at index 3.
					cmbLayout.SelectedIndex=0;
				}
				if(job.getInnerText("PageLayoutContinuous")!=null)
				{
					cmbLayout.SelectedIndex=1;
				}
				if(job.getInnerText("PageLayoutContinuousFacingLeft")!=null)
				{
					cmbLayout.SelectedIndex=2;
				}
				if(job.getInnerText("PageLayoutContinuousFacingRight")!=null)
				{
					cmbLayout.SelectedIndex=3;
				}
				if(job.getInnerText("PageModeUseNone")!=null)
				{
					cmbPageMode.SelectedIndex=0;
				}
				// An outlines value of "Bookmarks" gives index 1, and any other value gives index
				// 3 for now.
				if(job.getInnerText("PageModeUseOutlines")!=null)
				{
					if(job.getInnerText("PageModeUseOutlines")=="Bookmarks")
					{
						cmbPageMode.SelectedIndex=1;
					}
					else
					{
						cmbPageMode.SelectedIndex=3;
					}
				}
				// Re-checks the same entry: "Thumbnails" first becomes 3 in the block above, then
				// is corrected to 2 here.
				if(job.getInnerText("PageModeUseOutlines")!=null)
				{
					if(job.getInnerText("PageModeUseOutlines")=="Thumbnails")
					{
						cmbPageMode.SelectedIndex=2;
					}
				}
				// Full screen overrides any earlier page mode. Index 4 raises
				// cmbPageMode_SelectedIndexChanged, which enables the non-full-screen box set just
				// below.
				if(job.getInnerText("PageModeFullScreen")!=null)
				{
					cmbPageMode.SelectedIndex=4;
				}
				// These run after the page mode, so a full-screen entry has already enabled the
				// box. The last matching entry wins.
				if(job.getInnerText("NonFullScreenPageModeUseNone")!=null)
				{
					cmbScreenMode.SelectedIndex=0;
				}
				if(job.getInnerText("NonFullScreenPageModeUseOutline")!=null)
				{
					cmbScreenMode.SelectedIndex=1;
				}
				if(job.getInnerText("NonFullScreenPageModeUseThumbs")!=null)
				{
					cmbScreenMode.SelectedIndex=2;
				}
				cbHideMenuBar.Checked=job.getBool(job.getInnerText("HideMenuBar"));
				cbHideUI.Checked=job.getBool(job.getInnerText("HideWindowUI"));
				cbCenter.Checked=job.getBool(job.getInnerText("CenterWindow"));
				cbHideToolbar.Checked=job.getBool(job.getInnerText("HideToolBar"));
				cbFit.Checked=job.getBool(job.getInnerText("FitWindow"));

				//Conversion settings page:
				//Conversion control:
				cmbHeading.SelectedItem=job.getInnerText("Bookmarkdepth");
				// These combo boxes are chosen by item text instead of index, so the stored value
				// must match a bound list entry.
				cmbCompression.SelectedItem=job.getInnerText("ImageCompression");
				cmbEmbdding.SelectedItem=job.getInnerText("FontEmbedding");
				cmbSubstitution.SelectedItem=job.getInnerText("FontSubstitution");
				cmbPaper.SelectedItem=job.getInnerText("PaperOrientation");

				// Text boxes take the stored strings as they are; no numeric range is checked here
				// or in getFields.
				txtTimeout.Text=job.getInnerText("FileConversionTimeout");
				txtError.Text=job.getInnerText("errorFolder");

				//Microsoft Office Settings:
				txtScale.Text=job.getInnerText("PrintScale");
				txtJPEG.Text=job.getInnerText("ImageJPEGQuality");
				txtHeader.Text=job.getInnerText("IEHeader");
				txtFooter.Text=job.getInnerText("IEFooter");
				txtDPI.Text=job.getInnerText("ImageDownsizeResolution");

				txtTop.Text=job.getInnerText("MarginTop");
				txtBottom.Text=job.getInnerText("MarginBottom");
				txtLeft.Text=job.getInnerText("MarginLeft");
				txtRight.Text=job.getInnerText("MarginRight");
				txtHeight.Text=job.getInnerText("PageHeight");
				txtWidth.Text=job.getInnerText("PageWidth");

				cbBookmarks.Checked=job.getBool(job.getInnerText("Convertbookmarks"));
				cbHyperlinks.Checked=job.getBool(job.getInnerText("Converthyperlinks"));
				cbExcel.Checked=job.getBool(job.getInnerText("PrintAllSheets"));
				cbColor.Checked=job.getBool(job.getInnerText("PrintbgColor"));
				cbDownSizing.Checked=job.getBool(job.getInnerText("ImageDownsizing"));
				cbFontType.Checked=job.getBool(job.getInnerText("FontEmbedAsType0"));
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Copies every control into FilesGet. An exception stops the copying silently, and fields
		/// after the failing line keep their old values.
		/// </summary>
		private void getFields()
		{
			try
			{
				//Security page:
				if(cmbStrength.SelectedIndex==0)
				{
					// Only index 0 maps to "None"; index 1, and also -1, are written as "128".
					FilesGet.strength="None";
				}
				else
				{
					FilesGet.strength="128";
				}
				FilesGet.password=txtPassword.Text;
				FilesGet.usersPassword=txtUserPassword.Text;
				FilesGet.ownerPassword=txtOwnerPassword.Text;

				if(cbAll.Checked || cbModify.Checked || cbAnnotations.Checked || 
					cbScreen.Checked || cbDegraded.Checked || cbPrinting.Checked || 
					cbCopy.Checked || cbFill.Checked || cbAssembly.Checked)
				{
					// With All and Copy checked, this gives "allowall,allowcopy,". With only
					// Assembly checked, it gives "AllowAssembly".
					FilesGet.permissions=getString(cbAll.Checked,all)+
						getString(cbModify.Checked,content)+
						getString(cbAnnotations.Checked,annotations)+
						getString(cbScreen.Checked,reader)+
						getString(cbDegraded.Checked,degradedPrinting)+
						getString(cbPrinting.Checked,printing)+
						getString(cbCopy.Checked,copy)+
						getString(cbFill.Checked,fillin)+
						getString(cbAssembly.Checked,assembly);
				}
				else
				{
					// With no box checked the list is an empty string rather than null.
					FilesGet.permissions="";
				}

				//Metadata page:
				FilesGet.author=txtAuthor.Text;
				FilesGet.title=txtTitle.Text;
				FilesGet.subject=txtSubject.Text;
				FilesGet.keyword=txtKeywords.Text;
				FilesGet.creator=txtCreator.Text;

				//Option page:
				//Display Mode:
				FilesGet.pageLayout=Convert.ToString(cmbLayout.SelectedItem);
				// Layout and page mode are stored both as item text and as index; the
				// non-full-screen mode is stored only as an index.
				FilesGet.pageLayoutIndex=cmbLayout.SelectedIndex;
				FilesGet.pageMode=Convert.ToString(cmbPageMode.SelectedItem);
				FilesGet.pageModeIndex=cmbPageMode.SelectedIndex;
				FilesGet.screeIndex=cmbScreenMode.SelectedIndex;
				//Setting:
				FilesGet.hidMenuBar=getCheck(cbHideMenuBar.Checked);
				FilesGet.hideWindowUI=getCheck(cbHideUI.Checked);
				FilesGet.centerWindow=getCheck(cbCenter.Checked);
				FilesGet.hideToolBar=getCheck(cbHideToolbar.Checked);
				FilesGet.fitWindow=getCheck(cbFit.Checked);

				//Settings page:
				//Conversion Control:
				FilesGet.timeout=txtTimeout.Text;
				FilesGet.errorFolder=txtError.Text;
				FilesGet.convertBookmarks=getCheck(cbBookmarks.Checked);
				FilesGet.convertthyperlinks=getCheck(cbHyperlinks.Checked);
				FilesGet.printallSheets=getCheck(cbExcel.Checked);
				FilesGet.printbgcolor =getCheck(cbColor.Checked);
				FilesGet.imageDownsizing=getCheck(cbDownSizing.Checked);
				FilesGet.fontemBedastype=getCheck(cbFontType.Checked);
				// An unselected combo gives an empty string here, through Convert.ToString on
				// null.
				FilesGet.bookmarkDepth =Convert.ToString(cmbHeading.SelectedItem);
				//Microsoft Setting:
				FilesGet.printSacle=txtScale.Text;
				FilesGet.ieHeader =txtHeader.Text;
				FilesGet.ieFooter=txtFooter.Text;
				FilesGet.imageCompression =Convert.ToString(cmbCompression.SelectedItem);
				FilesGet.imagejpegQuality=txtJPEG.Text;
				FilesGet.imageResolution=txtDPI.Text;
				FilesGet.fontSubstitution =Convert.ToString(cmbSubstitution.SelectedItem);
				FilesGet.fontemBedding=Convert.ToString(cmbEmbdding.SelectedItem);
				FilesGet.marginTop=txtTop.Text;
				FilesGet.marginButtom=txtBottom.Text;
				FilesGet.marginLeft=txtLeft.Text;
				FilesGet.marginRight=txtRight.Text;
				FilesGet.pageHeight=txtHeight.Text;
				FilesGet.pageWidth=txtWidth.Text;
				FilesGet.paperorientation=Convert.ToString(cmbPaper.SelectedItem);

				// These flags are derived from the same item text written above: an empty text
				// means "false", anything else means "true".
				FilesGet.fontEmbeddingIsSet=getSelect(Convert.ToString(cmbEmbdding.SelectedItem));
				FilesGet.fontSubstitutionIsSet=getSelect(Convert.ToString(cmbSubstitution.SelectedItem));
				FilesGet.paperOrientationIsSet=getSelect(Convert.ToString(cmbPaper.SelectedItem));

			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Puts back the indexes saved by the last OK; a saved -1 clears that selection.
		/// </summary>
		private void GetComboboxSelectIndex()
		{
			cmbLayout.SelectedIndex=layoutIndex;
			cmbPageMode.SelectedIndex=pageModeIndex;
			cmbScreenMode.SelectedIndex=screenModeIndex;		
			cmbCompression.SelectedIndex=compressionIndex;
			cmbEmbdding.SelectedIndex=embddingIndex;
			cmbSubstitution.SelectedIndex=substitutionIndex;
			cmbPaper.SelectedIndex=paperIndex;
		}
		#endregion

		#region component designer

		/// <summary>
		/// Designer layout code. Besides building the four tabs, it wires the Load handler, both
		/// buttons, the error-folder icon, and the only two SelectedIndexChanged handlers, on
		/// cmbStrength and cmbPageMode.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentSettings));
			this.tabDocument = new System.Windows.Forms.TabControl();
			this.tabSecurity = new System.Windows.Forms.TabPage();
			this.gbTarget = new System.Windows.Forms.GroupBox();
			this.gbPermissions = new System.Windows.Forms.GroupBox();
			this.cbDegraded = new System.Windows.Forms.CheckBox();
			this.cbScreen = new System.Windows.Forms.CheckBox();
			this.cbAnnotations = new System.Windows.Forms.CheckBox();
			this.cbModify = new System.Windows.Forms.CheckBox();
			this.cbAssembly = new System.Windows.Forms.CheckBox();
			this.cbFill = new System.Windows.Forms.CheckBox();
			this.cbCopy = new System.Windows.Forms.CheckBox();
			this.cbPrinting = new System.Windows.Forms.CheckBox();
			this.cbAll = new System.Windows.Forms.CheckBox();
			this.txtOwnerPassword = new System.Windows.Forms.TextBox();
			this.txtUserPassword = new System.Windows.Forms.TextBox();
			this.lbOwnerPassword = new System.Windows.Forms.Label();
			this.lbUserPassword = new System.Windows.Forms.Label();
			this.cmbStrength = new System.Windows.Forms.ComboBox();
			this.lbStrength = new System.Windows.Forms.Label();
			this.gbSecurity = new System.Windows.Forms.GroupBox();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lbPassword = new System.Windows.Forms.Label();
			this.tabMetadata = new System.Windows.Forms.TabPage();
			this.gbMetadata = new System.Windows.Forms.GroupBox();
			this.txtCreator = new System.Windows.Forms.TextBox();
			this.txtKeywords = new System.Windows.Forms.TextBox();
			this.txtSubject = new System.Windows.Forms.TextBox();
			this.txtTitle = new System.Windows.Forms.TextBox();
			this.txtAuthor = new System.Windows.Forms.TextBox();
			this.lbCreator = new System.Windows.Forms.Label();
			this.lbKeywords = new System.Windows.Forms.Label();
			this.lbSubject = new System.Windows.Forms.Label();
			this.lbTitle = new System.Windows.Forms.Label();
			this.lbAuthor = new System.Windows.Forms.Label();
			this.tabOption = new System.Windows.Forms.TabPage();
			this.gbSettings = new System.Windows.Forms.GroupBox();
			this.cbFit = new System.Windows.Forms.CheckBox();
			this.cbHideToolbar = new System.Windows.Forms.CheckBox();
			this.cbCenter = new System.Windows.Forms.CheckBox();
			this.cbHideUI = new System.Windows.Forms.CheckBox();
			this.cbHideMenuBar = new System.Windows.Forms.CheckBox();
			this.gbDisPlayModes = new System.Windows.Forms.GroupBox();
			this.cmbScreenMode = new System.Windows.Forms.ComboBox();
			this.lbScreenMode = new System.Windows.Forms.Label();
			this.cmbPageMode = new System.Windows.Forms.ComboBox();
			this.lbPageMode = new System.Windows.Forms.Label();
			this.cmbLayout = new System.Windows.Forms.ComboBox();
			this.lbLayout = new System.Windows.Forms.Label();
			this.tabSetting = new System.Windows.Forms.TabPage();
			this.gbPageSetting = new System.Windows.Forms.GroupBox();
			this.cmbPaper = new System.Windows.Forms.ComboBox();
			this.lbPaper = new System.Windows.Forms.Label();
			this.txtWidth = new System.Windows.Forms.TextBox();
			this.txtHeight = new System.Windows.Forms.TextBox();
			this.txtRight = new System.Windows.Forms.TextBox();
			this.txtLeft = new System.Windows.Forms.TextBox();
			this.txtBottom = new System.Windows.Forms.TextBox();
			this.txtTop = new System.Windows.Forms.TextBox();
			this.lbWidth = new System.Windows.Forms.Label();
			this.lbHeight = new System.Windows.Forms.Label();
			this.lbRight = new System.Windows.Forms.Label();
			this.lbLeft = new System.Windows.Forms.Label();
			this.lbBottom = new System.Windows.Forms.Label();
			this.lbTop = new System.Windows.Forms.Label();
			this.gbImageSetting = new System.Windows.Forms.GroupBox();
			this.cmbSubstitution = new System.Windows.Forms.ComboBox();
			this.cmbEmbdding = new System.Windows.Forms.ComboBox();
			this.lbSubstitution = new System.Windows.Forms.Label();
			this.lbEmbedding = new System.Windows.Forms.Label();
			this.lbDPI = new System.Windows.Forms.Label();
			this.txtDPI = new System.Windows.Forms.TextBox();
			this.txtJPEG = new System.Windows.Forms.TextBox();
			this.cbFontType = new System.Windows.Forms.CheckBox();
			this.cbDownSizing = new System.Windows.Forms.CheckBox();
			this.cmbCompression = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.lbCompression = new System.Windows.Forms.Label();
			this.gbConversionSettings = new System.Windows.Forms.GroupBox();
			this.txtFooter = new System.Windows.Forms.TextBox();
			this.txtHeader = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lbHeader = new System.Windows.Forms.Label();
			this.txtScale = new System.Windows.Forms.TextBox();
			this.cmbHeading = new System.Windows.Forms.ComboBox();
			this.lbPrintScale = new System.Windows.Forms.Label();
			this.lbDepth = new System.Windows.Forms.Label();
			this.cbColor = new System.Windows.Forms.CheckBox();
			this.cbExcel = new System.Windows.Forms.CheckBox();
			this.cbHyperlinks = new System.Windows.Forms.CheckBox();
			this.cbBookmarks = new System.Windows.Forms.CheckBox();
			this.gbControl = new System.Windows.Forms.GroupBox();
			this.pbError = new System.Windows.Forms.PictureBox();
			this.txtError = new System.Windows.Forms.TextBox();
			this.txtTimeout = new System.Windows.Forms.TextBox();
			this.lbError = new System.Windows.Forms.Label();
			this.lbTimeout = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.tabDocument.SuspendLayout();
			this.tabSecurity.SuspendLayout();
			this.gbTarget.SuspendLayout();
			this.gbPermissions.SuspendLayout();
			this.gbSecurity.SuspendLayout();
			this.tabMetadata.SuspendLayout();
			this.gbMetadata.SuspendLayout();
			this.tabOption.SuspendLayout();
			this.gbSettings.SuspendLayout();
			this.gbDisPlayModes.SuspendLayout();
			this.tabSetting.SuspendLayout();
			this.gbPageSetting.SuspendLayout();
			this.gbImageSetting.SuspendLayout();
			this.gbConversionSettings.SuspendLayout();
			this.gbControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbError)).BeginInit();
			this.SuspendLayout();
			// 
			// tabDocument
			// 
			this.tabDocument.Controls.Add(this.tabSecurity);
			this.tabDocument.Controls.Add(this.tabMetadata);
			this.tabDocument.Controls.Add(this.tabOption);
			this.tabDocument.Controls.Add(this.tabSetting);
			this.tabDocument.Location = new System.Drawing.Point(12, 13);
			this.tabDocument.Name = "tabDocument";
			this.tabDocument.SelectedIndex = 0;
			this.tabDocument.Size = new System.Drawing.Size(531, 531);
			this.tabDocument.TabIndex = 0;
			// 
			// tabSecurity
			// 
			this.tabSecurity.Controls.Add(this.gbTarget);
			this.tabSecurity.Controls.Add(this.gbSecurity);
			this.tabSecurity.Location = new System.Drawing.Point(4, 22);
			this.tabSecurity.Name = "tabSecurity";
			this.tabSecurity.Padding = new System.Windows.Forms.Padding(3);
			this.tabSecurity.Size = new System.Drawing.Size(523, 505);
			this.tabSecurity.TabIndex = 0;
			this.tabSecurity.Text = "Security";
			this.tabSecurity.UseVisualStyleBackColor = true;
			// 
			// gbTarget
			// 
			this.gbTarget.Controls.Add(this.gbPermissions);
			this.gbTarget.Controls.Add(this.txtOwnerPassword);
			this.gbTarget.Controls.Add(this.txtUserPassword);
			this.gbTarget.Controls.Add(this.lbOwnerPassword);
			this.gbTarget.Controls.Add(this.lbUserPassword);
			this.gbTarget.Controls.Add(this.cmbStrength);
			this.gbTarget.Controls.Add(this.lbStrength);
			this.gbTarget.Location = new System.Drawing.Point(34, 155);
			this.gbTarget.Name = "gbTarget";
			this.gbTarget.Size = new System.Drawing.Size(455, 294);
			this.gbTarget.TabIndex = 3;
			this.gbTarget.TabStop = false;
			this.gbTarget.Text = "Target Document Security";
			// 
			// gbPermissions
			// 
			this.gbPermissions.Controls.Add(this.cbDegraded);
			this.gbPermissions.Controls.Add(this.cbScreen);
			this.gbPermissions.Controls.Add(this.cbAnnotations);
			this.gbPermissions.Controls.Add(this.cbModify);
			this.gbPermissions.Controls.Add(this.cbAssembly);
			this.gbPermissions.Controls.Add(this.cbFill);
			this.gbPermissions.Controls.Add(this.cbCopy);
			this.gbPermissions.Controls.Add(this.cbPrinting);
			this.gbPermissions.Controls.Add(this.cbAll);
			this.gbPermissions.Location = new System.Drawing.Point(78, 130);
			this.gbPermissions.Name = "gbPermissions";
			this.gbPermissions.Size = new System.Drawing.Size(310, 145);
			this.gbPermissions.TabIndex = 7;
			this.gbPermissions.TabStop = false;
			this.gbPermissions.Text = "Target Document Permissions";
			// 
			// cbDegraded
			// 
			this.cbDegraded.AutoSize = true;
			this.cbDegraded.Location = new System.Drawing.Point(16, 117);
			this.cbDegraded.Name = "cbDegraded";
			this.cbDegraded.Size = new System.Drawing.Size(110, 17);
			this.cbDegraded.TabIndex = 16;
			this.cbDegraded.Text = "Degraded printing";
			this.cbDegraded.UseVisualStyleBackColor = true;
			// 
			// cbScreen
			// 
			this.cbScreen.AutoSize = true;
			this.cbScreen.Location = new System.Drawing.Point(16, 93);
			this.cbScreen.Name = "cbScreen";
			this.cbScreen.Size = new System.Drawing.Size(103, 17);
			this.cbScreen.TabIndex = 14;
			this.cbScreen.Text = "Screen Readers";
			this.cbScreen.UseVisualStyleBackColor = true;
			// 
			// cbAnnotations
			// 
			this.cbAnnotations.AutoSize = true;
			this.cbAnnotations.Location = new System.Drawing.Point(16, 69);
			this.cbAnnotations.Name = "cbAnnotations";
			this.cbAnnotations.Size = new System.Drawing.Size(116, 17);
			this.cbAnnotations.TabIndex = 12;
			this.cbAnnotations.Text = "Modify Annotations";
			this.cbAnnotations.UseVisualStyleBackColor = true;
			// 
			// cbModify
			// 
			this.cbModify.AutoSize = true;
			this.cbModify.Location = new System.Drawing.Point(16, 46);
			this.cbModify.Name = "cbModify";
			this.cbModify.Size = new System.Drawing.Size(102, 17);
			this.cbModify.TabIndex = 10;
			this.cbModify.Text = "Modify Contents";
			this.cbModify.UseVisualStyleBackColor = true;
			// 
			// cbAssembly
			// 
			this.cbAssembly.AutoSize = true;
			this.cbAssembly.Location = new System.Drawing.Point(189, 93);
			this.cbAssembly.Name = "cbAssembly";
			this.cbAssembly.Size = new System.Drawing.Size(70, 17);
			this.cbAssembly.TabIndex = 15;
			this.cbAssembly.Text = "Assembly";
			this.cbAssembly.UseVisualStyleBackColor = true;
			// 
			// cbFill
			// 
			this.cbFill.AutoSize = true;
			this.cbFill.Location = new System.Drawing.Point(189, 69);
			this.cbFill.Name = "cbFill";
			this.cbFill.Size = new System.Drawing.Size(38, 17);
			this.cbFill.TabIndex = 13;
			this.cbFill.Text = "Fill";
			this.cbFill.UseVisualStyleBackColor = true;
			// 
			// cbCopy
			// 
			this.cbCopy.AutoSize = true;
			this.cbCopy.Location = new System.Drawing.Point(189, 46);
			this.cbCopy.Name = "cbCopy";
			this.cbCopy.Size = new System.Drawing.Size(50, 17);
			this.cbCopy.TabIndex = 11;
			this.cbCopy.Text = "Copy";
			this.cbCopy.UseVisualStyleBackColor = true;
			// 
			// cbPrinting
			// 
			this.cbPrinting.AutoSize = true;
			this.cbPrinting.Location = new System.Drawing.Point(189, 22);
			this.cbPrinting.Name = "cbPrinting";
			this.cbPrinting.Size = new System.Drawing.Size(61, 17);
			this.cbPrinting.TabIndex = 9;
			this.cbPrinting.Text = "Printing";
			this.cbPrinting.UseVisualStyleBackColor = true;
			// 
			// cbAll
			// 
			this.cbAll.AutoSize = true;
			this.cbAll.Location = new System.Drawing.Point(16, 22);
			this.cbAll.Name = "cbAll";
			this.cbAll.Size = new System.Drawing.Size(123, 17);
			this.cbAll.TabIndex = 8;
			this.cbAll.Text = "Allow All Permissions";
			this.cbAll.UseVisualStyleBackColor = true;
			// 
			// txtOwnerPassword
			// 
			this.txtOwnerPassword.Location = new System.Drawing.Point(219, 87);
			this.txtOwnerPassword.Name = "txtOwnerPassword";
			this.txtOwnerPassword.Size = new System.Drawing.Size(169, 20);
			this.txtOwnerPassword.TabIndex = 6;
			// 
			// txtUserPassword
			// 
			this.txtUserPassword.Location = new System.Drawing.Point(219, 57);
			this.txtUserPassword.Name = "txtUserPassword";
			this.txtUserPassword.Size = new System.Drawing.Size(169, 20);
			this.txtUserPassword.TabIndex = 5;
			// 
			// lbOwnerPassword
			// 
			this.lbOwnerPassword.AutoSize = true;
			this.lbOwnerPassword.Location = new System.Drawing.Point(126, 91);
			this.lbOwnerPassword.Name = "lbOwnerPassword";
			this.lbOwnerPassword.Size = new System.Drawing.Size(87, 13);
			this.lbOwnerPassword.TabIndex = 2;
			this.lbOwnerPassword.Text = "Owner Password";
			// 
			// lbUserPassword
			// 
			this.lbUserPassword.AutoSize = true;
			this.lbUserPassword.Location = new System.Drawing.Point(135, 62);
			this.lbUserPassword.Name = "lbUserPassword";
			this.lbUserPassword.Size = new System.Drawing.Size(78, 13);
			this.lbUserPassword.TabIndex = 2;
			this.lbUserPassword.Text = "User Password";
			// 
			// cmbStrength
			// 
			this.cmbStrength.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbStrength.FormattingEnabled = true;
			this.cmbStrength.Location = new System.Drawing.Point(219, 29);
			this.cmbStrength.Name = "cmbStrength";
			this.cmbStrength.Size = new System.Drawing.Size(108, 21);
			this.cmbStrength.TabIndex = 4;
			this.cmbStrength.SelectedIndexChanged += new System.EventHandler(this.cmbStrength_SelectedIndexChanged);
			// 
			// lbStrength
			// 
			this.lbStrength.AutoSize = true;
			this.lbStrength.Location = new System.Drawing.Point(113, 34);
			this.lbStrength.Name = "lbStrength";
			this.lbStrength.Size = new System.Drawing.Size(100, 13);
			this.lbStrength.TabIndex = 0;
			this.lbStrength.Text = "Encryption Strength";
			// 
			// gbSecurity
			// 
			this.gbSecurity.Controls.Add(this.txtPassword);
			this.gbSecurity.Controls.Add(this.lbPassword);
			this.gbSecurity.Location = new System.Drawing.Point(34, 39);
			this.gbSecurity.Name = "gbSecurity";
			this.gbSecurity.Size = new System.Drawing.Size(455, 85);
			this.gbSecurity.TabIndex = 1;
			this.gbSecurity.TabStop = false;
			this.gbSecurity.Text = "Source Document Security";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(219, 38);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size(169, 20);
			this.txtPassword.TabIndex = 2;
			// 
			// lbPassword
			// 
			this.lbPassword.AutoSize = true;
			this.lbPassword.Location = new System.Drawing.Point(160, 42);
			this.lbPassword.Name = "lbPassword";
			this.lbPassword.Size = new System.Drawing.Size(53, 13);
			this.lbPassword.TabIndex = 0;
			this.lbPassword.Text = "Password";
			// 
			// tabMetadata
			// 
			this.tabMetadata.Controls.Add(this.gbMetadata);
			this.tabMetadata.Location = new System.Drawing.Point(4, 22);
			this.tabMetadata.Name = "tabMetadata";
			this.tabMetadata.Padding = new System.Windows.Forms.Padding(3);
			this.tabMetadata.Size = new System.Drawing.Size(523, 505);
			this.tabMetadata.TabIndex = 1;
			this.tabMetadata.Text = "Metadata";
			this.tabMetadata.UseVisualStyleBackColor = true;
			// 
			// gbMetadata
			// 
			this.gbMetadata.Controls.Add(this.txtCreator);
			this.gbMetadata.Controls.Add(this.txtKeywords);
			this.gbMetadata.Controls.Add(this.txtSubject);
			this.gbMetadata.Controls.Add(this.txtTitle);
			this.gbMetadata.Controls.Add(this.txtAuthor);
			this.gbMetadata.Controls.Add(this.lbCreator);
			this.gbMetadata.Controls.Add(this.lbKeywords);
			this.gbMetadata.Controls.Add(this.lbSubject);
			this.gbMetadata.Controls.Add(this.lbTitle);
			this.gbMetadata.Controls.Add(this.lbAuthor);
			this.gbMetadata.Location = new System.Drawing.Point(56, 56);
			this.gbMetadata.Name = "gbMetadata";
			this.gbMetadata.Size = new System.Drawing.Size(410, 231);
			this.gbMetadata.TabIndex = 0;
			this.gbMetadata.TabStop = false;
			this.gbMetadata.Text = "Document Metadata";
			// 
			// txtCreator
			// 
			this.txtCreator.Location = new System.Drawing.Point(157, 164);
			this.txtCreator.Name = "txtCreator";
			this.txtCreator.Size = new System.Drawing.Size(157, 20);
			this.txtCreator.TabIndex = 5;
			// 
			// txtKeywords
			// 
			this.txtKeywords.Location = new System.Drawing.Point(157, 131);
			this.txtKeywords.Name = "txtKeywords";
			this.txtKeywords.Size = new System.Drawing.Size(157, 20);
			this.txtKeywords.TabIndex = 4;
			// 
			// txtSubject
			// 
			this.txtSubject.Location = new System.Drawing.Point(157, 99);
			this.txtSubject.Name = "txtSubject";
			this.txtSubject.Size = new System.Drawing.Size(157, 20);
			this.txtSubject.TabIndex = 3;
			// 
			// txtTitle
			// 
			this.txtTitle.Location = new System.Drawing.Point(157, 66);
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.Size = new System.Drawing.Size(157, 20);
			this.txtTitle.TabIndex = 2;
			// 
			// txtAuthor
			// 
			this.txtAuthor.Location = new System.Drawing.Point(157, 34);
			this.txtAuthor.Name = "txtAuthor";
			this.txtAuthor.Size = new System.Drawing.Size(157, 20);
			this.txtAuthor.TabIndex = 1;
			// 
			// lbCreator
			// 
			this.lbCreator.AutoSize = true;
			this.lbCreator.Location = new System.Drawing.Point(112, 167);
			this.lbCreator.Name = "lbCreator";
			this.lbCreator.Size = new System.Drawing.Size(41, 13);
			this.lbCreator.TabIndex = 0;
			this.lbCreator.Text = "Creator";
			// 
			// lbKeywords
			// 
			this.lbKeywords.AutoSize = true;
			this.lbKeywords.Location = new System.Drawing.Point(100, 135);
			this.lbKeywords.Name = "lbKeywords";
			this.lbKeywords.Size = new System.Drawing.Size(53, 13);
			this.lbKeywords.TabIndex = 0;
			this.lbKeywords.Text = "Keywords";
			// 
			// lbSubject
			// 
			this.lbSubject.AutoSize = true;
			this.lbSubject.Location = new System.Drawing.Point(110, 103);
			this.lbSubject.Name = "lbSubject";
			this.lbSubject.Size = new System.Drawing.Size(43, 13);
			this.lbSubject.TabIndex = 0;
			this.lbSubject.Text = "Subject";
			// 
			// lbTitle
			// 
			this.lbTitle.AutoSize = true;
			this.lbTitle.Location = new System.Drawing.Point(126, 70);
			this.lbTitle.Name = "lbTitle";
			this.lbTitle.Size = new System.Drawing.Size(27, 13);
			this.lbTitle.TabIndex = 0;
			this.lbTitle.Text = "Title";
			// 
			// lbAuthor
			// 
			this.lbAuthor.AutoSize = true;
			this.lbAuthor.Location = new System.Drawing.Point(115, 38);
			this.lbAuthor.Name = "lbAuthor";
			this.lbAuthor.Size = new System.Drawing.Size(38, 13);
			this.lbAuthor.TabIndex = 0;
			this.lbAuthor.Text = "Author";
			// 
			// tabOption
			// 
			this.tabOption.Controls.Add(this.gbSettings);
			this.tabOption.Controls.Add(this.gbDisPlayModes);
			this.tabOption.Location = new System.Drawing.Point(4, 22);
			this.tabOption.Name = "tabOption";
			this.tabOption.Size = new System.Drawing.Size(523, 505);
			this.tabOption.TabIndex = 2;
			this.tabOption.Text = "Document Options";
			this.tabOption.UseVisualStyleBackColor = true;
			// 
			// gbSettings
			// 
			this.gbSettings.Controls.Add(this.cbFit);
			this.gbSettings.Controls.Add(this.cbHideToolbar);
			this.gbSettings.Controls.Add(this.cbCenter);
			this.gbSettings.Controls.Add(this.cbHideUI);
			this.gbSettings.Controls.Add(this.cbHideMenuBar);
			this.gbSettings.Location = new System.Drawing.Point(51, 218);
			this.gbSettings.Name = "gbSettings";
			this.gbSettings.Size = new System.Drawing.Size(421, 145);
			this.gbSettings.TabIndex = 4;
			this.gbSettings.TabStop = false;
			this.gbSettings.Text = "Settings";
			// 
			// cbFit
			// 
			this.cbFit.AutoSize = true;
			this.cbFit.Location = new System.Drawing.Point(212, 55);
			this.cbFit.Name = "cbFit";
			this.cbFit.Size = new System.Drawing.Size(79, 17);
			this.cbFit.TabIndex = 8;
			this.cbFit.Text = "Fit Window";
			this.cbFit.UseVisualStyleBackColor = true;
			// 
			// cbHideToolbar
			// 
			this.cbHideToolbar.AutoSize = true;
			this.cbHideToolbar.Location = new System.Drawing.Point(212, 22);
			this.cbHideToolbar.Name = "cbHideToolbar";
			this.cbHideToolbar.Size = new System.Drawing.Size(91, 17);
			this.cbHideToolbar.TabIndex = 6;
			this.cbHideToolbar.Text = "Hide Tool Bar";
			this.cbHideToolbar.UseVisualStyleBackColor = true;
			// 
			// cbCenter
			// 
			this.cbCenter.AutoSize = true;
			this.cbCenter.Location = new System.Drawing.Point(82, 90);
			this.cbCenter.Name = "cbCenter";
			this.cbCenter.Size = new System.Drawing.Size(99, 17);
			this.cbCenter.TabIndex = 9;
			this.cbCenter.Text = "Center Window";
			this.cbCenter.UseVisualStyleBackColor = true;
			// 
			// cbHideUI
			// 
			this.cbHideUI.AutoSize = true;
			this.cbHideUI.Location = new System.Drawing.Point(82, 55);
			this.cbHideUI.Name = "cbHideUI";
			this.cbHideUI.Size = new System.Drawing.Size(104, 17);
			this.cbHideUI.TabIndex = 7;
			this.cbHideUI.Text = "Hide Window UI";
			this.cbHideUI.UseVisualStyleBackColor = true;
			// 
			// cbHideMenuBar
			// 
			this.cbHideMenuBar.AutoSize = true;
			this.cbHideMenuBar.Location = new System.Drawing.Point(82, 22);
			this.cbHideMenuBar.Name = "cbHideMenuBar";
			this.cbHideMenuBar.Size = new System.Drawing.Size(97, 17);
			this.cbHideMenuBar.TabIndex = 5;
			this.cbHideMenuBar.Text = "Hide Menu Bar";
			this.cbHideMenuBar.UseVisualStyleBackColor = true;
			// 
			// gbDisPlayModes
			// 
			this.gbDisPlayModes.Controls.Add(this.cmbScreenMode);
			this.gbDisPlayModes.Controls.Add(this.lbScreenMode);
			this.gbDisPlayModes.Controls.Add(this.cmbPageMode);
			this.gbDisPlayModes.Controls.Add(this.lbPageMode);
			this.gbDisPlayModes.Controls.Add(this.cmbLayout);
			this.gbDisPlayModes.Controls.Add(this.lbLayout);
			this.gbDisPlayModes.Location = new System.Drawing.Point(51, 36);
			this.gbDisPlayModes.Name = "gbDisPlayModes";
			this.gbDisPlayModes.Size = new System.Drawing.Size(421, 176);
			this.gbDisPlayModes.TabIndex = 0;
			this.gbDisPlayModes.TabStop = false;
			this.gbDisPlayModes.Text = "Display Modes";
			// 
			// cmbScreenMode
			// 
			this.cmbScreenMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbScreenMode.FormattingEnabled = true;
			this.cmbScreenMode.Location = new System.Drawing.Point(159, 106);
			this.cmbScreenMode.Name = "cmbScreenMode";
			this.cmbScreenMode.Size = new System.Drawing.Size(244, 21);
			this.cmbScreenMode.TabIndex = 3;
			// 
			// lbScreenMode
			// 
			this.lbScreenMode.AutoSize = true;
			this.lbScreenMode.Location = new System.Drawing.Point(33, 111);
			this.lbScreenMode.Name = "lbScreenMode";
			this.lbScreenMode.Size = new System.Drawing.Size(113, 13);
			this.lbScreenMode.TabIndex = 0;
			this.lbScreenMode.Text = "Non-Full Screen Mode";
			// 
			// cmbPageMode
			// 
			this.cmbPageMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPageMode.FormattingEnabled = true;
			this.cmbPageMode.Location = new System.Drawing.Point(159, 77);
			this.cmbPageMode.Name = "cmbPageMode";
			this.cmbPageMode.Size = new System.Drawing.Size(244, 21);
			this.cmbPageMode.TabIndex = 2;
			this.cmbPageMode.SelectedIndexChanged += new System.EventHandler(this.cmbPageMode_SelectedIndexChanged);
			// 
			// lbPageMode
			// 
			this.lbPageMode.AutoSize = true;
			this.lbPageMode.Location = new System.Drawing.Point(84, 81);
			this.lbPageMode.Name = "lbPageMode";
			this.lbPageMode.Size = new System.Drawing.Size(62, 13);
			this.lbPageMode.TabIndex = 0;
			this.lbPageMode.Text = "Page Mode";
			// 
			// cmbLayout
			// 
			this.cmbLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLayout.FormattingEnabled = true;
			this.cmbLayout.Location = new System.Drawing.Point(159, 48);
			this.cmbLayout.Name = "cmbLayout";
			this.cmbLayout.Size = new System.Drawing.Size(244, 21);
			this.cmbLayout.TabIndex = 1;
			// 
			// lbLayout
			// 
			this.lbLayout.AutoSize = true;
			this.lbLayout.Location = new System.Drawing.Point(79, 52);
			this.lbLayout.Name = "lbLayout";
			this.lbLayout.Size = new System.Drawing.Size(67, 13);
			this.lbLayout.TabIndex = 0;
			this.lbLayout.Text = "Page Layout";
			// 
			// tabSetting
			// 
			this.tabSetting.Controls.Add(this.gbPageSetting);
			this.tabSetting.Controls.Add(this.gbImageSetting);
			this.tabSetting.Controls.Add(this.gbConversionSettings);
			this.tabSetting.Controls.Add(this.gbControl);
			this.tabSetting.Location = new System.Drawing.Point(4, 22);
			this.tabSetting.Name = "tabSetting";
			this.tabSetting.Size = new System.Drawing.Size(523, 505);
			this.tabSetting.TabIndex = 3;
			this.tabSetting.Text = "PDF Conversion Settings";
			this.tabSetting.UseVisualStyleBackColor = true;
			// 
			// gbPageSetting
			// 
			this.gbPageSetting.Controls.Add(this.cmbPaper);
			this.gbPageSetting.Controls.Add(this.lbPaper);
			this.gbPageSetting.Controls.Add(this.txtWidth);
			this.gbPageSetting.Controls.Add(this.txtHeight);
			this.gbPageSetting.Controls.Add(this.txtRight);
			this.gbPageSetting.Controls.Add(this.txtLeft);
			this.gbPageSetting.Controls.Add(this.txtBottom);
			this.gbPageSetting.Controls.Add(this.txtTop);
			this.gbPageSetting.Controls.Add(this.lbWidth);
			this.gbPageSetting.Controls.Add(this.lbHeight);
			this.gbPageSetting.Controls.Add(this.lbRight);
			this.gbPageSetting.Controls.Add(this.lbLeft);
			this.gbPageSetting.Controls.Add(this.lbBottom);
			this.gbPageSetting.Controls.Add(this.lbTop);
			this.gbPageSetting.Location = new System.Drawing.Point(13, 404);
			this.gbPageSetting.Name = "gbPageSetting";
			this.gbPageSetting.Size = new System.Drawing.Size(497, 94);
			this.gbPageSetting.TabIndex = 3;
			this.gbPageSetting.TabStop = false;
			this.gbPageSetting.Text = "Page Settings and Margins";
			// 
			// cmbPaper
			// 
			this.cmbPaper.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPaper.FormattingEnabled = true;
			this.cmbPaper.Location = new System.Drawing.Point(98, 66);
			this.cmbPaper.Name = "cmbPaper";
			this.cmbPaper.Size = new System.Drawing.Size(142, 21);
			this.cmbPaper.TabIndex = 24;
			// 
			// lbPaper
			// 
			this.lbPaper.AutoSize = true;
			this.lbPaper.Location = new System.Drawing.Point(6, 69);
			this.lbPaper.Name = "lbPaper";
			this.lbPaper.Size = new System.Drawing.Size(89, 13);
			this.lbPaper.TabIndex = 2;
			this.lbPaper.Text = "Paper Orientation";
			// 
			// txtWidth
			// 
			this.txtWidth.Location = new System.Drawing.Point(414, 35);
			this.txtWidth.Name = "txtWidth";
			this.txtWidth.Size = new System.Drawing.Size(63, 20);
			this.txtWidth.TabIndex = 23;
			// 
			// txtHeight
			// 
			this.txtHeight.Location = new System.Drawing.Point(335, 35);
			this.txtHeight.Name = "txtHeight";
			this.txtHeight.Size = new System.Drawing.Size(63, 20);
			this.txtHeight.TabIndex = 22;
			// 
			// txtRight
			// 
			this.txtRight.Location = new System.Drawing.Point(256, 35);
			this.txtRight.Name = "txtRight";
			this.txtRight.Size = new System.Drawing.Size(63, 20);
			this.txtRight.TabIndex = 21;
			// 
			// txtLeft
			// 
			this.txtLeft.Location = new System.Drawing.Point(177, 35);
			this.txtLeft.Name = "txtLeft";
			this.txtLeft.Size = new System.Drawing.Size(63, 20);
			this.txtLeft.TabIndex = 20;
			// 
			// txtBottom
			// 
			this.txtBottom.Location = new System.Drawing.Point(98, 35);
			this.txtBottom.Name = "txtBottom";
			this.txtBottom.Size = new System.Drawing.Size(63, 20);
			this.txtBottom.TabIndex = 19;
			// 
			// txtTop
			// 
			this.txtTop.Location = new System.Drawing.Point(19, 35);
			this.txtTop.Name = "txtTop";
			this.txtTop.Size = new System.Drawing.Size(63, 20);
			this.txtTop.TabIndex = 18;
			// 
			// lbWidth
			// 
			this.lbWidth.AutoSize = true;
			this.lbWidth.Location = new System.Drawing.Point(429, 18);
			this.lbWidth.Name = "lbWidth";
			this.lbWidth.Size = new System.Drawing.Size(35, 13);
			this.lbWidth.TabIndex = 0;
			this.lbWidth.Text = "Width";
			// 
			// lbHeight
			// 
			this.lbHeight.AutoSize = true;
			this.lbHeight.Location = new System.Drawing.Point(346, 18);
			this.lbHeight.Name = "lbHeight";
			this.lbHeight.Size = new System.Drawing.Size(38, 13);
			this.lbHeight.TabIndex = 0;
			this.lbHeight.Text = "Height";
			// 
			// lbRight
			// 
			this.lbRight.AutoSize = true;
			this.lbRight.Location = new System.Drawing.Point(271, 18);
			this.lbRight.Name = "lbRight";
			this.lbRight.Size = new System.Drawing.Size(32, 13);
			this.lbRight.TabIndex = 0;
			this.lbRight.Text = "Right";
			// 
			// lbLeft
			// 
			this.lbLeft.AutoSize = true;
			this.lbLeft.Location = new System.Drawing.Point(196, 18);
			this.lbLeft.Name = "lbLeft";
			this.lbLeft.Size = new System.Drawing.Size(25, 13);
			this.lbLeft.TabIndex = 0;
			this.lbLeft.Text = "Left";
			// 
			// lbBottom
			// 
			this.lbBottom.AutoSize = true;
			this.lbBottom.Location = new System.Drawing.Point(110, 18);
			this.lbBottom.Name = "lbBottom";
			this.lbBottom.Size = new System.Drawing.Size(40, 13);
			this.lbBottom.TabIndex = 0;
			this.lbBottom.Text = "Bottom";
			// 
			// lbTop
			// 
			this.lbTop.AutoSize = true;
			this.lbTop.Location = new System.Drawing.Point(40, 18);
			this.lbTop.Name = "lbTop";
			this.lbTop.Size = new System.Drawing.Size(26, 13);
			this.lbTop.TabIndex = 0;
			this.lbTop.Text = "Top";
			// 
			// gbImageSetting
			// 
			this.gbImageSetting.Controls.Add(this.cmbSubstitution);
			this.gbImageSetting.Controls.Add(this.cmbEmbdding);
			this.gbImageSetting.Controls.Add(this.lbSubstitution);
			this.gbImageSetting.Controls.Add(this.lbEmbedding);
			this.gbImageSetting.Controls.Add(this.lbDPI);
			this.gbImageSetting.Controls.Add(this.txtDPI);
			this.gbImageSetting.Controls.Add(this.txtJPEG);
			this.gbImageSetting.Controls.Add(this.cbFontType);
			this.gbImageSetting.Controls.Add(this.cbDownSizing);
			this.gbImageSetting.Controls.Add(this.cmbCompression);
			this.gbImageSetting.Controls.Add(this.label3);
			this.gbImageSetting.Controls.Add(this.lbCompression);
			this.gbImageSetting.Location = new System.Drawing.Point(13, 260);
			this.gbImageSetting.Name = "gbImageSetting";
			this.gbImageSetting.Size = new System.Drawing.Size(497, 138);
			this.gbImageSetting.TabIndex = 2;
			this.gbImageSetting.TabStop = false;
			this.gbImageSetting.Text = "Image and Font Conversion Settings";
			// 
			// cmbSubstitution
			// 
			this.cmbSubstitution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSubstitution.FormattingEnabled = true;
			this.cmbSubstitution.Location = new System.Drawing.Point(132, 109);
			this.cmbSubstitution.Name = "cmbSubstitution";
			this.cmbSubstitution.Size = new System.Drawing.Size(150, 21);
			this.cmbSubstitution.TabIndex = 17;
			// 
			// cmbEmbdding
			// 
			this.cmbEmbdding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbEmbdding.FormattingEnabled = true;
			this.cmbEmbdding.Location = new System.Drawing.Point(132, 81);
			this.cmbEmbdding.Name = "cmbEmbdding";
			this.cmbEmbdding.Size = new System.Drawing.Size(150, 21);
			this.cmbEmbdding.TabIndex = 15;
			// 
			// lbSubstitution
			// 
			this.lbSubstitution.AutoSize = true;
			this.lbSubstitution.Location = new System.Drawing.Point(6, 113);
			this.lbSubstitution.Name = "lbSubstitution";
			this.lbSubstitution.Size = new System.Drawing.Size(86, 13);
			this.lbSubstitution.TabIndex = 5;
			this.lbSubstitution.Text = "Font Substitution";
			// 
			// lbEmbedding
			// 
			this.lbEmbedding.AutoSize = true;
			this.lbEmbedding.Location = new System.Drawing.Point(6, 85);
			this.lbEmbedding.Name = "lbEmbedding";
			this.lbEmbedding.Size = new System.Drawing.Size(84, 13);
			this.lbEmbedding.TabIndex = 5;
			this.lbEmbedding.Text = "Font Embedding";
			// 
			// lbDPI
			// 
			this.lbDPI.AutoSize = true;
			this.lbDPI.Location = new System.Drawing.Point(289, 55);
			this.lbDPI.Name = "lbDPI";
			this.lbDPI.Size = new System.Drawing.Size(132, 13);
			this.lbDPI.TabIndex = 4;
			this.lbDPI.Text = "DownSize Resolution(DPI)";
			// 
			// txtDPI
			// 
			this.txtDPI.Location = new System.Drawing.Point(432, 52);
			this.txtDPI.Name = "txtDPI";
			this.txtDPI.Size = new System.Drawing.Size(59, 20);
			this.txtDPI.TabIndex = 14;
			// 
			// txtJPEG
			// 
			this.txtJPEG.Location = new System.Drawing.Point(166, 51);
			this.txtJPEG.Name = "txtJPEG";
			this.txtJPEG.Size = new System.Drawing.Size(114, 20);
			this.txtJPEG.TabIndex = 13;
			// 
			// cbFontType
			// 
			this.cbFontType.AutoSize = true;
			this.cbFontType.Location = new System.Drawing.Point(293, 85);
			this.cbFontType.Name = "cbFontType";
			this.cbFontType.Size = new System.Drawing.Size(138, 17);
			this.cbFontType.TabIndex = 16;
			this.cbFontType.Text = "Embed Fonts as Type 0";
			this.cbFontType.UseVisualStyleBackColor = true;
			// 
			// cbDownSizing
			// 
			this.cbDownSizing.AutoSize = true;
			this.cbDownSizing.Location = new System.Drawing.Point(292, 25);
			this.cbDownSizing.Name = "cbDownSizing";
			this.cbDownSizing.Size = new System.Drawing.Size(112, 17);
			this.cbDownSizing.TabIndex = 12;
			this.cbDownSizing.Text = "Image Downsizing";
			this.cbDownSizing.UseVisualStyleBackColor = true;
			// 
			// cmbCompression
			// 
			this.cmbCompression.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCompression.FormattingEnabled = true;
			this.cmbCompression.Location = new System.Drawing.Point(132, 23);
			this.cmbCompression.Name = "cmbCompression";
			this.cmbCompression.Size = new System.Drawing.Size(150, 21);
			this.cmbCompression.TabIndex = 11;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 55);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(134, 13);
			this.label3.TabIndex = 0;
			this.label3.Text = "Image JPEG Quality(5-100)";
			// 
			// lbCompression
			// 
			this.lbCompression.AutoSize = true;
			this.lbCompression.Location = new System.Drawing.Point(6, 26);
			this.lbCompression.Name = "lbCompression";
			this.lbCompression.Size = new System.Drawing.Size(99, 13);
			this.lbCompression.TabIndex = 0;
			this.lbCompression.Text = "Image Compression";
			// 
			// gbConversionSettings
			// 
			this.gbConversionSettings.Controls.Add(this.txtFooter);
			this.gbConversionSettings.Controls.Add(this.txtHeader);
			this.gbConversionSettings.Controls.Add(this.label2);
			this.gbConversionSettings.Controls.Add(this.lbHeader);
			this.gbConversionSettings.Controls.Add(this.txtScale);
			this.gbConversionSettings.Controls.Add(this.cmbHeading);
			this.gbConversionSettings.Controls.Add(this.lbPrintScale);
			this.gbConversionSettings.Controls.Add(this.lbDepth);
			this.gbConversionSettings.Controls.Add(this.cbColor);
			this.gbConversionSettings.Controls.Add(this.cbExcel);
			this.gbConversionSettings.Controls.Add(this.cbHyperlinks);
			this.gbConversionSettings.Controls.Add(this.cbBookmarks);
			this.gbConversionSettings.Location = new System.Drawing.Point(13, 104);
			this.gbConversionSettings.Name = "gbConversionSettings";
			this.gbConversionSettings.Size = new System.Drawing.Size(497, 150);
			this.gbConversionSettings.TabIndex = 1;
			this.gbConversionSettings.TabStop = false;
			this.gbConversionSettings.Text = "Microsoft Office Conversion Settings";
			// 
			// txtFooter
			// 
			this.txtFooter.Location = new System.Drawing.Point(77, 117);
			this.txtFooter.Name = "txtFooter";
			this.txtFooter.Size = new System.Drawing.Size(414, 20);
			this.txtFooter.TabIndex = 10;
			// 
			// txtHeader
			// 
			this.txtHeader.Location = new System.Drawing.Point(77, 83);
			this.txtHeader.Name = "txtHeader";
			this.txtHeader.Size = new System.Drawing.Size(414, 20);
			this.txtHeader.TabIndex = 9;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 121);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(53, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Footer(IE)";
			// 
			// lbHeader
			// 
			this.lbHeader.AutoSize = true;
			this.lbHeader.Location = new System.Drawing.Point(6, 88);
			this.lbHeader.Name = "lbHeader";
			this.lbHeader.Size = new System.Drawing.Size(58, 13);
			this.lbHeader.TabIndex = 4;
			this.lbHeader.Text = "Header(IE)";
			// 
			// txtScale
			// 
			this.txtScale.Location = new System.Drawing.Point(432, 54);
			this.txtScale.Name = "txtScale";
			this.txtScale.Size = new System.Drawing.Size(59, 20);
			this.txtScale.TabIndex = 8;
			// 
			// cmbHeading
			// 
			this.cmbHeading.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbHeading.FormattingEnabled = true;
			this.cmbHeading.Location = new System.Drawing.Point(174, 21);
			this.cmbHeading.Name = "cmbHeading";
			this.cmbHeading.Size = new System.Drawing.Size(167, 21);
			this.cmbHeading.TabIndex = 4;
			// 
			// lbPrintScale
			// 
			this.lbPrintScale.AutoSize = true;
			this.lbPrintScale.Location = new System.Drawing.Point(322, 59);
			this.lbPrintScale.Name = "lbPrintScale";
			this.lbPrintScale.Size = new System.Drawing.Size(97, 13);
			this.lbPrintScale.TabIndex = 1;
			this.lbPrintScale.Text = "Print Scale %(Visio)";
			// 
			// lbDepth
			// 
			this.lbDepth.AutoSize = true;
			this.lbDepth.Location = new System.Drawing.Point(140, 25);
			this.lbDepth.Name = "lbDepth";
			this.lbDepth.Size = new System.Drawing.Size(36, 13);
			this.lbDepth.TabIndex = 1;
			this.lbDepth.Text = "Depth";
			// 
			// cbColor
			// 
			this.cbColor.AutoSize = true;
			this.cbColor.Location = new System.Drawing.Point(174, 56);
			this.cbColor.Name = "cbColor";
			this.cbColor.Size = new System.Drawing.Size(108, 17);
			this.cbColor.TabIndex = 7;
			this.cbColor.Text = "Print BG Color(IE)";
			this.cbColor.UseVisualStyleBackColor = true;
			// 
			// cbExcel
			// 
			this.cbExcel.AutoSize = true;
			this.cbExcel.Location = new System.Drawing.Point(6, 56);
			this.cbExcel.Name = "cbExcel";
			this.cbExcel.Size = new System.Drawing.Size(129, 17);
			this.cbExcel.TabIndex = 6;
			this.cbExcel.Text = "Print All Sheets(Excel)";
			this.cbExcel.UseVisualStyleBackColor = true;
			// 
			// cbHyperlinks
			// 
			this.cbHyperlinks.AutoSize = true;
			this.cbHyperlinks.Location = new System.Drawing.Point(347, 23);
			this.cbHyperlinks.Name = "cbHyperlinks";
			this.cbHyperlinks.Size = new System.Drawing.Size(115, 17);
			this.cbHyperlinks.TabIndex = 5;
			this.cbHyperlinks.Text = "Convert Hyperlinks";
			this.cbHyperlinks.UseVisualStyleBackColor = true;
			// 
			// cbBookmarks
			// 
			this.cbBookmarks.AutoSize = true;
			this.cbBookmarks.Location = new System.Drawing.Point(6, 23);
			this.cbBookmarks.Name = "cbBookmarks";
			this.cbBookmarks.Size = new System.Drawing.Size(119, 17);
			this.cbBookmarks.TabIndex = 3;
			this.cbBookmarks.Text = "Convert Bookmarks";
			this.cbBookmarks.UseVisualStyleBackColor = true;
			// 
			// gbControl
			// 
			this.gbControl.Controls.Add(this.pbError);
			this.gbControl.Controls.Add(this.txtError);
			this.gbControl.Controls.Add(this.txtTimeout);
			this.gbControl.Controls.Add(this.lbError);
			this.gbControl.Controls.Add(this.lbTimeout);
			this.gbControl.Location = new System.Drawing.Point(13, 13);
			this.gbControl.Name = "gbControl";
			this.gbControl.Size = new System.Drawing.Size(497, 85);
			this.gbControl.TabIndex = 0;
			this.gbControl.TabStop = false;
			this.gbControl.Text = "Conversion Control";
			// 
			// pbError
			// 
			this.pbError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pbError.Image = ((System.Drawing.Image)(resources.GetObject("pbError.Image")));
			this.pbError.Location = new System.Drawing.Point(364, 58);
			this.pbError.Name = "pbError";
			this.pbError.Size = new System.Drawing.Size(16, 16);
			this.pbError.TabIndex = 3;
			this.pbError.TabStop = false;
			this.pbError.Click += new System.EventHandler(this.pbError_Click);
			// 
			// txtError
			// 
			this.txtError.Location = new System.Drawing.Point(174, 56);
			this.txtError.Name = "txtError";
			this.txtError.Size = new System.Drawing.Size(207, 20);
			this.txtError.TabIndex = 2;
			// 
			// txtTimeout
			// 
			this.txtTimeout.Location = new System.Drawing.Point(174, 25);
			this.txtTimeout.Name = "txtTimeout";
			this.txtTimeout.Size = new System.Drawing.Size(106, 20);
			this.txtTimeout.TabIndex = 1;
			// 
			// lbError
			// 
			this.lbError.AutoSize = true;
			this.lbError.Location = new System.Drawing.Point(38, 60);
			this.lbError.Name = "lbError";
			this.lbError.Size = new System.Drawing.Size(117, 13);
			this.lbError.TabIndex = 0;
			this.lbError.Text = "Conversion Error Folder";
			// 
			// lbTimeout
			// 
			this.lbTimeout.AutoSize = true;
			this.lbTimeout.Location = new System.Drawing.Point(6, 28);
			this.lbTimeout.Name = "lbTimeout";
			this.lbTimeout.Size = new System.Drawing.Size(149, 13);
			this.lbTimeout.TabIndex = 0;
			this.lbTimeout.Text = "Conversion Timeout(Seconds)";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(476, 550);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(67, 25);
			this.btnCancel.TabIndex = 26;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(405, 550);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(67, 25);
			this.btnOK.TabIndex = 25;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// DocumentSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(555, 591);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.tabDocument);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "DocumentSettings";
			this.Text = "Document Options";
			this.Load += new System.EventHandler(this.DocumentSettings_Load);
			this.tabDocument.ResumeLayout(false);
			this.tabSecurity.ResumeLayout(false);
			this.gbTarget.ResumeLayout(false);
			this.gbTarget.PerformLayout();
			this.gbPermissions.ResumeLayout(false);
			this.gbPermissions.PerformLayout();
			this.gbSecurity.ResumeLayout(false);
			this.gbSecurity.PerformLayout();
			this.tabMetadata.ResumeLayout(false);
			this.gbMetadata.ResumeLayout(false);
			this.gbMetadata.PerformLayout();
			this.tabOption.ResumeLayout(false);
			this.gbSettings.ResumeLayout(false);
			this.gbSettings.PerformLayout();
			this.gbDisPlayModes.ResumeLayout(false);
			this.gbDisPlayModes.PerformLayout();
			this.tabSetting.ResumeLayout(false);
			this.gbPageSetting.ResumeLayout(false);
			this.gbPageSetting.PerformLayout();
			this.gbImageSetting.ResumeLayout(false);
			this.gbImageSetting.PerformLayout();
			this.gbConversionSettings.ResumeLayout(false);
			this.gbConversionSettings.PerformLayout();
			this.gbControl.ResumeLayout(false);
			this.gbControl.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbError)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
