/*
 * Rasterizes single PDF pages to image files for recompression. The constructor reads the engine
 * choice and resolution bounds from Properties.xml beside the assembly and builds a rasterizer.
 * ExtractPage renders one page and skips it when it has visible text and Program._allowtext is
 * off, or when it already contains JBIG2 and skipJBIG2Pages is true. Pages deeper than 1 bit are
 * converted to JPEG, and the caller's path is updated.
 */
using Welsavex.OCR.Definitions.Interfaces;
using System;
using System.IO;
using System.Reflection;

namespace Welsavex.PDF.Compressor
{
    internal class PdfImageExtractor
    {
        private int _extractionEngine;
        private IPdfToImage pdfToImage;

        [System.Runtime.InteropServices.DllImport("welsaveximage.dll", EntryPoint = "TIFFPageBPP")]
        private static extern int TIFFPageBPP(string f, int page);

        [System.Runtime.InteropServices.DllImport("welsaveximage.dll", EntryPoint = "ExtractTiffPage")]
        private static extern int ExtractTiffPage(string source, int pageNumber, string intermediate, string destination, int isTrial, int debug);

        /// <summary>
        /// Defaults that the constructor overwrites with values from the settings file.
        /// </summary>
        private int _minResolution = 200;
        private int _maxResolution = 300;

        /// <summary>
        /// Public and true by default; ExtractPage reads it after rendering.
        /// </summary>
        public bool skipJBIG2Pages = true;
        internal PdfImageExtractor(string source, int startPage, int endPage, string tempFolder, bool debug)
        {
            Shared.Settings.Parser parser = new Shared.Settings.Parser(GetApplicationFolder() + "Properties.xml");
            _extractionEngine = parser.GetSettings(0).PdfToImage;
            _minResolution = parser.GetSettings(0).PdfToImageMinRes;
            _maxResolution = parser.GetSettings(0).PdfToImageMaxRes;

            // Engine 1 receives the page range and DPI bounds; any other value uses the
            // source-only constructor, so the range and resolutions are not passed.
            if (_extractionEngine == 1)
                pdfToImage = new Welsavex.PdfToImageDynamicRasterizer.Generator(source, startPage, endPage, _minResolution, _maxResolution, false);
            else
                pdfToImage = new Welsavex.PdfToImageDynamicRasterizer.Generator(source);

            pdfToImage.TempFolder = tempFolder;
            if (debug)
                pdfToImage.DebugOutput = 256;

        }

        /// <summary>
        /// Returns false for a render failure, a visible-text skip, a JBIG2 skip or a failed JPEG
        /// extraction alike.
        /// </summary>
        internal bool ExtractPage(int pageNumber, ref string destination)
        {
            bool completed = true;
            // Cleared before each render so a value left from an earlier page does not feed the
            // JBIG2 check below.
            pdfToImage.containsJBIG2 = false;
            if (pdfToImage.CreatePageImage(pageNumber, destination))
            {
                if (!Program._allowtext && pdfToImage.ContainsVisibleText(pageNumber))
                {
                    Console.WriteLine("Page " + pageNumber + " contains visible text, skipping");
                    return false;
                }
                // Bit depth is read from the rendered file as TIFF page 0, so destination must
                // name a TIFF.
                int bpp = TIFFPageBPP(destination, 0);

                if (skipJBIG2Pages && pdfToImage.containsJBIG2)
                {
                    Console.WriteLine("Page " + pageNumber + " already contains JBIG2, skipping");
                    return false;
                }

                // For example, "C:\t\5.tif" at 24 bpp becomes "C:\t\5.jpg". The ref parameter
                // carries the new path back even when the native call returns non-zero and the
                // result is false.
                if (bpp > 1)
                {
                    string tmpdest = destination;
                    destination = Path.GetDirectoryName(tmpdest) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(tmpdest) + ".jpg";
                    if (ExtractTiffPage(tmpdest, 0, destination, destination, 0, 0) != 0)
                    {
                        completed = false;
                    }
                }
            }
            else
                completed = false;

            return completed;
        }

        /// <summary>
        /// Resolves the folder holding this assembly from its CodeBase URI and adds a trailing
        /// separator.
        /// </summary>
        private string GetApplicationFolder()
        {
            string strCurrentPath = new Uri(Assembly.GetAssembly(this.GetType()).CodeBase).LocalPath;
            strCurrentPath = Path.GetDirectoryName(strCurrentPath);
            return strCurrentPath + Path.DirectorySeparatorChar;
        }

    }
}
