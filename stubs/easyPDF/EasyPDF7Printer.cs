// Stand-in for the easyPDF 7 printer interop (a commercial SDK that can't be had): the members topdf calls.
// The conversions run on LibreOffice headless (EasyPDFTool.cs). Enum member names are the easyPDF 6 ones that
// autobahndx hands to topdf as text. Outlook messages and PDF/X have no Debian tool: they fail with a COM error.
using System.IO;
using System.Runtime.InteropServices;
using BCL.easyPDF;

namespace BCL.easyPDF7.Interop.EasyPDFPrinter
{
    public enum prnPaperOrientation { PRN_PAPER_ORIENT_PORTRAIT, PRN_PAPER_ORIENT_LANDSCAPE }
    public enum prnMsoPaperSize { PRN_PAPER_LETTER, PRN_PAPER_A4 }
    public enum prnPpColorType { PRN_PAPER_COLOR, PRN_PAPER_GRAYSCALE, PRN_PAPER_BLACKANDWHITE }
    public enum prnImageCompression { PRN_IMAGE_COMPRESS_JPEG, PRN_IMAGE_COMPRESS_ZIP }
    public enum prnFontEmbedding { PRN_FONT_EMBED_FULL, PRN_FONT_EMBED_SUBSET, PRN_FONT_EMBED_NONE }
    public enum prnFontSubstitution { PRN_FONT_SUBST_NONE, PRN_FONT_SUBST_PDF, PRN_FONT_SUBST_TABLE }
    public enum prnWmarkZOrder { PRN_WATERMARK_ZORDER_BACK, PRN_WATERMARK_ZORDER_FRONT }
    public enum prnPdfAConformance { PRN_PDFA_CONFORM_NONE, PRN_PDFA_CONFORM_1B_TC1 }
    public enum prnPdfXConformance { PRN_PDFX_CONFORM_NONE, PRN_PDFX_CONFORM_1A, PRN_PDFX_CONFORM_3 }
    public enum prnOfficePreference { PRN_MSOFFICE_EXTENDED_PRINT, PRN_MSOFFICE_NATIVE_PDF, PRN_OPENOFFICE_NATIVE_PDF }
    public enum prnBookmarks { PRN_BOOKMARKS_NONE, PRN_BOOKMARKS_FROM_HEADINGS }
    public enum prnConversionResult { PRN_CR_SUCCESS, PRN_CR_CONVERSION }

    public class PDFSetting
    {
        public prnPdfAConformance StandardPdfAConformance { get; set; }
        public prnPdfXConformance StandardPdfXConformance { get; set; }
        public prnImageCompression ImageCompression { get; set; }
        public int ImageJPEGQuality { get; set; }
        public bool ImageDownsizing { get; set; }
        public int ImageDownsizeResolution { get; set; }
        public prnFontEmbedding FontEmbedding { get; set; }
        public prnFontSubstitution FontSubstitution { get; set; }
        public bool FontEmbedAsType0 { get; set; }
        bool watermark;
        string watermarkText, watermarkFont;
        int watermarkAngle, watermarkSize;

        public void Reset()
        {
            StandardPdfAConformance = 0; StandardPdfXConformance = 0; ImageCompression = 0; ImageJPEGQuality = 0;
            ImageDownsizing = false; ImageDownsizeResolution = 0; FontEmbedding = 0; FontSubstitution = 0; FontEmbedAsType0 = false;
            watermark = false; watermarkText = watermarkFont = null; watermarkAngle = watermarkSize = 0;
        }

        public void set_Watermark(int index, bool value) { watermark = value; }
        public void set_WatermarkAngle(int index, int value) { watermarkAngle = value; }
        /// <summary>
        /// The index and the first-page-only, outline-only and z-order settings are ignored, so
        /// there is a single watermark, placed as LibreOffice's export places it.
        /// </summary>
        public void set_WatermarkFirstPageOnly(int index, bool value) { }
        public void set_WatermarkFontName(int index, string value) { watermarkFont = value; }
        public void set_WatermarkFontSize(int index, int value) { watermarkSize = value; }
        public void set_WatermarkOutlineOnly(int index, bool value) { }
        public void set_WatermarkText(int index, string value) { watermarkText = value; }
        public void set_WatermarkZOrder(int index, prnWmarkZOrder value) { }

        /// <summary>These settings as options of LibreOffice's PDF export.</summary>
        internal string FilterOptions()
        {
            if (StandardPdfXConformance != 0) throw new COMException("PDF/X conformance is not supported by this PDF printer", Tool.ConversionFailed);
            string o = "";
            if (StandardPdfAConformance != 0) o += Tool.Opt("SelectPdfVersion", "long", 1);
            if (ImageCompression == prnImageCompression.PRN_IMAGE_COMPRESS_ZIP) o += Tool.Opt("UseLosslessCompression", "boolean", true);
            if (ImageJPEGQuality > 0) o += Tool.Opt("Quality", "long", ImageJPEGQuality);
            if (ImageDownsizing && ImageDownsizeResolution > 0) o += Tool.Opt("ReduceImageResolution", "boolean", true) + Tool.Opt("MaxImageResolution", "long", ImageDownsizeResolution);
            if (watermark && !string.IsNullOrEmpty(watermarkText))
            {
                o += Tool.Opt("Watermark", "string", watermarkText) + Tool.Opt("WatermarkRotateAngle", "long", watermarkAngle * 10);
                if (watermarkFont != null) o += Tool.Opt("WatermarkFontName", "string", watermarkFont);
                if (watermarkSize > 0) o += Tool.Opt("WatermarkFontHeight", "long", watermarkSize);
            }
            return o;
        }
    }

