/*
 * Renders single PDF pages to TIFF images using the DynamicPDF rasterizer, while a parser built on
 * an iTextSharp PdfReader supplies each page's resolution and bit depth and can strip text into a
 * temporary one-page file. CreatePageImage stores the page number in the shared options object,
 * queries the parser, optionally strips text, then calls GeneratePageImage, which rasterizes
 * either the stripped file or the source page into a fixed ".tif" in TempFolder that is then
 * copied to the caller's output path. The usejbig2 flag and the options object carry state between
 * these two methods, so TempFolder must be set before any page is rendered. ConvertToTiff is
 * separate and static, converting a whole document into one multi-page TIFF in the system temp
 * folder.
 */
using ceTe.DynamicPDF.Rasterizer;
using iTextSharp.text.pdf;
using System;
using Welsavex.OCR.Definitions.Interfaces;
using Welsavex.OCR.Definitions;

namespace Welsavex.PdfToImageDynamicRasterizer
{
    /// <summary>
    /// Each instance is bound to one source document through the parser made in its constructor,
    /// and the per-page methods reuse that parser and the options object across calls.
    /// </summary>
    public class Generator : IPdfToImage
    {
        #region Initialization
        /// <summary>
        /// MaxResolution's default of 500 is set here and is then replaced by the maxResolution
        /// argument.
        /// </summary>
        public Generator(string source, int startPage, int endPage, int minResolution, int maxResolution, bool includeText, PdfReader r)
        {
            options.OwnerPassword = String.Empty;
            options.MaxResolution = 500;
            options.PageNumber = 0;
            StartPage = startPage;
            this.endPage = endPage;
            MinResolution = minResolution;
            MaxResolution = maxResolution;
            _includeText = includeText;
            // Every page query, the text strip and the RemoveExistingText, PageCount and PdfReader
            // members go through this parser, which wraps the reader passed in.
            options.ActiveParser = new Parser(source, r);
        }

        public Generator(string source, int startPage, int endPage, int minResolution, int maxResolution, bool includeText)
            : this(source, startPage, endPage, minResolution, maxResolution, includeText, new PdfReader(source)) { }

        /// <summary>
        /// Defaults: start at page 1, endPage 0, resolution clamped between 200 and 500 dpi, text
        /// kept.
        /// </summary>
        public Generator(string source) : this(source, 1, 0, 200, 500, true) { }
        #endregion Initialization

