// Stand-in for the easyPDF 6 processor interop and the printer members pdfo calls (a commercial SDK that
// can't be had). Text extraction runs on poppler's pdftotext (EasyPDFTool.cs).
using System.Text;
using BCL.easyPDF;

namespace BCL.easyPDF6.Interop.EasyPDFPrinter
{
    public enum prnConversionResult { PRN_CR_SUCCESS, PRN_CR_CONVERSION }

    public partial interface PrintJob
    {
        string ConversionResultMessage { get; }
        prnConversionResult ConversionResult { get; }
        string PrinterResultMessage { get; }
    }

    public interface Printer
    {
        string LicenseKey { get; set; }
    }

    public class PrinterClass : Printer
    {
        public string LicenseKey { get; set; }
    }
}

namespace BCL.easyPDF6.Interop.EasyPDFProcessor
{
    public enum prcCodePage { prcUnicode }

    public interface PDFProcessor
    {
        string LicenseKey { get; set; }
        void ExtractText(string inputFileName, string outputFileName, string password, int firstPage, int lastPage, string pageSeparator, prcCodePage codePage);
    }

    public class PDFProcessorClass : PDFProcessor
    {
        public string LicenseKey { get; set; }

        /// <summary>Pages are counted from 0; Unicode text is written as UTF-16.</summary>
        public void ExtractText(string inputFileName, string outputFileName, string password, int firstPage, int lastPage, string pageSeparator, prcCodePage codePage)
        {
            Tool.ExtractText(inputFileName, outputFileName, password, firstPage, lastPage, pageSeparator, Encoding.Unicode);
        }
    }
}
