/*
 * Declares read-write access to a PDF document's plain values, such as page count and source path,
 * and to its grouped setting objects.
 */
namespace PdfDocument
{
	/// <summary>
	/// Summary description for IPdfDocument.
	/// </summary>
	public interface IPdfDocument
	{
		int PageCount { get; set; }

		bool IsImageOnly { get; set; }

		string SourceFilePath { get; set; }

		MetaData MetaData { get; set; }

		Security Security { get; set; }

		StandardsCompliance StandardsCompliance { get; set; }

		Compression Compression { get; set; }

        Stamp Stamp { get; set; }

		Options Options { get; set; }
	}
}
