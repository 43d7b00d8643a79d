namespace Welsavex.OCR.Definitions.Interfaces
{
    /// <summary>
    /// Renders single PDF pages to image files and reports what a page holds; TempFolder is set
    /// before the first CreatePageImage.
    /// </summary>
    public interface IPdfToImage : System.IDisposable
    {
        string TempFolder { get; set; }
        string ResourceFolder { get; set; }
        int DebugOutput { set; }
        bool RemoveExistingText { set; }
        int MinResolution { get; set; }
        int MaxResolution { get; set; }
        int StartPage { get; set; }
        bool containsJBIG2 { get; set; }
        int PageCount { get; }

        bool CreatePageImage(int pageNumber, string output);
        bool ContainsVisibleText(int pageNumber);
        bool ContainsHiddenText(int pageNumber);
    }
}
