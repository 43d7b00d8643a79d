// Stand-in for the PDFTech PDF library (commercial, can't be had): page count through iTextSharp.LGPLv2.Core,
// the text of pages through Debian's pdftotext (poppler-utils).
using System.Diagnostics;
using iTextSharp.text.pdf;

namespace PDFTech
{
    public enum LayoutType { AsIs }

    public static class PDFDocument
    {
        public static string License;
    }

    public class PDFOperation
    {
        string file;
        int pageCount;

        public PDFOperation(string fileName, string password)
        {
            PdfReader reader = new PdfReader(fileName);
            pageCount = reader.NumberOfPages;
            reader.Close();
            file = fileName;
        }

        public int GetPageCount() { return pageCount; }

        /// <summary>The text of pages from..to; empty when they hold no text.</summary>
        public string ExtractText(int fromPage, int toPage, LayoutType layout)
        {
            ProcessStartInfo psi = new ProcessStartInfo("pdftotext", "-layout -f " + fromPage + " -l " + toPage + " \"" + file + "\" -") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(psi))
            {
                string text = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return text.Trim();
            }
        }

        public void Close() { }
    }
}
