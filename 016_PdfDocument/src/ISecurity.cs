/*
 * Declares encryption strength, two passwords and eight permission flags, plus one call granting
 * every flag and one setting them from an integer mask.
 */
namespace PdfDocument
{
	public interface ISecurity
	{
		int EncryptionStrength { get; set; }

		string UserPassword { get; set; }

		string OwnerPassword { get; set; }

		bool ModifyContents { get; set; }

		bool Printing { get; set; }

		bool Copy { get; set; }

		bool ModifyAnnotations { get; set; }

		bool FillIn { get; set; }

		bool ScreenReaders { get; set; }

		bool Assembly { get; set; }

		bool DegradedPrinting { get; set; }

		void AllowAll();

		void SetPermissions(int value);
	}
}
