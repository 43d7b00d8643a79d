namespace PdfDocument
{
	/// <summary>
	/// This interface defines the structure for a MetaData class.
	///
	/// NOTE: You do not need to use this interface to use the PDFDocument
	/// library. It is provided here only for cases where you would want to
	/// supply a custom MetaData class.
	/// </summary>
	public interface IMetaData
	{
		/// <summary>
		/// Metadata for custom properties
		/// </summary>
		global::PdfDocument.Metadata.Custom Custom { get; set; }

		/// <summary>
		/// Metadata for general document properties
		/// </summary>
		global::PdfDocument.Metadata.Info Info { get; set; }

		/// <summary>
		/// Metadata for XML metadata (XMP)
		/// </summary>
		global::PdfDocument.Metadata.Xmp Xmp { get; set; }
	}
}