        #region MemberFunctions
        #region PublicFunctions
        public bool CreatePageImage(int pageNumber, string output)
        {

            // GeneratePageImage reads the page number from options rather than from a parameter,
            // so it must be stored before that call.
            options.PageNumber = pageNumber;

            bool success = false;

        // For TempFolder "/tmp/ocr" and page 3 this gives "/tmp/ocr/3." on a '/' system; the
        // stripped page is written here and deleted at the end.
        string outputFullPath = TempFolder + System.IO.Path.DirectorySeparatorChar + pageNumber + ".";

            try
            {
                // A true result means the parser's PageDpi and BitsPerComponent are used below;
                // false sends the page to the fixed 300 dpi fallback.
                success = options.ActiveParser.GetPageDetails(pageNumber);
                // When text is included, usejbig2 is not assigned here and keeps the value it
                // already holds, initially false.
                if (success && !_includeText)
                {
                    success = options.ActiveParser.StripPdfText(outputFullPath, pageNumber, this.StartPage);
                    // Set for each page: only a page whose stripped file was written renders from
                    // it; a failed strip renders the page from the original source.
                    usejbig2 = success;
                }
                int dpi;

                if (success)
                {
                    // Clamp example with Min 200 and Max 500: PageDpi 150 gives 200, PageDpi 600
                    // gives 500, PageDpi 300 stays 300; if Min exceeds Max, Max wins.
                    dpi = Math.Max(MinResolution, options.ActiveParser.PageDpi);
                    dpi = Math.Min(MaxResolution, dpi);
                    success = GeneratePageImage(output, usejbig2 ? outputFullPath : options.ActiveParser.SourceFilePath, TempFolder, dpi, options.ActiveParser.BitsPerComponent, options.OwnerPassword) == 1;
                }
                else
                {
                    // The fallback uses 300 dpi and 24 bits, which is not 1, so the LZW RGB format
                    // is chosen.
                    success = GeneratePageImage(output, usejbig2 ? outputFullPath : options.ActiveParser.SourceFilePath, TempFolder, 300, 24, options.OwnerPassword) == 1;
                }

                if (success)
                {
                    // GeneratePageImage always writes the same ".tif" name in TempFolder, so each
                    // page overwrites the last; the copy also overwrites any existing output file.
                    System.IO.File.Copy(TempFolder + System.IO.Path.DirectorySeparatorChar + ".tif", output, true);
                    if (!System.IO.File.Exists(output))
                    {
                        success = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exception messages print only when bit 0x100 of DebugOutput is set; any
                // exception makes the call return false.
                if ((debugOutput & 0x100) != 0x0) Console.WriteLine(ex.Message);
                success = false;
            }

            // Runs after both success and failure, so the stripped file never outlives the call
            // unless debugging keeps it.
            DeleteTempFile(outputFullPath);

            return success;
        }

        public bool CreatePageImage(int pageNumber, string output, int dpi)
        {
            // Both limits stay at dpi for later calls to the two-argument overload as well.
            MinResolution = dpi;
            MaxResolution = dpi;
            return CreatePageImage(pageNumber, output);
        }

        private void DeleteTempFile(string outputFullPath)
        {
            try
            {
                // Bit 0x40 of DebugOutput leaves the stripped file in place; errors during
                // deletion are swallowed so cleanup cannot change the result.
                if ((debugOutput & 0x40) == 0x0)
                {
                    if (System.IO.File.Exists(outputFullPath))
                    {
                        System.IO.File.Delete(outputFullPath);
                    }
                }
            }
            catch (Exception) { }
        }

        public bool ContainsVisibleText(int pageNumber)
        {
            return this.options.ActiveParser.PageContainsVisibleText(pageNumber);
        }

        public bool ContainsHiddenText(int pageNumber)
        {
            return this.options.ActiveParser.PageContainsHiddenText(pageNumber);
        }

        public int PageCount
        {
            get
            {
                return this.options.ActiveParser.PageCount;
            }
        }

        public iTextSharp.text.pdf.PdfReader PdfReader
        {
            get
            {
                return options.ActiveParser.PdfReader;
            }
        }

        public void Dispose()
        {
        }
        #endregion PublicFunctions
        #region PrivateFunctions

        /// <summary>
        /// Generates an image representing a page in a PDF file.
        /// </summary>
        /// <param name="output">The path to the output image.</param>
        /// <param name="source">The path to the input PDF file.</param>
        /// <param name="tempFolder">A folder to use to store temporary files.</param>
        /// <param name="dpi">The resolution (in dots per inch) of the image to generate.</param> 
        public int GeneratePageImage(string output, string source, string tempFolder, int dpi, int bpc, string ownerPassword)
        {
            // Returns 1 on success and 0 on password or load errors; other exceptions propagate to
            // CreatePageImage's catch, which also reports failure.
            try
            {
                PdfRasterizer.AddLicense("LICENSE_KEY");

                // Load the source Pdf file.
                InputPdf inputPdf = new InputPdf(source, ownerPassword);
                PdfRasterizer pdfRasterizer = null;

                // A stripped file holds only the requested page, so it is rasterized whole.
                if (usejbig2)
                {

                    pdfRasterizer = new PdfRasterizer(inputPdf);
                }
                else
                {
                    // options.PageNumber holds the page number set at the start of CreatePageImage, so
                    // only that one page is rasterized from the original source file.
                    pdfRasterizer = new PdfRasterizer(inputPdf, options.PageNumber, 1);
                }



                // Create a TiffImageFormat object.
                ImageFormat tiffImageFormat;
                // One bit per component gives a bilevel Group 4 image with Floyd-Steinberg
                // dithering; any other depth gives LZW-compressed RGB.
                if (bpc == 1)
                {
                    var tiffColorFormat = new TiffMonochromeColorFormat(TiffMonochromeCompressionType.Group4, DitheringAlgorithm.FloydSteinberg, 50);
                    tiffImageFormat = new TiffImageFormat(tiffColorFormat);
                }
                else
                {
                    tiffImageFormat = TiffImageFormat.TiffLzwRgb;
                }

                ImageSize imageSize;
                // The image size comes from the page being rendered: the only page of a stripped
                // file, or the page of that number in the source.
                InputPdfPage page = inputPdf.Pages[usejbig2 ? 0 : options.PageNumber - 1];
                float width = (float)page.Width;
                float height = (float)page.Height;


                // The image takes the page's own size at dpi in both directions; a 612 by 792
                // point page at 300 dpi is 8.5 by 11 inches, 2550 by 3300 pixels.
                imageSize = new FixedImageSize(width, height, (float)dpi, (float)dpi, UnitType.Point);

#pragma warning disable CS0612 // Type or member is obsolete
                // This fixed name in tempFolder is the file CreatePageImage copies to the output.
                pdfRasterizer.DrawToImage(tempFolder + System.IO.Path.DirectorySeparatorChar + ".tif", tiffImageFormat, imageSize);
#pragma warning restore CS0612 // Type or member is obsolete


                return 1;
            }
            catch (InvalidPasswordException invalidPasswordException)
            {
                if ((debugOutput & 0x100) != 0x0) Console.WriteLine(invalidPasswordException.Message);

                // This message prints whatever the debug flags hold.
                Console.WriteLine("Invalid Password-Please supply the correct password.");
                return 0;
            }
            catch (DocumentLoadException documentLoadException)
            {
                if ((debugOutput & 0x100) != 0x0) Console.WriteLine(documentLoadException.Message);
                return 0;
            }

        }

        /// <summary>
        /// Converts a PDF file into a multi-page tiff image.
        /// </summary>
        /// <param name="source">Specifies the source PDF file to convert to an image.</param>
        public static string ConvertToTiff(string source, string ownerPassword, string compression, int resolution)
        {
            // All pages go into one file whose path is returned; any exception, including a null
            // compression string, yields String.Empty instead.
            try
            {
                PdfRasterizer.AddLicense("LICENSE_KEY");

                // Load the source Pdf file.
                InputPdf inputPdf = new InputPdf(source, ownerPassword);

                // Create a PdfRasterizer object.
                PdfRasterizer pdfRasterizer = new PdfRasterizer(inputPdf);

                TiffImageFormat tiffImageFormat = null;

                // Lowercasing lets "Group4" or "LZW" match; text containing neither keyword leaves
                // the format null.
                compression = compression.ToLower();

                if (compression.Contains("group4"))
                {
                    var tiffColorFormat = new TiffMonochromeColorFormat(TiffMonochromeCompressionType.Group4, DitheringAlgorithm.FloydSteinberg, 50);
                    tiffImageFormat = new TiffImageFormat(tiffColorFormat);
                }
                else if (compression.Contains("lzw"))
                {
                    tiffImageFormat = TiffImageFormat.TiffLzwRgb;
                }


                ImageSize imageSize = null;
                // Only 72, 96, 150, 300 and 600 map to a size; any other value, such as 200,
                // leaves imageSize null.
                if (resolution > 96)
                {
                    switch (resolution)
                    {
                        case 150:
                            imageSize = ImageSize.Dpi150;
                            break;
                        case 300:
                            imageSize = ImageSize.Dpi300;
                            break;
                        case 600:
                            imageSize = ImageSize.Dpi600;
                            break;
                    }
                }
                else
                {
                    if (resolution == 96)
                        imageSize = ImageSize.Dpi96;
                    if (resolution == 72)
                        imageSize = ImageSize.Dpi72;

                }

                // The random file name keeps separate calls from writing to the same temp file,
                // which is left for the caller to remove.
                string tempTiffPath = System.IO.Path.GetTempPath() + System.IO.Path.GetRandomFileName() + "multipage.tiff";

                pdfRasterizer.DrawToMultiPageTiff(tempTiffPath, tiffImageFormat, imageSize);

                return tempTiffPath;
            }
            catch (PdfRasterizerException pdfRasterizerException)
            {
                Console.WriteLine(pdfRasterizerException.Message + Environment.NewLine + pdfRasterizerException.StackTrace);
                return String.Empty;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return String.Empty;
            }
        }

        #endregion PrivateFunctions
        #endregion MemberFunctions

        /// <summary>
        /// Bit flags: 0x100 prints exception messages and 0x40 keeps the stripped temp file.
        /// </summary>
        private int debugOutput;

        public int DebugOutput
        {
            set
            {
                this.debugOutput = value;
            }
        }

        /// <summary>
        /// TempFolder is kept in the options and has no default, so it must be set before
        /// CreatePageImage is called.
        /// </summary>
        public string TempFolder
        {
            get
            {
                return this.options.TempFolder;
            }
            set
            {
                this.options.TempFolder = value;
            }
        }

        public string ResourceFolder
        {
            get
            {
                return this.resourceFolder;
            }
            set
            {
                this.resourceFolder = value;
            }
        }

        /// <summary>
        /// Write-only, forwarded straight to the parser.
        /// </summary>
        public bool RemoveExistingText
        {
            set
            {
                options.ActiveParser.RemoveExistingText = value;
            }
        }

        public int MinResolution
        {
            get
            {
                return this.minResolution;
            }
            set
            {
                this.minResolution = value;
            }
        }

        public int MaxResolution
        {
            get
            {
                // MaxResolution and StartPage are kept in the shared options object rather than in
                // fields of their own.
                return this.options.MaxResolution;
            }
            set
            {
                this.options.MaxResolution = value;
            }
        }

        public int StartPage
        {
            get
            {
                return this.options.StartPage;
            }
            set
            {
                this.options.StartPage = value;
            }
        }

        /// <summary>
        /// Always reports false, and assigned values are discarded.
        /// </summary>
        public bool containsJBIG2 { 
            get
            {
                return false;
            }
            set
            {

            }
        }

        private string resourceFolder;
        /// <summary>
        /// Every constructor overwrites this default with its minResolution argument.
        /// </summary>
        private int minResolution = 200;
        private int endPage;
        /// <summary>
        /// Set by CreatePageImage and read by GeneratePageImage: true renders the stripped temp
        /// file's first page, false renders options.PageNumber of the source file.
        /// </summary>
        private bool usejbig2 = false;
        private Boolean _includeText = false;
        /// <summary>
        /// Shared holder for the parser, current page number, temp folder, start page, maximum
        /// resolution and owner password.
        /// </summary>
        private ProcessingOptions options = new ProcessingOptions();
    }
}
