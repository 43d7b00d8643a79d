// Stand-in for the easyPDF 6 printer interop (a commercial SDK that can't be had): the names autobahndx uses.
// autobahndx matches the enum member names by reflection and hands them on as text; the values mean nothing.
namespace BCL.easyPDF6.Interop.EasyPDFPrinter
{
    public enum prnPaperOrientation { PRN_PAPER_ORIENT_PORTRAIT, PRN_PAPER_ORIENT_LANDSCAPE }
    public enum prnMsoPaperSize { PRN_PAPER_LETTER, PRN_PAPER_A4 }
    public enum prnPpColorType { PRN_PAPER_COLOR, PRN_PAPER_GRAYSCALE, PRN_PAPER_BLACKANDWHITE }
    public enum prnImageCompression { PRN_IMAGE_COMPRESS_JPEG, PRN_IMAGE_COMPRESS_ZIP }
    public enum prnFontEmbedding { PRN_FONT_EMBED_FULL, PRN_FONT_EMBED_SUBSET, PRN_FONT_EMBED_NONE }
    public enum prnFontSubstitution { PRN_FONT_SUBST_NONE, PRN_FONT_SUBST_PDF, PRN_FONT_SUBST_TABLE }
    public enum prnWmarkZOrder { PRN_WATERMARK_ZORDER_BACK, PRN_WATERMARK_ZORDER_FRONT }

    public partial interface PrintJob
    {
        PDFSetting PDFSetting { get; }
        int FileConversionTimeout { get; set; }
        int PageConversionTimeout { get; set; }
    }

    public partial interface PDFSetting
    {
        void Reset();
        prnImageCompression ImageCompression { get; set; }
        int ImageJPEGQuality { get; set; }
        bool ImageDownsizing { get; set; }
        int ImageDownsizeResolution { get; set; }
        prnFontEmbedding FontEmbedding { get; set; }
        prnFontSubstitution FontSubstitution { get; set; }
        bool FontEmbedAsType0 { get; set; }
        void set_Watermark(int index, bool value);
        void set_WatermarkAngle(int index, int value);
        void set_WatermarkFirstPageOnly(int index, bool value);
        void set_WatermarkFontName(int index, string value);
        void set_WatermarkFontSize(int index, int value);
        void set_WatermarkOutlineOnly(int index, bool value);
        void set_WatermarkText(int index, string value);
        void set_WatermarkZOrder(int index, prnWmarkZOrder value);
    }
}
