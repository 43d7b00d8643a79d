/// <summary>
/// Keeps a PDF stamping job's state in static fields, shared by every instance: the iTextSharp
/// reader and stamper, source and target paths, metadata strings, a page range, an error message
/// and an overwrite flag.
/// </summary>
internal sealed class PdfStampingState {
    private static iTextSharp.text.pdf.PdfStamper stamper;
    private static iTextSharp.text.pdf.PdfReader reader;
    /// <summary>
    /// Sets nothing, because the fields are initialized where they are declared: strings to empty,
    /// ints to zero and the flag to false.
    /// </summary>
    public PdfStampingState() {
    }
    private static string sourcePath = string.Empty;
    private static string targetPath = string.Empty;
    private static string title = string.Empty;
    private static string author = string.Empty;
    private static int pageCount = 0;
    private static string subject = string.Empty;
    private static string keywords = string.Empty;
    private static string creator = string.Empty;
    private static string producer = string.Empty;
    private static string creationDate = string.Empty;
    private static int startPage = 0;
    private static int endPage = 0;
    private static string errorMessage = string.Empty;
    private static bool overwrite = false;
}
