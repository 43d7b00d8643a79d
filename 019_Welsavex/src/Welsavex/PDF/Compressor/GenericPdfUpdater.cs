/*
 * Rewrites a PDF page by page so that each page's images are replaced by compressed versions, then
 * marks the result when no license key validates. Compress builds a PdfUpdater that copies the
 * source to the destination, an ImageCompressor with the caller's MRC settings, and a page
 * extractor. For each page it rasterises the page to a temporary TIFF, asks the compressor which
 * encoding succeeded, removes the page's old images, places the new layers, and finally closes the
 * destination. Only after that does ValidateLicenseAutobahn read the key file and try two product
 * definitions; if both fail, WriteToPdf overlays red diagonal text and swaps the file in place.
 */
using System;
using System.Linq;
using System.Text;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.IO;
using System.Diagnostics;
using IsLicense40;
using Welsavex.PdfToImageDynamicRasterizer;

namespace Welsavex.PDF.Compressor
{
    internal class GenericPdfUpdater
    {
        public GenericPdfUpdater() {}

        /// <summary>
        /// Reset to a fixed label at the start of each ValidateLicenseAutobahn call, and appended
        /// to by whichever permanent-license branch succeeds.
        /// </summary>
        private static string LicenseCheck = "";

        /// <summary>
        /// Status bits read from the license manager's GetStatus. Each is a distinct power of two,
        /// so several can be set at once and each is tested with IsTrue.
        /// </summary>
        private const int LSF_PERMANENT_LICENSE = 2;
        private const int LSF_REGULAR_LICENSE = 4;
        private const int LSF_LICENSE_MISSING = 8;
        private const int LSF_PARSE_FAILED = 16;
        private const int LSF_INVALID_LICENSE = 32;
        private const int LSF_LICENSE_EXPIRED = 64;
        private const int LSF_DEMO_FEATURE = 128;
        private const int LSF_PRODUCT_BLACKLISTED = 256;

