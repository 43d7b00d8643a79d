// Stand-in for the easyPDF 7 loader, converter and processor interop (a commercial SDK that can't be had):
// the members topdf calls. PDF to TIFF runs on ghostscript, linearising on qpdf, text on poppler's pdftotext.
using System.Text;
using BCL.easyPDF;

namespace BCL.easyPDF7.Interop.EasyPDFLoader
{
    public class Loader
    {
        public string LicenseKey { get; set; }

        /// <summary>Only the printer ("easyPDF.Printer.7") is loaded through here.</summary>
        public object LoadObject(string progId)
        {
            return new BCL.easyPDF7.Interop.EasyPDFPrinter.Printer();
        }
    }
}

namespace BCL.easyPDF7.Interop.EasyPDFConverter
{
    public enum cnvImageFormat { CNV_IMAGE_FMT_TIFF }
    public enum cnvTiffCompression { CNV_TIFF_COMPRESSION_LZW, CNV_TIFF_COMPRESSION_CCITTFAX4 }

    public class PDF2Image
    {
        public cnvImageFormat ImageFormat { get; set; }
        public bool TiffMultiPage { get; set; }
        public cnvTiffCompression TiffCompression { get; set; }
        public int ImageResolution { get; set; }

        /// <summary>Every page of the PDF into one TIFF (ghostscript's black-and-white TIFF devices).</summary>
        public void Convert(string inputFileName, string outputFileName, string userPassword, string ownerPassword, string pageRange)
        {
            string device = TiffCompression == cnvTiffCompression.CNV_TIFF_COMPRESSION_LZW ? "tifflzw" : "tiffg4";
            Tool.Run("gs", "-q -dNOPAUSE -dBATCH -dSAFER -sDEVICE=" + device + " -r" + (ImageResolution > 0 ? ImageResolution : 200)
                + " -sOutputFile=" + Tool.Q(Tool.Unix(outputFileName)) + " " + Tool.Q(Tool.Unix(inputFileName)));
        }
    }

    public class PDFConverter
    {
        PDF2Image pdf2image = new PDF2Image();
        public string LicenseKey { get; set; }
        public PDF2Image PDF2Image { get { return pdf2image; } }
    }
}

namespace BCL.easyPDF7.Interop.EasyPDFProcessor
{
    public enum prcCodePage { PRC_CP_UNICODE }

    public class PDFProcessor
    {
        public string LicenseKey { get; set; }

        public void Linearize(string inputFileName, string outputFileName, string password)
        {
            Tool.Linearize(inputFileName, outputFileName, password);
        }

        /// <summary>Pages are counted from 0; Unicode text is written as UTF-16.</summary>
        public void ExtractText(string inputFileName, string outputFileName, string password, int firstPage, int lastPage, string pageSeparator, prcCodePage codePage)
        {
            Tool.ExtractText(inputFileName, outputFileName, password, firstPage, lastPage, pageSeparator, Encoding.Unicode);
        }
    }
}