    /// <summary>The generic job; every other kind derives from it.</summary>
    public class PrintJob
    {
        PDFSetting setting = new PDFSetting();
        public PDFSetting PDFSetting { get { return setting; } }
        public prnOfficePreference OfficePreference { get; set; }
        /// <summary>
        /// Neither timeout is read by PrintOut, so a slow LibreOffice conversion is never cut
        /// short.
        /// </summary>
        public int FileConversionTimeout { get; set; }
        public int PageConversionTimeout { get; set; }
        public string ConversionResultMessage { get; protected set; }
        public prnConversionResult ConversionResult { get; protected set; }
        public string PrinterResultMessage { get; protected set; }

        public virtual void PrintOut(string inputFileName, string outputFileName)
        {
            try
            {
                Tool.ToPdf(inputFileName, outputFileName, PDFSetting.FilterOptions());
            }
            catch (COMException e)
            {
                ConversionResult = prnConversionResult.PRN_CR_CONVERSION;
                ConversionResultMessage = e.Message;
                PrinterResultMessage = "";
                throw;
            }
        }
    }

    public class GenericPrintJob : PrintJob { }

    /// <summary>What the Word and Excel jobs share (kept for the caller; LibreOffice keeps the document's own layout).</summary>
    public class OfficePrintJob : PrintJob
    {
        public string DocumentPassword { get; set; }
        public prnPaperOrientation PaperOrientation { get; set; }
        public prnMsoPaperSize PaperSize { get; set; }
        public double MarginBottom { get; set; }
        public double MarginTop { get; set; }
        public double MarginLeft { get; set; }
        public double MarginRight { get; set; }
        public double PageHeight { get; set; }
        public double PageWidth { get; set; }
        public bool ConvertHyperlinks { get; set; }
    }

    public class WordPrintJob : OfficePrintJob
    {
        public string BookmarkDepth { get; set; }
        public bool ConvertBookmarks { get; set; }
    }

    public class WordPrintJobEx : OfficePrintJob
    {
        public prnBookmarks ConvertBookmarks { get; set; }
        public bool IncludeDocumentMarkups { get; set; }
    }

    public class ExcelPrintJob : OfficePrintJob
    {
        public bool PrintAllSheets { get; set; }
    }

    public class PowerPointPrintJob : PrintJob
    {
        public prnPpColorType PrintColorType { get; set; }
        public int QueueWaitTimeout { get; set; }
    }

    public class IESetting
    {
        public bool DisableScriptDebugger { get; set; }
        public bool DisplayErrorDialogOnEveryError { get; set; }
        public bool PrintBGColor { get; set; }
        public string Footer { get; set; }
        public string Header { get; set; }
        public double MarginBottom { get; set; }
        public double MarginTop { get; set; }
        public double MarginLeft { get; set; }
        public double MarginRight { get; set; }
        /// <summary>
        /// Does nothing; no IE setting reaches a conversion.
        /// </summary>
        public void Save() { }
    }

    public class IEPrintJob : PrintJob
    {
        IESetting setting = new IESetting();
        public IESetting IESetting { get { return setting; } }
    }

    public class IEExtendedPrintJob : PrintJob
    {
        IESetting setting = new IESetting();
        public IESetting IEExtendedSetting { get { return setting; } }
    }

    public class OutlookPrintJob : PrintJob
    {
        public bool ConvertAttachments { get; set; }

        public override void PrintOut(string inputFileName, string outputFileName)
        {
            ConversionResult = prnConversionResult.PRN_CR_CONVERSION;
            ConversionResultMessage = "Microsoft Outlook is not available to open " + Path.GetFileName(inputFileName);
            PrinterResultMessage = "";
            throw new COMException(ConversionResultMessage, Tool.ConversionFailed);
        }
    }

    public class OpenOfficePrintJob : PrintJob { }

    public class VisioPrintJob : PrintJob
    {
        public int PrintScale { get; set; }
    }

    public class Printer
    {
        /// <summary>
        /// Never checked.
        /// </summary>
        public string LicenseKey { get; set; }
        public PrintJob PrintJob { get { return new PrintJob(); } }
        public GenericPrintJob GenericPrintJob { get { return new GenericPrintJob(); } }
        public WordPrintJob WordPrintJob { get { return new WordPrintJob(); } }
        public WordPrintJobEx WordPrintJobEx { get { return new WordPrintJobEx(); } }
        public ExcelPrintJob ExcelPrintJob { get { return new ExcelPrintJob(); } }
        public PowerPointPrintJob PowerPointPrintJob { get { return new PowerPointPrintJob(); } }
        public IEPrintJob IEPrintJob { get { return new IEPrintJob(); } }
        public IEExtendedPrintJob IEExtendedPrintJob { get { return new IEExtendedPrintJob(); } }
        public OutlookPrintJob OutlookPrintJob { get { return new OutlookPrintJob(); } }
        public OpenOfficePrintJob OpenOfficePrintJob { get { return new OpenOfficePrintJob(); } }
        public VisioPrintJob VisioPrintJob { get { return new VisioPrintJob(); } }
    }
}