        /// <summary>
        /// companion method to IrisPdfUpdater.Compress, designed to work with both standalone and Server library PdfToImage OEM libraries.
        /// </summary>
        /// <param name="source">source Pdf</param>
        /// <param name="destination">destination Pdf</param>
        /// <param name="tempFolder">folder within which to write temporary images</param>
        /// <param name="debug">do we want stdout debug messages?</param>
        /// <returns></returns>
        internal static bool Compress(string source, string destination, string tempFolder, bool debug, int mrcq, int mrcf, int mrcb)
        {
            // Stays false unless the page loop, Close and any stamping all finish; any exception
            // is swallowed and printed only in debug mode.
            bool ret = false;

            try
            {
                if (debug)
                    System.Console.WriteLine("Compress(" + source + ", " + destination + ", " + tempFolder + ", " + debug + ")");

                // Opens the source and creates the destination at once; the destination is
                // complete only after Close below.
                PdfUpdater pdfUpdater = new PdfUpdater(source, destination);
                ImageCompressor imageCompressor = new ImageCompressor();
                // Covers pages 1 to NumberPages, the same range the loop walks.
                PdfImageExtractor pdfImageExtractor = new PdfImageExtractor(source, 1, pdfUpdater.NumberPages, tempFolder, debug);
                // These overwrite the values the ImageCompressor constructor read from
                // Properties.xml, so they must be set before CompressSinglePageImage is called.
                imageCompressor._mrcForegroundFactor = mrcf;
                imageCompressor._mrcBackgroundFactor = mrcb;
                imageCompressor._mrcQuality = mrcq;

                if (debug)
                    System.Console.WriteLine(pdfUpdater.NumberPages + " pages in PDF");

                //then we loop through each page, one at a time.
                for (int page = 1; page <= pdfUpdater.NumberPages; page++)
                {
                    //create a temporary filename to write the page to
                    string tempBitmapFileName = tempFolder + page + ".tif";

                    // The file name is passed by ref, so the extractor may change it; the changed
                    // name is what gets compressed or reported. A page that fails extraction keeps
                    // its original images.
                    if (pdfImageExtractor.ExtractPage(page, ref tempBitmapFileName))        //writes the passed page number to temp file (just one page)
                    {
                        System.Console.WriteLine("Compressing Page " + page);
                        // The result is 0 when nothing usable was made, 1 for JBIG2 only, 2 for
                        // MRC with a TIFF text layer, and 3 for MRC with a JBIG2 text layer.
                        int mycompression = imageCompressor.CompressSinglePageImage(tempBitmapFileName, tempFolder, debug);
                        if(debug)
                            System.Console.WriteLine("imageCompressor.Compress(" + tempBitmapFileName + ", " + page + ", " + debug + ") returned " + mycompression);

                        //place new image in PDF - we need to handle the sep fg/bg combination and send it down to a MRC
                        //or plain jbig w/o background if thats the byte from the C++ dll that was returned
                        //before we do this insertion, we need to kill the existing one.
                        if (Program._nojb2)
                        {
                            // In this mode a JBIG2-only result (1) has nothing to place, so the
                            // page keeps its original image; only MRC results reach
                            // KillExistingImages, since only they place a replacement.
                            if (mycompression == ImageCompressor.Compression_MRC || mycompression == ImageCompressor.Compression_MRC_Plus_JBIG2)
                            {
                                pdfUpdater.KillExistingImages(page);
                            }

                            switch (mycompression)
                            {
                                case ImageCompressor.Compression_MRC:
                                case ImageCompressor.Compression_MRC_Plus_JBIG2:
                                    // Both MRC codes use the TIFF text mask here, even when code 3
                                    // means a .jb2 text layer also exists.
                                    pdfUpdater.PlaceMrcImagesInPdf(tempFolder + page, "_text.tif", "_fg.jpg", "_bg.jpg", page);
                                    break;
                            }
                        }
                        else
                        {
                            // Any positive code means replacement images exist. For example, code
                            // 1 on page 3 removes page 3's images and then places the .jb2 built
                            // from tempFolder + "3".
                            if (mycompression > 0)
                            {
                                pdfUpdater.KillExistingImages(page);
                            }

                            switch (mycompression)
                            {
                                case ImageCompressor.Compression_JBIG2:
                                    pdfUpdater.PlaceSingleImageInPdf(tempFolder + page + ".jb2", page);
                                    break;
                                case ImageCompressor.Compression_MRC:
                                    pdfUpdater.PlaceMrcImagesInPdf(tempFolder + page, "_text.tif", "_fg.jpg", "_bg.jpg", page);
                                    break;
                                case ImageCompressor.Compression_MRC_Plus_JBIG2:
                                    // Code 3 uses the JBIG2 text layer as the mask instead of the
                                    // TIFF.
                                    pdfUpdater.PlaceMrcImagesInPdf(tempFolder + page, "_text.jb2", "_fg.jpg", "_bg.jpg", page);
                                    break;
                            }
                        }
                        //if debug is on we want to keep our intermediate images, if debug is off we delete them.
                        if (!debug)
                            DeleteIntermediateImages(tempFolder + Path.DirectorySeparatorChar + page);
                    }
                    else if (debug)
                        System.Console.WriteLine("Failed to extract page " + page + " to " + tempBitmapFileName);
                }
                // Must come before the license check, because WriteToPdf reads the finished
                // destination file and replaces it.
                pdfUpdater.Close();

                // Runs once per call, after all pages; a failed check still lets the method return
                // true once the stamp is written.
                if (!ValidateLicenseAutobahn())
                {
                    Console.WriteLine("Adding Evaluation Stamp " + destination);
                    GenericPdfUpdater.WriteToPdf(destination, "Welsavex Evaluation");
                }
                ret = true;
            }
            catch (Exception e)
            {
                if (debug)
                    System.Console.WriteLine(e.Message);
            }
            return ret;
        }

        /// <summary>
        /// after an image is added to a PDF, we should kill the intermediate source images unless debug mode is set
        /// </summary>
        /// <param name="source">filename root of all intermediate images</param>
        private static void DeleteIntermediateImages(string source)
        {
            DeleteFile(source + ".bmp");
            DeleteFile(source + "_text.tif");
            DeleteFile(source + "_text.jb2");
            DeleteFile(source + "_bg.jpg");
            DeleteFile(source + "_fg.jpg");
        }

