/*
 * Runs a command-line OCR converter. Settings come from the application config and the command
 * line, and a license check enables features. Each source image, or each rasterized PDF page, is
 * cleaned up, recognized by the IDRSNET reader and added to a shared formatter that later writes
 * PDF, DOCX, RTF, CSV, SpreadsheetML, HTML or text output. All state lives in static fields, so
 * call order matters: Main reads Debug, CheckIRIS must run before GetParameters, and the reader,
 * formatter and exporter are built before ProcessSource routes a file or folder to ProcessPdfFile
 * or ProcessImageFile. OutputFile writes the results and removes temporary data, and many failure
 * paths end the process directly with exit code 1 through ExitEnvironmentWithError.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Xml;
using IDRSNET;
using ceTe.DynamicPDF.Rasterizer;
using Welsavex.PdfToImageDynamicRasterizer;
using BitMiracle.LibTiff.Classic;
using System.Collections.Generic;
using O2S.Components.PDF4NET;
using O2S.Components.PDF4NET.Graphics;
using iTextSharp.text.pdf;
using O2S.Components.PDF4NET.Graphics.Fonts;
using O2S.Components.PDF4NET.PDFFile;

using IsLicense40;
using IDRSNET.Format;
using IDRSNET.Format.PDF;

using O2S.Components.PDF4NET.Graphics.Text;
using O2S.Components.PDF4NET.Graphics.Shapes;
using O2S.Components.PDF4NET.Graphics.Pens;
using O2S.Components.PDF4NET.PDFFormFilling;
using System.Windows.Forms;
using ImageFormat = System.Drawing.Imaging.ImageFormat;

namespace iris14
{
    /// <summary>
    /// Keeps every setting and working object in static fields shared by all methods. The one
    /// instance field, license, is used by the instance license methods, which run through the
    /// Program object created in Main.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Page cap for trial runs that ask for a non-PDF format. ProcessImageFile stops after this
        /// many pages when no PDF is requested. When a PDF is also requested, only objFormatTrial
        /// is capped at this count.
        /// </summary>
        private const Int32 TRIAL_PAGE_LIMIT = 3;
        private enum MessageTypes : int
        {
            PROCESSING,
            INFORMATION,
            WARNING,
            ERROR,
            FILE_ERROR,
            BANNER,
            CONVERSION_ERROR
        };

        /// <summary>
        /// OCR language codes handed to the OCRContext in Main. GetParameters fills the list from
        /// the comma-separated Language setting, or with the single code 0 when no Language is
        /// given. GetFont checks it for codes 47 to 50 to pick a CJK font.
        /// </summary>
        private static Int32Collection langs = new Int32Collection();

        /// <summary>
        /// Read from the Debug setting before anything else; any value other than 'false' turns it
        /// on. It adds console tracing and makes the cleanup steps guarded by !debug keep the
        /// temporary files and folder for inspection.
        /// </summary>
        private static Boolean debug = false;
        /// <summary>
        /// Parsed command-line switches. GetStringParameter lets a value here override the same key
        /// in the application settings.
        /// </summary>
        private static CommandLine.Utility.Arguments CommandLine = null;
        private static String OcrEngine = null;
        private static String Operation = null;
        private static String Source = null;
        /// <summary>
        /// 'folder' in any case processes every file in Source; any other value treats Source as a
        /// single file.
        /// </summary>
        private static String SourceType = "file";
        private static String Target = null;
        private static String Output = null;
        private static String OutputPrefix = "";
        /// <summary>
        /// Matched by substring, so a value such as 'pdf,txt' asks OutputFile for several formats
        /// in one run, and 'html' also matches 'htm'.
        /// </summary>
        private static String OutputType = "pdf";
        /// <summary>
        /// Replaced in Main by a 'resources' folder beside the executable. The ResourcesFolder
        /// setting can replace it again in GetParameters, but that runs after CheckIRIS has already
        /// handed the value to the OCR module setup.
        /// </summary>
        private static String ResourcesFolder = ".\\resource";
        private static Boolean AutoRotate = false;
        private static Boolean Deskew = false;
        private static Boolean CreateFolders = true;
        /// <summary>
        /// Strength for the basic despeckle step. It is applied only when above 0, and only to
        /// pages the engine reports as image type 1, just before the page image is saved.
        /// </summary>
        private static Int32 Despeckle = 0;
        private static Int32 Language = 0;
        private static Int32 WorkDepth = 128;
        /// <summary>
        /// Used in two places. ConvertTiffToJPEG caps it at 100 for the GDI+ encoder, and OutputPDF
        /// casts it to a byte as the image quality factor of non-MRC PDF output.
        /// </summary>
        private static Int32 JPEGQuality = 128;
        /// <summary>
        /// Quality passed when a colour page image is saved to itempFile for the formatter. Pages
        /// of image type 1 are saved with quality 0 instead.
        /// </summary>
        private static Int32 TempJPEGQuality = 128;
        /// <summary>
        /// Resolution for rasterizing PDF pages. GetParameters keeps only 150 or 300 and turns any
        /// other number into 200.
        /// </summary>
        private static Int32 DPI = 200;
        /// <summary>
        /// Policy for PDFs that already contain text. With null or 'ocr' the text check is skipped
        /// entirely. 'raise error', 'skip' and 'pass through' are handled in ProcessNonImagePdf,
        /// and an unknown value continues with OCR.
        /// </summary>
        private static String NonImagePDF = null;
        private static bool OnErrorContinue = false;
        private static String Layout = "standard";
        private static bool RemoveBlankPage = false;
        /// <summary>
        /// Blank-page sensitivity from 1 to 100, passed as a byte to IsBlank. GetParameters resets
        /// out-of-range settings to 1.
        /// </summary>
        private static int Sensitivity = 1;
        /// <summary>
        /// Selects IHQC PDF output in OutputPDF and hides the 'could not recognize' messages in the
        /// OCR fallback. GetParameters ends the run when it is set without IHQCEnabled, so
        /// OutputPDF only sees MRC together with IHQC.
        /// </summary>
        private static bool MRC = false;
        /// <summary>
        /// Quality level from 1 to 9, mapped to an IHQC quality factor in OutputPDF. The default 5,
        /// like any value without its own case, maps to the mid-high factor.
        /// </summary>
        private static Int32 IHQCQF = 5;
        private static Boolean NoOcr = false;
        /// <summary>
        /// Compression level for IHQC output. Values 2, 3 and 4 select their own setting; every
        /// other value, including the default 1, selects the fastest.
        /// </summary>
        private static Int32 IHQCLevel = 1;
        /// <summary>
        /// When set, a copy of the page is taken right after loading, before any cleanup step. That
        /// copy is rotated by the detected angle and saved as the page image, so the output shows
        /// the unprocessed scan while OCR works on the cleaned page.
        /// </summary>
        private static bool KeepOriginalImage = false;
        /// <summary>
        /// -1 means off. GetParameters parses the value through ToUInt32, so a user value is never
        /// negative, and the step only runs on pages of image type 1.
        /// </summary>
        private static int AdvancedDespeckle = -1;
        private static bool RemoveWhitePixels = false;
        private static bool Binarize = false;
        /// <summary>
        /// Brightness, Contrast, SmoothingLevel and Threshold feed the binarizer, which applies any
        /// value above -1. SmoothingLevel and Threshold start at 0, so their setters are called
        /// with at least 0 whenever binarization runs. Brightness and Contrast stay untouched until
        /// set.
        /// </summary>
        private static int Brightness = -1;
        private static int Contrast = -1;
        private static int SmoothingLevel = 0;
        private static int Threshold = 0;
        private static bool RemoveLines = false;
        /// <summary>
        /// Line-removal settings. Each stays -1 unless set, and only values above -1 are passed to
        /// the LineRemoval object before RemoveLines runs.
        /// </summary>
        private static int HorizontalCleanX = -1;
        private static int HorizontalCleanY = -1;
        private static int VerticalCleanX = -1;
        private static int VerticalCleanY = -1;
        private static int HorizontalDilate = -1;
        private static int VerticalDilate = -1;
        private static int HorizontalMaxGap = -1;
        private static int VerticalMaxGap = -1;
        private static int HorizontalMaxThickness = -1;
        private static int VerticalMaxThickness = -1;
        private static int HorizontalMinLength = -1;
        private static int VerticalMinLength = -1;
        private static bool RemoveDarkBorders = false;
        /// <summary>
        /// Target resolution for interpolation, -1 for off. A value below the page's own resolution
        /// only prints a warning, and the interpolation still runs.
        /// </summary>
        private static int Interpolation = -1;
        /// <summary>
        /// Passed to SetInterpolationMode. GetParameters accepts only 0 or 1 and otherwise leaves
        /// 1.
        /// </summary>
        private static int InterpolationMode = 1;
        /// <summary>
        /// Label built up by the license checks and printed only in debug mode.
        /// </summary>
        private static String LicenseCheck = "";
        private static bool IRISEnabled = false;
        private static bool AsianOCREnabled = false;
        private static bool IHQCEnabled = false;
        /// <summary>
        /// Text drawn on every page of trial PDF output. GetExtendedOCRLicenseStatus replaces it
        /// for each kind of trial key.
        /// </summary>
        private static string trialWatermark = "Examplesoft Extended OCR Trial ";
        /// <summary>
        /// Set by the license checks. Trial runs send PDF output through AddTrialWatermark and
        /// non-PDF output through objFormatTrial.
        /// </summary>
        private static bool isTrial = false;
        /// <summary>
        /// A single reader and image processor shared by all pages. Main creates them after
        /// CheckIRIS has set up the engine modules, and ProcessImageFile uses them for every page.
        /// </summary>
        private static IDRSNET.Reader _myReader;
        private static IDRSNET.ImgProcessor _myImgProcessor;
        private IsLicenseMgrClass license;
        /// <summary>
        /// Reset at the start of each ProcessImageFile call and set when a page in that call is
        /// blank. ProcessPdfFile reads it after each single-page call.
        /// </summary>
        private static bool isPageBlank = false;
        /// <summary>
        /// Set when ExtractImages is 'native'. For PDF sources the original PDF is kept and the
        /// recognized text is drawn under each page, instead of rebuilding the PDF from page
        /// images.
        /// </summary>
        private static bool isNative = false;
        /// <summary>
        /// 1-based numbers of the blank pages in the current PDF. OutputNativePDF removes those
        /// pages, and ProcessPdfFile ends with code 0 when every page is listed.
        /// </summary>
        private static List<int> blankPagesList = new List<int>();
        /// <summary>
        /// Maps a 1-based page number to its detected angle for native output. Only non-zero angles
        /// found with AutoRotate on are stored.
        /// </summary>
        private static Dictionary<int, int> pageAngleList = new Dictionary<int, int>();
        /// <summary>
        /// Angle reported by the reader for the latest page; each ProcessImageFile call resets it
        /// to 0.
        /// </summary>
        private static int angle = 0;
        /// <summary>
        /// Set by the 'skip' policy in folder mode so ProcessFolder moves on to the next file
        /// without output. ProcessFolder resets the flag when it sees it.
        /// </summary>
        private static bool skippedFile = false;

        /// <summary>
        /// Raw PDFVersion setting, compared case-insensitively with 'pdfa1b' and '1.4' to '1.7'.
        /// Any other value leaves version 1.4 in both PDF writers.
        /// </summary>
        private static string PDFVersion = "";

        /// <summary>
        /// Every path registered here is deleted by DeleteTemporaryFiles. The list keeps growing
        /// across files in folder mode; a path that is already gone is skipped by the File.Exists
        /// check in DeleteFile.
        /// </summary>
        private static List<String> tempFiles = new List<String>();
        /// <summary>
        /// Path of the export file for the current page, written by DoExport and then handed to
        /// AddPage. It is also reused briefly for converted TIFF pages, which are deleted right
        /// after loading.
        /// </summary>
        private static String tempFile = "";
        /// <summary>
        /// Path of the saved page image that AddPage pairs with tempFile.
        /// </summary>
        private static String itempFile = "";

        /// <summary>
        /// Collects every recognized page. ProcessFolder recreates it after each file, except for
        /// mergetifftopdf, where the pages of all files go into one output.
        /// </summary>
        private static Format2 objFormat;
        /// <summary>
        /// Exists only when isTrial is set and a non-PDF format is requested, and receives at most
        /// TRIAL_PAGE_LIMIT pages. In trial runs the non-PDF writers format from it instead of
        /// objFormat.
        /// </summary>
        private static Format2 objFormatTrial;
        /// <summary>
        /// Passed as the page collection argument to every Format call.
        /// </summary>
        private static IDRSNET.PageCollection colPages; 
        /// <summary>
        /// Current page. ProcessImageFile replaces it with a new Page on each loop pass and
        /// disposes it after export.
        /// </summary>
        private static IDRSNET.Page aPage = null;
        /// <summary>
        /// Created once in Main and reused for every page to write the recognition result to
        /// tempFile.
        /// </summary>
        private static IDRSNET.Export anExport = null;
        /// <summary>
        /// True when OutputType names any non-PDF format. It decides whether objFormatTrial is
        /// created, whether the trial page cap applies, and whether native runs still add pages to
        /// objFormat.
        /// </summary>
        private static bool HasMoreOutputFormats = false;

        //ExtractImages CheckBox
        private static List<NativePage> nativePagesList;

        //Temporary Directory
        private static String TempFolder = null;

        //Auto difference between bitonal color pages
        private static bool FirstPageIsColour = false;

        /// <summary>
        /// Properties of the current TIFF page as read by GetTiffInfo. ConvertTiffToJPEG and
        /// SaveAsBitonal rely on them, so GetTiffInfo must run for the same page first.
        /// </summary>
        private static int TiffWidth = 0;
        private static int TiffHeight = 0;
        private static int TiffXRes = 0;
        private static int TiffYRes = 0;
        private static string TiffCodec = string.Empty;
        private static short TiffBpp = 0;
        private static short TiffSpp = 0;
        /// <summary>
        /// Decides the palette order in SaveAsBitonal; it starts at min-is-white.
        /// </summary>
        private static Photometric TiffPhotometric = Photometric.MINISWHITE;
        /// <summary>
        /// Chooses the loading path for TIFF pages in ProcessImageFile and decides whether Binarize
        /// runs on a page.
        /// </summary>
        private static bool IsBitonal = false;
        /// <summary>
        /// Set when either resolution tag is missing or zero. It forces a bitonal page through
        /// SaveAsBitonal, so the 200-dpi fallback is written into the image the engine loads.
        /// </summary>
        private static bool HasNoResolution = false;

        #region Main
        /// <summary>
        /// Runs the whole conversion and sets the exit code: 0 after a normal run, 1 when an
        /// exception reaches this method. Other exit paths call Environment.Exit directly.
        /// </summary>
        private static void Main(string[] args)
        {
            // Registers the PDF4NET serial before any PDF4NET document is created.
            O2S.Components.PDF4NET.PDFFile.PDFFile.SerialNumber = "YOUR_PDF4NET_SERIAL_NUMBER";
            try
            {
                // An instance is needed only for the license methods, which are instance members.
                Program program = new Program();

                // LibTiff errors are printed but its warnings are suppressed. Standard error is
                // sent to standard output, so every message ends up in one stream.
                TiffErrorHandler.EnableErrorOutput = true;
                TiffErrorHandler.EnableWarningOutput = false;
                Console.SetError(Console.Out);

                // CodeBase is a file URI, so it goes through Uri to get a local file path.
                string appDir = System.Reflection.Assembly.GetAssembly(program.GetType()).CodeBase.ToString();
                string appPath = new Uri(appDir).LocalPath;

                // Replace is case-sensitive and removes the executable name wherever it appears;
                // for example C:\app\extendedocr.exe gives C:\app\resources.
                ResourcesFolder = appPath.Replace("extendedocr.exe", "") + "resources";

                CommandLine = new CommandLine.Utility.Arguments(args);

                string s = "";
                // Debug is read first because CheckIRIS, ValidateLicense and GetParameters print
                // extra lines when it is on.
                s = GetStringParameter("Debug");
                if (s != null)
                {
                    if (s.ToLower() == "false") debug = false; else debug = true;
                }
                if (debug) Console.WriteLine("Debug=" + debug);

                // CheckIRIS must run before GetParameters, because the Language, MRC and
                // PDFVersion checks there read AsianOCREnabled and IHQCEnabled, which the license
                // check sets.
                CheckIRIS(program);
                GetParameters();

                // Set before ProcessPdfFile opens any PDF through PDFTech.
                PDFTech.PDFDocument.License = "YOUR_PDFTECH_LICENSE";
                // Times the whole run; the printed total shows minutes, seconds and milliseconds.
                IDRSNET.Stopwatch swDoc = new IDRSNET.Stopwatch();
                swDoc.Start(false);

                // The reader's context is built from langs, so GetParameters must have filled it
                // by now.
                IDRSNET.OCRContext ocrContext = new IDRSNET.OCRContext(langs);

                _myReader = new IDRSNET.Reader();
                _myReader.SetOCRParameters(ocrContext);
                _myReader.SetBinarizationParameters(true, false, true);
                // Orientation detection is switched on only with AutoRotate. ReadFmt and Analyze
                // then report the page angle used for rotation later.
                if (AutoRotate)
                    _myReader.SetOrientationDetectionParameters(true, true);
                 
                _myImgProcessor = new IDRSNET.ImgProcessor();

                // The formatter, first page object, page collection and exporter are created once
                // here. ProcessImageFile and ProcessFolder later replace aPage and objFormat.
                objFormat = new IDRSNET.Format.Format2();
                aPage = new IDRSNET.Page();
                colPages = new IDRSNET.PageCollection();
                anExport = new Export(2);
                
                // These substring tests match the ones in OutputFile, so any format OutputFile
                // would write besides PDF sets this flag.
                HasMoreOutputFormats = OutputType.ToLower().Contains("docx")
                                        || OutputType.ToLower().Contains("rtf")
                                        || OutputType.ToLower().Contains("csv")
                                        || OutputType.ToLower().Contains("sml")
                                        || OutputType.ToLower().Contains("htm")
                                        || OutputType.ToLower().Contains("txt");

                // objFormatTrial is created only here and in ProcessFolder, under the same
                // condition. The non-PDF writers run only when HasMoreOutputFormats holds, so
                // objFormatTrial exists whenever they need it.
                if (isTrial && HasMoreOutputFormats)
                {
                    objFormatTrial = new IDRSNET.Format.Format2();
                }

                // The list is created only for native runs, and ProcessPdfFile, ProcessImageFile
                // and OutputNativePDF touch it only then.
                if (isNative)
                    nativePagesList = new List<NativePage>();

                // Does all reading, recognition and output; most outcomes end the process inside
                // it.
                ProcessSource();

                swDoc.Stop();

                int nHour = 0, nMin = 0, nSec = 0, nMilli = 0;
                swDoc.GetElapsedTime(ref nHour, ref nMin, ref nSec, ref nMilli);
                Console.WriteLine("Total elapsed time: " + nMin + "m " + nSec + "s " + nMilli + "ms");

                // Environment.Exit skips the finally block below, so on success cleanup relies on
                // OutputFile having already removed the temporary data.
                Environment.Exit(0);

            }
            catch (IDRSNET.IDRSException idrsEx)
            {
                string temp = IDRSErrors.GetErrorMessage(idrsEx.IDRSErrorCode);
                Environment.ExitCode = 1;
                // Error code 1101 gets a note about language combinations the engine cannot load
                // together. Other engine errors print the source file, line and code carried by
                // the exception.
                if (idrsEx.IDRSErrorCode == 1101)
                {
                    Console.WriteLine("Please note that Asian languages can't be mixed. iDRS can't load more than one asian language at a time.");
                    Console.WriteLine("Likewise, French and Russian can't be mixed.");
                }
                else
                {
                    Console.Error.WriteLine("Source:" + idrsEx.IDRSSourceFile);
                    Console.Error.WriteLine("Line:" + idrsEx.IDRSSourceLine);
                    Console.Error.WriteLine("Code:" + idrsEx.IDRSErrorCode);
                }
            }
            catch (Exception ex)
            {
                // Any other exception prints its message and stack trace and sets exit code 1.
                Console.WriteLine("Error: " + ex.Message + ex.StackTrace);
                Environment.ExitCode = 1;
            }
            finally
            {
                // Runs only when an exception reached Main; debug runs keep the temporary data for
                // inspection.
                if (!debug)
                {
                    DeleteTemporaryFiles();
                    DeleteTemporaryFolder();
                }
            }
        }
        #endregion

        #region ProcessSource
        /// <summary>
        /// Checks for Target or creates it, then sends Source to ProcessFolder or, for a single
        /// file, to the PDF or image path and writes its output. Every failure here ends the
        /// process with code 1.
        /// </summary>
        private static void ProcessSource()
        {
            if (!Directory.Exists(Target))
            {
                // CreateDirectory also creates any missing parent folders, so a nested Target
                // works in one call.
                if (CreateFolders)
                    Directory.CreateDirectory(Target);
                else
                {
                    Console.WriteLine("The specified Target: " + Target + " does not exist. Please specify a valid Target or set the switch /createfolders=true to create folders automatically.");
                    ExitEnvironmentWithError();
                }
            }

            if (SourceType.ToLower() == "folder")
            {
                if (Directory.Exists(Source))
                    ProcessFolder();

                else { Console.WriteLine("Folder " + Source + " does not exist."); ExitEnvironmentWithError(); }
            }
            else
            {
                if (File.Exists(Source))
                {
                    // Only the operation 'ocrimagepdf' treats a single file as a PDF; every other
                    // operation treats it as a TIFF or JPEG image.
                    if (Operation == "ocrimagepdf")
                    {
                        ProcessPdfFile();
                        OutputFile();
                    }
                    else
                    {
                        try
                        {
                            ProcessImageFile(Source, false);
                            // An image that yields no pages, such as an unreadable file or one
                            // whose pages are all blank, ends with an error instead of writing an
                            // empty document.
                            if (objFormat.GetPageCount() > 0)
                                OutputFile();
                            else
                                ExitEnvironmentWithError();
                        }
                        catch (IDRSNET.IDRSException idrsEx)
                        {
                            string temp = IDRSErrors.GetErrorMessage(idrsEx.IDRSErrorCode);
                            Console.WriteLine("Could not process " + Source);

                            if (debug)
                                Console.WriteLine(idrsEx.Message + " " + idrsEx.StackTrace);

                            ExitEnvironmentWithError();
                        }
                    }
                }
                else
                {
                    Console.WriteLine("File " + Source + " does not exist");
                    ExitEnvironmentWithError();
                }
            }
        }

        #endregion

        #region SourceType = Folder
        /// <summary>
        /// Processes every file directly inside Source, without searching subfolders, in the order
        /// GetFiles returns them. For most operations each file gets its own output named after it.
        /// mergetifftopdf instead collects the pages of all files into one document, which is
        /// written after the loop.
        /// </summary>
        private static void ProcessFolder()
        {
            FileInfo[] theFiles = null;

            try
            {
                DirectoryInfo di = new DirectoryInfo(Source);
                theFiles = di.GetFiles("*.*");
                // An empty folder ends the run with code 1.
                if (theFiles.Length == 0)
                {
                    Console.WriteLine("No files found in folder: " + Source);
                    ExitEnvironmentWithError();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Could not get folder contents - " + Source);
                Console.WriteLine(ex.Message);
                ExitEnvironmentWithError();
            }

            foreach (FileInfo fi in theFiles)
            {
                try
                {
                    if (Operation == "ocrimagepdf")
                    {
                        // ProcessPdfFile reads the PDF path from Source, so it is overwritten for
                        // each file. The 'pass through' policy and the messages then also use this
                        // per-file path.
                        Source = fi.FullName;
                        ProcessPdfFile();
                        // A file skipped by the 'skip' policy has produced no pages, so output and
                        // the formatter reset are skipped too.
                        if (skippedFile) { skippedFile = false; continue; }
                    }
                    else
                    {
                        // Image files pass their own path; Source stays the folder path here.
                        ProcessImageFile(fi.FullName, false);
                    }

                    if (Operation != "mergetifftopdf")
                    {
                        // The prefix keeps per-file outputs apart: scan1.tif with Output 'out' and
                        // PDF output becomes Target\scan1_out.pdf.
                        OutputPrefix = Path.GetFileNameWithoutExtension(fi.Name) + "_";
                        OutputFile();
                        // A fresh formatter for each file keeps one file's pages out of the next
                        // file's output.
                        objFormat.Dispose();
                        objFormat = new IDRSNET.Format.Format2();

                        if (isTrial && HasMoreOutputFormats)
                        {
                            if (objFormatTrial != null ) objFormatTrial.Dispose();
                            objFormatTrial = new IDRSNET.Format.Format2();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception stops the whole folder run with code 1, so later files are not
                    // processed.
                    Console.WriteLine("Could not process " + fi.FullName);                    
                    
                    if (debug)
                        Console.WriteLine(ex.Message + " " + ex.StackTrace);

                    if (Operation == "mergetifftopdf")
                        Console.WriteLine("The folder " + Source + " has corrupt image files");

                    ExitEnvironmentWithError();
                }
            }

            // In merge mode OutputPrefix is still empty, so the merged file is named from Output
            // alone.
            if (Operation == "mergetifftopdf")
            {
                if (objFormat.GetPageCount() > 0)
                    OutputFile();
                else
                    ExitEnvironmentWithError();
            }
        }
        #endregion

        /// <summary>
        /// Decides what happens to a PDF that already has text. It returns true to go on with OCR
        /// and false to stop processing this file, and some policies end the process instead of
        /// returning. Text is extracted from all pages, and an empty result means the PDF is
        /// image-only, which always continues.
        /// </summary>
        private static bool ProcessNonImagePdf(int pageCount, PDFTech.PDFOperation operation)
        {
            string strText = operation.ExtractText(1, pageCount, PDFTech.LayoutType.AsIs);
            if (strText == "")
                return true;
            else
            {
                // NonImagePDF is not null here, because ProcessPdfFile checks it before calling.
                switch (NonImagePDF.ToLower())
                {
                    case "ocr":
                        // "skip" ends the process with code 0 for a single file and moves on to
                        // the next file in folder mode. "pass through" ends the whole process with
                        // code 0, and "raise error" ends it with code 1, so in folder mode the
                        // remaining files are never processed.
                        return true;                       
                    // Both branches end the process with code 1; OnErrorContinue only changes the
                    // message printed.
                    case "raise error":
                        Console.WriteLine("Error: " + Source + "  is not an image-only PDF file");
                        if (OnErrorContinue == false)
                        {
                            Console.WriteLine("You can process this file by choosing 'Ocr' instead of 'Raise Error' from the Non-Image PDFs dropdown");
                            ExitEnvironmentWithError();
                            return false;
                        }
                        else
                        {
                            Console.WriteLine("OnErrorContinue = true: Skipping file processing");
                            ExitEnvironmentWithError();
                            return false;
                        }
                    // In single-file mode this ends the process with code 0 and no output. In
                    // folder mode the flag makes ProcessFolder move on without output.
                    case "skip":
                        Console.WriteLine("Skip: " + Source + " is not an image-only PDF file, skipping file processing");
                        if (SourceType.ToLower() != "folder")
                            Environment.Exit(0);
                        skippedFile = true;
                        return false;
                    case "pass through":
                        // The copy is named from Output alone, without the per-file prefix that
                        // OutputFile uses. The '.pdf' test is case-sensitive: 'out' gives
                        // Target\out.pdf, 'out.pdf' is kept as it is, and 'out.PDF' becomes
                        // Target\out.PDF.pdf.
                        string targetPdf = Target + "\\" + Output;
                        if (Output.Length <= 4)
                            targetPdf = Target + "\\" + Output + ".pdf";
                        if (Output.Length > 4 && Output.Substring(Output.Length - 4) != ".pdf")
                            targetPdf = Target + "\\" + Output + ".pdf";

                        Console.WriteLine("Pass Through: " + Source + " is not an image-only PDF file, copying to " + targetPdf);
                        try
                        {
                            // Overwrites any existing file of the same name.
                            File.Copy(Source, targetPdf, true);
                        }
                        catch (Exception)
                        {
                            Console.WriteLine("Could not copy " + targetPdf);
                            ExitEnvironmentWithError();
                        }
                        Console.WriteLine("Completed copying file " + targetPdf);
                        Environment.Exit(0);
                        return false;
                    default:
                        return true;
                }
            }
        }

        #region PDF file input
        /// <summary>
        /// Rasterizes each page of the PDF in Source to a TIFF in the temporary folder and runs it
        /// through ProcessImageFile. That call adds the recognized page to the formatter or, in
        /// native mode, to nativePagesList. Blank pages and rotation angles are recorded for
        /// OutputNativePDF, and the process ends on any failure or when every page is blank.
        /// </summary>
        private static void ProcessPdfFile()
        {
            // The page range always covers the whole document; toPage is replaced below by the
            // page count.
            int fromPage = 1;
            int toPage = 0;
            int extractWidth = 200;
            int extractHeight = 500;
            bool forceJPEG = true;

            // The per-document lists are cleared so that pages of a previous file in folder mode
            // do not leak into this one.
            aPage = new IDRSNET.Page();
            blankPagesList.Clear();
            pageAngleList.Clear();
            if (isNative)
                nativePagesList.Clear();
            PdfReader reader = null;
            PDFTech.PDFOperation pdfOperation = null;
            try
            {
                // PDFTech is tried first, and iTextSharp is only a fallback for the page count.
                // When only iTextSharp can open the file, no PDFTech operation exists for the text
                // check below.
                pdfOperation = new PDFTech.PDFOperation(Source, "");
                toPage = pdfOperation.GetPageCount();
            }
            catch (Exception)
            {
                try
                {
                    reader = new PdfReader(Source);
                    toPage = reader.NumberOfPages;
                }
                catch (Exception)
                {
                    Console.WriteLine("Could not read file " + Source);
                    ExitEnvironmentWithError();
                }
                finally
                {
                    reader.Close();
                    reader = null;
                }
            }

            // A count of zero from either reader ends the run with code 1.
            if (toPage == 0)
            {
                Console.WriteLine("This document does not have any pages");
                ExitEnvironmentWithError();
            }


            // The text check needs the PDFTech operation, so a file only iTextSharp could open
            // ends with code 1 under any policy other than 'ocr'.
            if (NonImagePDF != null && NonImagePDF.ToLower() != "ocr")
            {
                if (pdfOperation == null)
                {
                    Console.WriteLine("Could not read file " + Source);
                    ExitEnvironmentWithError();
                }

                // A false result means the file is skipped in folder mode; the other policies that
                // stop processing have already ended the process.
                if (!ProcessNonImagePdf(toPage, pdfOperation))
                {
                    if (pdfOperation != null)
                    {
                        pdfOperation.Close();
                    }
                    return;
                }
            }
            if (pdfOperation != null)
            {
                pdfOperation.Close();
            }

            // The temporary folder must exist before the rasterizer uses its extract subfolder and
            // pages are written to source_tiff.
            ConfigureTempFolder();

            Generator dynamicRasterizer = new Generator(Source, fromPage, toPage, extractWidth, extractHeight, forceJPEG);
            dynamicRasterizer.TempFolder = Path.Combine(TempFolder, "extract");
            dynamicRasterizer.DebugOutput = 0;
            dynamicRasterizer.RemoveExistingText = false;

            Console.WriteLine("Loading..." + Source + " (" + toPage + ") pages");

            bool hasError = false;
            try
            {
                // For PDF sources this only prints the notice; the page cap itself is applied
                // through objFormatTrial.
                if (isTrial && HasMoreOutputFormats && toPage > TRIAL_PAGE_LIMIT)
                {
                    Console.WriteLine("Trial version of Autobahn DX has an output limit of " + TRIAL_PAGE_LIMIT + " pages for non-pdf files");
                }

                for (int page = 1; page <= toPage; page++)
                {
                    // TempFolder ends with a separator, so page 3 is written to
                    // <TempFolder>source_tiff\3.tif.
                    string filename = TempFolder + "source_tiff" + "\\" + page + ".tif";

                    dynamicRasterizer.StartPage = fromPage;
                    if (dynamicRasterizer.CreatePageImage(page, filename, DPI))
                    {
                        Console.WriteLine("Processing Page " + page);
                        // Each rasterized page is a one-page TIFF, so after this call isPageBlank
                        // and angle describe this PDF page alone.
                        ProcessImageFile(filename, true);

                        if (isPageBlank)
                        {
                            Console.WriteLine("Page {0} detected as blank", page);
                            blankPagesList.Add(page);
                        }
                        // Angles are recorded only for native output, which then rotates the
                        // original PDF pages itself.
                        if (isNative && AutoRotate && angle != 0)
                        {
                            pageAngleList.Add(page, angle);
                        }
                    }
                    else
                    {
                        // A page that cannot be rasterized stops the loop, and the finally block
                        // then ends the run with code 1.
                        hasError = true;
                        Console.WriteLine("Could not rasterize page " + page);
                        Console.WriteLine("Could not process " + Source);
                        break;
                    }
                }
            }
            catch (IDRSNET.IDRSException idrsEx)
            {
                hasError = true;
                aPage.Dispose();
                string temp = IDRSErrors.GetErrorMessage(idrsEx.IDRSErrorCode);
                Console.WriteLine("Could not process " + Source);
                if (debug)
                    Console.WriteLine(idrsEx.Message + " " + idrsEx.StackTrace);
            }
            catch (DocumentLoadException dle)
            {
                hasError = true;
                Console.WriteLine(dle.Message + " - DocumentLoadException");
                Console.WriteLine("Could not process " + Source);
                if (debug)
                    Console.WriteLine(dle.StackTrace);
            }
            catch (Exception pdfre)
            {
                hasError = true;
                Console.WriteLine(pdfre.Message + " - PdfRasterizerException ");
                Console.WriteLine("Could not process " + Source);
                if (debug)
                    Console.WriteLine(pdfre.StackTrace);
            }
            finally
            {
                // Runs after the loop or after any caught failure. It frees the rasterizer and
                // deletes the rasterized TIFFs unless debugging. It then ends the process with
                // code 1 on error, or with code 0 when nothing is left to output.
                if (dynamicRasterizer != null)
                {
                    dynamicRasterizer.Dispose();
                    dynamicRasterizer = null;
                }
                if (!debug)
                {
                    DeleteTemporaryFolder();
                }
                
                if (hasError)
                {
                    ExitEnvironmentWithError();
                }
                else if (blankPagesList.Count == toPage)
                {
                    Console.WriteLine("No page(s) to output");
                    DeleteTemporaryFolder();
                    DeleteTemporaryFiles();
                    System.Environment.Exit(0);
                }
            }
        }
        #endregion

        #region Image file input

        /// <summary>
        /// Loads each page of a TIFF or JFIF JPEG, applies the configured cleanup steps and
        /// recognizes it. It saves the export and the page image to temp files and adds that pair
        /// to objFormat, and to objFormatTrial in trial runs. isPDF marks a page rasterized from a
        /// PDF, which changes the messages and turns on native text capture. Blank pages leave
        /// through continue and never reach the formatter.
        /// </summary>
        private static void ProcessImageFile(string fileName, bool isPDF)
        {
            int pageCount = 1;

            bool inFilePath = true;
            isPageBlank = false;
            angle = 0;

            // GetTempFileName creates an empty file on each call, so the name is registered for
            // deletion.
            tempFile = Path.GetTempFileName();
            tempFiles.Add(tempFile);

            // GetPageCount returns the TIFF page count, -2 for a JFIF JPEG, and -1 when the file
            // cannot be read as either.
            pageCount = GetPageCount(fileName);

            // A count of zero ends the run with code 1. A count of -1 only skips this file with a
            // message, so in folder mode the remaining files are still processed.
            if (pageCount == 0)
            {
                Console.WriteLine("Cannot get page count for " + Source);
                ExitEnvironmentWithError();
            }
            else if (pageCount == -1)
            {
                Console.WriteLine(fileName + " is not a valid image file");
                return;
            }
            else if (pageCount == -2)
            {
                // A JPEG is a single page and is loaded directly, bypassing the TIFF inspection.
                pageCount = 1;
                inFilePath = false;
            }

            if (!isPDF)
                Console.WriteLine("Loading..." + fileName + " (" + pageCount + ") pages");

            // When a PDF is also requested, every page is still processed for the PDF and only
            // objFormatTrial is capped. For example, a 5-page TIFF with 'pdf,docx' puts 5 pages in
            // objFormat and 3 in objFormatTrial, while 'docx' alone processes only 3 pages.
            if (isTrial && HasMoreOutputFormats && pageCount > TRIAL_PAGE_LIMIT)
            {
                Console.WriteLine("Trial version of Autobahn DX has an output limit of " + TRIAL_PAGE_LIMIT + " pages for non-pdf files");
                if (!OutputType.ToLower().Contains("pdf"))
                    pageCount = TRIAL_PAGE_LIMIT;
            }

            for (int pp = 0; pp < pageCount; pp++)
            {
                bool loadFailed = false;
                // Marks colour TIFF pages that were loaded through the JPEG conversion; the OCR
                // fallback later does not reload such pages from the source file.
                bool isTiffWithOnlyJpegCompression = false;
                IDRSNET.Image originalImage = null;

                aPage = new IDRSNET.Page();
                if (!isPDF)
                    Console.WriteLine("Processing Page " + (pp + 1));

                try
                {
                    if (inFilePath)
                    {
                        // Fills the Tiff* fields for this page, which the conversions below read.
                        GetTiffInfo(fileName, pp);
                        // Colour and greyscale pages are decoded by LibTiff and re-encoded as JPEG
                        // before loading. The temp JPEG is deleted as soon as the engine has read
                        // it.
                        if (!IsBitonal)
                        {
                            tempFile = Path.GetTempFileName();
                            ConvertTiffToJPEG(fileName, pp, tempFile);
                            aPage.LoadSourceImage(tempFile);
                            // Once the first page is colour, every later bitonal page goes through
                            // SaveAsBitonal. OutputFile is the only place that resets the flag, so
                            // in merge mode it carries over to later files.
                            if (pp == 0)
                                FirstPageIsColour = true;

                            isTiffWithOnlyJpegCompression = true;

                            File.Delete(tempFile);
                        }
                        else if (IsBitonal && (HasNoResolution || FirstPageIsColour))
                        {  
                            tempFile = Path.GetTempFileName();
                            SaveAsBitonal(fileName, pp, tempFile);
                            aPage.LoadSourceImage(tempFile);
                            File.Delete(tempFile);
                        }
                        else
                        {
                            try
                            {
                                // Plain bitonal pages are loaded straight from the source file. If
                                // the engine rejects the page, it is rewritten through
                                // SaveAsBitonal and loaded again.
                                aPage.LoadSourceImage(fileName, true, pp);
                            }
                            catch (IDRSException)
                            {
                                tempFile = Path.GetTempFileName();
                                SaveAsBitonal(fileName, pp, tempFile);
                                aPage.LoadSourceImage(tempFile);
                                File.Delete(tempFile);
                            }
                        }
                    }
                    else
                    {
                        aPage.LoadSourceImage(fileName, true);
                    }

                    // The copy is taken before any cleanup step, so it holds the page exactly as
                    // it was loaded.
                    if (KeepOriginalImage)
                    {
                        originalImage = new IDRSNET.Image();
                        aPage.GetImageCopy(aPage.SourceImageType, originalImage);
                    }
                }
                catch (OverflowException)
                {
                    // After an overflow while loading, the loop ends if this was the last page; on
                    // any other page the code carries on with the steps below.
                    IDRSErrors.GetErrorMessage(1103);

                    if (pp + 1 == pageCount)
                        break;
                }
                catch (IDRSException idrsEx)
                {
                    // Any engine error while loading marks the page as failed, which skips the
                    // blank test below. With code 1103 on the last page, the loop ends first.
                    if (idrsEx.IDRSErrorCode == 1103)
                    {
                        IDRSErrors.GetErrorMessage(idrsEx.IDRSErrorCode);

                        if (pp + 1 == pageCount)
                            break;
                    }
                    loadFailed = true;
                }

                // Blank pages are dropped before any cleanup or OCR, and a page that failed to
                // load is never tested.
                if (RemoveBlankPage && loadFailed == false && _myImgProcessor.IsBlank(aPage, (Byte)Sensitivity))
                {
                    isPageBlank = true;
                    if (!isPDF)
                        Console.WriteLine("Page {0} detected as blank", pp + 1);
                    continue;
                }
                else
                {
                    // Cleanup runs in a fixed order: deskew, dark borders, binarization, line
                    // removal, advanced despeckle, then interpolation. Each image-based step works
                    // on a copy and adopts the result back into the page.
                    if (Deskew)
                        _myImgProcessor.Deskew(aPage);

                    if (RemoveDarkBorders == true)
                    {
                        IDRSNET.Image imageRemoveDarkBorders = null;
                        try
                        {
                            imageRemoveDarkBorders = new IDRSNET.Image();
                            aPage.GetImageCopy(aPage.SourceImageType, imageRemoveDarkBorders);
                            IDRSNET.AdvancedPrepro.DarkBordersRemoval objRemoveDarkBorders = new IDRSNET.AdvancedPrepro.DarkBordersRemoval();
                            objRemoveDarkBorders.RemoveDarkBorders(imageRemoveDarkBorders, imageRemoveDarkBorders);
                            aPage.AdoptSourceImage(imageRemoveDarkBorders, true);
                        }
                        finally
                        {
                            if (imageRemoveDarkBorders != null)
                            {
                                imageRemoveDarkBorders.Dispose();
                                imageRemoveDarkBorders = null;
                            }
                        }
                    }

                    if (Binarize)
                    {
                        // Binarization is skipped for pages GetTiffInfo marked as bitonal.
                        if (!IsBitonal)
                        {
                            IDRSNET.Image imageBinarize = null;
                            try
                            {
                                imageBinarize = new IDRSNET.Image();
                                aPage.GetImageCopy(aPage.SourceImageType, imageBinarize);

                                IDRSNET.AdvancedPrepro.Binarization objBinarize = new IDRSNET.AdvancedPrepro.Binarization();

                                // The brightness, contrast, threshold and smoothing setters are
                                // called before BinarizeThresh runs on the image.
                                if (Brightness > -1)
                                    objBinarize.SetBrightness((Byte)Brightness);

                                if (Contrast > -1)
                                    objBinarize.SetContrast((Byte)Contrast);

                                if (Threshold > -1)
                                    objBinarize.SetThreshold((Byte)Threshold);

                                if (SmoothingLevel > -1)
                                    objBinarize.SetSmoothingLevel((Byte)SmoothingLevel);

                                // The same image object is passed as source and destination, so
                                // the copy is binarized in place before AdoptSourceImage puts it
                                // back on the page.
                                objBinarize.BinarizeThresh(imageBinarize, imageBinarize);
                                aPage.AdoptSourceImage(imageBinarize, true);
                            }
                            finally
                            {
                                if (imageBinarize != null)
                                {
                                    imageBinarize.Dispose();
                                    imageBinarize = null;
                                }
                            }
                        }
                        else
                        {
                            Console.WriteLine("Could not perform Binarization because this page is black and white");
                        }

                    }

                    if (RemoveLines == true)
                    {
                        // Line removal and advanced despeckle run only on pages of image type 1,
                        // which the messages here treat as black and white.
                        if (aPage.SourceImageType == 1)
                        {
                            IDRSNET.AdvancedPrepro.LineRemoval objRemoveLines = new IDRSNET.AdvancedPrepro.LineRemoval();

                            if (HorizontalCleanX > -1)
                                objRemoveLines.SetHorizontalCleanX(HorizontalCleanX);

                            if (HorizontalCleanY > -1)
                                objRemoveLines.SetHorizontalCleanY(HorizontalCleanY);

                            if (VerticalCleanX > -1)
                                objRemoveLines.SetVerticalCleanX(VerticalCleanX);

                            if (VerticalCleanY > -1)
                                objRemoveLines.SetVerticalCleanY(VerticalCleanY);

                            if (HorizontalDilate > -1)
                                objRemoveLines.SetHorizontalDilate(HorizontalDilate);

                            if (VerticalDilate > -1)
                                objRemoveLines.SetVerticalDilate(VerticalDilate);

                            if (HorizontalMaxGap > -1)
                                objRemoveLines.SetHorizontalMaxGap(HorizontalMaxGap);

                            if (VerticalMaxGap > -1)
                                objRemoveLines.SetVerticalMaxGap(VerticalMaxGap);

                            if (HorizontalMaxThickness > -1)
                                objRemoveLines.SetHorizontalMaxThickness(HorizontalMaxThickness);


                            if (VerticalMaxThickness > -1)
                                objRemoveLines.SetVerticalMaxThickness(VerticalMaxThickness);

                            if (HorizontalMinLength > -1)
                                objRemoveLines.SetHorizontalMinLength(HorizontalMinLength);


                            if (VerticalMinLength > -1)
                                objRemoveLines.SetVerticalMinLength(VerticalMinLength);

                            objRemoveLines.RemoveLines(aPage);
                        }
                        else
                        {
                            Console.WriteLine("Could not perform RemoveLines pre-processing because this page is not black and white");
                        }

                    }

                    if (AdvancedDespeckle > -1)
                    {
                        if (aPage.SourceImageType == 1)
                        {
                            try
                            {
                                IDRSNET.AdvancedPrepro.Despeckle objAdvancedDespeckle = new IDRSNET.AdvancedPrepro.Despeckle();
                                objAdvancedDespeckle.DoDespeckle(aPage, AdvancedDespeckle);
                            }
                            catch
                            {
                                // A failed advanced despeckle is reported, and the page goes on to
                                // the next step.
                                Console.WriteLine("Could not perform advanced despeckle");
                            }
                        }
                        else
                        {
                            Console.WriteLine("Could not perform AdvancedDespeckle pre-processing because this page is not black and white");
                        }

                    }

                    if (Interpolation > -1)
                    {
                        IDRSNET.Image imageInterpolation = null;
                        try
                        {
                            // A target below the page resolution only prints a warning; the
                            // interpolation still runs.
                            if (Interpolation < aPage.Resolution)
                                Console.WriteLine("Interpolation should be greater than the image resolution.");

                            imageInterpolation = new IDRSNET.Image();
                            aPage.GetImageCopy(aPage.SourceImageType, imageInterpolation);
                            IDRSNET.AdvancedPrepro.Interpolation objInterpolation = new IDRSNET.AdvancedPrepro.Interpolation();
                            objInterpolation.SetInterpolationMode(InterpolationMode);
                            objInterpolation.Interpolate(imageInterpolation, Interpolation, imageInterpolation);
                            aPage.AdoptSourceImage(imageInterpolation, true);
                        }
                        finally
                        {
                            if (imageInterpolation != null)
                            {
                                imageInterpolation.Dispose();
                                imageInterpolation = null;
                            }
                        }
                    }

                    // Each page uses two temp files: tempFile receives the export of the
                    // recognition result and itempFile the page image. Both are registered for
                    // deletion at the end.
                    tempFile = Path.GetTempFileName();
                    tempFiles.Add(tempFile);
                    itempFile = Path.GetTempFileName();
                    tempFiles.Add(itempFile);

                    int saveType = 0;
                    int tempJPEGQuality = 0;
                    string s = string.Empty;

                    try
                    {
                        // With OCR on, ReadFmt recognizes the page and returns its angle. With
                        // NoOcr, RecognizeFmt is called instead, and the angle comes from Analyze
                        // only with AutoRotate on. Analysis failures are ignored, so angle stays
                        // 0.
                        if (NoOcr == false)
                        {
                            angle = _myReader.ReadFmt(aPage);
                        }
                        else
                        {
                            _myReader.RecognizeFmt(aPage);

                            if (AutoRotate == true)
                            {
                                try
                                {                                    
                                    angle = _myReader.Analyze(aPage);
                                }
                                catch
                                {
                                }
                            }
                        }

                        if (KeepOriginalImage)
                        {
                            // The original copy is rotated by the detected angle so it lines up
                            // with the recognized page, and it is saved in place of the processed
                            // image.
                            if ((AutoRotate == true) && (angle != 0.0))
                                _myImgProcessor.Rotate(originalImage, angle);

                            // Image type 1 is labelled 'BW' and saved with type 0 and quality 0,
                            // and aPage is despeckled first. Any other type is labelled 'Color'
                            // and saved with type 1 and TempJPEGQuality.
                            if (originalImage.ImageType == 1) { saveType = 0; s = "BW"; if (Despeckle > 0) IDRSNET.ImgProcessor.Despeckle(aPage, Despeckle); }
                            else { saveType = 1; s = "Color"; tempJPEGQuality = TempJPEGQuality; }

                            if (debug)
                                Console.WriteLine("Saving original image " + itempFile);
                            // The save type comes from the original copy, so a page binarized
                            // during cleanup is still saved as colour when its original was
                            // colour.
                            originalImage.Save(itempFile, saveType, tempJPEGQuality);
                        }
                        else
                        {
                            if (aPage.SourceImageType == 1) { saveType = 0; s = "BW"; if (Despeckle > 0) IDRSNET.ImgProcessor.Despeckle(aPage, Despeckle); }
                            else { saveType = 1; s = "Color"; tempJPEGQuality = TempJPEGQuality; }

                            if (debug)
                                Console.WriteLine("Saving Page " + s + " " + itempFile);
                            aPage.SaveSourceImage(itempFile, saveType, tempJPEGQuality);
                        }

                    }
                    catch (Exception)
                    {
                        //if not MRC, we are trying to recognise the whole page so failure is an issue
                        if (MRC == false)
                        {
                            if (!isPDF)
                                Console.WriteLine("Could not recognize text on page " + (pp + 1));
                            else
                                Console.WriteLine("Could not recognize text");

                            Console.WriteLine("Attempting to re-process the page as image-only");
                        }

                        // The page is reloaded from the source file only when the first load
                        // failed, the document did not start with a colour page, and the page was
                        // not converted to JPEG.
                        if (loadFailed && (FirstPageIsColour == false) && (isTiffWithOnlyJpegCompression == false))
                        {
                            aPage.RemoveAllZones();

                            if (originalImage == null)
                            {
                                originalImage = new IDRSNET.Image();
                                // For PDF input, fileName is the rasterized page TIFF, so pp is 0
                                // here.
                                originalImage.Load(fileName, pp);
                            }

                            aPage.AdoptSourceImage(originalImage, true);

                            // The reloaded page gets its own blank test. A blank page leaves
                            // through continue after the finally block has disposed originalImage.
                            if (RemoveBlankPage && _myImgProcessor.IsBlank(aPage, (Byte)Sensitivity))
                            {
                                isPageBlank = true;
                                if (!isPDF)
                                    Console.WriteLine("Page {0} detected as blank", pp + 1);
                                continue;
                            }

                            // saveType is recomputed from the reloaded image, because the earlier
                            // value may have come from the image that failed.
                            if (aPage.SourceImageType == 1)
                            {
                                saveType = 0;
                            }
                            else
                            {
                                saveType = 1;
                                tempJPEGQuality = TempJPEGQuality;
                            }

                        }

                        _myReader.RecognizeFmt(aPage);
                        if (AutoRotate == true)
                        {
                            try
                            {
                                angle = _myReader.Analyze(aPage);
                            }
                            catch
                            {
                            }

                            // In this fallback the angle is applied to the page itself, since no
                            // kept original copy is saved here.
                            if (angle != 0.0)
                                _myImgProcessor.Rotate(aPage, angle);
                        }
                        aPage.SaveSourceImage(itempFile, saveType, tempJPEGQuality);
                    }
                    finally
                    {
                        // The original copy is freed on every route out of the try, including
                        // continue and exceptions.
                        if (originalImage != null)
                        {
                            originalImage.Dispose();
                            originalImage = null;
                        }
                    }

                    // The export of the recognized page is written to tempFile before it goes to
                    // NativeProcessing or the formatter.
                    anExport.DoExport(aPage, tempFile);
                    

                    // Native PDF runs keep the words and positions from the export for
                    // OutputNativePDF. Entries are added in page order and blank pages get none,
                    // which OutputNativePDF relies on when it removes them.
                    if (isPDF && isNative)
                    {
                        NativeProcessing processor = new NativeProcessing(tempFile);
                        nativePagesList.Add(processor.Process());
                    }

                    // Native runs without other formats never add pages to objFormat, because
                    // OutputNativePDF writes from the original PDF.
                    if (!isNative || (isNative && HasMoreOutputFormats))
                    {
                        objFormat.AddPage(tempFile, itempFile);

                        // The cap counts the pages already in objFormatTrial. In merge mode that
                        // formatter is not recreated, so it stops after three pages across all
                        // files.
                        if (isTrial && HasMoreOutputFormats
                                && objFormatTrial.GetPageCount() < TRIAL_PAGE_LIMIT)
                        {
                            objFormatTrial.AddPage(tempFile, itempFile);
                        }
                    }

                    aPage.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads the size, resolution, compression, sample layout and photometric tags of one TIFF
        /// page into the Tiff* fields, and sets IsBitonal and HasNoResolution from them. page is
        /// 0-based and selects the TIFF directory.
        /// </summary>
        private static void GetTiffInfo(string fileName, int page)
        {
            HasNoResolution = false;
            using (Tiff info = Tiff.Open(fileName, "r"))
            {
                try
                {
                    // Directory 0 is current right after Open, so only later pages need
                    // SetDirectory.
                    if (page > 0) info.SetDirectory((short)page);

                    FieldValue[] fv;

                    fv = info.GetField(TiffTag.IMAGEWIDTH);
                    TiffWidth = fv[0].ToInt();

                    fv = info.GetField(TiffTag.IMAGELENGTH);
                    TiffHeight = fv[0].ToInt();

                    fv = info.GetField(TiffTag.XRESOLUTION);
                    // A missing tag leaves the value read for the previous page. A value of 0,
                    // whether never set or stored as 0, falls back to 200 dpi and sets
                    // HasNoResolution.
                    if (fv != null) TiffXRes = fv[0].ToInt();
                    if (TiffXRes == 0)
                    {
                        Console.WriteLine("No x-resolution found for page " + (page + 1));
                        Console.WriteLine("Trying to set x-resolution to 200");
                        TiffXRes = 200;
                        HasNoResolution = true;
                    }

                    fv = info.GetField(TiffTag.YRESOLUTION);
                    if (fv != null) TiffYRes = fv[0].ToInt();
                    if (TiffYRes == 0)
                    {
                        Console.WriteLine("No y-resolution found for page " + (page + 1));
                        Console.WriteLine("Trying to set y-resolution to 200");
                        TiffYRes = 200;
                        HasNoResolution = true;
                    }

                    fv = info.GetField(TiffTag.COMPRESSION);
                    // The compression is kept as its name string, which SaveAsBitonal and the
                    // bitonal test below search for 'CCIT'.
                    if (fv != null) TiffCodec = fv[0].ToString();

                    fv = info.GetField(TiffTag.BITSPERSAMPLE);
                    if (fv != null) TiffBpp = fv[0].ToShort();

                    fv = info.GetField(TiffTag.SAMPLESPERPIXEL);
                    if (fv != null) TiffSpp = fv[0].ToShort();

                    fv = info.GetField(TiffTag.PHOTOMETRIC);
                    if (fv != null) TiffPhotometric = (Photometric)fv[0].ToInt();

                    // When both sample fields are known, a page is bitonal if it has one 1-bit
                    // sample and a min-is-black or min-is-white photometric; 8 bits per sample
                    // gives false, and the page is converted to JPEG. If either field is unknown,
                    // a compression name containing 'CCIT' decides.
                    if ((TiffBpp != 0) && (TiffSpp != 0))
                        IsBitonal = TiffBpp == 1 && TiffSpp == 1 && (TiffPhotometric == Photometric.MINISBLACK || TiffPhotometric == Photometric.MINISWHITE);
                    else
                        IsBitonal = TiffCodec.Contains("CCIT");
                }
                finally
                {
                    if (info != null)
                    {
                        info.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Decodes one TIFF page to RGBA with LibTiff, copies it into a 24-bit GDI+ bitmap and
        /// saves that as JPEG at tempF. Size and resolution come from GetTiffInfo. On a read
        /// failure or an OutOfMemoryException it prints a message and saves no JPEG.
        /// </summary>
        private static void ConvertTiffToJPEG(string fileName, int page, string tempF)
        {
            using (Tiff input = Tiff.Open(fileName, "r"))
            {
                if (page > 0) input.SetDirectory((short)page);
                // The raster holds one int per pixel: a 2550 by 3300 page needs 8,415,000 ints,
                // about 33.7 MB, plus the byte buffer below.
                int[] raster = new int[TiffHeight * TiffWidth];

                if (input.ReadRGBAImage(TiffWidth, TiffHeight, raster) == false)
                {
                    Console.WriteLine("Could not read image");
                    return;
                }

                using (Bitmap jpImage = new Bitmap(TiffWidth, TiffHeight, PixelFormat.Format24bppRgb))
                {
                    byte[] bits = null;

                    try
                    {
                        Rectangle rect = new Rectangle(0, 0, jpImage.Width, jpImage.Height);
                        BitmapData bmpdata = jpImage.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                        // The stride rounds each row up to a multiple of 4 bytes. A 10-pixel row
                        // uses 30 bytes in a stride of 32, and the padding bytes stay zero.
                        bits = new byte[bmpdata.Stride * bmpdata.Height];

                        for (int y = 0; y < jpImage.Height; y++)
                        {
                            int rasterOffset = y * jpImage.Width;
                            // ReadRGBAImage stores rows from the bottom of the image upward, so
                            // raster row y goes to bitmap row Height - y - 1.
                            int bitsOffset = (jpImage.Height - y - 1) * bmpdata.Stride;

                            for (int x = 0; x < jpImage.Width; x++)
                            {
                                int rgba = raster[rasterOffset++];
                                // Each raster int has red in the low byte and blue in bits 16 to
                                // 23, while a 24-bit GDI+ row stores blue, green, red, so blue is
                                // written first.
                                bits[bitsOffset++] = (byte)((rgba >> 16) & 0xff);
                                bits[bitsOffset++] = (byte)((rgba >> 8) & 0xff);
                                bits[bitsOffset++] = (byte)(rgba & 0xff);
                            }
                        }
                        Marshal.Copy(bits, 0, bmpdata.Scan0, bits.Length);
                        jpImage.UnlockBits(bmpdata);
                        // The TIFF resolution, or the 200-dpi fallback, is carried into the JPEG
                        // so the engine sees the right size.
                        jpImage.SetResolution(TiffXRes, TiffYRes);

                        // JPEGQuality is capped at 100 for the GDI+ encoder, which works on a 0
                        // to 100 scale.
                        EncoderParameter quality = new EncoderParameter(Encoder.Quality, (long)Math.Min(JPEGQuality, 100));
                        ImageCodecInfo ici = GetEncoder(ImageFormat.Jpeg);
                        EncoderParameters ep = new EncoderParameters(1);
                        ep.Param[0] = quality;

                        jpImage.Save(tempF, ici, ep);
                    }
                    catch (OutOfMemoryException)
                    {
                        Console.WriteLine("OutOfMemoryException: The page may be too big too process");
                    }
                    finally
                    {
                        raster = null;
                        bits = null;
                        jpImage.Dispose();

                        if (input != null)
                        {
                            input.Dispose();
                        }
                        // Forces a collection so the large raster and bitmap buffers are released
                        // before the next page is loaded.
                        GC.Collect();
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites one bitonal TIFF page as a new single-page TIFF at tempF, with explicit
        /// resolution and a palette that matches the source photometric. It uses CCITT Group 4 when
        /// the source compression name contains 'CCITT', and LZW otherwise.
        /// </summary>
        private static void SaveAsBitonal(string fileName, int page, string tempF)
        {
            using (Tiff input = Tiff.Open(fileName, "r"))
            {
                if (page > 0) input.SetDirectory((short)page);
                // ScanlineSize is the packed byte width of one row; 2550 pixels give 319 bytes.
                int stride = input.ScanlineSize();

                Bitmap image = new Bitmap(TiffWidth, TiffHeight, PixelFormat.Format1bppIndexed);
                image.SetResolution(TiffXRes, TiffYRes);

                bool isMiniWhite = TiffPhotometric == Photometric.MINISWHITE;
                ColorPalette pal = image.Palette;
                // With min-is-white a 0 bit is white, and with min-is-black a 0 bit is black, so
                // the raw scanline bits keep their meaning.
                pal.Entries[0] = (isMiniWhite) ? Color.White : Color.Black;
                pal.Entries[1] = (isMiniWhite) ? Color.Black : Color.White;
                image.Palette = pal;

                // Rows are copied one at a time by locking a one-row rectangle and copying the
                // LibTiff scanline into it.
                for (int i = 0; i < TiffHeight; i++)
                {
                    Rectangle rect = new Rectangle(0, i, TiffWidth, 1);
                    BitmapData data = image.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
                    byte[] pixels = new byte[stride];
                    input.ReadScanline(pixels, i);
                    System.Runtime.InteropServices.Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
                    image.UnlockBits(data);
                }

                EncoderParameters parms = new EncoderParameters(1);
                ImageCodecInfo ici = GetEncoder(ImageFormat.Tiff);
                if (TiffCodec.Contains("CCITT"))
                    parms.Param[0] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionCCITT4);
                else
                    parms.Param[0] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionLZW);

                Bitmap convertedImage = null; 
                try
                {
                    // The bitmap is rebuilt through ConvertToBitonal before saving, which rereads
                    // it as 32-bit pixels and applies a brightness threshold.
                    convertedImage = ConvertToBitonal(image);
                    convertedImage.Save(tempF, ici, parms);
                }
                finally
                {
                    if (convertedImage != null)
                        convertedImage.Dispose();
                }

                input.Dispose();
                image.Dispose();
            }
        }

        /// <summary>
        /// Builds a 1-bit image from any bitmap. It reads the pixels as 32-bit ARGB bytes,
        /// thresholds each pixel and packs eight pixels per byte, most significant bit first. A set
        /// bit selects palette entry 1 of the new bitmap, and resolution is copied from the source.
        /// </summary>
        private static Bitmap ConvertToBitonal(Bitmap original)
        {
            int stride;
            var sourceBytes = ExtractBytes(original, out stride);
            var newImage = new Bitmap(original.Width, original.Height, PixelFormat.Format1bppIndexed);
            newImage.SetResolution(original.HorizontalResolution, original.VerticalResolution);

            var data = newImage.LockBits(new Rectangle(0, 0, newImage.Width, newImage.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            int len = data.Stride * data.Height;
            var bytes = new byte[len];

            int ptr = 0;
            int tmp = 0;

            int ptrRaster = 0;

            byte px = 0;
            // mask marks the bit of the current pixel, starting at 128 for the leftmost pixel of
            // each byte.
            int mask = 128;

            int height = newImage.Height;
            int width = newImage.Width;

            int brightnessThreshold = 500;

            for (int y = 0; y < height; ++y)
            {
                // Source and destination rows have different strides, so both offsets restart at
                // the beginning of each row.
                ptr = y * stride;
                ptrRaster = y * data.Stride;
                px = 0;
                mask = 128;
                for (int x = 0; x < width; ++x)
                {
                    // The three bytes at offsets 1 to 3 of each 4-byte pixel are summed and
                    // compared with brightnessThreshold. Three bytes of 255 give 765 and set the bit; three bytes
                    // of 100 give 300 and leave it clear.
                    tmp = sourceBytes[ptr + 1] + sourceBytes[ptr + 2] + sourceBytes[ptr + 3];

                    if (tmp > brightnessThreshold)
                        px += (byte)mask;

                    // After the eighth pixel the byte is stored and a new one starts; in a
                    // 10-pixel row the first byte holds pixels 0 to 7.
                    if (mask == 1)
                    {
                        bytes[ptrRaster] = px;
                        ptrRaster++;
                        px = 0;
                        mask = 128;
                    }
                    else
                    {
                        mask >>= 1;
                    }

                    // Each source pixel takes four bytes in the 32-bit copy.
                    ptr += 4;
                }

                // A row whose width is not a multiple of 8 leaves a partial byte; for 10 pixels
                // the last two land in bits 128 and 64 of the second byte.
                if (mask != 128)
                {
                    bytes[ptrRaster] = px; // sneak in the last uncompleted byte of the line....
                }
            }

            // copy all the newly created bytes over to the image

            Marshal.Copy(bytes, 0, data.Scan0, len);
            newImage.UnlockBits(data);

            // return the new image....

            return newImage;
        }

        /// <summary>
        /// Returns a copy of the bitmap's pixels as 32-bit ARGB rows, together with their stride. A
        /// bitmap in another format is first drawn onto a temporary 32-bit bitmap, which is
        /// disposed afterwards. An input that is already 32-bit is read directly and left to the
        /// caller.
        /// </summary>
        private static byte[] ExtractBytes(Bitmap original, out int stride)
        {
            Bitmap bitmap32 = null;

            try
            {
                // for this code, we need a 32bit image of our source bitmap, and
                // we will create one just in case:

                if (original.PixelFormat != PixelFormat.Format32bppArgb)
                {
                    bitmap32 = new Bitmap(original.Width, original.Height, PixelFormat.Format32bppArgb);
                    bitmap32.SetResolution(original.HorizontalResolution, original.VerticalResolution);

                    using (var gr = Graphics.FromImage(bitmap32))
                    {
                        gr.DrawImageUnscaled(original, 0, 0);
                    }
                }
                else
                {
                    bitmap32 = original;
                }

                var data = bitmap32.LockBits(new Rectangle(0, 0, bitmap32.Width, bitmap32.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                var len = data.Stride * data.Height;
                var bytes = new byte[len];

                Marshal.Copy(data.Scan0, bytes, 0, len);
                bitmap32.UnlockBits(data);

                // The stride is read from the BitmapData, which keeps its values after unlocking.
                stride = data.Stride;

                return bytes;
            }
            finally
            {
                // if we did in fact have to create a 32 bit image out of the source
                // bitmap, dispose of it

                if (bitmap32 != null &&
                    (bitmap32 != original))
                {
                    bitmap32.Dispose();
                }
            }
        }

        /// <summary>
        /// Searches the list from GetImageDecoders for the entry whose FormatID matches the
        /// format's GUID, and returns null when none matches.
        /// </summary>
        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        #endregion

        #region Temporary Directory
        /// <summary>
        /// Builds a folder for this process, &lt;temp&gt;\ExtendedOcr\&lt;process id&gt;\, with
        /// source_tiff and extract subfolders; the process id keeps parallel runs apart. It can be
        /// called many times because existing folders are left as they are. A failure is only
        /// printed, so later writes into the folder fail instead.
        /// </summary>
        private static void ConfigureTempFolder()
        {
            TempFolder = Path.GetTempPath() + "ExtendedOcr" + Path.DirectorySeparatorChar + Process.GetCurrentProcess().Id + Path.DirectorySeparatorChar;
            try
            {
                if (!Directory.Exists(TempFolder))
                    Directory.CreateDirectory(TempFolder);

                if (!Directory.Exists(TempFolder + "source_tiff"))
                    Directory.CreateDirectory(TempFolder + "source_tiff");

                if (!Directory.Exists(TempFolder + "extract"))
                    Directory.CreateDirectory(TempFolder + "extract");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Unable to create temporary folder");
                Console.WriteLine(ex.StackTrace);
            }
        }
        #endregion

        #region Delete Files
        /// <summary>
        /// Deletes TempFolder with all its contents, trying up to six times with a 2-second pause
        /// after each of the first five failures, so a locked folder can hold the run for about 10
        /// seconds before the message. Before ConfigureTempFolder has run, TempFolder is null,
        /// Directory.Exists returns false, and nothing happens.
        /// </summary>
        private static void DeleteTemporaryFolder()
        {
            for (int i = 0; i < 6; i++)
            {
                try
                {
                    if (Directory.Exists(TempFolder))
                    {
                        Directory.Delete(TempFolder, true);
                    }
                    break;
                }
                catch (Exception ex)
                {
                    if (i < 5)
                    {
                        Thread.Sleep(2000);
                        continue;
                    }
                    Console.WriteLine("Could not delete temporary folder");
                    if (debug)
                        Console.WriteLine(ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Uses the same retry pattern for one file: six attempts, 2 seconds apart, then a message.
        /// A file that does not exist counts as done.
        /// </summary>
        private static void DeleteFile(string path)
        {
            for (int i = 0; i < 6; i++)
            {
                try
                {
                    if (File.Exists(path))
                        File.Delete(path);

                    break;
                }
                catch (Exception ex)
                {
                    if (i < 5)
                    {
                        Thread.Sleep(2000);
                        continue;
                    }

                    Console.WriteLine("Could not delete temporary file");
                    if (debug)
                        Console.WriteLine(ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Deletes every registered temp file in turn. Each locked file can add up to about 10
        /// seconds of waiting.
        /// </summary>
        private static void DeleteTemporaryFiles()
        {
            foreach (String Filename in tempFiles)
            {
                if (debug)
                    Console.WriteLine("Deleting " + Filename);

                DeleteFile(Filename);
            }
        }
        #endregion

        #region Output pdf file
        //Gets the font to display the text on the pdf
        private static PDFFontBase GetFont(Double size)
        {
            // Codes 47, 48, 49 and 50 select Chinese, Japanese, Korean and Taiwanese CJK fonts,
            // checked in that order. Any other language list gets an Arial TrueType font.
            if (langs.Contains(47))
                return new CJKFont(CJKFontFace.Chinese, size);
            else if (langs.Contains(48))
                return new CJKFont(CJKFontFace.Japanese, size);
            else if (langs.Contains(49))
                return new CJKFont(CJKFontFace.Korean, size);
            else if (langs.Contains(50))
                return new CJKFont(CJKFontFace.Taiwanese, size);
            else
                return new TrueTypeFont(new Font("Arial", (float)size), true, true);
        }

        /// <summary>
        /// Writes a searchable PDF from the original source PDF. It applies the detected rotations,
        /// removes blank pages, and draws each recognized word with a transparent brush under the
        /// page content. It then sets the PDF version and saves, going through AddTrialWatermark in
        /// trial runs. nativePagesList must hold one entry per non-blank page, in page order.
        /// </summary>
        private static void OutputNativePDF(String outputFilePath)
        {
            PDFDocument document = new PDFDocument(Source);
            PDFBrush brush = new PDFBrush(new PDFRgbColor(Color.Transparent));
            PDFLogicalUnitBase unit = new PDFInchLogicalUnit();            
            PDFFontBase font = GetFont(12.0);

            if (AutoRotate && pageAngleList.Count > 0)
            {
                foreach (KeyValuePair<int, int> keyVal in pageAngleList)
                {
                    // Angles are added to the existing rotation modulo 360: a page already at 90
                    // with a detected 270 ends at 0.
                    int rotDifference = (int)document.Pages[keyVal.Key - 1].Rotation;
                    document.Pages[keyVal.Key - 1].Rotation = (PDFRotationMode)((rotDifference + keyVal.Value) % 360);
                }

                // The rotated document is saved to a temporary file and reopened, so the text
                // drawing below works on the saved result.
                ConfigureTempFolder();
                string rotatedTempPdf = TempFolder + "extract\\" + "temp.pdf";
                document.Save(rotatedTempPdf);
                document = new PDFDocument(rotatedTempPdf);
            }

            int numberOfPages = document.Pages.Count;
            for (int pageNumber = 0; pageNumber < numberOfPages; pageNumber++)
            {
                // Removing a page shifts the later pages down, so every remaining blank number is
                // decremented and the index steps back. With pages 2 and 3 blank, page 2 is
                // removed, 3 becomes 2, and the same index then removes that page too.
                if (RemoveBlankPage && blankPagesList.Count > 0 && blankPagesList.Contains(pageNumber + 1))
                {
                    document.Pages.Remove(document.Pages[pageNumber]);
                    blankPagesList.Remove(pageNumber + 1);
                    for (int index = 0; index < blankPagesList.Count; index++)
                        blankPagesList[index] = blankPagesList[index] - 1;

                    pageNumber--;
                    numberOfPages--;
                    continue;
                }

                PDFImportedPage page = (PDFImportedPage)document.Pages[pageNumber];
                page.UnderCanvas.SetLogicalUnit(unit);
                // Blank pages have no entry in nativePagesList, so after the removals this index
                // lines up with the remaining pages.
                float resolution = nativePagesList[pageNumber].Resolution;
                foreach (LineInfo lineInfo in nativePagesList[pageNumber].PageLines)
                {
                    int len = lineInfo.Words.Count;
                    for (int wordIndex = 0; wordIndex < len; wordIndex++)
                    {
                        string temp = lineInfo.Words[wordIndex].Text;
                        // Only the last word of each line is trimmed.
                        if (wordIndex + 1 == len)
                            temp = temp.Trim();

                        // Word positions and heights are divided by the page's Resolution to match
                        // the inch logical unit set on the canvas; X = 400 with Resolution 200
                        // draws at 2 inches.
                        float wordY = (float)lineInfo.Words[wordIndex].Y / resolution;
                        float wordX = (float)lineInfo.Words[wordIndex].X / resolution;
                        font.Size = (Double)(lineInfo.Words[wordIndex].Height / resolution);
                        page.UnderCanvas.DrawText(temp, font, brush, (Double)wordX, (Double)wordY);
                    }
                }
            }

            // Version 1.4 unless the setting is 1.5, 1.6 or 1.7. 'pdfa1b' does not reach this
            // point, because GetParameters ends native runs that ask for it.
            O2S.Components.PDF4NET.PDFVersion version = O2S.Components.PDF4NET.PDFVersion.V14;
            if (PDFVersion.ToLower() == "1.5") version = O2S.Components.PDF4NET.PDFVersion.V15;
            if (PDFVersion.ToLower() == "1.6") version = O2S.Components.PDF4NET.PDFVersion.V16;
            if (PDFVersion.ToLower() == "1.7") version = O2S.Components.PDF4NET.PDFVersion.V17;

            document.VersionExtension = new PDFVersionExtension();
            document.VersionExtension.PDFVersion = version;

            // Trial output is saved to a temporary PDF, reopened, and saved to the final path by
            // AddTrialWatermark.
            if (isTrial)
            {
                ConfigureTempFolder();
                string tempPdf = TempFolder + "extract\\" + "temp.pdf";
                document.Save(tempPdf);
                document = new PDFDocument(tempPdf);
                AddTrialWatermark(outputFilePath, document);
                DeleteFile(tempPdf);
            }
            else
            {
                document.Save(outputFilePath);
            }
        }

        /// <summary>
        /// Maps 90, 180 and 270 degrees to the matching rotation modes, and any other value, such
        /// as 0 or -90, to no rotation.
        /// </summary>
        private static PDFRotationMode GetRotationMode(int rotation)
        {
            switch (rotation)
            {
                case 90:
                    return PDFRotationMode.Rotate90;

                case 180:
                    return PDFRotationMode.Rotate180;

                case 270:
                    return PDFRotationMode.Rotate270;

                default:
                    return PDFRotationMode.Rotate0;
            }
        }

        /// <summary>
        /// Writes objFormat as PDF. Without MRC it produces image-on-text output at JPEGQuality;
        /// with MRC it produces IHQC output with the mapped level and quality. The version defaults
        /// to 1.4 and can be 1.5 to 1.7 or PDF/A-1b. Trial runs format to a temporary PDF and
        /// watermark it, and an engine error ends the run with code 1.
        /// </summary>
        private static void OutputPDF(String outputFilePath)
        {
            try
            {
                PDFOutputParameters outputParameters = null;
                PDFOutputParameters.ePDFVersion pdfVersion = PDFOutputParameters.ePDFVersion.ciPDFVersion14;
                if (PDFVersion.ToLower() == "pdfa1b") pdfVersion = PDFOutputParameters.ePDFVersion.ciPDFAVersion1b;
                if (PDFVersion.ToLower() == "1.4") pdfVersion = PDFOutputParameters.ePDFVersion.ciPDFVersion14;
                if (PDFVersion.ToLower() == "1.5") pdfVersion = PDFOutputParameters.ePDFVersion.ciPDFVersion15;
                if (PDFVersion.ToLower() == "1.6") pdfVersion = PDFOutputParameters.ePDFVersion.ciPDFVersion16;
                if (PDFVersion.ToLower() == "1.7") pdfVersion = PDFOutputParameters.ePDFVersion.ciPDFVersion17;

                // GetParameters only allows MRC together with IHQCEnabled, so one of these two
                // branches always builds outputParameters.
                if (!MRC)
                {
                    outputParameters = new PDFOutputParameters(PDFOutputParameters.ePDFType.ciPDFIAS, pdfVersion);
                    ImageCompressionParameters imgComp = new ImageCompressionParameters();
                    imgComp.SetQualityFactor((Byte)JPEGQuality);
                    outputParameters.SetImageCompressionParameters(imgComp);
                }

                else if (IHQCEnabled == true)
                {

                    outputParameters = new PDFOutputParameters(PDFOutputParameters.ePDFType.ciPDFIHQC, pdfVersion);

                    IHQCParameters ihqcProc = new IHQCParameters();
                    IHQCParameters.eCompressionLevel compressLevel;
                    switch (IHQCLevel)
                    {
                        // Levels 2, 3 and 4 pick their own setting; every other value, including
                        // 1, falls to the fastest.
                        case 2: compressLevel = IHQCParameters.eCompressionLevel.ciFaster; break;
                        case 3: compressLevel = IHQCParameters.eCompressionLevel.ciFast; break;
                        case 4: compressLevel = IHQCParameters.eCompressionLevel.ciSlow; break;
                        default: compressLevel = IHQCParameters.eCompressionLevel.ciFastest; break;
                    }

                    IHQCParameters.eQualityFactor imgQF;
                    switch (IHQCQF)
                    {
                        // Factors 1 to 9 map in rising order; 5 has no case of its own and, like
                        // any unlisted value, gives mid-high.
                        case 1: imgQF = IHQCParameters.eQualityFactor.ciUltraLow; break;
                        case 2: imgQF = IHQCParameters.eQualityFactor.ciLow; break;
                        case 3: imgQF = IHQCParameters.eQualityFactor.ciMedium; break;
                        case 4: imgQF = IHQCParameters.eQualityFactor.ciHigh; break;
                        case 6: imgQF = IHQCParameters.eQualityFactor.ciVeryHigh; break;
                        case 7: imgQF = IHQCParameters.eQualityFactor.ciUltraHigh; break;
                        case 8: imgQF = IHQCParameters.eQualityFactor.ciExtraHigh; break;
                        case 9: imgQF = IHQCParameters.eQualityFactor.ciHyperHigh; break;
                        default: imgQF = IHQCParameters.eQualityFactor.ciMidHigh; break;
                    }

                    ihqcProc.SetCompressionParameters(compressLevel, imgQF);
                    outputParameters.SetIHQCParameters(ihqcProc);
                }

                if (isTrial)
                {
                    ConfigureTempFolder();
                    string tempPdf = TempFolder + "extract\\" + "temp.pdf";
                    // Trial PDF output uses objFormat with all its pages; the page limit applies
                    // only to non-PDF formats.
                    objFormat.Format(tempPdf, outputParameters, colPages);
                    PDFDocument document = new PDFDocument(tempPdf);
                    AddTrialWatermark(outputFilePath, document);
                    DeleteFile(tempPdf);
                }
                else
                {
                    objFormat.Format(outputFilePath, outputParameters, colPages);
                }
            }
            catch (IDRSNET.IDRSException idrsEx)
            {
                string temp = IDRSErrors.GetErrorMessage(idrsEx.IDRSErrorCode);
                Console.WriteLine("Could not create PDF document.");
                ExitEnvironmentWithError();
            }
        }

        /// <summary>
        /// Draws the trial text diagonally through the middle of each page and horizontally along
        /// the top and bottom edges, then saves to outputFilePath. Font sizes come from a
        /// descending list: the first whose measured width is under the page diagonal, and the
        /// first under the page width.
        /// </summary>
        private static void AddTrialWatermark(String outputFilePath, PDFDocument pdfDoc)
        {
            if (isTrial)
            {
                IList<int> FontSizes = new List<int> { 34, 30, 28, 26, 24, 22, 20, 18, 16, 14, 12, 10, 8, 6, 4 };
                SizeF sf = new SizeF();
                int horizontalFontSize = 0;
                int diagonalFontSize = 0;
                // These flags are set outside the page loop, so the sizes chosen for the first
                // page are kept for all later pages.
                bool hsmall = false;
                bool dsmall = false;

                foreach (PDFPage page in pdfDoc.Pages)
                {
                    //calc diagonal length
                    double diagLen = Math.Sqrt(Math.Pow(page.Width, 2) + Math.Pow(page.Height, 2));

                    for (int i = 0; i < FontSizes.Count; i++)
                    {
                        sf = TextRenderer.MeasureText(trialWatermark, new Font("Helvetica", FontSizes[i], FontStyle.Bold));

                        if (!dsmall && (ushort)sf.Width < (ushort)diagLen)
                        {
                            dsmall = true;
                            diagonalFontSize = FontSizes[i];
                        }

                        if (!hsmall && (ushort)sf.Width < (ushort)page.Width)
                        {
                            hsmall = true;
                            horizontalFontSize = FontSizes[i];
                        }

                        if (hsmall && dsmall) 
                            break;
                    }

                    //Calc diagonal angle
                    double angle = Math.Atan2(page.Height, page.Width);
                    double degAngle = angle * 180 / Math.PI;

                    PDFBrush brush = new PDFBrush(new PDFRgbColor(System.Drawing.Color.Black));
                    PDFFont font = new PDFFont(PDFFontFace.Helvetica, horizontalFontSize);
                    font.Bold = true;
                    
                    font.Size = diagonalFontSize;
                    page.Canvas.DrawText(trialWatermark, font, brush, page.Width / 2.0, page.Height / 2.0, degAngle, PDFTextAlign.Center);

                    font.Size = horizontalFontSize;
                    // The top line starts at the page centre and runs right; the bottom line ends
                    // at the centre.
                    page.Canvas.DrawText(trialWatermark, font, brush, page.Width / 2.0, 0, 0, PDFTextAlign.Left);
                    page.Canvas.DrawText(trialWatermark, font, brush, page.Width / 2.0, page.Height, 0, PDFTextAlign.Right);
                }

                pdfDoc.Save(outputFilePath);
            }
        }
        #endregion

        #region Output Other Formats
        /// <summary>
        /// Writes DOCX in matrix layout, switching to basic columns with merged paragraphs for
        /// 'flow'; with NoOcr the page image becomes the page background. Trial runs use
        /// objFormatTrial, which holds at most TRIAL_PAGE_LIMIT pages. Any failure ends the run
        /// with code 1.
        /// </summary>
        private static void OutputDocx(String outputFilePath)
        {
            try
            {
                DocXOutputParameters docXParam = new IDRSNET.Format.DocXOutputParameters(IDRSNET.Format.OutputParameters.eLayoutType.rtMatrix);
                if (Layout.ToLower() == "flow")
                {
                    docXParam.SetColumnMode(IDRSNET.Format.OutputParameters.eColumnMode.cmBasic);
                    docXParam.SetMergeLinesIntoParagraphs(true);
                }
                if (NoOcr == true)
                { docXParam.SetAddImageAsPageBackground(true); }

                docXParam.SetIncludeGraphics(true);

                Console.WriteLine("Creating docx...");

                if (isTrial)
                {
                    objFormatTrial.Format(outputFilePath, docXParam, colPages);
                }
                else
                {
                    objFormat.Format(outputFilePath, docXParam, colPages);
                }
            }

            catch (Exception)
            {
                Console.WriteLine("Could not create docx file");
                ExitEnvironmentWithError();
            }
        }

        /// <summary>
        /// Uses the same layout, background and trial handling as OutputDocx, written as RTF.
        /// </summary>
        private static void OutputRtf(String outputFilePath)
        {
            try
            {
                RTFOutputParameters rtfParam = new IDRSNET.Format.RTFOutputParameters(IDRSNET.Format.OutputParameters.eLayoutType.rtMatrix);
                if (Layout.ToLower() == "flow")
                {
                    rtfParam.SetColumnMode(IDRSNET.Format.OutputParameters.eColumnMode.cmBasic);
                    rtfParam.SetMergeLinesIntoParagraphs(true);
                }
                if (NoOcr == true)
                { rtfParam.SetAddImageAsPageBackground(true); }
                rtfParam.SetIncludeGraphics(true);

                Console.WriteLine("Creating rtf...");

                if (isTrial)
                {
                    objFormatTrial.Format(outputFilePath, rtfParam, colPages);
                }
                else
                {
                    objFormat.Format(outputFilePath, rtfParam, colPages);
                }
            }

            catch (Exception)
            {
                Console.WriteLine("Could not create rtf file");
                ExitEnvironmentWithError();
            }
        }

        /// <summary>
        /// Writes CSV with default parameters, from objFormatTrial in trial runs; any failure ends
        /// the run with code 1.
        /// </summary>
        private static void OutputCsv(String outputFilePath)
        {
            try
            {
                IDRSNET.Format.CSVOutputParameters chParam = new IDRSNET.Format.CSVOutputParameters();

                Console.WriteLine("Creating csv...");

                if (isTrial)
                {
                    objFormatTrial.Format(outputFilePath, chParam, colPages);
                }
                else
                {
                    objFormat.Format(outputFilePath, chParam, colPages);
                }
            }

            catch (Exception)
            {
                Console.WriteLine("Could not create csv file");
                ExitEnvironmentWithError();
            }
        }

        /// <summary>
        /// Writes SpreadsheetML in linear-copy layout, with the same trial routing and error exit
        /// as the other writers.
        /// </summary>
        private static void OutputSml(String outputFilePath)
        {
            try
            {
                IDRSNET.Format.SpreadsheetMLOutputParameters xmlParam = new IDRSNET.Format.SpreadsheetMLOutputParameters(IDRSNET.Format.OutputParameters.eLayoutType.rtLinearCopy);

                Console.WriteLine("Creating SML...");

                if (isTrial)
                {
                    objFormatTrial.Format(outputFilePath, xmlParam, colPages);
                }
                else
                {
                    objFormat.Format(outputFilePath, xmlParam, colPages);
                }
            }

            catch (Exception)
            {
                Console.WriteLine("Could not create xml file");
                ExitEnvironmentWithError();
            }
        }

        /// <summary>
        /// Writes HTML in matrix layout, with the same trial routing and error exit as the other
        /// writers.
        /// </summary>
        private static void OutputHtm(String outputFilePath)
        {
            try
            {
                IDRSNET.Format.HTMLOutputParameters htmlParams = new IDRSNET.Format.HTMLOutputParameters(IDRSNET.Format.OutputParameters.eLayoutType.rtMatrix);

                Console.WriteLine("Creating htm...");

                if (isTrial)
                {
                    objFormatTrial.Format(outputFilePath, htmlParams, colPages);
                }
                else
                {
                    objFormat.Format(outputFilePath, htmlParams, colPages);
                }
            }

            catch (Exception)
            {
                Console.WriteLine("Could not create htm file");
                ExitEnvironmentWithError();
            }
        }

        /// <summary>
        /// Writes plain text in linear-copy form, with the same trial routing and error exit as the
        /// other writers.
        /// </summary>
        private static void OutputTxt(String outputFilePath)
        {
            try
            {
                IDRSNET.Format.TextOutputParameters txtParam = new IDRSNET.Format.TextOutputParameters(IDRSNET.Format.TextOutputParameters.eTextFormat.tfLinearCopy);

                Console.WriteLine("Creating txt...");

                if (isTrial)
                {
                    objFormatTrial.Format(outputFilePath, txtParam, colPages);
                }
                else
                {
                    objFormat.Format(outputFilePath, txtParam, colPages);
                }
            }

            catch (Exception)
            {
                Console.WriteLine("Could not create txt file");
                ExitEnvironmentWithError();
            }
        }
        #endregion

        /// <summary>
        /// Gets the path to the output file, with the correct file extension
        /// </summary>
        /// <param name="outputFilePathWithoutExtension">The output file path without an extension</param>
        /// <param name="extension">The extension to append (if necessary) to the output file path. Must include period character (e.g. ".txt", ".htm").</param>
        /// <returns></returns>
        private static string GetOutputFilePathWithExtension(String outputFilePathWithoutExtension, string extension)
        {
            //test char length
            if (Output.Length <= extension.Length)
            {
                //not long enough to contain file extension, so we append an extension
                return outputFilePathWithoutExtension + extension;

            }
            else if (Output.Length > extension.Length &&
                     Output.Substring(Output.Length - extension.Length) != extension)
            {
                //does not have an existing file extension at the end of the string, so we append one
                return outputFilePathWithoutExtension + extension;
            }
            else
            {
                //there must already be an extension, so we don't touch it
                return outputFilePathWithoutExtension;
            }
        }
        

        /// <summary>
        /// Writes every format named in OutputType from the current formatter, PDF first and then
        /// each other format in a fixed order. It then resets FirstPageIsColour and removes
        /// temporary data unless debugging. If a writer fails, the run ends with code 1 before the
        /// later formats are written.
        /// </summary>
        private static void OutputFile()
        {
            // Output is a base name. Each format adds its own extension unless Output already ends
            // with it. In folder mode each file's output starts with that file's name, so the files
            // do not overwrite each other's output.
            string outputFilePathWithoutExtension = Target + Path.DirectorySeparatorChar + OutputPrefix + Output;

            if (OutputType.ToLower().Contains("pdf"))
            {
                //PDF OUTPUT
                Console.WriteLine("Creating PDF...");
                // Native output applies only to the ocrimagepdf operation; image sources always go
                // through OutputPDF.
                if (isNative && Operation == "ocrimagepdf")
                    OutputNativePDF(GetOutputFilePathWithExtension(outputFilePathWithoutExtension, ".pdf"));
                else
                    OutputPDF(GetOutputFilePathWithExtension(outputFilePathWithoutExtension, ".pdf"));

            }

            if (OutputType.ToLower().Contains("docx"))
            {
                //DOCX OUTPUT
                OutputDocx(GetOutputFilePathWithExtension(outputFilePathWithoutExtension, ".docx"));

            }

            if (OutputType.ToLower().Contains("rtf"))
            {
                //RTF OUTPUT
                OutputRtf(GetOutputFilePathWithExtension(outputFilePathWithoutExtension, ".rtf"));

            }

            if (OutputType.ToLower().Contains("csv"))
            {
                //CSV OUTPUT
                OutputCsv(GetOutputFilePathWithExtension(outputFilePathWithoutExtension, ".csv"));

            }

            if (OutputType.ToLower().Contains("sml"))
            {
                //XML OUTPUT
                OutputSml(GetOutputFilePathWithExtension(outputFilePathWithoutExtension, ".sml"));

            }

            if (OutputType.ToLower().Contains("htm"))
            {
                //HTM OUTPUT
                OutputHtm(GetOutputFilePathWithExtension(outputFilePathWithoutExtension, ".htm"));

            }

            if (OutputType.ToLower().Contains("txt"))
            {
                //TEXT OUTPUT
                OutputTxt(GetOutputFilePathWithExtension(outputFilePathWithoutExtension, ".txt"));

            }
        
            // Resetting the flag here lets the next file in folder mode decide colour handling
            // from its own first page. Merge mode calls OutputFile once, so there the flag spans
            // all files.
            FirstPageIsColour = false;     

            if (!debug)
            {
                DeleteTemporaryFolder();
                DeleteTemporaryFiles();
            }
        }

        /// <summary>
        /// Ends the process with code 1 after removing temporary data unless debugging. Callers
        /// never regain control, so code after a call to it does not run.
        /// </summary>
        private static void ExitEnvironmentWithError()
        {
            if (!debug)
            {
                DeleteTemporaryFolder();
                DeleteTemporaryFiles();
            }
            System.Environment.Exit(1);
        }

        /// <summary>
        /// Reads every setting through GetStringParameter, checks it and stores it in the static
        /// fields; most invalid values print a message and keep the default. The run ends with code
        /// 1 when Source, Target, Output or Operation is missing, or when a requested feature needs
        /// a license flag set by CheckIRIS.
        /// </summary>
        private static void GetParameters()
        {
            string s = "";
            s = GetStringParameter("Operation");
            if (s != null)
            {
                Operation = s;
            }
            s = GetStringParameter("OcrEngine");
            if (s != null)
            {
                OcrEngine = s;
            }
            s = GetStringParameter("Source");
            if (s != null)
            {
                Source = s;
            }
            if (debug) Console.WriteLine("Source=" + Source);

            s = GetStringParameter("SourceType");
            if (s != null) { SourceType = s; }
            if (debug) Console.WriteLine("SourceType=" + SourceType);

            s = GetStringParameter("ResourcesFolder");
            if (s != null) { ResourcesFolder = s; }
            if (debug) Console.WriteLine("ResourcesFolder=" + ResourcesFolder);

            s = GetStringParameter("Target");
            if (s != null) { Target = s; }
            if (debug) Console.WriteLine("Target=" + Target);

            s = GetStringParameter("Output");
            if (s != null) { Output = s; }
            if (debug) Console.WriteLine("Output=" + Output);

            s = GetStringParameter("OutputType");
            if (s != null) { OutputType = s; }
            if (debug) Console.WriteLine("OutputType=" + OutputType);

            // Read before PDFVersion, which rejects 'pdfa1b' only when native mode is already
            // known.
            s = GetStringParameter("ExtractImages");
            if (s != null)
            {
                if (s.ToLower() == "native")
                    isNative = true;
                if (debug)
                    Console.WriteLine("ExtractImages=" + s);
            }

            s = GetStringParameter("Layout");
            if (s != null)
            {
                if ((s.ToLower() == "standard") || (s.ToLower() == "flow"))
                    Layout = s;
                else
                    Console.WriteLine("Invalid value for Layout. Only 'standard' or 'flow' is allowed.");
                if (debug) Console.WriteLine("Layout=" + Layout);
            }
            s = GetStringParameter("NonImagePDF");
            if (s != null) { NonImagePDF = s; }
            if (debug) Console.WriteLine("NonImagePDF=" + NonImagePDF);

            s = GetStringParameter("Language");
            if (s != null)
            {
                // Each comma-separated code is converted and added in turn. A non-number stops the
                // loop with a message and keeps the codes added before it, so '2,x,3' gives [2].
                string[] Languages = s.Split(',');
                if (debug)
                    Console.WriteLine("Languages " + s + ":" + Languages.Length);
                try
                {
                    for (int i = 0; i < Languages.Length; i++)
                    {
                        if (debug)
                            Console.WriteLine("Language " + i + "=" + Languages[i]);
                        Language = Convert.ToInt32(Languages[i]);
                        if (debug) Console.WriteLine("Language=" + Language);

                        // Codes 47 to 50 are the ones GetFont maps to CJK fonts; without the Asian
                        // license they end the run with code 1.
                        if (((47 <= Language) && (Language <= 50)) && !(AsianOCREnabled))
                        {
                            Console.WriteLine("License does not support Asian languages");
                            Environment.Exit(1);
                        }

                        langs.Add(Language);
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("Invalid Language : " + s);
                }
            }
            else
                langs.Add(0);

            s = GetStringParameter("JPEGQuality");
            if (s != null)
            {
                try
                {
                    JPEGQuality = Convert.ToInt32(s);
                    if (debug) Console.WriteLine("JPEGQuality=" + JPEGQuality);
                }
                catch (Exception)
                {
                    Console.WriteLine("Invalid JPEGQuality : " + s);
                }
            }

            s = GetStringParameter("TempJPEGQuality");
            if (s != null)
            {
                try
                {
                    TempJPEGQuality = Convert.ToInt32(s);
                    if (debug) Console.WriteLine("TempJPEGQuality=" + TempJPEGQuality);
                }
                catch (Exception)
                {
                    Console.WriteLine("Invalid TempJPEGQuality : " + s);
                }
            }

            s = GetStringParameter("DPI");
            // 'Auto' (exact case) leaves 200. Any number other than 150 or 300 also becomes 200,
            // so 600 gives 200.
            if ((s != null) && (s != "Auto"))
            {
                try
                {
                    int nDPI = Convert.ToInt32(s);

                    switch (nDPI)
                    {

                        case 150: DPI = 150; break;
                        case 300: DPI = 300; break;
                        default: DPI = 200; break;
                    }

                    if (debug) Console.WriteLine("DPI=" + DPI);
                }
                catch (Exception)
                {
                    Console.WriteLine("Invalid DPI : " + s);
                }
            }
            s = GetStringParameter("OnErrorContinue");
            if (s != null)
            {
                // For OnErrorContinue, AutoRotate, Deskew and CreateFolders, any value other than
                // 'false' (any case) means true; 'no' turns the switch on.
                if (s.ToLower() == "false")
                    OnErrorContinue = false;
                else
                    OnErrorContinue = true;
            }
            if (debug) Console.WriteLine("OnErrorContinue=" + OnErrorContinue);

            s = GetStringParameter("AutoRotate");
            if (s != null)
            {
                if (s.ToLower() == "false")
                    AutoRotate = false;
                else
                    AutoRotate = true;
            }
            if (debug) Console.WriteLine("AutoRotate=" + AutoRotate);

            s = GetStringParameter("Deskew");
            if (s != null)
            {
                if (s.ToLower() == "false")
                    Deskew = false;
                else
                    Deskew = true;
            }
            if (debug) Console.WriteLine("Deskew=" + Deskew);

            s = GetStringParameter("Despeckle");
            if (s != null)
            {
                try
                {
                    Despeckle = Convert.ToInt32(s);
                    if (debug) Console.WriteLine("Despeckle=" + Despeckle);
                }
                catch (Exception)
                {
                    Console.WriteLine("Invalid Despeckle : " + s);
                }
            }

            s = GetStringParameter("CreateFolders");
            if (s != null)
            {
                if (s.ToLower() == "false")
                    CreateFolders = false;
                else
                    CreateFolders = true;
            }

            s = GetStringParameter("WorkDepth");
            if (s != null)
            {
                try
                {
                    WorkDepth = Convert.ToInt32(s);
                    if (debug) Console.WriteLine("WorkDepth=" + WorkDepth);
                }
                catch (Exception)
                {
                    Console.WriteLine("Invalid WorkDepth : " + s);
                }
            }

            s = GetStringParameter("PDFVersion");
            if (s != null)
            {
                // 'pdfa1b' is refused for native output, which only maps versions 1.4 to 1.7.
                if (s.ToLower() == "pdfa1b" && isNative)
                {
                    Console.WriteLine("PDFA1b is not supported in Native mode");
                    System.Environment.Exit(1);
                }
                PDFVersion = s;
                if (debug) Console.WriteLine("PDFVersion=" + PDFVersion);
            }

            s = GetStringParameter("RemoveBlankPage");
            if (s != null)
            {
                // Only 'true' or 'false' is accepted here; anything else prints a message and
                // keeps the default.
                if ((s.ToLower() == "true") || (s.ToLower() == "false"))
                {
                    if (s.ToLower() == "false")
                        RemoveBlankPage = false;
                    else
                        RemoveBlankPage = true;

                    if (debug) Console.WriteLine("RemoveBlankPage=" + RemoveBlankPage);
                }
                else
                    Console.WriteLine("Invalid value for RemoveBlankPage : " + s + ". Should be 'true' or 'false'.");
            }

            s = GetStringParameter("Sensitivity");
            if (s != null)
            {
                try
                {
                    Int32 nSens = Convert.ToInt32(s);

                    // Values such as 0 or 150 reset Sensitivity to 1.
                    if ((nSens >= 1) && (nSens <= 100))
                    {
                        Sensitivity = nSens;
                    }
                    else
                    {
                        Console.WriteLine("Invalid Sensitivity : " + s + ". Value should be between 1 and 100 (inclusive)");
                        Console.WriteLine("Setting Sensitivity to 1");
                        Sensitivity = 1;
                    }

                    if (debug) Console.WriteLine("Sensitivity=" + Sensitivity);
                }
                catch (Exception)
                {
                    Console.WriteLine("Invalid Sensitivity : " + s);
                }
            }

            s = GetStringParameter("KeepOriginalImage");
            if (s != null)
            {
                if ((s.ToLower() == "true") || (s.ToLower() == "false"))
                {
                    if (s.ToLower() == "false")
                        KeepOriginalImage = false;
                    else
                        KeepOriginalImage = true;

                    if (debug) Console.WriteLine("KeepOriginalImage=" + KeepOriginalImage);
                }
                else
                    Console.WriteLine("Invalid value for KeepOriginalImage : " + s + ". Should be 'true' or 'false'.");
            }

            s = GetStringParameter("MRC");
            if (s != null)
            {
                if ((s.ToLower() == "true") || (s.ToLower() == "false"))
                {
                    if (s.ToLower() == "false")
                        MRC = false;
                    else
                        MRC = true;
                    // MRC output needs IHQC, so without that license the run ends with code 1.
                    if (MRC && !IHQCEnabled)
                    {
                        Console.WriteLine("License does not support Intelligent High Quality Compression");
                        Environment.Exit(1);
                    }
                    if (debug) Console.WriteLine("MRC=" + MRC);
                }
                else
                    Console.WriteLine("Invalid value for MRC : " + s + ". Should be 'true' or 'false'.");
            }

            s = GetStringParameter("IHQCQF");
            if (s != null)
            {
                try
                {
                    Int32 iqf = Convert.ToInt32(s);
                    // Out-of-range values keep the previous IHQCQF.
                    if (iqf >= 1 && iqf <= 9)
                    {
                        IHQCQF = iqf;
                        if (debug) Console.WriteLine("IHQCQF=" + IHQCQF);
                    }
                    else
                    {
                        Console.WriteLine("Invalid IHQCQF : " + s + ". IHQCQF should be an integer between 1 and 9.");
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine("Invalid IHQCQualityFactor : " + s);
                }
            }

            s = GetStringParameter("IHQCLevel");
            if (s != null)
            {
                try
                {
                    // Any integer is accepted; OutputPDF maps unknown levels to the fastest
                    // setting.
                    IHQCLevel = Convert.ToInt32(s);
                    if (debug) Console.WriteLine("IHQCLevel=" + IHQCLevel);
                }
                catch (Exception)
                {
                    Console.WriteLine("Invalid IHQCLevel : " + s);
                }
            }

            s = GetStringParameter("NoOcr");
            if (s != null)
            {
                if ((s.ToLower() == "true") || (s.ToLower() == "false"))
                {
                    if (s.ToLower() == "false")
                        NoOcr = false;
                    else
                        NoOcr = true;

                    if (debug) Console.WriteLine("NoOcr=" + NoOcr);
                }
                else
                    Console.WriteLine("Invalid value for NoOcr : " + s + ". Should be 'true' or 'false'.");
            }

            s = GetStringParameter("AdvancedDespeckle");
            if (s != null)
            {
                try
                {
                    // ToUInt32 rejects negative input, so the -1 'off' value can only come from
                    // the default.
                    AdvancedDespeckle = (Int32)Convert.ToUInt32(s);
                    if (debug) Console.WriteLine("AdvancedDespeckle=" + AdvancedDespeckle);
                }
                catch
                {
                    Console.WriteLine("Invalid AdvancedDespeckle : " + s);
                }
            }

            s = GetStringParameter("RemoveWhitePixels");
            if (s != null)
            {
                if ((s.ToLower() == "true") || (s.ToLower() == "false"))
                {
                    if (s.ToLower() == "false")
                        RemoveWhitePixels = false;
                    else if (s.ToLower() == "true")
                        RemoveWhitePixels = true;

                    if (debug) Console.WriteLine("RemoveWhitePixels=" + RemoveWhitePixels);
                }
                else
                    Console.WriteLine("Invalid value for RemoveWhitePixels : " + s + ". Should be 'true' or 'false'.");
            }

            s = GetStringParameter("Binarize");
            if (s != null)
            {
                if ((s.ToLower() == "true") || (s.ToLower() == "false"))
                {
                    if (s.ToLower() == "false")
                        Binarize = false;
                    else if (s.ToLower() == "true")
                        Binarize = true;

                    if (debug) Console.WriteLine("Binarize=" + Binarize);
                }
                else
                    Console.WriteLine("Invalid value for Binarize : " + s + ". Should be 'true' or 'false'.");
            }

            s = GetStringParameter("Brightness");
            if (s != null)
            {
                try
                {
                    // Parsed the same way as AdvancedDespeckle; the value is cast to a byte later
                    // for the binarizer.
                    Brightness = (Int32)Convert.ToUInt32(s);
                    if (debug) Console.WriteLine("Brightness=" + Brightness);
                }
                catch
                {
                    Console.WriteLine("Invalid Brightness: " + s);
                }
            }

            s = GetStringParameter("Contrast");
            if (s != null)
            {
                try
                {
                    Contrast = (Int32)Convert.ToUInt32(s);
                    if (debug) Console.WriteLine("Contrast=" + Contrast);
                }
                catch
                {
                    Console.WriteLine("Invalid Contrast: " + s);
                }
            }

            s = GetStringParameter("SmoothingLevel");
            if (s != null)
            {
                try
                {
                    SmoothingLevel = (Int32)Convert.ToUInt32(s);

                    if (debug) Console.WriteLine("SmoothingLevel=" + SmoothingLevel);
                }
                catch
                {
                    Console.WriteLine("Invalid SmoothingLevel: " + s);
                }
            }

            s = GetStringParameter("Threshold");
            if (s != null)
            {
                try
                {
                    Threshold = (Int32)Convert.ToUInt32(s);

                    if (debug) Console.WriteLine("Threshold=" + Threshold);
                }
                catch
                {
                    Console.WriteLine("Invalid Threshold: " + s);
                }
            }

            s = GetStringParameter("RemoveLines");
            if (s != null)
            {
                if ((s.ToLower() == "true") || (s.ToLower() == "false"))
                {
                    if (s.ToLower() == "false")
                        RemoveLines = false;
                    else if (s.ToLower() == "true")
                        RemoveLines = true;

                    if (debug) Console.WriteLine("RemoveLines=" + RemoveLines);
                }
                else
                    Console.WriteLine("Invalid value for RemoveLines : " + s + ". Should be 'true' or 'false'.");
            }

            s = GetStringParameter("HorizontalCleanX");
            if (s != null)
            {
                try
                {
                    // Every line-removal setting uses the same unsigned parsing and stays -1 when
                    // its input is invalid.
                    HorizontalCleanX = (Int32)Convert.ToUInt32(s);
                    if (debug) Console.WriteLine("HorizontalCleanX=" + HorizontalCleanX);
                }
                catch
                {
                    Console.WriteLine("Invalid HorizontalCleanX: " + s);
                }
            }

            s = GetStringParameter("HorizontalCleanY");
            if (s != null)
            {
                try
                {
                    HorizontalCleanY = (Int32)Convert.ToUInt32(s);

                    if (debug) Console.WriteLine("HorizontalCleanY=" + HorizontalCleanY);
                }
                catch
                {
                    Console.WriteLine("Invalid HorizontalCleanY: " + s);
                }
            }

            s = GetStringParameter("VerticalCleanX");
            if (s != null)
            {
                try
                {
                    VerticalCleanX = (Int32)Convert.ToUInt32(s);
                    if (debug) Console.WriteLine("VerticalCleanX=" + VerticalCleanX);
                }
                catch
                {
                    Console.WriteLine("Invalid VerticalCleanX: " + s);
                }
            }

            s = GetStringParameter("VerticalCleanY");
            if (s != null)
            {
                try
                {
                    VerticalCleanY = (Int32)Convert.ToUInt32(s);
                    if (debug) Console.WriteLine("VerticalCleanY=" + VerticalCleanY);
                }
                catch
                {
                    Console.WriteLine("Invalid VerticalCleanY: " + s);
                }
            }

            s = GetStringParameter("HorizontalDilate");
            if (s != null)
            {
                try
                {
                    HorizontalDilate = (Int32)Convert.ToUInt32(s);
                    if (debug) Console.WriteLine("HorizontalDilate=" + HorizontalDilate);
                }
                catch
                {
                    Console.WriteLine("Invalid HorizontalDilate: " + s);
                }
            }

            s = GetStringParameter("VerticalDilate");
            if (s != null)
            {
                try
                {
                    VerticalDilate = (Int32)Convert.ToUInt32(s);
                    if (debug) Console.WriteLine("VerticalDilate=" + VerticalDilate);
                }
                catch
                {
                    Console.WriteLine("Invalid VerticalDilate: " + s);
                }
            }

            s = GetStringParameter("HorizontalMaxGap");
            if (s != null)
            {
                try
                {
                    HorizontalMaxGap = (Int32)Convert.ToUInt32(s);
                    if (debug) Console.WriteLine("HorizontalMaxGap=" + HorizontalMaxGap);
                }
                catch
                {
                    Console.WriteLine("Invalid HorizontalMaxGap: " + s);
                }
            }

            s = GetStringParameter("VerticalMaxGap");
            if (s != null)
            {
                try
                {
                    VerticalMaxGap = (Int32)Convert.ToUInt32(s);
                    if (debug) Console.WriteLine("VerticalMaxGap=" + VerticalMaxGap);
                }
                catch
                {
                    Console.WriteLine("Invalid VerticalMaxGap: " + s);
                }
            }

            s = GetStringParameter("HorizontalMaxThickness");
            if (s != null)
            {
                try
                {
                    HorizontalMaxThickness = (Int32)Convert.ToUInt32(s);
                    if (debug) Console.WriteLine("HorizontalMaxThickness=" + HorizontalMaxThickness);
                }
                catch
                {
                    Console.WriteLine("Invalid HorizontalMaxThickness: " + s);
                }
            }

            s = GetStringParameter("VerticalMaxThickness");
            if (s != null)
            {
                try
                {
                    VerticalMaxThickness = (Int32)Convert.ToUInt32(s);
                    if (debug) Console.WriteLine("VerticalMaxThickness=" + VerticalMaxThickness);
                }
                catch
                {
                    Console.WriteLine("Invalid VerticalMaxThickness: " + s);
                }
            }

            s = GetStringParameter("HorizontalMinLength");
            if (s != null)
            {
                try
                {
                    HorizontalMinLength = (Int32)Convert.ToUInt32(s);

                    if (debug) Console.WriteLine("HorizontalMinLength=" + HorizontalMinLength);
                }
                catch
                {
                    Console.WriteLine("Invalid HorizontalMinLength: " + s);
                }
            }

            s = GetStringParameter("VerticalMinLength");
            if (s != null)
            {
                try
                {
                    VerticalMinLength = (Int32)Convert.ToUInt32(s);
                    if (debug) Console.WriteLine("VerticalMinLength=" + VerticalMinLength);
                }
                catch
                {
                    Console.WriteLine("Invalid VerticalMinLength: " + s);
                }
            }

            s = GetStringParameter("RemoveDarkBorders");
            if (s != null)
            {
                if ((s.ToLower() == "true") || (s.ToLower() == "false"))
                {
                    if (s.ToLower() == "false")
                        RemoveDarkBorders = false;
                    else if (s.ToLower() == "true")
                        RemoveDarkBorders = true;

                    if (debug) Console.WriteLine("RemoveDarkBorders=" + RemoveDarkBorders);
                }
                else
                    Console.WriteLine("Invalid value for RemoveDarkBorders : " + s + ". Should be 'true' or 'false'.");
            }

            s = GetStringParameter("Interpolation");
            if (s != null)
            {
                try
                {
                    // Parsed as an unsigned target resolution; an invalid value leaves
                    // interpolation off.
                    Interpolation = (Int32)Convert.ToUInt32(s);

                    if (debug) Console.WriteLine("Interpolation=" + Interpolation);
                }
                catch
                {
                    Console.WriteLine("Invalid Interpolation: " + s);
                }
            }

            s = GetStringParameter("InterpolationMode");
            if (s != null)
            {
                try
                {
                    int convertedTemp = (Int32)Convert.ToUInt32(s);
                    // Only 0 and 1 are accepted; any other number keeps mode 1.
                    if (convertedTemp == 0 || convertedTemp == 1)
                    {
                        InterpolationMode = convertedTemp;

                        if (debug) Console.WriteLine("InterpolationMode=" + InterpolationMode);
                    }
                    else
                    {
                        Console.WriteLine("Invalid InterpolationMode: " + s + ". InterpolationMode should be either 0 or 1.");
                    }
                }
                catch
                {
                    Console.WriteLine("Invalid Interpolation: " + s + ". InterpolationMode should be either 0 or 1.");
                }
            }            

            // The required settings are checked last, so the exit comes after every other parsing
            // message.
            if (Source == null)
            {
                Console.WriteLine("Missing Parameter : Source");
                System.Environment.Exit(1);
            }

            if (Target == null)
            {
                Console.WriteLine("Missing Parameter : Target");
                System.Environment.Exit(1);
            }

            if (Output == null)
            {
                Console.WriteLine("Missing Parameter : Output");
                System.Environment.Exit(1);
            }

            if (Operation == null)
            {
                Console.WriteLine("Missing Parameter : Operation");
                System.Environment.Exit(1);
            }
        }


        /// <summary>
        /// Validates the license through the Program instance and ends with code 1 when there is no
        /// license or the OCR feature is missing. It then sets up the engine's DRS, preprocessing,
        /// formatting and image-file modules with their license settings. Module readiness is only
        /// reported, not enforced.
        /// </summary>
        private static void CheckIRIS(Program pr)
        {
            if (!pr.ValidateLicense())
            {
                Console.WriteLine("Error - No Extended OCR License.");
                Environment.Exit(1);
            }

            if (!IRISEnabled)
            {
                Console.WriteLine("Error - No License for IRIS.");
                Environment.Exit(1);
            }

            if (debug)
            {
                if (!AsianOCREnabled)
                    Console.WriteLine("Autobahn DX 3.02 Extended OCR - " + LicenseCheck);
                else
                    Console.WriteLine("Autobahn DX 3.02 Extended OCR with Asian Languages - " + LicenseCheck);
            }

            LicenseDRS drs = new LicenseDRS();
            LicensePreprocessing pp = new LicensePreprocessing();
            LicenseFormatting format = new LicenseFormatting();
            LicenseImageFile imageFile = new LicenseImageFile();

            // ResourcesFolder is still the value derived in Main, because GetParameters has not
            // run yet.
            drs.ResourcesPath = ResourcesFolder + "";
            drs.LicenseType = 2;
            drs.SoftwareKey = "YOUR_DRS_SOFTWARE_KEY";
            // The Asian extension is loaded only with the Asian license flag.
            if (AsianOCREnabled)
            {
                drs.ExtensionsToLoad[0] = true;
                drs.ExtensionsSoftwareKeys[0] = "YOUR_ASIAN_SOFTWARE_KEY";
            }

            format.LicenseType = 2;
            format.SoftwareKey = "YOUR_FMT_SOFTWARE_KEY";

            pp.LicenseType = 2;
            pp.SoftwareKey = "YOUR_PREPRO_SOFTWARE_KEY";

            format.ExtensionsToLoad[0] = true;
            format.ExtensionsSoftwareKeys[0] = "YOUR_ADVFMT_SOFTWARE_KEY";
            pp.ExtensionsToLoad[0] = true;
            pp.ExtensionsSoftwareKeys[0] = "YOUR_ADVPREPRO_SOFTWARE_KEY";

            imageFile.LicenseType = 2;
            imageFile.SoftwareKey = "YOUR_IMAGE_FILE_SOFTWARE_KEY";
            imageFile.ExtensionsToLoad[0] = true;
            imageFile.ExtensionsSoftwareKeys[0] = "YOUR_IMAGE_FILE_JPEG_SOFTWARE_KEY";

            // The modules must be set up before Main creates the Reader and ImgProcessor.
            IDRSManager.SetupModule(0, drs);
            IDRSManager.SetupModule(2, pp);
            IDRSManager.SetupModule(3, format);
            IDRSManager.SetupModule(10, imageFile);

            if (!IDRSManager.IsModuleReady(0))
                Console.WriteLine("ERROR - This requires the DRS module to work.");

            if (!IDRSManager.IsModuleReady(2))
                Console.WriteLine("ERROR - This requires the Preprocessing module to work.");

            if (!IDRSManager.IsModuleReady(3))
                Console.WriteLine("ERROR - This requires the Formatting module to work.");

            if (!IDRSManager.IsModuleReady(10))
                Console.WriteLine("ERROR - This requires the ImageFile module to work.");
        }

        /// <summary>
        /// Returns -2 for a JFIF JPEG, the number of TIFF directories for a TIFF, and -1 when
        /// anything throws, such as a file LibTiff cannot open or one shorter than 4 bytes.
        /// </summary>
        private static int GetPageCount(String f)
        {
            try
            {
                if (HasJpegHeader(f)) return -2;

                using (Tiff tiffDoc = Tiff.Open(f, "r"))
                {
                    return tiffDoc.NumberOfDirectories();
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Checks the first four bytes for the SOI marker followed by an APP0 marker. A JPEG that
        /// starts with another marker, such as APP1, returns false and is then tried as a TIFF.
        /// With fewer than four bytes ReadUInt16 throws, and GetPageCount turns that into -1.
        /// </summary>
        private static Boolean HasJpegHeader(String filename)
        {
            using (BinaryReader reader = new BinaryReader(File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))) 
            {
                UInt16 soi = reader.ReadUInt16();  // Start of Image (SOI) marker FF D8, read little-endian
                UInt16 marker = reader.ReadUInt16(); // JFIF marker FF E0, read little-endian
                return soi == 0xD8FF && marker == 0xE0FF;
            }
        }

        /// <summary>
        /// Returns the value for ParameterName from the application settings, replaced by a
        /// command-line switch of the same name when one is given, or null when neither has it. Any
        /// exception ends the process with code 1.
        /// </summary>
        private static String GetStringParameter(String ParameterName)
        {
            String retVal = null;

            try
            {
                if (System.Configuration.ConfigurationSettings.AppSettings.Get(ParameterName) != null)
                    retVal = System.Configuration.ConfigurationSettings.AppSettings.Get(ParameterName);

                if (CommandLine[ParameterName] != null)
                    retVal = CommandLine[ParameterName];
            }
            catch (Exception e)
            {
#pragma warning disable 618
                Console.WriteLine("Failed To GetStringParameter: ("
                    + e + " " + e.StackTrace + ")",
                    "", "");
#pragma warning restore 618 
                Environment.Exit(1);
            }

            return retVal;
        }

        /// <summary>
        /// Validates licenseKey with the license manager and reads the status bits through IsTrue.
        /// If any of 8, 16, 32, 128 or 256 matches, the key is refused. Otherwise bit 4 without bit
        /// 64 accepts the key as temporary and bit 2 accepts it as permanent, and both accepted
        /// cases call GetExtendedOCRLicenseStatus to set the feature flags.
        /// </summary>
        public bool ServerKeyValidate(string licenseKey)
        {
            bool retVal = false;
            int nLicenseStatus = 0;

            license = new IsLicenseMgrClass();
            license.DefineProduct(3, "Autobahn DX Server", 3, 0, "dxsv", "{34C97619-9853-474F-9B52-8369E958DFFF}");
            license.ValidateLicense(licenseKey);
            nLicenseStatus = license.GetStatus();

            //Check license status...
            if (IsTrue(nLicenseStatus, 8) || IsTrue(nLicenseStatus, 16) || IsTrue(nLicenseStatus, 32) || IsTrue(nLicenseStatus, 256) || IsTrue(nLicenseStatus, 128))
                retVal = false;
            else
            {
                if (IsTrue(nLicenseStatus, 4))
                {
                    if (IsTrue(nLicenseStatus, 64))
                        retVal = false;
                    else
                    {
                        retVal = true;
                        LicenseCheck += "Temporary Server License";
                        GetExtendedOCRLicenseStatus(licenseKey);

                    }
                }
                else if (IsTrue(nLicenseStatus, 2))
                {
                    LicenseCheck += "Permanent Server License";
                    GetExtendedOCRLicenseStatus(licenseKey);
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Sets IRISEnabled, AsianOCREnabled, IHQCEnabled, isTrial and trialWatermark from the
        /// license features and four fixed trial key names. Licensed features are checked before
        /// the trial names, and feature 16 adds IHQC to any enabled license.
        /// </summary>
        private void GetExtendedOCRLicenseStatus(String licenseKey)
        {
            // Key names are compared upper-cased, so case in the key file does not matter.
            IRISEnabled = license.IsFeatureEnabled(0, 1) ||
                license.IsFeatureEnabled(0, 2) ||
                (licenseKey.ToUpper() == "EXTENDEDOCRTRIAL" || licenseKey.ToUpper() == "EXTENDEDOCRASIANTRIAL" || licenseKey.ToUpper() == "EXTENDEDOCRIHQCTRIAL" || licenseKey.ToUpper() == "EXTENDEDOCRASIANIHQCTRIAL");
            if (IRISEnabled)
            {
                if (license.IsFeatureEnabled(0, 2))
                {
                    LicenseCheck += " - Extended OCR with Asian Languages License ";
                    AsianOCREnabled = true;
                    isTrial = false;
                }
                else if (license.IsFeatureEnabled(0, 1))
                {
                    LicenseCheck += " - Extended OCR License ";
                    isTrial = false;
                }
                else if (licenseKey.ToUpper() == "EXTENDEDOCRASIANTRIAL")
                {
                    LicenseCheck += " - Extended OCR with Asian Languages Trial License ";
                    trialWatermark = "Examplesoft Extended OCR Asian Trial";
                    AsianOCREnabled = true;
                    isTrial = true;
                }
                else if (licenseKey.ToUpper() == "EXTENDEDOCRTRIAL")
                {
                    LicenseCheck += " - Extended OCR Trial License ";
                    trialWatermark = "Examplesoft Extended OCR Trial";
                    isTrial = true;
                }
                else if (licenseKey.ToUpper() == "EXTENDEDOCRASIANIHQCTRIAL")
                {
                    LicenseCheck += " - Extended OCR with Asian Languages Trial License - IHQC License";
                    trialWatermark = "Examplesoft Extended OCR Asian IHQC Trial";
                    AsianOCREnabled = true;
                    IHQCEnabled = true; 
                    isTrial = true;
                }
                else if (licenseKey.ToUpper() == "EXTENDEDOCRIHQCTRIAL")
                {
                    LicenseCheck += " - Extended OCR Trial License - IHQC License";
                    trialWatermark = "Examplesoft Extended OCR IHQC Trial";
                    isTrial = true;
                    IHQCEnabled = true;
                }
                if (license.IsFeatureEnabled(0, 16))
                {
                    LicenseCheck += " - IHQC License ";
                    IHQCEnabled = true;
                }
            }
        }

        /// <summary>
        /// Reads the first line of license/key.txt under the part of the executable path before
        /// '/extendedocr/'. It accepts that key either through ServerKeyValidate or as one of the
        /// four trial names. With no key file the key stays empty and the trial names do not match
        /// it.
        /// </summary>
        public bool ValidateLicense()
        {
            bool retVal = false;

            //Get the License Key File.
            System.IO.FileInfo file;
            string strLicenseKey = "";
            System.IO.StreamReader objReader;

            string appDir = System.Reflection.Assembly.GetAssembly(this.GetType()).CodeBase.ToString();
            string appPath = new Uri(appDir).LocalPath;
            // If '/extendedocr/' is not in the path, IndexOf gives -1 and Substring throws; Main
            // reports that as an error with code 1.
            appPath = appPath.Substring(0, appPath.IndexOf("/extendedocr/"));
            if (debug)
                Console.WriteLine("appDir:" + appPath);
            string keyFilePath = appPath + "/license/key.txt";
            if (debug)
                Console.WriteLine("Key files is " + keyFilePath);
            file = new System.IO.FileInfo(keyFilePath);
            if (file.Exists)
            {
                objReader = file.OpenText();
                strLicenseKey = objReader.ReadLine();
                //Remove the (\0001[) in the end of the License String.
                if (strLicenseKey.Length > 30)
                    strLicenseKey = strLicenseKey.Substring(0, strLicenseKey.Length - 14);
                objReader.Close();
            }
            if (debug)
                Console.WriteLine("Key file is " + keyFilePath);

            #region Validate Key License.

            // Server validation is tried first; a trial name counts only when it fails.
            if (ServerKeyValidate(strLicenseKey))// servers key
            {
                retVal = true;
            }
            else if (strLicenseKey.ToUpper() == "EXTENDEDOCRTRIAL" || strLicenseKey.ToUpper() == "EXTENDEDOCRASIANTRIAL" || strLicenseKey.ToUpper() == "EXTENDEDOCRIHQCTRIAL" || strLicenseKey.ToUpper() == "EXTENDEDOCRASIANIHQCTRIAL")
            {
                LicenseCheck += "Server Trial License";
                GetExtendedOCRLicenseStatus(strLicenseKey);
                retVal = true;
            }
            if (debug)
                Console.WriteLine(LicenseCheck);
            #endregion

            return retVal;
        }

        /// <summary>
        /// Returns true when the bits of one argument all lie inside the other: IsTrue(6, 4) is
        /// true because 6 &amp; 4 = 4, and IsTrue(6, 8) is false because 6 &amp; 8 = 0.
        /// </summary>
        private bool IsTrue(int nVal1, int nVal2)
        {
            if (((nVal1 & nVal2) == nVal1) || ((nVal1 & nVal2) == nVal2))
                return true;
            else
                return false;
        }

    }
}
