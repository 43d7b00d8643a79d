/*
 * Turns each page of an input PDF into images, re-encodes them through ImageConverter and stamps
 * the results onto an output PDF, adding a text watermark afterwards when no license check passes.
 * ProcessDocument drives the per-page loop and calls ProcessInput once the stamper is closed.
 * ProcessInput reads a key from a file beside the assembly and tries CheckLicenseState, then
 * ApplyLicenseKey. Both license checks share the bit test in HasLicenseBit and append to the
 * static licenseDescription, which ProcessInput resets on each call.
 */
namespace App.Imaging
{
    using Welsavex.PDF.Compressor;
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using System;
    using System.IO;

    internal sealed class Watermarker
    {
        /// <summary>
        /// Shared by every license path: ProcessInput overwrites it at the start of each check, and
        /// the two license methods only append to it.
        /// </summary>
        private static string licenseDescription = FileComparer.Utilities.DecodeString(null, 2, 1950338472);

        /// <summary>
        /// Returns true only when the whole run, including any watermarking, completes without an
        /// exception; any exception is caught below and yields false. quality, foregroundFactor and
        /// backgroundFactor go straight to the ImageConverter's MRC settings.
        /// </summary>
        internal static bool ProcessDocument(string inputPath, string outputPath, string workingDirectory, bool showConfig, int quality, int foregroundFactor, int backgroundFactor)
        {
            bool isSuccessful = false;
            try
            {
                if (showConfig)
                {
                    PageImageConverter.LogAndDeleteFile(string.Concat(new object[]
                    {
                        FileComparer.Utilities.DecodeString(null, 3, 1950338274),
                        inputPath,
                        FileComparer.Utilities.DecodeString(null, 7, 1950338202),
                        outputPath,
                        FileComparer.Utilities.DecodeString(null, 5, 1950338200),
                        workingDirectory,
                        FileComparer.Utilities.DecodeString(null, 2, 1950338207),
                        showConfig,
                        FileComparer.Utilities.DecodeString(null, 8, 1950338200)
                    }), 'ξ', 'Ώ');
                }

                // pageStamper.CurrentPage serves as the page count: it is passed to the page
                // converter and is the loop's upper bound.
                PdfPageStamper pageStamper = new PdfPageStamper(inputPath, outputPath);
                ImageConverter imageConverter = new ImageConverter();
                PageImageConverter pageConverter = new PageImageConverter(inputPath, 1, pageStamper.CurrentPage, workingDirectory, showConfig);
                imageConverter.MrcForegroundFactor = foregroundFactor;
                imageConverter.MrcBackgroundFactor = backgroundFactor;
                imageConverter.MrcQuality = quality;

                if (showConfig)
                {
                    PageImageConverter.LogAndDeleteFile(pageStamper.CurrentPage + FileComparer.Utilities.DecodeString(null, 8, 1950338204), 'Ë', 'ú');
                }

                // Pages are 1-based, so a stamper reporting 3 pages processes i = 1, 2 and 3.
                for (int i = 1; i <= pageStamper.CurrentPage; i++)
                {
                    // The page image path is the working directory and page number joined with no
                    // separator. ConvertPage may replace it through ref, and the failure message
                    // below prints the final value.
                    string imagePath = workingDirectory + i + FileComparer.Utilities.DecodeString(null, 0, 1950338180);
                    if (pageConverter.ConvertPage(i, ref imagePath))
                    {
                        PageImageConverter.LogAndDeleteFile(FileComparer.Utilities.DecodeString(null, 7, 1950338234) + i, 'ʅ', 'ʴ');
                        // The returned imageType picks what is stamped onto page i below: 1 adds
                        // one image, while 2 and 3 add a masked image built from differently named
                        // files.
                        int imageType = imageConverter.ConvertImage(imagePath, workingDirectory, showConfig);
                        if (showConfig)
                        {
                            PageImageConverter.LogAndDeleteFile(string.Concat(new object[]
                            {
                                FileComparer.Utilities.DecodeString(null, 4, 1950338213),
                                imagePath,
                                FileComparer.Utilities.DecodeString(null, 6, 1950338203),
                                i,
                                FileComparer.Utilities.DecodeString(null, 1, 1950338204),
                                showConfig,
                                FileComparer.Utilities.DecodeString(null, 5, 1950338888),
                                imageType
                            }), 'ϖ', 'ϧ');
                        }

                        // With SkipContent set, only types 2 and 3 change the page, so a type 1
                        // result leaves the original page content in place.
                        if (FileComparisonRunner.SkipContent)
                        {
                            if (imageType == 2 || imageType == 3)
                            {
                                // Image names are collected for the page before any image is added
                                // to it, in both branches.
                                pageStamper.CollectImageNames(i);
                                switch (imageType)
                                {
                                    case 2:
                                        pageStamper.AddMaskedImage(workingDirectory + i, FileComparer.Utilities.DecodeString(null, 1, 1950338942), FileComparer.Utilities.DecodeString(null, 6, 1950338925), FileComparer.Utilities.DecodeString(null, 8, 1950338921), i);
                                        break;
                                    case 3:
                                        pageStamper.AddMaskedImage(workingDirectory + i, FileComparer.Utilities.DecodeString(null, 8, 1950338935), FileComparer.Utilities.DecodeString(null, 6, 1950338925), FileComparer.Utilities.DecodeString(null, 2, 1950338915), i);
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Any positive type collects names, but only 1, 2 and 3 add an image,
                            // so a type above 3 collects names and adds nothing.
                            if (imageType > 0)
                            {
                                pageStamper.CollectImageNames(i);
                            }

                            switch (imageType)
                            {
                                case 1:
                                    pageStamper.AddImageToPage(workingDirectory + i + FileComparer.Utilities.DecodeString(null, 5, 1950338842), i);
                                    break;
                                case 2:
                                    pageStamper.AddMaskedImage(workingDirectory + i, FileComparer.Utilities.DecodeString(null, 1, 1950338942), FileComparer.Utilities.DecodeString(null, 6, 1950338925), FileComparer.Utilities.DecodeString(null, 8, 1950338921), i);
                                    break;
                                case 3:
                                    pageStamper.AddMaskedImage(workingDirectory + i, FileComparer.Utilities.DecodeString(null, 2, 1950338834), FileComparer.Utilities.DecodeString(null, 6, 1950338925), FileComparer.Utilities.DecodeString(null, 6, 1950338919), i);
                                    break;
                            }
                        }

                        // With showConfig on, the intermediate page files stay in the working
                        // directory. This path puts a directory separator between the directory
                        // and the page number, unlike imagePath above.
                        if (!showConfig)
                        {
                            DeletePageFiles(workingDirectory + Path.DirectorySeparatorChar + i);
                        }
                    }
                    else if (showConfig)
                    {
                        Console.WriteLine(string.Concat(new object[]
                        {
                            FileComparer.Utilities.DecodeString(null, 5, 1950338825),
                            i,
                            FileComparer.Utilities.DecodeString(null, 7, 1950338861),
                            imagePath
                        }));
                    }
                }

                // The stamper must be closed before AddWatermark reopens outputPath with its own
                // PdfReader and then replaces the file.
                pageStamper.ClosePdfStamper();
                // A false result from the license check triggers the console message and the
                // watermark on the finished output.
                if (!ProcessInput())
                {
                    Console.WriteLine(FileComparer.Utilities.DecodeString(null, 6, 1950338853) + outputPath);
                    AddWatermark(outputPath, FileComparer.Utilities.DecodeString(null, 5, 1950339021));
                }

                isSuccessful = true;
            }
            catch (Exception exception)
            {
                if (showConfig)
                {
                    Console.WriteLine(exception.Message);
                }
            }

            return isSuccessful;
        }

        /// <summary>
        /// Removes each of the page's named intermediate files in turn. Each delete is guarded on
        /// its own, so one failure does not stop the rest.
        /// </summary>
        private static void DeletePageFiles(string pagePath)
        {
            DeletePageFile(pagePath + FileComparer.Utilities.DecodeString(null, 6, 1950339062));
            DeletePageFile(pagePath + FileComparer.Utilities.DecodeString(null, 4, 1950338939));
            DeletePageFile(pagePath + FileComparer.Utilities.DecodeString(null, 3, 1950338835));
            DeletePageFile(pagePath + FileComparer.Utilities.DecodeString(null, 7, 1950338918));
            DeletePageFile(pagePath + FileComparer.Utilities.DecodeString(null, 7, 1950338924));
        }

        /// <summary>
        /// Every exception is swallowed, so a file that cannot be removed never ends the page loop
        /// in ProcessDocument.
        /// </summary>
        private static void DeletePageFile(string path)
        {
            try
            {
                if (FileCompareHelper.IsExistingPath(path, 424, 443))
                {
                    PageImageConverter.LogAndDeleteFile(path, 'ǿ', 'Ǎ');
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the stamped copy to filePath plus a suffix, then deletes the original and moves
        /// the copy into its place. An exception skips the catch and reaches the caller once
        /// finally has run.
        /// </summary>
        public static bool AddWatermark(string filePath, string watermarkText)
        {
            bool isSuccessful;
            FileInfo fileInfo = new FileInfo(filePath);
            PdfReader pdfReader = new PdfReader(fileInfo.FullName);
            string FilePath = filePath + FileComparer.Utilities.DecodeString(null, 1, 1950339048);
            System.IO.MemoryStream mss = new MemoryStream();
            try
            {
                PdfStamper pdfStamper = new PdfStamper(pdfReader, new FileStream(FilePath, FileMode.OpenOrCreate));
                int i = 1;
                while (i <= pdfReader.NumberOfPages)
                {
                    // The page size is taken with rotation applied, so for a rotated page the
                    // centre uses the width and height as displayed.
                    Rectangle size_rect = pdfReader.GetPageSizeWithRotation(i);
                    PdfContentByte pdfContentByte = pdfStamper.GetOverContent(i);
                    pdfContentByte.BeginText();

                    BaseFont baseFont = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                    pdfContentByte.SetFontAndSize(baseFont, 40);

                    // The fill colour is full red with no green or blue.
                    pdfContentByte.SetRGBColorFill(255, 0, 0);

                    float Angle1;
                    // Both arguments are the page width, so Atan2(w, w) gives 45 degrees for any
                    // positive width. For example, w = 612 gives atan2(612, 612) = π/4, which is
                    // 45°. A zero width gives atan2(0, 0) = 0, so the text is not rotated.
                    Angle1 = (float)AngleInDegrees(size_rect.Width, size_rect.Width);
                    // Alignment 1 is iText's centre alignment, so the text is centred on the
                    // page's middle point.
                    pdfContentByte.ShowTextAligned(1, watermarkText, size_rect.Width / 2f, size_rect.Height / 2f, Angle1);
                    pdfContentByte.EndText();
                    i++;
                }
                // Flattening turns form fields into fixed page content in the stamped output.
                pdfStamper.FormFlattening = true;
                pdfStamper.Close();
                File.Delete(filePath);
                File.Move(FilePath, filePath);
                isSuccessful = true;
            }
            finally
            {
                if (mss is MemoryStream)
                {
                    mss.Dispose();
                }
            }

            return isSuccessful;
        }

        /// <summary>
        /// Converts the Atan2 result from radians to degrees. The result lies in (-180, 180], with
        /// y first, as Math.Atan2 expects.
        /// </summary>
        public static double AngleInDegrees(double y, double x)
        {
            double radian;
            double result;
            radian = Math.Atan2(y, x);
            result = radian * (180.0 / Math.PI);

            return result;
        }

        /// <summary>
        /// Sets up the license manager with product index 3 and validates the key, then maps the
        /// returned status bits to a yes or no answer. Any of bits 8, 16, 32, 128 or 256 means no.
        /// Otherwise bit 4 means yes unless bit 64 is also set. Otherwise bit 2 means yes and
        /// appends to licenseDescription. Anything else means no.
        /// </summary>
        public static bool ApplyLicenseKey(string licenseKey)
        {
            bool isLicensed = false;
            int licenseType;
            licenseType = 0;
            IsLicense40.IsLicenseMgrClass licenseManager = new IsLicense40.IsLicenseMgrClass();
            FileCompareHelper.DefineLicenseProduct(licenseManager, 3, FileComparer.Utilities.DecodeString(null, 1, 1950338954), 3, 0, FileComparer.Utilities.DecodeString(null, 8, 1950338998), FileComparer.Utilities.DecodeString(null, 2, 1950338997), 92, 80);
            FileCompareHelper.ValidateLicenseKey(licenseManager, licenseKey, 212, 180);
            licenseType = CompressionHelper.GetLicenseStatus(licenseManager, 'ͫ', 778);
            // HasLicenseBit is true for every bit when licenseType is 0, so a zero status always
            // ends in this first branch and returns false.
            if (HasLicenseBit(licenseType, 8) || HasLicenseBit(licenseType, 16) || HasLicenseBit(licenseType, 32) || HasLicenseBit(licenseType, 256) || HasLicenseBit(licenseType, 128))
            {
                isLicensed = false;
            }
            else if (HasLicenseBit(licenseType, 4))
            {
                isLicensed = !HasLicenseBit(licenseType, 64);
            }
            else if (HasLicenseBit(licenseType, 2))
            {
                licenseDescription += FileComparer.Utilities.DecodeString(null, 5, 1950338635);
                isLicensed = true;
            }

            return isLicensed;
        }

        /// <summary>
        /// Does the same as ApplyLicenseKey but defines product index 4 with other parameters.
        /// ProcessInput calls it first.
        /// </summary>
        public static bool CheckLicenseState(string licenseKey)
        {
            bool isLicensed = false;
            int licenseType;
            licenseType = 0;
            IsLicense40.IsLicenseMgrClass licenseManager = new IsLicense40.IsLicenseMgrClass();
            FileCompareHelper.DefineLicenseProduct(licenseManager, 4, FileComparer.Utilities.DecodeString(null, 1, 1950338666), 3, 0, FileComparer.Utilities.DecodeString(null, 4, 1950338578), FileComparer.Utilities.DecodeString(null, 6, 1950338569), 604, 592);
            FileCompareHelper.ValidateLicenseKey(licenseManager, licenseKey, 946, 978);
            licenseType = CompressionHelper.GetLicenseStatus(licenseManager, 'š', 256);
            if (HasLicenseBit(licenseType, 8) || HasLicenseBit(licenseType, 16) || HasLicenseBit(licenseType, 32) || HasLicenseBit(licenseType, 256) || HasLicenseBit(licenseType, 128))
            {
                isLicensed = false;
            }
            else if (HasLicenseBit(licenseType, 4))
            {
                isLicensed = !HasLicenseBit(licenseType, 64);
            }
            else if (HasLicenseBit(licenseType, 2))
            {
                licenseDescription += FileComparer.Utilities.DecodeString(null, 1, 1950338599);
                isLicensed = true;
            }

            return isLicensed;
        }

        /// <summary>
        /// Is true when licenseType has no bits outside bit, or when every bit of bit is set in
        /// licenseType. Examples: (0, 8) is true because 0 &amp; 8 == 0; (4, 8) is false because 4
        /// &amp; 8 = 0, which is neither 4 nor 8; (6, 4) is true because 6 &amp; 4 = 4 == bit.
        /// </summary>
        private static bool HasLicenseBit(int licenseType, int bit)
        {
            if ((licenseType & bit) == licenseType)
            {
                return true;
            }

            if ((licenseType & bit) != bit)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true as soon as either license check passes. A missing license file, a failed
        /// check or an exception from a check returns false.
        /// </summary>
        public static bool ProcessInput()
        {
            ImageConverter imageConverter = new ImageConverter();
            string licenseKey = FileComparer.Utilities.DecodeString(null, 2, 1950338472);
            string directory = imageConverter.GetAssemblyDirectory();
            if (FileComparisonRunner.IsForced)
            {
                PageImageConverter.LogAndDeleteFile(FileComparer.Utilities.DecodeString(null, 0, 1950338810) + directory, 'ł', 'ų');
            }

            licenseDescription = FileComparer.Utilities.DecodeString(null, 1, 1950338795);
            // The license file name is appended straight to the assembly directory string.
            string licenseFilePath = directory + FileComparer.Utilities.DecodeString(null, 0, 1950338712);
            FileInfo licenseFile = new FileInfo(licenseFilePath);
            if (!licenseFile.Exists)
            {
                Console.WriteLine(FileComparer.Utilities.DecodeString(null, 2, 1950338740));
                return false;
            }

            StreamReader reader = licenseFile.OpenText();
            // An empty file makes ReadLine return null, and the Length check then throws outside
            // the try below. Called from ProcessDocument, that exception lands in its catch, so
            // ProcessDocument returns false.
            licenseKey = reader.ReadLine();
            // Longer lines lose their last 14 characters: a 44-character line becomes 30
            // characters, and a line of 30 or fewer is used whole.
            if (licenseKey.Length > 30)
            {
                licenseKey = licenseKey.Substring(0, licenseKey.Length - 14);
            }

            reader.Close();
            if (FileComparisonRunner.IsForced)
            {
                // Only the key's length is shown, as a row of asterisks.
                Console.WriteLine(FileComparer.Utilities.DecodeString(null, 1, 1950338691) + new string('*', licenseKey.Length));
            }

            try
            {
                // CheckLicenseState is tried first, and ApplyLicenseKey runs only when it returns
                // false.
                if (CheckLicenseState(licenseKey))
                {
                    return true;
                }

                if (ApplyLicenseKey(licenseKey))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + ex.StackTrace);
            }

            return false;
        }
    }
}
