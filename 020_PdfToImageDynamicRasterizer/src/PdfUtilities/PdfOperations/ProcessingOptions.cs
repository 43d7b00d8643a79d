namespace PdfUtilities.PdfOperations
{
    /// <summary>
    /// Shared state of one rasterising run: Name is the temp folder, Index the start page, Offset
    /// the maximum resolution, Length the page being drawn, Description the owner password.
    /// </summary>
    public class ProcessingOptions
    {
        public string Name;
        public string Description;
        public int Index;
        public int Offset;
        public int Length;
        public Welsavex.PdfToImageDynamicRasterizer.Parser ActiveParser;
    }
}
