namespace Welsavex.PdfToImageDynamicRasterizer
{
    /// <summary>
    /// Shared state of one rasterising run.
    /// </summary>
    public class ProcessingOptions
    {
        public string TempFolder;
        public string OwnerPassword;
        public int StartPage;
        public int MaxResolution;
        public int PageNumber;
        public Parser ActiveParser;
    }
}
