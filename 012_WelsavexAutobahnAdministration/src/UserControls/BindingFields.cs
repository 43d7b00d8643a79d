/*
 * Holds the fixed option texts that fill combo boxes, one public string array per list, and has no
 * behavior of its own.
 */
namespace Welsavex.Autobahn.Administration.UserControls
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Welsavex.Autobahn.Common;
	using Welsavex.Autobahn.Common.Exceptions;

	/// <summary>
	/// Option texts used to fill the combo boxes.
	/// </summary>
	internal class BindingFields
	{
		/// <summary>
		/// Each field gets a new array for every BindingFields instance, and the arrays are public
		/// and mutable, so changing an element through one instance does not affect another.
		/// </summary>
		public string[] cmbSelectText = { "Convert TIFF to PDF", "OCR Image-Only PDF", "Convert Any File to PDF", "Convert PDF to TIFF", "Set PDF Properties", "Merge TIFFs", "Merge TIFFs to PDF", "Split TIFF", "Show TIFF Info", "Merge PDF", "Split PDF", "Extract Text from PDF File" };		
		public string[] cmbSourceText = { "Single File", "Folder", "Folder Tree" };
		public string[] cmbBitmapText = { "Auto", "Via Bitmap", "Extract TIFF", "Convert to TIFF", "Native" };
		/// <summary>
		/// The text of the last option itself limits it to Split PDF.
		/// </summary>
		public string[] cmbSplitText = { "Split into Single Pages", "Split by Page Ranges", "Split by Repeating Ranges", "Split by Top Level Bookmark(Split PDF Only)" };
		/// <summary>
		/// Entries such as "Roman", "Hungar" and "Bulgar" are stored exactly as written, so any
		/// comparison against them must use the same text.
		/// </summary>
		public string[] cmbLanguageText = { "English", "German", "French", "Russian", "Swedish", "Spanish", "Italian", "Russian English", "Ukrainian", "Serbian", "Croatian", "Polish", "Danish", "Portuguese", "Dutch", "Czech", "Roman","Hungar","Bulgar","Slovenian","Latvian","Lithuanian","Estonian","Turkish"};
		/// <summary>
		/// The index matches the despeckle level: index 0 is "No Despeckle" and index n is
		/// "Despeckle n", up to 9.
		/// </summary>
		public string[] cmbDespeckleText = { "No Despeckle", "Despeckle 1", "Despeckle 2", "Despeckle 3", "Despeckle 4", "Despeckle 5", "Despeckle 6", "Despeckle 7", "Despeckle 8", "Despeckle 9" };
		public string[] cmbTIFFComprossionText = { "Group 4 (Black and White)", "LZW (Color)" };
		public string[] cmbTextFiles = { "Plain Text", "RTF", "HTML" };
		public string[] cmbGraphicsProc = { "Box/Graphics Options", "Treat all Graphics Areas as Text", "Remove Box Lines in OCR Processing", "Remove Lines in OCR Processing" };
		public string[] cmbNoImage = { "OCR", "Raise Error", "Skip", "Pass Through" };
		/// <summary>
		/// Apart from "Auto" at index 0, the entries are decimal DPI values held as strings.
		/// </summary>
		public string[] cmbPDFDPI = { "Auto", "300", "200", "150" };
		#region PDF tab
		/// <summary>
		/// Only two security choices are offered: none, or 128 Bit.
		/// </summary>
		public string[] cmbStrengthText = { "No Security", "128 Bit" };
		public string[] cmbLayoutText = { "Single Page", "Continuous", "Continuous Facing Left", "Continuous Facing Right" };
		public string[] cmbPageModeText = { "Neither Bookmarks nor Thumbnails Open", "Bookmarks", "Thumbnails", "Bookmarks and Thumbnails", "Full Screen" };
		public string[] cmbScreenModeText = { "Neither Bookmarks nor Thumbnails", "Bookmarks Open", "Thumbnails Open" };
		public string[] cmbHeadingText = { "Heading 1", "Heading 1,2", "Heading 1,2,3", "Heading 1,2,3,4", "Heading 1,2,3,4,5" };
		#endregion
		/// <summary>
		/// These arrays hold upper-case, underscore-joined tokens rather than sentence-style
		/// labels.
		/// </summary>
		public string[] cmbCompressionText = { "COMPRESS_JPEG", "COMPRESS_ZIP" };
		public string[] cmbEmbddingText = { "EMBED_FULL", "EMBED_SUBSET", "EMBED_NONE" };
		public string[] cmbSubstitutionText = { "SUBST_NONE", "SUBST_PDF", "SUBST_TABLE" };
		public string[] paperOrientationText = { "ORIENT_LANDSCAPE", "ORIENT_PORTRAIT" };
	}
}