        //wrapper method that deletes the file if it exists.
        private static void DeleteFile(string source)
        {
            try
            {
                if (File.Exists(source))
                    File.Delete(source);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Draws the given text on every page into sourceFileName + ".trial.pdf", then deletes the
        /// original and moves the temporary file to its name. The text is 40-point bold Helvetica
        /// in red, centred on the page and rotated along its diagonal. The method returns true or
        /// throws.
        /// </summary>
        public static bool WriteToPdf(string sourceFileName, string stringToWriteToPdf)
        {
            FileInfo fileInfo = new FileInfo(sourceFileName);
            PdfReader pdfReader = new PdfReader(fileInfo.FullName);
            string temp = sourceFileName + ".trial.pdf";
            using (var memoryStream = new MemoryStream())
            {
                FileStream stream = new FileStream(temp, FileMode.OpenOrCreate);
                PdfStamper pdfStamper = new PdfStamper(pdfReader, stream);
                for (int pageIndex = 1; pageIndex <= pdfReader.NumberOfPages; pageIndex++)
                {
                    Rectangle pageSize = pdfReader.GetPageSizeWithRotation(pageIndex);
                    PdfContentByte overContent = pdfStamper.GetOverContent(pageIndex);
                    overContent.BeginText();
                    BaseFont baseFont = BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, Encoding.ASCII.EncodingName, false);
                    overContent.SetFontAndSize(baseFont, 40);
                    // Full red with no green or blue.
                    overContent.SetRgbColorFill(255, 0, 0);
                    // Rotates the text by atan2(height, width). For a 612 x 792 page that is about
                    // 52.3 degrees, so the text runs from lower left to upper right.
                    var angle = (float)(GetHypotenuseAngleInDegreesFrom(pageSize.Height, pageSize.Width));
                    overContent.ShowTextAligned(Element.ALIGN_CENTER, stringToWriteToPdf, pageSize.Width / 2, pageSize.Height / 2, angle);
                    overContent.EndText();
                }
                // Flattening turns any form fields into fixed page content in the stamped copy.
                pdfStamper.FormFlattening = true;
                pdfStamper.Close();
                stream.Close();

                // The swap happens only after both the stamper and the file stream are closed, so
                // the temporary file is complete when it is moved.
                File.Delete(sourceFileName);
                File.Move(temp, sourceFileName);
                return true;
            }
        }

        /// <summary>
        /// Returns the angle of the point (adjacent, opposite) in degrees, from -180 to 180; for
        /// positive sides it lies between 0 and 90. For example, (1, 1) gives 45.
        /// </summary>
        public static double GetHypotenuseAngleInDegreesFrom(double opposite, double adjacent)
        {
            double angleInRadians = Math.Atan2(opposite, adjacent);
            double degreesPerRadian = 180.0 / Math.PI;
            return angleInRadians * degreesPerRadian;
        }
        /// <summary>
        /// handle validations for the Autobahn DX Server keys.
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public static bool ServerKeyValidate(string licenseKey)
        {
            bool ret = false;
            int licenseStatus = 0;

            // Each call uses a new manager: it defines the product, validates the key, then reads
            // the status bits.
            IsLicenseMgr isLicenseMgr = new IsLicenseMgrClass();
            isLicenseMgr.DefineProduct(3,
                "Autobahn DX Server",
                3,
                0,
                "dxsv",
                "{34C97619-9853-474F-9B52-8369E958DFFF}"
                );

            isLicenseMgr.ValidateLicense(licenseKey);
            licenseStatus = isLicenseMgr.GetStatus();
            // Any rejecting flag wins first. Otherwise a regular license passes unless the expired
            // flag is set, and failing that only the permanent flag gives true. The expired bit is
            // consulted only for regular licenses.
            if (IsTrue(licenseStatus, LSF_LICENSE_MISSING)
            || IsTrue(licenseStatus, LSF_PARSE_FAILED)
            || IsTrue(licenseStatus, LSF_INVALID_LICENSE)
            || IsTrue(licenseStatus, LSF_PRODUCT_BLACKLISTED)
            || IsTrue(licenseStatus, LSF_DEMO_FEATURE))
            {
                ret = false;
            }
            else if (IsTrue(licenseStatus, LSF_REGULAR_LICENSE))
            {
                if (IsTrue(licenseStatus, LSF_LICENSE_EXPIRED))
                {
                    ret = false;
                }
                else
                {
                    ret = true;
                }
            }
            else
            {
                if (IsTrue(licenseStatus, LSF_PERMANENT_LICENSE))
                {
                    // The only place this check adds to LicenseCheck.
                    LicenseCheck = LicenseCheck + "Server Permanent License";
                    ret = true;
                }
            }

            return ret;
        }
        /// <summary>
        /// handle validations for the Autobahn Network Server keys.
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public static bool NetWorkServerKeyValidate(string licenseKey)
        {
            bool ret = false;
            int licenseStatus = 0;

            // Follows the same rules as ServerKeyValidate against a second product definition,
            // appending its own label on a permanent license.
            IsLicenseMgr isLicenseMgr = new IsLicenseMgrClass();
            isLicenseMgr.DefineProduct(4,
                "Autobahn DX Network Server",
                3,
                0,
                "dxns",
                "{EDB698CE-A39B-4163-92EA-A0E383C47F2E}"
                );

            isLicenseMgr.ValidateLicense(licenseKey);
            licenseStatus = isLicenseMgr.GetStatus();
            if (IsTrue(licenseStatus, LSF_LICENSE_MISSING)
            || IsTrue(licenseStatus, LSF_PARSE_FAILED)
            || IsTrue(licenseStatus, LSF_INVALID_LICENSE)
            || IsTrue(licenseStatus, LSF_PRODUCT_BLACKLISTED)
            || IsTrue(licenseStatus, LSF_DEMO_FEATURE))
            {
                ret = false;
            }
            else if (IsTrue(licenseStatus, LSF_REGULAR_LICENSE))
            {
                if (IsTrue(licenseStatus, LSF_LICENSE_EXPIRED))
                {
                    ret = false;
                }
                else
                {
                    ret = true;
                }
            }
            else
            {
                if (IsTrue(licenseStatus, LSF_PERMANENT_LICENSE))
                {
                    LicenseCheck = LicenseCheck + "Network Server Permanent License.";
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// True when the AND of the two values equals either of them, that is, when one value's
        /// bits all lie within the other's. For example, status 68 (4 | 64) tested with 64 gives 64
        /// and so true; tested with 8 it gives 0, which equals neither, so false.
        /// </summary>
        private static bool IsTrue(int nVal1, int nVal2)
        {
            if (((nVal1 & nVal2) == nVal1) || ((nVal1 & nVal2) == nVal2))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Validate Autobahn License OEM version
        /// </summary>
        /// <returns></returns>
        public static bool ValidateLicenseAutobahn()
        {
            // Built only to find the application folder, but its constructor also parses
            // Properties.xml, so that file must be readable here as well.
            ImageCompressor imageCompressor = new ImageCompressor();
            string line = "";
            string appFolder = imageCompressor.GetApplicationFolder();
            if(Program._debug)
                Console.WriteLine("App Location=" + appFolder);
            LicenseCheck = "PDF Compression";
            // The key file is resolved relative to the parent of the application folder.
            string lfile = appFolder + "/../license/key.txt";
            FileInfo t = new FileInfo(lfile);
            if (t.Exists)
            {
                StreamReader sr = t.OpenText();
                // Only the first line of the file is used as the key.
                line = sr.ReadLine();
                // A line longer than 30 characters loses its last 14. For example, a 44-character
                // line keeps its first 30; a line of 30 or fewer is kept whole.
                if (line.Length > 30)
                {
                    line = line.Substring(0, line.Length - 14);
                }

                sr.Close();
                if (Program._debug)
                    Console.WriteLine("License Key Read");
            }
            else
            {
                // A missing key file returns false without trying either product, which leads
                // Compress to add the stamp.
                Console.WriteLine("Cannot Open Autobahn License Key File");
                return false;
            }
            try
            {
                // The network key is tried first and then the server key, and the first success
                // wins. An exception from the license manager is printed and counts as invalid.
                if (GenericPdfUpdater.NetWorkServerKeyValidate(line))
                {
                    return true;
                }

                if (GenericPdfUpdater.ServerKeyValidate(line))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
            return false;
        }
      
    }
}
