/*
 * Runs a command-line conversion job: Main checks the license key, which also fills the tool
 * paths, then GetParameters fills static fields through GetStringParameter from app settings, an
 * XML job file and command-line switches, the later source winning. ProcessSource walks the source
 * file or folder, serially or with Parallel.ForEach, and ProcessFile or, for merges, RunJobFile
 * picks a Run* builder that turns the settings into arguments for an external executable. RunJob
 * and its variants start that executable and store its exit code in processExitCode, which
 * ConversionError reads to stop, continue or file the input away. Many failures end the process
 * through Environment.Exit instead of throwing.
 */
#define DEBUG	// Comment out to switch off debug loggers

using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Configuration;
using System.Xml;
using CommandLine.Utility;
using BCL.easyPDF6.Interop.EasyPDFPrinter;
using IsLicense40;
using System.Collections.Generic;


using System.Threading.Tasks;
using System.Collections.Concurrent;

namespace autobahndx
{
    /// <summary>
    /// Holds the whole tool in static members. The only instance field is the license manager, so
    /// Main creates an instance just to call the instance license methods, which all share that
    /// field.
    /// </summary>
    class autobahndx
    {
        /// <summary>
        /// Separator literals pasted into argument strings. quotationmarks wraps paths and values
        /// that may hold spaces, semicolon ends each key=value pair in the metadata and security
        /// blocks, comma ends each document-option name, and blank separates the final input
        /// argument.
        /// </summary>
        static string quotationmarks = "\"";
        static string semicolon = ";";
        static string comma = ",";
        static string blank = " ";
        /// <summary>
        /// Set in Main when any argument contains the fixed marker. ProcessSource then lets a
        /// workstation license use the command line, and ConversionError skips moving or copying
        /// failed files to the error folder.
        /// </summary>
        static bool isUsadmin = false;
        /// <summary>
        /// Set by ValidateLicense for an accepted workstation key, or for key text that contains
        /// the workstation-trial word. ProcessSource refuses to run in that mode unless isUsadmin
        /// is also set.
        /// </summary>
        static bool isWorkstation = false;

        /// <summary>
        /// License manager shared by the validators. WorkStationKeyValidate, ServerKeyValidate and
        /// ValidateLicenseAutobahn each replace it with a new instance, and the feature checks in
        /// GetExtendedOCRLicenseStatus and GetMultiCoreLicense read whichever product was defined
        /// on it last.
        /// </summary>
        IsLicenseMgrClass license = null;

        #region Variables and Constants

        /// <summary>
        /// Message kinds for WriteMessage. Besides the printed label, they decide whether the
        /// process ends: ERROR may exit depending on OnErrorContinue and SourceType, FILE_ERROR
        /// always exits with 1, BANNER prints only the bare text, and the others just print.
        /// </summary>
        enum MessageTypes
        {
            PROCESSING = 0,
            INFORMATION = 1,
            WARNING = 2,
            ERROR = 3,
            FILE_ERROR = 4,
            BANNER = 5,
            CONVERSION_ERROR = 6
        }
        /// <summary>
        /// Operation names. ProcessFile, ProcessSource, GetExtendedOcrFlags and RunJobFile compare
        /// Operation with ToString() of these members, so a match needs the exact lowercase
        /// spelling. The comma list in ValidateCommand holds the same names.
        /// </summary>
        enum SelectTask
        {
            tifftopdf, ocrimagepdf, topdf, pdftotiff, pdfprops, mergetiff, mergetifftopdf, splittiff, tiffinfo, mergepdf, splitpdf, extracttext, optimizepdf, sharepointdownload, sharepointupload,compresspdf,pdftopdfa
        };

        /// <summary>
        /// Files listed by ProcessSource for a folder source: top level only for "folder", all
        /// levels otherwise. It stays null when the source is a single file.
        /// </summary>
        static FileInfo[] SourceFiles = null;
        /// <summary>
        /// The printer enum settings below are filled by the reflection-based Set* methods. Each
        /// has an IsSet flag further down, because an enum field that was never matched still holds
        /// its default value and cannot show that by itself.
        /// </summary>
        static prnPpColorType PrintColorType;
        static prnImageCompression ImageCompression;
        static prnFontEmbedding FontEmbedding;
        static prnFontSubstitution FontSubstitution;
        static prnPaperOrientation PaperOrientation;
        static prnMsoPaperSize PaperSize;

        /// <summary>
        /// Shared scratch string for argument lists. SetTaskParameter, RunSetPDFProperties,
        /// RunOptimizePDF, RunPDFtoPDFA, RunCompressPDF and OCRFlags each clear it before building,
        /// so its contents only mean something right after one of them runs.
        /// </summary>
        static string flags = null;
        /// <summary>
        /// Executable and jar paths stay null until ValidateLicense builds them from the install
        /// root. Main runs the license check first, so every Run* method sees them filled.
        /// </summary>
        static string TIFFJunction = null;
        static string SetPDFProperties = null;
        static string SharepointFileAccessor = null;
        static string PDFJunction = null;
        static string ToPDFJunction = null;
        static string ToTiffJunction = null;
        static string OptimizePDF = null;
        static string CompressPDF = null;
        static string PDFtoPDFA = null;
        static string ExtractTextJunction = null;
        static string Jarpath = null;
        /// <summary>
        /// Build text shown with ProductID in the bracketed tail of every non-banner WriteMessage
        /// line.
        /// </summary>
        static string ProductBuild = "3.02.120730.01";
        static string ProductVersion = "Version 3.02.120730.01";
        static string ProductID = "ADX";
        static string Banner =
            "Welsavex Autobahn DX Build " + ProductBuild + " (C) 2005-2012";
        /// <summary>
        /// True only when ValidateLicense returns true in Main. PDFSetting adds an evaluation
        /// watermark to a print job while it is false, and trial keys leave it false.
        /// </summary>
        static bool IsLicensed = false;
        /// <summary>
        /// Exit code of the most recent external process. RunJob, RunParallelJob, RunSharepointJob
        /// and RunThreadedJob write it, and RunThreadedJob may force it to 1. ConversionError
        /// treats any non-zero value as a failed file.
        /// </summary>
        static int processExitCode = 0;
        /// <summary>
        /// Text after the fixed marker in the joined command line. SetErrorFile uses it as the root
        /// of the original source tree and does nothing while it is null or has no characters.
        /// </summary>
        static string oSourFile = null;
        /// <summary>
        /// Set for trial keys in ValidateLicense. Without it, RunTIFFJunction and RunThreadedJob
        /// cut Threads down to 2.
        /// </summary>
        static bool is4Core = false;

        /// <summary>
        /// Parsed command-line switches. GetStringParameter reads it last, so a switch given here
        /// overrides the same name in app settings or the job file.
        /// </summary>
        static Arguments CommandLine = null;
        /// <summary>
        /// License description the validators append to. ValidateLicense prints it, and
        /// ValidateCommand prints it alone when the License switch is given.
        /// </summary>
        static string LicenseCheck = "";

        /// <summary>
        /// Echoes each parsed setting and each external command line. GetParameters reads it first,
        /// so every later echo in that method already sees the chosen value.
        /// </summary>
        static bool debug = false;
        /// <summary>
        /// Path of the XML job file. While it is null, GetStringParameter skips the job file, which
        /// is why the settings read before it cannot come from the job file.
        /// </summary>
        static string JobFile = null;
        /// <summary>
        /// When true, ValidateCommand prints the license text and exits with code 1 before any
        /// processing.
        /// </summary>
        static bool License = false;
        /// <summary>
        /// Chosen operation. It is checked against the name list in ValidateCommand, then matched
        /// exactly in ProcessSource, ProcessFile and several builders.
        /// </summary>
        static string Operation = null;
        /// <summary>
        /// Source path: one file when SourceType is "file", otherwise a folder. For the upload
        /// operation it is the local folder handed to the accessor tool.
        /// </summary>
        static string Source = null;
        /// <summary>
        /// Selects the walk in ProcessSource: "file" processes one file, "folder" the top level of
        /// a folder, and any other value every subfolder. RunJobFile merges subfolders only for
        /// "tree".
        /// </summary>
        static string SourceType = null;
        /// <summary>
        /// Target folder handed to the tools. ProcessSource and RunJobFile overwrite it for each
        /// file or folder with a path that mirrors the source tree under the Target parameter.
        /// </summary>
        static string Target = null;
        /// <summary>
        /// Output name template. RunSetPDFProperties, RunPDFtoPDFA, RunCompressPDF and OutputFile
        /// replace %FILENAME and %EXT in it, GetExtendedOcrFlags replaces %FILENAME and %DIRNAME,
        /// and the other builders pass it to the tool unchanged.
        /// </summary>
        static string Output = null;
        static string MessageLevel = null;
        static string LogFile = null;
        /// <summary>
        /// Created by CreateTempFolder before processing and passed to the TIFF tool in quotes
        /// after -e.
        /// </summary>
        static string TempFolder = null;
        /// <summary>
        /// Defaults to true, so the TIFF and PDF builders add their create-folders switch unless it
        /// is set to "false".
        /// </summary>
        static bool CreateFolders = true;
        static bool OverWrite = false;
        /// <summary>
        /// Extra switches pasted into the tool arguments as given. If the text contains
        /// "extendedocr", TIFF and OCR jobs go to the extended OCR executable instead; if it
        /// contains "-b", that executable gets /debug="True".
        /// </summary>
        static string AdvancedFlags = null;
        static string ProcessFilesMatching = null;
        /// <summary>
        /// Choice for non-image PDFs. RunOCRImagePDF maps it to a -w value, and GetExtendedOcrFlags
        /// passes it through by name.
        /// </summary>
        static string NonImagePDF = null;

        /// <summary>
        /// Parallel mode. GetParameters sets it only under a multicore license with MaxCores above
        /// 1 or equal to -1. It switches files to Parallel.ForEach and lets most builders capture
        /// output through RunParallelJob.
        /// </summary>
        static bool Isparallel = false;
        /// <summary>
        /// Limit for concurrent work items. GetParameters turns -1 and anything above 10 into 10,
        /// and ProcessSource and RunJobFile use it as MaxDegreeOfParallelism.
        /// </summary>
        static int MaxCores = 1;

        static string ExtendedOcr = null;
        /// <summary>
        /// Zero keeps jobs on the TIFF tool. Any other value sends RunTIFFJunction and
        /// RunOCRImagePDF to the extended OCR executable and makes GetParameters parse Language as
        /// a list into IRISLanguage.
        /// </summary>
        static int OcrEngine = 0;
        /// <summary>
        /// OutputType, Layout, WorkDepth, JPEGQuality, DPI, PDFVersion, ResourcesFolder, IHQCQF,
        /// IHQCLevel, NoOcr and KeepOriginalImage reach only the extended OCR executable, through
        /// GetExtendedOcrFlags.
        /// </summary>
        static string OutputType = "pdf";
        static string Layout = "standard";
        static int WorkDepth = 128;
        static int JPEGQuality = 128;
        static int DPI = 200;
        static string PDFVersion = null;
        static string ResourcesFolder = null;
        /// <summary>
        /// Comma list of language codes for the extended OCR executable. It always starts with "0",
        /// and GetParameters appends each further code once when OcrEngine is non-zero.
        /// </summary>
        static string IRISLanguage = "0";
        /// <summary>
        /// Set by GetExtendedOCRLicenseStatus from a license feature or from an extended-OCR trial
        /// key.
        /// </summary>
        static bool IrisEnabled = false;
        /// <summary>
        /// Accepted only from 1 to 9; anything else prints a message and keeps 5.
        /// </summary>
        static int IHQCQF = 5;
        /// <summary>
        /// Defaults to true and is always sent to the extended OCR executable as /noocr.
        /// </summary>
        static bool NoOcr = true;
        static int IHQCLevel = 1;
        static bool KeepOriginalImage = false;
        /// <summary>
        /// Gate for the MaxCores setting. It is set by a multicore feature or the multicore trial
        /// key during ValidateLicense, which is why Main runs the license check before
        /// GetParameters.
        /// </summary>
        static bool MulticoreLicense = false;


        /// <summary>
        /// -1 means not given. GetExtendedOcrFlags sends each of these image-cleanup values only
        /// when it is above -1, and GetParameters parses them through ToUInt32, so parsed values
        /// are not negative.
        /// </summary>
        static int AdvancedDespeckle = -1;
        static bool RemoveWhitePixels = false;
        static bool Binarize = false;
        static int Brightness = -1;
        static int Contrast = -1;
        /// <summary>
        /// SmoothingLevel and Threshold start at 0 instead of -1, so GetExtendedOcrFlags sends them
        /// on every call even when they were never set.
        /// </summary>
        static int SmoothingLevel = 0;
        static int Threshold = 0;
        static bool RemoveLines = false;
        static int HorizontalCleanX = -1;
        static int HorizontalCleanY = -1;
        static int VerticalCleanX = -1;
        static int VerticalCleanY = -1;
        static int HorizontalDilate = -1;
        static int VerticalDilate = -1;
        static int HorizontalMaxGap = -1;
        static int VerticalMaxGap = -1;
        static int HorizontalMaxThickness = -1;
        static int VerticalMaxThickness = -1;
        static int HorizontalMinLength = -1;
        static int VerticalMinLength = -1;
        static bool RemoveDarkBorders = false;
        static int Interpolation = -1;
        /// <summary>
        /// Only 0 or 1 are accepted. It is sent to the extended OCR executable on every call,
        /// unlike Interpolation, which waits for a value above -1.
        /// </summary>
        static int InterpolationMode = 1;

        /// <summary>
        /// SplitBy picks the split mode in RunPDFJunction. SplitRange is quoted and
        /// SplitRepeatingRange passed bare, to both the TIFF tool and the PDF jar.
        /// </summary>
        static string SplitBy = null;
        static string SplitRange = null;
        static string SplitRepeatingRange = null;
        /// <summary>
        /// Adds -a to the TIFF tool arguments and /pdfa to the to-PDF converter.
        /// </summary>
        static bool PDFA = false;
        static bool PDFX1A = false;
        static bool PDFX3 = false;
        static bool JBIG2 = false;
        static bool MRC = false;
        /// <summary>
        /// Turns on the OCR switch group in RunTIFFJunction, RunOCRImagePDF and OCRFlags. When it
        /// is false, only OCRTextFile can still add a text-only OCR group.
        /// </summary>
        static bool OCR = false;
        /// <summary>
        /// These two are sent as bare switches to the to-PDF converter when true.
        /// </summary>
        static bool ConvertAttachments = false;
        static bool IncludeDocumentMarkups = false;
        static string StampName = null;
        static string StampValue = null;
        static string TextPDFFile = null;
        static int Resolution = 200;
        /// <summary>
        /// Stays 0 for "Auto" or when not given. The TIFF builders add -r only when it is above 0.
        /// </summary>
        static int PDFDPI = 0;
        static string ImageConversion = null;

        /// <summary>
        /// Combined in RunOCRImagePDF into a single -c choice, together with a -m, -d or -b switch.
        /// </summary>
        static bool RetainMetadata = false;
        static bool RetainBookmarks = false;
        /// <summary>
        /// Password of the source PDF. It is sent unquoted after -p to the PDF jar and the to-PDF
        /// converter, and as /sourcepassword to the properties tool.
        /// </summary>
        static string Password = null;
        static string TextFile = null;
        /// <summary>
        /// Requests an OCR text file. It changes the -k value inside the OCR group and, with OCR
        /// off, adds a text-only group of its own.
        /// </summary>
        static bool OCRTextFile = false;
        /// <summary>
        /// Deskew, AutoRotate and Despeckle add -6, -7 and -8 in the TIFF OCR group, and are always
        /// sent to the extended OCR executable.
        /// </summary>
        static bool Deskew = false;
        static int Despeckle = 0;
        static bool AutoRotate = false;
        /// <summary>
        /// Graphics handling wording, mapped to a -9 or -y switch inside the OCR group.
        /// </summary>
        static string GraphicsProc = null;
        /// <summary>
        /// Single OCR language number for the TIFF tool, parsed only when OcrEngine is 0 and sent
        /// after -h.
        /// </summary>
        static int Language = 0;
        static bool KeepImages = false;
        static bool OCRGraphicZones = false;
        /// <summary>
        /// Image method for image PDFs. RunOCRImagePDF maps it to -j, and with auto or native it
        /// also turns off MRC and forces a single thread.
        /// </summary>
        static string ExtractImages = null;
        /// <summary>
        /// Number of TIFF tool processes for one file. Above 1, the TIFF builders use
        /// RunThreadedJob, which starts at most four.
        /// </summary>
        static int Threads = 1;

        /// <summary>
        /// Metadata fields. Each one that is set becomes Name=value; in the metadata block, and all
        /// of them are always sent to the properties tool.
        /// </summary>
        static string Author = null;
        static string Title = null;
        static string Subject = null;
        static string Keywords = null;
        static string Creator = null;

        /// <summary>
        /// Security values for the PDF jar, the TIFF tool and the properties tool. SetTaskParameter
        /// and RunPDFJunction build a quoted block only when one of them is set, and a Strength of
        /// "None" alone does not count.
        /// </summary>
        static string UserPassword = null;
        static string OwnerPassword = null;
        static string Permissions = null;
        static string Strength = null;
        /// <summary>
        /// Free document-option text with spaces removed at parse time. It is placed at the start
        /// of the document-option block.
        /// </summary>
        static string docoptions = null;
        /// <summary>
        /// Page layout and page mode options are presence flags: any non-null value, even "false",
        /// turns them on. In RunPDFJunction and SetTaskParameter, however, HideToolBar,
        /// HideMenuBar, HideWindowUI, FitWindow and CenterWindow must equal lowercase "true".
        /// </summary>
        static string PageLayoutSinglePage = null;
        static string PageLayoutContinuous = null;
        static string PageLayoutContinuousFacingLeft = null;
        static string PageLayoutContinuousFacingRight = null;
        static string PageModeUseNone = null;
        static string PageModeUseOutlines = null;
        static string PageModeUseThumbs = null;
        static string PageModeFullScreen = null;
        static string HideToolBar = null;
        static string HideMenuBar = null;
        static string HideWindowUI = null;
        static string FitWindow = null;
        static string CenterWindow = null;
        /// <summary>
        /// In RunPDFJunction and SetTaskParameter, the values of these three are copied into the
        /// option list, while RunSetPDFProperties sends fixed switch names for them.
        /// </summary>
        static string NonFullScreenPageModeUseNone = null;
        static string NonFullScreenPageModeUseOutline = null;
        static string NonFullScreenPageModeUseThumbs = null;
        /// <summary>
        /// Passed as quoted strings to the PDF-to-TIFF tool, each only when set.
        /// </summary>
        static string TIFFCompression = null;
        static string TIFFResolution = null;
        /// <summary>
        /// Page range and page separator for text extraction, each sent only when set.
        /// </summary>
        static string FromPage = null;
        static string ToPage = null;
        static string PageSep = null;
        /// <summary>
        /// SharePoint site, library, extension filter and recursion settings for RunSharepointJob.
        /// </summary>
        static string SharepointURL = null;
        static string SharepointLib = null;
        static string SharepointExt = null;
        static bool SharepointRecurse = false;

        /// <summary>
        /// Compressor settings. RunCompressPDF leaves out each switch while its value is unchanged
        /// from this initial one.
        /// </summary>
        static string mrcf = "";
        static string mrcb = "";
        static string mrcq = "";

        static string pdfaengine = "";
        static bool nojb2 = false;

        /// <summary>
        /// Defaults to the source folder in ProcessSource. In ProcessFile, mergetiff and mergepdf
        /// hand it to the tool in place of a file.
        /// </summary>
        static string TargetFolder = null;
        /// <summary>
        /// Filled from the "Errors" parameter. When it is set, ConversionError passes failed files
        /// to SetErrorFile.
        /// </summary>
        static string ErrorFolder = null;
        static bool OnErrorContinue = false;
        static bool ReturnStructure = true;
        static string InError = null;
        static string AutoExtension = null;
        static string GenericExtension = null;
        static string WordExtension = null;
        static string ExcelExtension = null;
        static string PowerPointExtension = null;
        static string IEExtension = null;
        static string VisioExtension = null;
        static string ExcludedExtensions = null;
        static bool DefaultOnly = false;
        /// <summary>
        /// Always sent to the to-PDF converter, printed as True or False.
        /// </summary>
        static bool Convertbookmarks = false;
        /// <summary>
        /// Quoted name|level string built from a heading choice. RunToPDFJunction sends it as is,
        /// quotes included.
        /// </summary>
        static string Bookmarkdepth = null;
        static bool Converthyperlinks = false;
        static string DocumentPassword = null;
        static bool PrintAllSheets = false;
        /// <summary>
        /// IsSet flags record that a Set* lookup matched an enum member. RunToPDFJunction consults
        /// the paper size and color flags, and PDFSetting the image compression and font flags,
        /// before sending the matching setting.
        /// </summary>
        static bool PrintColorTypeIsSet = false;
        /// <summary>
        /// -1 means not given: RunToPDFJunction sends QueueWaitTimeOut and PrintScale only when
        /// they differ from -1.
        /// </summary>
        static int QueueWaitTimeOut = -1;
        static int PrintScale = -1;
        /// <summary>
        /// Defaults to true. It is sent on every to-PDF call, like the next two flags.
        /// </summary>
        static bool DisableScriptDebugger = true;
        static bool DisplayErrorDialogOnEveryError = false;
        static string IEFooter = null;
        static string IEHeader = null;
        static bool PrintBGColor = true;
        static bool ImageCompressionIsSet = false;
        /// <summary>
        /// -1 means not given. RunToPDFJunction skips it then, and PDFSetting applies it only above
        /// 0.
        /// </summary>
        static int ImageDownsizeResolution = -1;
        static bool ImageDownsizing = false;
        static int ImageJPEGQuality = -1;
        static bool FontEmbedAsType0 = false;
        static bool FontEmbeddingIsSet = false;
        static bool FontSubstitutionIsSet = false;
        static bool PaperOrientationIsSet = false;
        static bool PaperSizeIsSet = false;
        /// <summary>
        /// Margins and page size stay -1 until parsed. RunToPDFJunction sends each one only when it
        /// is 0 or more.
        /// </summary>
        static double MarginBottom = -1;
        static double MarginTop = -1;
        static double MarginLeft = -1;
        static double MarginRight = -1;
        static double PageHeight = -1;
        static double PageWidth = -1;
        /// <summary>
        /// Sent on every RunToPDFJunction call. PDFSetting applies it to the file and page timeouts
        /// only when it is above -1.
        /// </summary>
        static int FileConversionTimeout = -1;
        static string Linearize = null;
        static object lockObject = new object();

        /// <summary>
        /// Text buffers for the second, third and fourth processes of RunThreadedJob.
        /// OutputHandler2, 3 and 4 fill them while the first process is read directly.
        /// </summary>
        private static string output2 = string.Empty;
        private static string output3 = string.Empty;
        private static string output4 = string.Empty;

        #endregion

        #region Main() Function

        /// <summary>
        /// Entry point. ValidateLicense runs first because it fills the tool paths and the
        /// multicore flag that GetParameters reads, and CommandLine is built before GetParameters
        /// because every lookup indexes it. Then the command is checked, the temp folder made and
        /// the source processed. Returns 0 when the job ends normally and 1 when an exception
        /// reaches here. Most failures instead end the process inside a callee through
        /// Environment.Exit with 1 or 1000, and an empty source folder exits with 0.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            int ResultValue = 0;
            try
            {
                string s = "";


                // Each argument is appended after a space, so ["a", "b"] gives " a b". The marker
                // and the path after it can then be found even when they arrive as separate
                // arguments.
                foreach (string arg in args)
                {
                    // Any argument containing the fixed marker sets isUsadmin. The marker is
                    // matched as a substring, so extra text around it in the same argument does
                    // not matter.
                    if (arg.Contains("{D?B*|GGB*ABD|*?D}")) isUsadmin = true;
                    s += " " + arg;
                }

                // Everything after the marker in the joined text, trimmed, becomes oSourFile. The
                // start index is the marker's position plus its length, so the marker itself is
                // skipped.
                if (s.Contains("{||A/?/?A?A??AA?A/A*||}")) oSourFile = s.Substring(s.IndexOf("{||A/?/?A?A??AA?A/A*||}") + "{||A/?/?A?A??AA?A/A*||}".Length).Trim();
               
                autobahndx ObjVal = new autobahndx();
                // The license methods are instance methods because they share the license field.
                // IsLicensed stays false for trials and invalid keys.
                if (ObjVal.ValidateLicense()) IsLicensed = true;

                // Must exist before GetParameters, because every GetStringParameter call indexes
                // it.
                CommandLine = new Arguments(args);
                GetParameters();

                // Ends the process on the License switch or on a missing or unknown operation or
                // source, so the steps after it only see a checked operation.
                ValidateCommand();
                // The temp folder is created before any tool receives its path.
                CreateTempFolder();
                ProcessSource(Source);
            }
            catch (Exception ex)
            {
                // write to event log on exception
                try
                {
                    // Writing to the event log can fail, for example when the source cannot be
                    // registered. That failure is swallowed so that 1 is still returned.
                    EventLog.WriteEntry("Autobahndx [297]", ex.Message, EventLogEntryType.Error);
                }
                catch
                {
                }
                return 1;
            }

            return ResultValue;
        }


        /// <summary>
        /// Fills the static settings once, each through GetStringParameter. An absent parameter
        /// leaves the field's initial value, and a bad number prints an Invalid line and keeps that
        /// value, so parsing never stops the run. Order matters: Debug and License come before
        /// JobFile and so can only come from app settings or the command line, debug is read first
        /// so later echo lines see it, OcrEngine comes before Language, and MaxCores relies on
        /// MulticoreLicense from the earlier license check.
        /// </summary>
        private static void GetParameters()
        {
            string Value = "";

            // For this and the other plain boolean switches, any value other than "false" in any
            // case turns the flag on, so "no" or "0" also mean true.
            if (null != (Value = GetStringParameter("Debug")))
            {
                if (Value.ToLower() == "false")
                    debug = false;
                else
                    debug = true;
            }
            if (null != (Value = GetStringParameter("License")))
            {
                if (Value.ToLower() == "false")
                    License = false;
                else
                    License = true;
            }
            // Keeps the value up to and including the first ".xml", so "C:\jobs\a.xml extra"
            // becomes "C:\jobs\a.xml". From here on, GetStringParameter also consults this file.
            if (null != (Value = GetStringParameter("JobFile")))
                JobFile = Value.Substring(0, Value.IndexOf(".xml") + 4);
            if (debug) Console.WriteLine("JobFile=" + JobFile);
            
            // Read before Language because the Language block branches on it. A non-numeric value
            // prints a message and keeps 0.
            if (null != (Value = GetStringParameter("OcrEngine")))
            {
                 try
                { 
                    OcrEngine = Convert.ToInt32(Value);
                    if (debug) Console.WriteLine("OcrEngine=" + OcrEngine);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid OcrEngine : " + Value);
                }
            }
            if (null != (Value = GetStringParameter("OutputType")))
                OutputType = Value;
            if (debug) Console.WriteLine("OutputType=" + OutputType);

            if (null != (Value = GetStringParameter("Layout")))
            {
                // Compared case-insensitively but stored as given, so "Flow" keeps its capital
                // letter in the /layout switch.
                if (Value.ToLower() == "standard" || Value.ToLower() == "flow")
                    Layout = Value;
                else
                    Console.WriteLine("Invalid Layout. Only 'standard' or 'flow' is allowed.");
                if (debug) Console.WriteLine("Layout=" + Layout);
            }
            // A non-number keeps 128. The value goes only to the extended OCR executable.
            if (null != (Value = GetStringParameter("Workdepth")))
            {
                try
                {
                    WorkDepth = Convert.ToInt32(Value);
                    if (debug) Console.WriteLine("Workdepth=" + WorkDepth);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid WorkDepeth : " + Value);
                }
            }
            if (null != (Value = GetStringParameter("JPEGQuality")))
            {
                try
                {
                    JPEGQuality = Convert.ToInt32(Value);
                    if (debug) Console.WriteLine("JPEGQuality=" + JPEGQuality);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid JPEGQuality : " + Value);
                }
            }

            // The exact text "Auto" leaves the default of 200; a non-number prints a message and
            // also keeps 200.
            if ( null != (Value = GetStringParameter("DPI")))
            {
                if (Value != "Auto")
                {
                    try
                    {
                        DPI = Convert.ToInt32(Value);
                        if (debug) Console.WriteLine("DPI=" + DPI);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Invalid DPI : " + Value);
                    }
                }
            }

            if (null != (Value = GetStringParameter("KeepOriginalImage")))
            {
                // Unlike the plain boolean pattern, this accepts only "true" or "false" in any
                // case. Anything else is reported and the previous value is kept.
                if (Value.ToLower() == "true" || Value.ToLower() == "false")
                {
                    if (Value.ToLower() == "false")
                        KeepOriginalImage = false;
                    else
                        KeepOriginalImage = true;
                    if (debug) Console.WriteLine("KeepOriginalImage=" + KeepOriginalImage);
                }
                else
                {
                    Console.WriteLine("Invalid KeepOriginalImage : " + Value + ". Should be 'true' or 'false'.");
                }
            }
            if (null != (Value = GetStringParameter("IHQCQF")))
            {
                try
                {
                    int ihqcqf = Convert.ToInt32(Value);
                    // Range check after parsing: 0 or 10 is reported and ignored, while
                    // non-numbers are caught below.
                    if (ihqcqf >= 1 && ihqcqf <= 9)
                    {
                        IHQCQF = ihqcqf;
                        if (debug) Console.WriteLine("IHQCQF=" + IHQCQF);
                    }
                    else
                        Console.WriteLine("Invalid IHQCQF : " + Value + ". IHQCQF should be an integer between 1 and 9.");
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid IHQCQualityFactor : " + Value);
                }
            }
            // IHQCLevel has no range check; any integer is forwarded to the extended OCR
            // executable.
            if (null != (Value = GetStringParameter("IHQCLevel")))
            {
                try
                {
                    IHQCLevel = Convert.ToInt32(Value);
                    if (debug) Console.WriteLine("IHQCLevel=" + IHQCLevel);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid IHQCLevel : " + Value);
                }
            }
            if (null != (Value = GetStringParameter("NoOcr")))
            {
                if (Value.ToLower() == "true" || Value.ToLower() == "false")
                {
                    if (Value.ToLower() == "false")
                        NoOcr = false;
                    else
                        NoOcr = true;
                    if (debug) Console.WriteLine("NoOcr=" + NoOcr);
                }
                else
                {
                    Console.WriteLine("Invalid NoOcr : " + Value + ". Should be 'true' or 'false'.");
                }
            }
            if (null != (Value = GetStringParameter("AdvancedDespeckle")))
            {
                try
                {
                    // ToUInt32 makes negative text such as "-5" throw, so the value keeps its -1
                    // not-given sentinel. The same parse is used for every cleanup value below.
                    AdvancedDespeckle = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("AdvancedDespeckle=" + AdvancedDespeckle);
                }
                catch
                {
                    Console.WriteLine("Invalid AdvancedDespeckle : " + Value);
                }
            }
            if (null != (Value = GetStringParameter("RemoveWhitePixels")))
            {
                if (Value.ToLower() == "true" || Value.ToLower() == "false")
                {
                    if (Value.ToLower() == "false")
                        RemoveWhitePixels = false;
                    else if (Value.ToLower() == "true")
                        RemoveWhitePixels = true;
                    if (debug) Console.WriteLine("RemoveWhitePixels=" + RemoveWhitePixels);
                }
                else
                {
                    Console.WriteLine("Invalid RemoveWhitePixels : " + Value + ". Should be 'true' or 'false'.");
                }
            }
            if (null != (Value = GetStringParameter("Binarize")))
            {
                if (Value.ToLower() == "true" || Value.ToLower() == "false")
                {
                    if (Value.ToLower() == "false")
                        Binarize = false;
                    else if (Value.ToLower() == "true")
                        Binarize = true;
                    if (debug) Console.WriteLine("Binarize=" + Binarize);
                }
                else
                {
                    Console.WriteLine("Invalid Binarize : " + Value + ". Should be 'true' or 'false'.");
                }
            }
            if (null != (Value = GetStringParameter("Brightness")))
            {
                try
                {
                    Brightness = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("Brightness=" + Brightness);
                }
                catch
                {
                    Console.WriteLine("Invalid Brightness: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("Contrast")))
            {
                try
                {
                    Contrast = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("Contrast=" + Contrast);
                }
                catch
                {
                    Console.WriteLine("Invalid Contrast: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("SmoothingLevel")))
            {
                try
                {
                    SmoothingLevel = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("SmoothingLevel=" + SmoothingLevel);
                }
                catch
                {
                    Console.WriteLine("Invalid SmoothingLevel: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("Threshold")))
            {
                try
                {
                    Threshold = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("Threshold=" + Threshold);
                }
                catch
                {
                    Console.WriteLine("Invalid Threshold: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("RemoveLines")))
            {
                if (Value.ToLower() == "true" || Value.ToLower() == "false")
                {
                    if (Value.ToLower() == "false")
                        RemoveLines = false;
                    else if (Value.ToLower() == "true")
                        RemoveLines = true;
                    if (debug) Console.WriteLine("RemoveLines=" + RemoveLines);
                }
                else
                {
                    Console.WriteLine("Invalid RemoveLines : " + Value + ". Should be 'true' or 'false'.");
                }
            }
            if (null != (Value = GetStringParameter("HorizontalCleanX")))
            {
                try
                {
                    HorizontalCleanX = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("HorizontalCleanX=" + HorizontalCleanX);
                }
                catch
                {
                    Console.WriteLine("Invalid HorizontalCleanX: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("HorizontalCleanY")))
            {
                try
                {
                    HorizontalCleanY = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("HorizontalCleanY=" + HorizontalCleanY);
                }
                catch
                {
                    Console.WriteLine("Invalid HorizontalCleanY: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("VerticalCleanX")))
            {
                try
                {
                    VerticalCleanX = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("VerticalCleanX=" + VerticalCleanX);
                }
                catch
                {
                    Console.WriteLine("Invalid VerticalCleanX: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("VerticalCleanY")))
            {
                try
                {
                    VerticalCleanY = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("VerticalCleanY=" + VerticalCleanY);
                }
                catch
                {
                    Console.WriteLine("Invalid VerticalCleanY: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("HorizontalDilate")))
            {
                try
                {
                    HorizontalDilate = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("HorizontalDilate=" + HorizontalDilate);
                }
                catch
                {
                    Console.WriteLine("Invalid HorizontalDilate: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("VerticalDilate")))
            {
                try
                {
                    VerticalDilate = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("VerticalDilate=" + VerticalDilate);
                }
                catch
                {
                    Console.WriteLine("Invalid VerticalDilate: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("HorizontalMaxGap")))
            {
                try
                {
                    HorizontalMaxGap = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("HorizontalMaxGap=" + HorizontalMaxGap);
                }
                catch
                {
                    Console.WriteLine("Invalid HorizontalMaxGap: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("VerticalMaxGap")))
            {
                try
                {
                    VerticalMaxGap = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("VerticalMaxGap=" + VerticalMaxGap);
                }
                catch
                {
                    Console.WriteLine("Invalid VerticalMaxGap: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("HorizontalMaxThickness")))
            {
                try
                {
                    HorizontalMaxThickness = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("HorizontalMaxThickness=" + HorizontalMaxThickness);
                }
                catch
                {
                    Console.WriteLine("Invalid HorizontalMaxThickness: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("VerticalMaxThickness")))
            {
                try
                {
                    VerticalMaxThickness = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("VerticalMaxThickness=" + VerticalMaxThickness);
                }
                catch
                {
                    Console.WriteLine("Invalid VerticalMaxThickness: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("HorizontalMinLength")))
            {
                try
                {
                    HorizontalMinLength = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("HorizontalMinLength=" + HorizontalMinLength);
                }
                catch
                {
                    Console.WriteLine("Invalid HorizontalMinLength: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("VerticalMinLength")))
            {
                try
                {
                    VerticalMinLength = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("VerticalMinLength=" + VerticalMinLength);
                }
                catch
                {
                    Console.WriteLine("Invalid VerticalMinLength: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("RemoveDarkBorders")))
            {
                if (Value.ToLower() == "true" || Value.ToLower() == "false")
                {
                    if (Value.ToLower() == "false")
                        RemoveDarkBorders = false;
                    else if (Value.ToLower() == "true")
                        RemoveDarkBorders = true;
                    if (debug) Console.WriteLine("RemoveDarkBorders=" + RemoveDarkBorders);
                }
                else
                {
                    Console.WriteLine("Invalid RemoveDarkBorders : " + Value + ". Should be 'true' or 'false'.");
                }
            }
            if (null != (Value = GetStringParameter("Interpolation")))
            {
                try
                {
                    Interpolation = (int)Convert.ToUInt32(Value);
                    if (debug) Console.WriteLine("Interpolation=" + Interpolation);
                }
                catch
                {
                    Console.WriteLine("Invalid Interpolation: " + Value);
                }
            }
            if (null != (Value = GetStringParameter("InterpolationMode")))
            {
                try
                {
                    int im = (int)Convert.ToUInt32(Value);
                    // Only 0 or 1 pass. 2 prints the range message, and negative or non-numeric
                    // text fails in ToUInt32 and prints a similar one.
                    if (im == 0 || im == 1)
                    {
                        InterpolationMode = im;
                        if (debug) Console.WriteLine("InterpolationMode=" + InterpolationMode);
                    }
                    else
                    {
                        Console.WriteLine("Invalid InterpolationMode: " + Value + ". InterpolationMode should be either 0 or 1.");
                    }
                }
                catch
                {
                    Console.WriteLine("Invalid Interpolation: " + Value + ". InterpolationMode should be either 0 or 1.");
                }
            }
            // PDFVersion and ResourcesFolder are stored as given and sent to the extended OCR
            // executable only when set.
            if (null != (Value = GetStringParameter("PDFVersion")))
                PDFVersion = Value;
            if (debug) Console.WriteLine("PDFVersion=" + PDFVersion);
            if (null != (Value = GetStringParameter("ResourcesFolder")))
                ResourcesFolder = Value;
            if (debug) Console.WriteLine("ResourcesFolder=" + ResourcesFolder);


            // Stored as given. ProcessFile and most branches need the exact lowercase operation
            // name to do any work.
            if (null != (Value = GetStringParameter("Operation")))
                Operation = Value;
            if (debug) Console.WriteLine("Operation=" + Operation);
            if (null != (Value = GetStringParameter("SourceFiles")))
                Source = Value;
            if (debug) Console.WriteLine("Source=" + Source);
            // Source is read under two names. "Source" is read second, so it wins when both are
            // given.
            if (null != (Value = GetStringParameter("Source")))
                Source = Value;
            if (debug) Console.WriteLine("Source=" + Source);
            if (null != (Value = GetStringParameter("SourceType")))
                SourceType = Value;
            if (debug) Console.WriteLine("SourceType=" + SourceType);
            if (null != (Value = GetStringParameter("NonImagePDF")))
                NonImagePDF = Value;
            if (debug) Console.WriteLine("NonImagePDF=" + NonImagePDF);
            // This is the base Target. ProcessSource later re-reads the parameter for every file
            // to build the mirrored path.
            if (null != (Value = GetStringParameter("Target")))
                Target = Value;
            if (debug) Console.WriteLine("Target=" + Target);
            if (null != (Value = GetStringParameter("Output")))
                Output = Value;
            if (debug) Console.WriteLine("Output=" + Output);
            if (null != (Value = GetStringParameter("MessageLevel")))
                MessageLevel = Value;
            if (debug) Console.WriteLine("MessageLevel=" + MessageLevel);
            if (null != (Value = GetStringParameter("LogFile")))
                LogFile = Value;
            if (debug) Console.WriteLine("LogFile=" + LogFile);
            if (null != (Value = GetStringParameter("TextFile")))
                TextFile = Value;
            if (debug) Console.WriteLine("TextFile=" + TextFile);
            // The parameter is called "Errors", although it fills ErrorFolder.
            if (null != (Value = GetStringParameter("Errors")))
                ErrorFolder = Value;
            if (debug) Console.WriteLine("ErrorFolder=" + ErrorFolder);
            if (null != (Value = GetStringParameter("TempFolder")))
                TempFolder = Value;
            if (debug) Console.WriteLine("TempFolder=" + TempFolder);
            // Read before any file is processed. ConversionError and WriteMessage branch on it to
            // stop or go on after a failure.
            if (null != (Value = GetStringParameter("OnErrorContinue")))
            {
                if (Value.ToLower() == "false")
                    OnErrorContinue = false;
                else
                    OnErrorContinue = true;
            }
            if (debug) Console.WriteLine("OnErrorContinue=" + OnErrorContinue);
            // Only "false" turns off the default of true.
            if (null != (Value = GetStringParameter("CreateFolders")))
            {
                if (Value.ToLower() == "false")
                    CreateFolders = false;
                else
                    CreateFolders = true;
            }
            if (null != (Value = GetStringParameter("OCRTextFile")))
            {
                if (Value.ToLower() == "false")
                    OCRTextFile = false;
                else
                    OCRTextFile = true;
            }
            if (debug) Console.WriteLine("OCRTextFile=" + OCRTextFile);
            if (null != (Value = GetStringParameter("OverWrite")))
            {
                if (Value.ToLower() == "false")
                    OverWrite = false;
                else
                    OverWrite = true;
            }
            if (debug) Console.WriteLine("OverWrite=" + OverWrite);
            if (null != (Value = GetStringParameter("AdvancedFlags")))
                AdvancedFlags = Value;
            if (debug) Console.WriteLine("AdvancedFlags=" + AdvancedFlags);
            if (null != (Value = GetStringParameter("ProcessFilesMatching")))
                ProcessFilesMatching = Value;
            if (debug) Console.WriteLine("ProcessFilesMatching=" + ProcessFilesMatching);
            if (null != (Value = GetStringParameter("MaxCores")))
            {
                try
                {
                    
                    // Without a multicore license the value is ignored and MaxCores stays 1. With
                    // one, 4 gives four concurrent items, -1 or 16 become 10, and 1 stays serial,
                    // because Isparallel is set only above 1 or at -1.
                    if (MulticoreLicense)
                    {
                        MaxCores = Convert.ToInt32(Value);
                        if (MaxCores > 1 || MaxCores == -1)
                        {
                            Isparallel = true;
                            if (MaxCores == -1 || MaxCores > 10)
                                MaxCores = 10;
                        }
                    }
                    if (debug) Console.WriteLine("Parallel Limit=" + MaxCores);
                }
                catch
                {
                    Console.WriteLine("Invalid Max Cores");
                }
            }
            // Stored as given. RunPDFJunction compares it with exact case.
            if (null != (Value = GetStringParameter("SplitBy")))
                SplitBy = Value;
            if (debug) Console.WriteLine("SplitBy=" + SplitBy);
            if (null != (Value = GetStringParameter("SplitRange")))
                SplitRange = Value;
            if (debug) Console.WriteLine("SplitRange=" + SplitRange);
            if (null != (Value = GetStringParameter("SplitRepeatingRange")))
                SplitRepeatingRange = Value;
            if (debug) Console.WriteLine("SplitRepeatingRange=" + SplitRepeatingRange);

            if (null != (Value = GetStringParameter("PDFA")))
            {
                if (Value.ToLower() == "false")
                    PDFA = false;
                else
                    PDFA = true;
            }
            if (debug) Console.WriteLine("PDFA=" + PDFA);

            // adding parameter for 7762 and 7716
            if (null != (Value = GetStringParameter("nojb2")))
            {
                if (Value.ToLower() == "false")
                    nojb2 = false;
                else
                    nojb2 = true;
            }
            if (debug) Console.WriteLine("nojb2=" + nojb2); 
            // adding parameter end for 7762 and 7716
            // adding parameter for 8257
            if (null != (Value = GetStringParameter("pdfaengine")))
                pdfaengine = Value;
            if (debug) Console.WriteLine("pdfaengine=" + pdfaengine);
            // adding parameter end for 8257

            Value = GetStringParameter("PDFX1A");
            if (null != (Value = GetStringParameter("ConvertAttachments")))
            {
                if (Value.ToLower() == "false")
                    ConvertAttachments = false;
                else
                    ConvertAttachments = true;
            }
            if (debug) Console.WriteLine("ConvertAttachments=" + ConvertAttachments);
            if (null != (Value = GetStringParameter("IncludeDocumentMarkups")))
            {
                if (Value.ToLower() == "false")
                    IncludeDocumentMarkups = false;
                else
                    IncludeDocumentMarkups = true;
            }
            if (debug) Console.WriteLine("IncludeDocumentMarkups=" + IncludeDocumentMarkups);
            if (null != (Value = GetStringParameter("PDFX1A")))
            {
                if (Value.ToLower() == "false")
                    PDFX1A = false;
                else
                    PDFX1A = true;
            }
            if (debug) Console.WriteLine("PDFX1A=" + PDFX1A);
            if (null != (Value = GetStringParameter("PDFX3")))
            {
                if (Value.ToLower() == "false")
                    PDFX3 = false;
                else
                    PDFX3 = true;
            }
            if (debug) Console.WriteLine("PDFX3=" + PDFX3);
            if (null != (Value = GetStringParameter("JBIG2")))
            {
                if (Value.ToLower() == "false")
                    JBIG2 = false;
                else
                    JBIG2 = true;
            }
            if (debug) Console.WriteLine("JBIG2=" + JBIG2);
            if (null != (Value = GetStringParameter("MRC")))
            {
                if (Value.ToLower() == "false")
                    MRC = false;
                else
                    MRC = true;
            }
            if (debug) Console.WriteLine("MRC=" + MRC);
            if (null != (Value = GetStringParameter("OCR")))
            {
                if (Value.ToLower() == "false")
                    OCR = false;
                else
                    OCR = true;
            }
            if (debug) Console.WriteLine("OCR=" + OCR);
            if (null != (Value = GetStringParameter("StampName")))
                StampName = Value;
            if (debug) Console.WriteLine("StampName=" + StampName);
            if (null != (Value = GetStringParameter("StampValue")))
                StampValue = Value;
            if (debug) Console.WriteLine("StampValue=" + StampValue);
            if (null != (Value = GetStringParameter("TextPDFFile")))
                TextPDFFile = Value;
            if (debug) Console.WriteLine("TextPDFFile=" + TextPDFFile);
            if (null != (Value = GetStringParameter("Resolution")))
            {
                try
                {
                    Resolution = Convert.ToInt32(Value);
                    if (debug) Console.WriteLine("Resolution=" + Resolution);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid Resolution : " + Value);
                }
            }
            // "Auto" keeps 0, which means the TIFF builders send no -r switch.
            if ( null != (Value = GetStringParameter("PDFDPI")))
            {
                if (Value != "Auto")
                {
                    try
                    {
                        PDFDPI = Convert.ToInt32(Value);
                        if (debug) Console.WriteLine("PDFDPI=" + PDFDPI);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Invalid PDFDPI : " + Value);
                    }
                }
            }
            // Threads above 1 makes the TIFF builders split work with RunThreadedJob. A license
            // without is4Core later cuts it to 2.
            if (null != (Value = GetStringParameter("Threads")))
            {
                try
                {
                    Threads = Convert.ToInt32(Value);
                    if (debug) Console.WriteLine("Threads=" + Threads);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid Threads Value : " + Value);
                }
            }
            if (null != (Value = GetStringParameter("ImageConversion")))
                ImageConversion = Value;
            if (debug) Console.WriteLine("ImageConversion=" + ImageConversion);
            if (null != (Value = GetStringParameter("RetainMetadata")))
            {
                if (Value.ToLower() == "false")
                    RetainMetadata = false;
                else
                    RetainMetadata = true;
            }
            if (debug) Console.WriteLine("RetainMetadata=" + RetainMetadata);
            if (null != (Value = GetStringParameter("RetainBookmarks")))
            {
                if (Value.ToLower() == "false")
                    RetainBookmarks = false;
                else
                    RetainBookmarks = true;
            }
            if (debug) Console.WriteLine("RetainBookmarks=" + RetainBookmarks);
            if (null != (Value = GetStringParameter("Password")))
                Password = Value;
            // The debug echo masks passwords with asterisks and shows nothing after the equals
            // sign when none was given.
            if (debug) Console.WriteLine("Password=" + (Password != null ? "********" : ""));
            if (null != (Value = GetStringParameter("Deskew")))
            {
                if (Value.ToLower() == "false")
                    Deskew = false;
                else
                    Deskew = true;
            }
            if (debug) Console.WriteLine("Deskew=" + Deskew);
            // Sent after -8 only when above 0, so 0 or a negative number means no despeckle
            // switch.
            if (null != (Value = GetStringParameter("Despeckle")))
            {
                try
                {
                    Despeckle = Convert.ToInt32(Value);
                    if (debug) Console.WriteLine("Despeckle=" + Despeckle);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid Despeckle : " + Value);
                }
            }
            if (null != (Value = GetStringParameter("AutoRotate")))
            {
                if (Value.ToLower() == "false")
                    AutoRotate = false;
                else
                    AutoRotate = true;
            }
            if (debug) Console.WriteLine("AutoRotate=" + AutoRotate);
            if (null != (Value = GetStringParameter("GraphicsProc")))
                GraphicsProc = Value;
            if (debug) Console.WriteLine("GraphicsProc=" + GraphicsProc);
            if (null != (Value = GetStringParameter("Language")))
            {
                // With OcrEngine 0, the value must be a single integer for the TIFF tool's -h
                // switch.
                if (OcrEngine == 0)
                {
                    try
                    {
                        Language = Convert.ToInt32(Value);
                        if (debug) Console.WriteLine("Language=" + Language);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Invalid Language : " + Value);
                    }
                }
                else
                {
                    // Otherwise the value is a space-separated list merged into IRISLanguage
                    // without repeats. "5 7 5" gives "0,5,7", because the list already holds "0"
                    // and the second 5 is skipped. A non-numeric token prints a message and is
                    // left out of IRISLanguage.
                    string[] languages = Value.Split(' ');
                    List<string> langs = new List<string>();
                    langs.Add("0");
                    foreach (string l in languages)
                    {
                        if (!langs.Contains(l))
                        {
                            langs.Add(l);
                            try
                            {
                                IRISLanguage += "," + Convert.ToInt32(l);
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine("Invalid Language : " + l);
                            }
                        }
                    }
                    if (debug) Console.WriteLine("Language=" + IRISLanguage);
                }
            }
            if (null != (Value = GetStringParameter("KeepImages")))
            {
                if (Value.ToLower() == "false")
                    KeepImages = false;
                else
                    KeepImages = true;
            }
            if (debug) Console.WriteLine("KeepImages=" + KeepImages);
            if (null != (Value = GetStringParameter("OCRGraphicZones")))
            {
                if (Value.ToLower() == "false")
                    OCRGraphicZones = false;
                else
                    OCRGraphicZones = true;
            }
            if (debug) Console.WriteLine("OCRGraphicZones=" + OCRGraphicZones);
            // Compared in lowercase by RunOCRImagePDF. Auto and native also turn off MRC and
            // multithreading for ocrimagepdf.
            if (null != (Value = GetStringParameter("ExtractImages")))
                ExtractImages = Value;
            if (debug) Console.WriteLine("ExtractImages=" + ExtractImages);
            if (null != (Value = GetStringParameter("Linearize")))
                Linearize = Value;
            if (debug) Console.WriteLine("Linearize=" + Linearize);
            if (null != (Value = GetStringParameter("Author")))
                Author = Value;
            if (debug) Console.WriteLine("Author=" + Author);
            if (null != (Value = GetStringParameter("Title")))
                Title = Value;
            if (debug) Console.WriteLine("Title=" + Title);
            if (null != (Value = GetStringParameter("Subject")))
                Subject = Value;
            if (debug) Console.WriteLine("Subject=" + Subject);
            if (null != (Value = GetStringParameter("Keywords")))
                Keywords = Value;
            if (debug) Console.WriteLine("Keywords=" + Keywords);
            if (null != (Value = GetStringParameter("Creator")))
                Creator = Value;
            if (debug) Console.WriteLine("Creator=" + Creator);
            if (null != (Value = GetStringParameter("UserPassword")))
                UserPassword = Value;
            if (debug) Console.WriteLine("UserPassword=" + (UserPassword != null ? "********" : ""));
            if (null != (Value = GetStringParameter("OwnerPassword")))
                OwnerPassword = Value;
            if (debug) Console.WriteLine("OwnerPassword=" + (OwnerPassword != null ? "********" : ""));
            if (null != (Value = GetStringParameter("Permissions")))
                Permissions = Value;
            if (debug) Console.WriteLine("Permissions=" + Permissions);
            if (null != (Value = GetStringParameter("Strength")))
                Strength = Value;
            if (debug) Console.WriteLine("Strength=" + Strength);
            // Spaces are removed, so "a, b" becomes "a,b" before it starts the document-option
            // list.
            if (null != (Value = GetStringParameter("docoptions")))
                docoptions = Value.Replace(" ", "");
            if (debug) Console.WriteLine("docoptions=" + docoptions);
            if (null != (Value = GetStringParameter("PageLayoutSinglePage")))
                PageLayoutSinglePage = Value;
            if (debug) Console.WriteLine("PageLayoutSinglePage=" + PageLayoutSinglePage);
            if (null != (Value = GetStringParameter("PageLayoutContinuous")))
                PageLayoutContinuous = Value;
            if (debug) Console.WriteLine("PageLayoutContinuous=" + PageLayoutContinuous);
            if (null != (Value = GetStringParameter("PageLayoutContinuousFacingLeft")))
                PageLayoutContinuousFacingLeft = Value;
            if (debug) Console.WriteLine("PageLayoutContinuousFacingLeft=" + PageLayoutContinuousFacingLeft);
            if (null != (Value = GetStringParameter("PageLayoutContinuousFacingRight")))
                PageLayoutContinuousFacingRight = Value;
            if (debug) Console.WriteLine("PageLayoutContinuousFacingRight=" + PageLayoutContinuousFacingRight);
            if (null != (Value = GetStringParameter("PageModeUseNone")))
                PageModeUseNone = Value;
            if (debug) Console.WriteLine("PageModeUseNone=" + PageModeUseNone);
            if (null != (Value = GetStringParameter("PageModeUseOutlines")))
                PageModeUseOutlines = Value;
            if (debug) Console.WriteLine("PageModeUseOutlines=" + PageModeUseOutlines);
            if (null != (Value = GetStringParameter("PageModeUseThumbs")))
                PageModeUseThumbs = Value;
            if (debug) Console.WriteLine("PageModeUseThumbs=" + PageModeUseThumbs);
            // Read after PageModeUseThumbs, so this name wins when both are given.
            if (null != (Value = GetStringParameter("PageModeUseThumbnails"))) // mod so the parameter works with either name
                PageModeUseThumbs = Value;
            if (debug) Console.WriteLine("PageModeUseThumbs=" + PageModeUseThumbs);
            if (null != (Value = GetStringParameter("PageModeFullScreen")))
                PageModeFullScreen = Value;
            if (debug) Console.WriteLine("PageModeFullScreen=" + PageModeFullScreen);
            if (null != (Value = GetStringParameter("HideToolBar")))
                HideToolBar = Value;
            if (debug) Console.WriteLine("HideToolBar=" + HideToolBar);
            if (null != (Value = GetStringParameter("HideMenuBar")))
                HideMenuBar = Value;
            if (debug) Console.WriteLine("HideMenuBar=" + HideMenuBar);
            if (null != (Value = GetStringParameter("HideWindowUI")))
                HideWindowUI = Value;
            if (debug) Console.WriteLine("HideWindowUI=" + HideWindowUI);
            if (null != (Value = GetStringParameter("FitWindow")))
                FitWindow = Value;
            if (debug) Console.WriteLine("FitWindow=" + FitWindow);
            if (null != (Value = GetStringParameter("CenterWindow")))
                CenterWindow = Value;
            if (debug) Console.WriteLine("CenterWindow=" + CenterWindow);
            if (null != (Value = GetStringParameter("NonFullScreenPageModeUseNone")))
                NonFullScreenPageModeUseNone = Value;
            if (debug) Console.WriteLine("NonFullScreenPageModeUseNone=" + NonFullScreenPageModeUseNone);
            if (null != (Value = GetStringParameter("NonFullScreenPageModeUseOutline")))
                NonFullScreenPageModeUseOutline = Value;
            if (debug) Console.WriteLine("NonFullScreenPageModeUseOutline=" + NonFullScreenPageModeUseOutline);
            if (null != (Value = GetStringParameter("NonFullScreenPageModeUseThumbs")))
                NonFullScreenPageModeUseThumbs = Value;
            if (debug) Console.WriteLine("NonFullScreenPageModeUseThumbs=" + NonFullScreenPageModeUseThumbs);
            if (null != (Value = GetStringParameter("TIFFCompression")))
                TIFFCompression = Value;
            if (debug) Console.WriteLine("TIFFCompression=" + TIFFCompression);
            if (null != (Value = GetStringParameter("TIFFResolution")))
                TIFFResolution = Value;
            if (debug) Console.WriteLine("TIFFResolution=" + TIFFResolution);
            if (null != (Value = GetStringParameter("FromPage")))
                FromPage = Value;
            if (debug) Console.WriteLine("FromPage=" + FromPage);
            if (null != (Value = GetStringParameter("ToPage")))
                ToPage = Value;
            if (debug) Console.WriteLine("ToPage=" + ToPage);
            if (null != (Value = GetStringParameter("PageSep")))
                PageSep = Value;
            if (debug) Console.WriteLine("PageSep=" + PageSep);
            if (null != (Value = GetStringParameter("SharepointURL")))
                SharepointURL = Value;
            if (debug) Console.WriteLine("SharepointURL=" + SharepointURL);
            if (null != (Value = GetStringParameter("SharepointLib")))
                SharepointLib = Value;
            if (debug) Console.WriteLine("SharepointLib=" + SharepointLib);
            if (null != (Value = GetStringParameter("SharepointExt")))
                SharepointExt = Value;
            if (debug) Console.WriteLine("SharepointExt=" + SharepointExt);
            if (null != (Value = GetStringParameter("SharepointRecurse")))
            {
                if (Value.ToLower() == "false")
                    SharepointRecurse = false;
                else
                    SharepointRecurse = true;
            }
            if (debug) Console.WriteLine("SharepointRecurse=" + SharepointRecurse);

            if (null != (Value = GetStringParameter("mrcf")))
                mrcf = Value;
            if (debug) Console.WriteLine("mrcf=" + mrcf);
            if (null != (Value = GetStringParameter("mrcb")))
                mrcb = Value;
            if (debug) Console.WriteLine("mrcb=" + mrcb);
            if (null != (Value = GetStringParameter("mrcq")))
                mrcq = Value;
            if (debug) Console.WriteLine("mrcq=" + mrcq);


            if (null != (Value = GetStringParameter("AutoExtension")))
                AutoExtension = Value;
            if (debug) Console.WriteLine("AutoExtension=" + AutoExtension);
            if (null != (Value = GetStringParameter("GenericExtension")))
                GenericExtension = Value;
            if (debug) Console.WriteLine("GenericExtension=" + GenericExtension);
            if (null != (Value = GetStringParameter("WordExtension")))
                WordExtension = Value;
            if (debug) Console.WriteLine("WordExtension=" + WordExtension);
            if (null != (Value = GetStringParameter("ExcelExtension")))
                ExcelExtension = Value;
            if (debug) Console.WriteLine("ExcelExtension=" + ExcelExtension);
            if (null != (Value = GetStringParameter("PowerPointExtension")))
                PowerPointExtension = Value;
            if (debug) Console.WriteLine("PowerPointExtension=" + PowerPointExtension);
            if (null != (Value = GetStringParameter("IEExtension")))
                IEExtension = Value;
            if (debug) Console.WriteLine("IEExtension=" + IEExtension);
            if (null != (Value = GetStringParameter("VisioExtension")))
                VisioExtension = Value;
            if (debug) Console.WriteLine("VisioExtension=" + VisioExtension);
            if (null != (Value = GetStringParameter("ExcludedExtensions")))
                ExcludedExtensions = Value;
            if (debug) Console.WriteLine("ExcludedExtensions=" + ExcludedExtensions);
            if (null != (Value = GetStringParameter("DefaultOnly")))
            {
                if (Value.ToLower() == "false")
                    DefaultOnly = false;
                else
                    DefaultOnly = true;
            }
            if (debug) Console.WriteLine("DefaultOnly=" + DefaultOnly);
            if (null != (Value = GetStringParameter("Convertbookmarks")))
            {
                if (Value.ToLower() == "false")
                    Convertbookmarks = false;
                else
                    Convertbookmarks = true;
            }
            if (debug) Console.WriteLine("Convertbookmarks=" + Convertbookmarks);
            // Only the five listed heading choices are recognized, compared exactly. Each becomes
            // a quoted, pipe-separated list of heading names and levels; any other value leaves
            // Bookmarkdepth null, so RunToPDFJunction omits the switch.
            if (null != (Value = GetStringParameter("Bookmarkdepth")))
            {
                if (Value == "Heading 1")
                    Bookmarkdepth = "\"Heading 1|1\"";
                else if (Value == "Heading 1,2")
                    Bookmarkdepth = "\"Heading 1|1|Heading 2|2\"";
                else if (Value == "Heading 1,2,3")
                    Bookmarkdepth = "\"Heading 1|1|Heading 2|2|Heading 3|3\"";
                else if (Value == "Heading 1,2,3,4")
                    Bookmarkdepth = "\"Heading 1|1|Heading 2|2|Heading 3|3|Heading 4|4\"";
                else if (Value == "Heading 1,2,3,4,5")
                    Bookmarkdepth = "\"Heading 1|1|Heading 2|2|Heading 3|3|Heading 4|5|Heading 5|5\"";
            }
            if (debug) Console.WriteLine("Bookmarkdepth=" + Bookmarkdepth);
            if (null != (Value = GetStringParameter("Converthyperlinks")))
            {
                if (Value.ToLower() == "false")
                    Converthyperlinks = false;
                else
                    Converthyperlinks = true;
            }
            if (debug) Console.WriteLine("Converthyperlinks=" + Converthyperlinks);
            if (null != (Value = GetStringParameter("DocumentPassword")))
                DocumentPassword = Value;
            if (debug) Console.WriteLine("DocumentPassword=" + (DocumentPassword != null ? "********" : ""));
            if (null != (Value = GetStringParameter("PrintAllSheets")))
            {
                if (Value.ToLower() == "false")
                    PrintAllSheets = false;
                else
                    PrintAllSheets = true;
            }
            if (debug) Console.WriteLine("PrintAllSheets=" + PrintAllSheets);

            // SetPrintColorType resolves the text against enum member names. PrintColorTypeIsSet
            // then tells the debug echo and RunToPDFJunction whether a member matched.
            if (null != (Value = GetStringParameter("PrintColorType")))
                SetPrintColorType(Value);
            if(debug)
                if (PrintColorTypeIsSet)
                    Console.WriteLine("PrintColorType=" + PrintColorType);
                else
                    Console.WriteLine("PrintColorType is Not Set");
            // A non-number keeps -1, which RunToPDFJunction reads as not given.
            if (null != (Value = GetStringParameter("QueueWaitTimeOut")))
            {
                try
                {
                    QueueWaitTimeOut = Convert.ToInt32(Value);
                    if (debug) Console.WriteLine("QueueWaitTimeOut=" + QueueWaitTimeOut);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid QueueWaitTimeOut : " + Value);
                }
            }
            if (null != (Value = GetStringParameter("PrintScale")))
            {
                try
                {
                    PrintScale = Convert.ToInt32(Value);
                    if (debug) Console.WriteLine("PrintScale=" + PrintScale);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid PrintScale : " + Value);
                }
            }
            if (null != (Value = GetStringParameter("DisableScriptDebugger")))
            {
                if (Value.ToLower() == "false")
                    DisableScriptDebugger = false;
                else
                    DisableScriptDebugger = true;
            }
            if (debug) Console.WriteLine("DisableScriptDebugger=" + DisableScriptDebugger);
            if (null != (Value = GetStringParameter("DisplayErrorDialogOnEveryError")))
            {
                if (Value.ToLower() == "false")
                    DisplayErrorDialogOnEveryError = false;
                else
                    DisplayErrorDialogOnEveryError = true;
            }
            if (debug) Console.WriteLine("DisplayErrorDialogOnEveryError=" + DisplayErrorDialogOnEveryError);
            if (null != (Value = GetStringParameter("IEFooter")))
                IEFooter = Value;
            if (debug) Console.WriteLine("IEFooter=" + IEFooter);
            if (null != (Value = GetStringParameter("IEHeader")))
                IEHeader = Value;
            if (debug) Console.WriteLine("IEHeader=" + IEHeader);
            if (null != (Value = GetStringParameter("PrintBGColor")))
            {
                if (Value.ToLower() == "false")
                    PrintBGColor = false;
                else
                    PrintBGColor = true;
            }
            if (debug) Console.WriteLine("PrintBGColor=" + PrintBGColor);
            // As with color type, an unmatched name leaves ImageCompressionIsSet false.
            // RunToPDFJunction still sends ImageCompression, with its default value.
            if (null != (Value = GetStringParameter("ImageCompression")))
                SetImageCompression(Value);
            if (debug)
                if (ImageCompressionIsSet)
                    Console.WriteLine("ImageCompression=" + ImageCompression);
                else
                    Console.WriteLine("ImageCompression is Not Set");
            if (null != (Value = GetStringParameter("ImageDownsizeResolution")))
            {
                try
                {
                    ImageDownsizeResolution = Convert.ToInt32(Value);
                    if (debug) Console.WriteLine("ImageDownsizeResolution=" + ImageDownsizeResolution);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid ImageDownsizeResolution : " + Value);
                }
            }
            if (null != (Value = GetStringParameter("ImageDownsizing")))
            {
                if (Value.ToLower() == "false")
                    ImageDownsizing = false;
                else
                    ImageDownsizing = true;
            }
            if (debug) Console.WriteLine("ImageDownsizing=" + ImageDownsizing);
            if (null != (Value = GetStringParameter("ImageJPEGQuality")))
            {
                try
                {
                    ImageJPEGQuality = Convert.ToInt32(Value);
                    if (debug) Console.WriteLine("ImageJPEGQuality=" + ImageJPEGQuality);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid ImageJPEGQuality : " + Value);
                }
            }
            if (null != (Value = GetStringParameter("FontEmbedAsType0")))
            {
                if (Value.ToLower() == "false")
                    FontEmbedAsType0 = false;
                else
                    FontEmbedAsType0 = true;
            }
            if (debug) Console.WriteLine("FontEmbedAsType0=" + FontEmbedAsType0);
            if (null != (Value = GetStringParameter("FontEmbedding")))
                SetFontEmbedding(Value);
            if (debug)
                if (FontEmbeddingIsSet)
                    Console.WriteLine("FontEmbedding=" + FontEmbedding);
                else
                    Console.WriteLine("FontEmbedding is Not Set");
            if (null != (Value = GetStringParameter("FontSubstitution")))
                SetFontSubstitution(Value);
            if (debug)
                if (FontSubstitutionIsSet)
                    Console.WriteLine("FontSubstitution=" + FontSubstitution);
                else
                    Console.WriteLine("FontSubstitution is Not Set");
            // Called even when the parameter is absent; SetPaperOrientation then compares the bare
            // prefix with the member names.
            Value = GetStringParameter("PaperOrientation");
            SetPaperOrientation(Value);
            if (debug)
                if (PaperOrientationIsSet)
                    Console.WriteLine("PaperOrientation=" + PaperOrientation);
                else
                    Console.WriteLine("PaperOrientation is Not Set");
            // PaperSize is looked up only when given. PaperSizeIsSet controls whether
            // RunToPDFJunction sends it.
            if (null != (Value = GetStringParameter("PaperSize")))
                SetPaperSize(Value);
            if (debug)
                if (PaperSizeIsSet)
                    Console.WriteLine("PaperSize=" + PaperSize);
                else
                    Console.WriteLine("PaperSize is Not Set");
            if (null != (Value = GetStringParameter("MarginBottom")))
            {
                try
                {
                    MarginBottom = Convert.ToDouble(Value);
                    if (debug) Console.WriteLine("MarginBottom=" + MarginBottom);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid MarginBottom : " + Value);
                }
            }
            if (null != (Value = GetStringParameter("MarginTop")))
            {
                try
                {
                    MarginTop = Convert.ToDouble(Value);
                    if (debug) Console.WriteLine("MarginTop=" + MarginTop);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid MarginTop : " + Value);
                }
            }
            if (null != (Value = GetStringParameter("MarginLeft")))
            {
                try
                {
                    MarginLeft = Convert.ToDouble(Value);
                    if (debug) Console.WriteLine("MarginLeft=" + MarginLeft);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid MarginLeft : " + Value);
                }
            }
            if (null != (Value = GetStringParameter("MarginRight")))
            {
                try
                {
                    MarginRight = Convert.ToDouble(Value);
                    if (debug) Console.WriteLine("MarginRight=" + MarginRight);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid MarginRight : " + Value);
                }
            }
            if (null != (Value = GetStringParameter("PageHeight")))
            {
                try
                {
                    PageHeight = Convert.ToDouble(Value);
                    if (debug) Console.WriteLine("PageHeight=" + PageHeight);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid PageHeight : " + Value);
                }
            }
            if (null != (Value = GetStringParameter("PageWidth")))
            {
                try
                {
                    PageWidth = Convert.ToDouble(Value);
                    if (debug) Console.WriteLine("PageWidth=" + PageWidth);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid PageWidth : " + Value);
                }
            }
            // The same timeout value is later used for both file and page conversion in
            // PDFSetting.
            if (null != (Value = GetStringParameter("FileConversionTimeout")))
            {
                try
                {
                    FileConversionTimeout = Convert.ToInt32(Value);
                    if (debug) Console.WriteLine("FileConversionTimeout=" + FileConversionTimeout);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Invalid FileConversionTimeout : " + Value);
                }
            }
        }

        #endregion

        #region GetParameter

        static string GetStringParameter(string ParameterName)
        {
            // Configuration file takes precedence over job xml
            // Job xml takes precedence over command line
            string JobParameter = null;
            string SrcParameter = null;

            try
            {
                if (null != ConfigurationManager.AppSettings.Get(ParameterName))
                    JobParameter = ConfigurationManager.AppSettings.Get(ParameterName);
                if (null != JobFile)
                    SrcParameter = GetJobFileParameter(ParameterName);
                if (null != SrcParameter)
                    JobParameter = SrcParameter;
                if (null != CommandLine[ParameterName])
                    JobParameter = CommandLine[ParameterName];
            }
            catch (Exception e)
            {
                WriteMessage(MessageTypes.INFORMATION, "Failed To GetStringParameter:" + ParameterName + " (" + e + " " + e.StackTrace + ")", "", "");
                Environment.Exit(1);
            }

            return JobParameter;
        }


        static void CreateTargetFolders()
        {
            DirectoryInfo exefolder = null;
            try
            {
                if (null != TargetFolder)
                {
                    exefolder = new DirectoryInfo(TargetFolder);
                    if (!exefolder.Exists)
                    {
                        exefolder.Create();
                    }
                }
                if (null != ErrorFolder)
                {
                    exefolder = new DirectoryInfo(ErrorFolder);
                    if (!exefolder.Exists)
                    {
                        exefolder.Create();
                    }
                }
            }
            catch (System.Exception ex)
            {
                WriteMessage(MessageTypes.FILE_ERROR, ex.Message, TargetFolder, "");
            }
        }
        #endregion

        #region ValidateCommand()
        static void ValidateCommand()
        {
            string strValidOperations = "tifftopdf,ocrimagepdf,topdf,pdftotiff,pdfprops,mergetiff,mergetifftopdf,splittiff,tiffinfo,mergepdf,splitpdf,extracttext,optimizepdf,sharepointupload,sharepointdownload,compresspdf,pdftopdfa";

            if (License)
            {
                WriteMessage(MessageTypes.INFORMATION, LicenseCheck, "", "");
                Environment.Exit(1);
            }
            if (null == Operation)
            {
                WriteMessage(MessageTypes.FILE_ERROR, "No Operation Specified.", "", "");
                Environment.Exit(1);
            }
            if (null == Source)
            {
                WriteMessage(MessageTypes.FILE_ERROR, "No Source Specified.", "", "");
                Environment.Exit(1);
            }
            if ((strValidOperations.IndexOf(Operation) < 0))
            {
                WriteMessage(MessageTypes.FILE_ERROR, "Operation \"" + Operation + "\" is not valid.", "", "");
                Environment.Exit(1);
            }
        }
        #endregion

        #region WriteToConsole

        static void WriteToConsole(string output)
        {
            object padlock = new object();
            lock (padlock)
            {
                System.Console.WriteLine(output);
            }
        }

        #endregion

        #region ProcessSource(string input)
        static void ProcessSource(String input)
        {
            autobahndx ServeurSWF = new autobahndx();
          
            ParallelOptions po = new ParallelOptions();
            po.MaxDegreeOfParallelism = MaxCores;
            
            try
            {
                
                if (Source == "" || Source == null)
                {
                    WriteMessage(MessageTypes.ERROR, "Source not specified", "", "");
                    Environment.Exit(1);
                }
                if (isWorkstation)
                {
                    if (!isUsadmin)
                    {
                        WriteMessage(MessageTypes.INFORMATION, "Use of the command line is not allowed with a Workstation license", "", "");
                        System.Environment.Exit(1);
                    }
                }

                System.IO.FileInfo f;
                DirectoryInfo dSource = null;
                if (SourceType == "file")
                {
                    f = new FileInfo(input);
                    ProcessFile(f);
                    ConversionError(f);
                }
    
                else
                {
                    if (Operation.ToLower() == SelectTask.sharepointupload.ToString() || Operation == SelectTask.sharepointdownload.ToString())
                    {
                        RunSharepointJob();
                    }
                    else
                    {

                        dSource = new DirectoryInfo(input);
                                              
                        if (!dSource.Exists)
                        {
                            WriteMessage(MessageTypes.FILE_ERROR, "Directory does not exist", input, "");
                            System.Environment.Exit(1);
                        }
                        else
                        {
                            if (TargetFolder == null)
                                TargetFolder = dSource.FullName;
                            if (SourceType == "folder")
                            {
                                 SourceFiles = dSource.GetFiles("*.*", SearchOption.TopDirectoryOnly);
                            
                            }
                            else
                            {
                                SourceFiles = dSource.GetFiles("*.*", SearchOption.AllDirectories);
                            }
                            if (SourceFiles.GetLength(0) == 0)
                            {
                                WriteMessage(MessageTypes.INFORMATION, "No source files to process.", input, "");
                                System.Environment.Exit(0);
                            }
                            else
                            {
                                switch (Operation)
                                {
                                    case "mergetifftopdf":    // IDS command Description = "Merge a multi page TIFF file(s) and saves output as PDF"
                                        {
                                            RunJobFile(dSource.FullName, dSource.FullName, "-p ", Operation);
                                            
                                            break;
                                            
                                        }
                                    case "mergetiff":    // IDS command Description = "Merge multiple TIFF images into a multi - page TIFF"
                                        {
                                            RunJobFile(dSource.FullName, dSource.FullName, "-m ", Operation);

                                            break;
                                            
                                        }
                                    case "mergepdf":     // IDS command Description = "Merge PDF documents"
                                        {
                                            RunJobFile(dSource.FullName, dSource.FullName, "merge", Operation);
                                            break;
                                        }


                                    case "tifftopdf": // Parallel
                                    case "ocrimagepdf": // IDS command Description = "OCR all image formats, composite multi - page TIFF, native images in image PDFs and non - image PDFs and save output as a composite PDF file"
                                        {
                                            if (Isparallel)
                                            {
                                                Parallel.ForEach(Partitioner.Create(0, SourceFiles.Length,1), po, range =>
                                                {
                                                    for (int i = range.Item1; i < range.Item2; i+=1)
                                                    {
                                                        try
                                                        {
                                                            Target = GetSubFilder(dSource.ToString(), SourceFiles[i].FullName, GetStringParameter("Target"), false);
                                                            WriteToConsole(ProcessFile(SourceFiles[i]));
                                                            ConversionError(SourceFiles[i]);
                                                        }
                                                        catch(Exception e)
                                                        {
                                                            Console.WriteLine("EXCEPTION " + e.Message);
                                                        }
                                                    }
                                                });
                                            }
                                            else
                                            {
                                                for (int i = 0; i < SourceFiles.Length; i++)
                                                {
                                                    f = SourceFiles[i];
                                                    System.Console.WriteLine("File:" + f.FullName);
                                                    Target = GetSubFilder(dSource.ToString(), f.FullName, GetStringParameter("Target"), false);
                                                    ProcessFile(f);
                                                    ConversionError(f);
                                                }
                                            }
                                            break;
                                        }
                                    default:
                                        {
                                            if (Isparallel)
                                            {
                                                Parallel.ForEach(Partitioner.Create(0, SourceFiles.Length, 1), po, range =>
                                                {
                                                    for (int i = range.Item1; i < range.Item2; i++)
                                                    {
                                                        try
                                                        {
                                                            Target = GetSubFilder(dSource.ToString(), SourceFiles[i].FullName, GetStringParameter("Target"), false);
                                                            WriteToConsole(ProcessFile(SourceFiles[i]));
                                                            ConversionError(SourceFiles[i]);
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            Console.WriteLine("EXCEPTION " + e.Message);
                                                        }
                                                    }
                                                });
                                            }
                                            else
                                            {
                                                for (int i = 0; i < SourceFiles.Length; i++)
                                                {
                                                    f = SourceFiles[i];
                                                    System.Console.WriteLine("File:" + f.FullName);
                                                    Target = GetSubFilder(dSource.ToString(), f.FullName, GetStringParameter("Target"), false);
                                                    ProcessFile(f);
                                                    ConversionError(f);
                                                }
                                            }
                                            break;
                                        }
                                }//end switch 
                            }//else 
                        }
                    }
                }

            }
            catch (System.Exception e)
            {
                System.Diagnostics.EventLog.WriteEntry("Autobahndx [1039]", e.Message, System.Diagnostics.EventLogEntryType.Error);
                WriteMessage(MessageTypes.INFORMATION, "Failed To GetStringParameter" + e +" "+e.StackTrace, "", "");
                Environment.Exit(1);
            }
        }

        #endregion

        #region ProcessFile(FileInfo f)
        static string ProcessFile(FileInfo f)
        {
            string output = string.Empty;
            if (!Isparallel)
                WriteMessage(MessageTypes.PROCESSING, "File", f.FullName, "");

            if (Operation == SelectTask.tifftopdf.ToString())
            {
                output = RunTIFFJunction(f.FullName, "-p ");
            }
            if (Operation == SelectTask.mergetifftopdf.ToString())
            {
                output = RunTIFFJunction(f.FullName, "-p ");
            }
            if (Operation == SelectTask.ocrimagepdf.ToString())
            {
                output =  RunOCRImagePDF(f.FullName, "-p ");
            }
            if (Operation == SelectTask.splittiff.ToString())
            {
                output =  RunTIFFJunction(f.FullName, "-s ");
            }
            if (Operation == SelectTask.mergetiff.ToString())
            {
                output = RunTIFFJunction(TargetFolder, "-m ");
            }
            if (Operation == SelectTask.tiffinfo.ToString())
            {
                output =  RunTIFFJunction(f.FullName, "-i ");
            }
            if (Operation == SelectTask.topdf.ToString())
            {
                output = RunToPDFJunction(f.FullName);
            }
            if (Operation == SelectTask.splitpdf.ToString())
            {
                output = RunPDFJunction(f.FullName, "split");
            }
            if (Operation == SelectTask.mergepdf.ToString())
            {
                output =  RunPDFJunction(TargetFolder, "merge");
            }
            if (Operation == SelectTask.pdfprops.ToString())
            {
                RunSetPDFProperties(f.FullName);
            }
            if (Operation == SelectTask.pdftotiff.ToString())
            {
                RunPDFToTIFFJunction(f.FullName);
            }
            if (Operation == SelectTask.extracttext.ToString())
            {
                RunExtractTextJunction(f.FullName);
            }
            if (Operation == SelectTask.optimizepdf.ToString())
            {
                output = RunOptimizePDF(f.FullName);
            }
            if (Operation == SelectTask.compresspdf.ToString())
            {
                output = RunCompressPDF(f);
            }
            if (Operation == SelectTask.pdftopdfa.ToString())
            {
                RunPDFtoPDFA(f);
            }

            return output;
        }
        #endregion

        #region ConversionError(FileInfo f)
        static void ConversionError(FileInfo f)
        {
            /*
             * In case of an error code of non 0
             */

            if (processExitCode != 0)
            {
                if (!OnErrorContinue)
                {
                    Console.WriteLine("Halting as /ContinueOnError is false or not set.");
                    System.Environment.Exit(1);
                }
                else
                {
                    if (SourceFiles != null && SourceType == "file")
                    {
                        if (!isUsadmin)
                        {
                           
                            try
                            {
                                SetErrorFile(ErrorFolder, oSourFile, f.Name, Boolean.Parse(GetStringParameter("returnstructure")), GetStringParameter("inerror"), f);
                            }
                            catch (Exception e)
                            {
                                WriteMessage(MessageTypes.ERROR, "Error Moving File to Error Folder : " + e.Message, f.FullName, "");
                            }
                        }
                        System.Environment.Exit(1000);
                    }
                }
                if (null != ErrorFolder)
                {
                    if (!isUsadmin)
                    {
                        try
                        {
                            SetErrorFile(ErrorFolder, oSourFile, f.Name, Boolean.Parse(GetStringParameter("returnstructure")), GetStringParameter("inerror"), f);
                        }
                        catch (Exception e)
                        {
                            WriteMessage(MessageTypes.ERROR, "Error Moving File to Error Folder : " + e.Message, f.FullName, "");
                        }
                    }
                }
            }
        }
        #endregion

        #region WriteMessage(MessageTypes MessageType, string MessageText, string MessageObject, string MessageID)
        static void WriteMessage(MessageTypes MessageType, string MessageText, string MessageObject, string MessageID)
        {
            if (MessageObject != "")
                MessageObject = " " + MessageObject;

            if (MessageType == MessageTypes.PROCESSING)
            {
            }
            if (MessageType != MessageTypes.BANNER)
            {
                if (MessageType == MessageTypes.FILE_ERROR)
                    System.Console.WriteLine("{0}{3}: {1}{2} [{4}:{5}]", "ERROR", MessageText, MessageObject,
                        MessageID, ProductID, ProductBuild);
                else
                    System.Console.WriteLine("{0}{3}: {1}{2} [{4}:{5}]", MessageType, MessageText, MessageObject,
                        MessageID, ProductID, ProductBuild);
            }

            switch (MessageType)
            {
                case MessageTypes.BANNER:
                    System.Console.WriteLine(MessageText);
                    break;
                case MessageTypes.ERROR:
                    if (!OnErrorContinue)
                        System.Environment.Exit(1);
                    else
                    {
                        if (SourceType == "file")
                            System.Environment.Exit(1000);
                    }
                    break;
                case MessageTypes.FILE_ERROR:
                    System.Environment.Exit(1);
                    break;
            }
        }
        #endregion

        #region OutputFile(FileInfo f)
        static string OutputFile(FileInfo f)
        {
            string OutputFile = "";
            string FileName = Output;
            if (Output == null)
            {
                OutputFile = TargetFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(f.FullName) + ".pdf";
            }
            else
            {
                FileName = Output.Replace("%FILENAME", Path.GetFileNameWithoutExtension(f.FullName));
                FileName = FileName.Replace("%EXT", Path.GetExtension(f.FullName));
                OutputFile = TargetFolder + Path.DirectorySeparatorChar + FileName;
            }
            WriteMessage(MessageTypes.INFORMATION, "Generating PDF File" + " : " + OutputFile, "", "");
            return OutputFile;
        }
        #endregion

        #region Set Parameters

        static void SetPaperOrientation(string s)
        {
            Type t = typeof(prnPaperOrientation);
            object o = Activator.CreateInstance(t);
            s = "PRN_PAPER_" + s;
            foreach (FieldInfo f in t.GetFields())
            {
                object val = f.GetValue(o);
                if (debug)
                    Console.WriteLine("Comparing " + s + ":" + val.ToString());
                if (s == val.ToString())
                {
                    PaperOrientation = (prnPaperOrientation)val;
                    PaperOrientationIsSet = true;
                    return;
                }
            }
        }
        static void SetPaperSize(string s)
        {
            Type t = typeof(prnMsoPaperSize);
            object o = Activator.CreateInstance(t);
            s = "PRN_PAPER_" + s;
            foreach (FieldInfo f in t.GetFields())
            {
                object val = f.GetValue(o);
                if (debug)
                    Console.WriteLine("Comparing " + s + ":" + val.ToString());
                if (s == val.ToString())
                {
                    PaperSize = (prnMsoPaperSize)val;
                    PaperSizeIsSet = true;
                    return;
                }
            }
        }
        static void SetPrintColorType(string s)
        {
            Type t = typeof(prnPpColorType);
            object o = Activator.CreateInstance(t);
            s = "PRN_PAPER_" + s;
            foreach (FieldInfo f in t.GetFields())
            {
                object val = f.GetValue(o);
                if (debug)
                    Console.WriteLine("Comparing " + s + ":" + val.ToString());
                if (s == val.ToString())
                {
                    PrintColorType = (prnPpColorType)val;
                    PrintColorTypeIsSet = true;
                    return;
                }
            }
        }
        static void SetImageCompression(string s)
        {
            Type t = typeof(prnImageCompression);
            object o = Activator.CreateInstance(t);
            s = "PRN_IMAGE_" + s;
            foreach (FieldInfo f in t.GetFields())
            {
                object val = f.GetValue(o);
                if (debug)
                    Console.WriteLine("Comparing " + s + ":" + val.ToString());
                if (s == val.ToString())
                {
                    ImageCompression = (prnImageCompression)val;
                    ImageCompressionIsSet = true;
                    return;
                }
            }
        }
        static void SetFontEmbedding(string s)
        {
            Type t = typeof(prnFontEmbedding);
            object o = Activator.CreateInstance(t);
            s = "PRN_FONT_" + s;
            foreach (FieldInfo f in t.GetFields())
            {
                object val = f.GetValue(o);
                if (debug)
                    Console.WriteLine("Comparing " + s + ":" + val.ToString());
                if (s == val.ToString())
                {
                    FontEmbedding = (prnFontEmbedding)val;
                    FontEmbeddingIsSet = true;
                    return;
                }
            }
       }
        static void SetFontSubstitution(string s)
        {
            Type t = typeof(prnFontSubstitution);
            object o = Activator.CreateInstance(t);
            s = "PRN_FONT_" + s;
            foreach (FieldInfo f in t.GetFields())
            {
                object val = f.GetValue(o);
                if (debug)
                    Console.WriteLine("Comparing " + s + ":" + val.ToString());
                if (s == val.ToString())
                {
                    FontSubstitution = (prnFontSubstitution)val;
                    FontSubstitutionIsSet = true;
                    return;
                }
            }
        }
        static void PDFSetting(PrintJob p)
        {
            p.PDFSetting.Reset();

            if (ImageCompressionIsSet)
                p.PDFSetting.ImageCompression = ImageCompression;
            if (ImageJPEGQuality > 0)
                p.PDFSetting.ImageJPEGQuality = ImageJPEGQuality;
            p.PDFSetting.ImageDownsizing = ImageDownsizing;
            if (ImageDownsizeResolution > 0)
                p.PDFSetting.ImageDownsizeResolution = ImageDownsizeResolution;
            if (FontEmbeddingIsSet)
                p.PDFSetting.FontEmbedding = FontEmbedding;
            if (FontSubstitutionIsSet)
                p.PDFSetting.FontSubstitution = FontSubstitution;
            p.PDFSetting.FontEmbedAsType0 = FontEmbedAsType0;
            if (FileConversionTimeout > -1)
            {
                p.FileConversionTimeout = FileConversionTimeout;
                p.PageConversionTimeout = FileConversionTimeout;
            }
            if (!IsLicensed)
            {
                p.PDFSetting.set_Watermark(0, true);
                p.PDFSetting.set_WatermarkAngle(0, 60);
                p.PDFSetting.set_WatermarkFirstPageOnly(0, false);
                p.PDFSetting.set_WatermarkFontName(0, "Arial");
                p.PDFSetting.set_WatermarkFontSize(0, 72);
                p.PDFSetting.set_WatermarkOutlineOnly(0, true);
                p.PDFSetting.set_WatermarkText(0, "Welsavex Evaluation");
                p.PDFSetting.set_WatermarkZOrder(0, prnWmarkZOrder.PRN_WATERMARK_ZORDER_BACK);
            }
        }

        #endregion

        #region License functions 
        public bool ValidateLicense()
        {
            bool lret = false;
            string MyString = "";
            System.IO.StreamReader sr;


            
            string ExePath = System.Reflection.Assembly.GetAssembly(GetType()).CodeBase.ToString();
            string s = new Uri(ExePath).LocalPath;
            s = s.Substring(0, s.IndexOf("/bin/"));

            TIFFJunction = s + "/tj/bin/tiffjunction.exe";
            SharepointFileAccessor = s + "/bin/sharepointfileaccessor.exe";
            PDFJunction = s + "/pj/bin/jre/bin/java.exe";
            SetPDFProperties = s + "/bin/SetPDFProperties.exe";
            ToPDFJunction = s + "/pj/bin/topdf.exe";
            ToTiffJunction = s + "/pj/bin/pdf2tiff.exe";
            OptimizePDF = s + "/pj/bin/pdfo.exe";
            CompressPDF = s + "/pc/Welsavex.PDF.Compressor.exe";
            PDFtoPDFA = s + "/tj/bin/pdfa.exe";
            ExtractTextJunction = s + "/pj/bin/pdf2txt.exe";
            Jarpath = s + "/pj/bin/pdfjunction.jar";

            string LicenseFile = s + "/license/key.txt";

            ExtendedOcr = s + "/extendedocr/extendedocr.exe";

            System.IO.FileInfo fi = new FileInfo(LicenseFile);
            if (fi.Exists)
            {
                sr = fi.OpenText();
                MyString = sr.ReadLine();
                if (MyString.Length > 30)
                    MyString = MyString.Substring(0, MyString.Length - 14);
                sr.Close();
                if (MyString.Contains("WORKSTATIONTRIAL"))
                    isWorkstation = true;
            }
            if(WorkStationKeyValidate(MyString))
            {
                lret = true;
                isWorkstation = true;
            }
            else
                if (ServerKeyValidate(MyString))
                {
                    lret = true;
                }
                else
                    if (MyString.IndexOf("AUTOBAHN") == 0)
                    {
                        return ValidateLicenseAutobahn();
                    }
                    else if (MyString.IndexOf("TRIALSE") == 0)
                    {
                        LicenseCheck += "Standard Edition Trial License";
                    }
                    else if (MyString.IndexOf("SERVERTRIAL") == 0 || MyString.IndexOf("WORKSTATIONTRIAL") == 0 || MyString.IndexOf("EXTENDEDOCRTRIAL") == 0 || MyString.IndexOf("EXTENDEDOCRASIANTRIAL") == 0 || MyString.IndexOf("EXTENDEDOCRIHQCTRIAL") == 0 || MyString.IndexOf("EXTENDEDOCRASIANIHQCTRIAL") == 0 || MyString.IndexOf("MULTICORETRIAL") == 0)
                    {
                        if (MyString.IndexOf("MULTICORETRIAL") == 0)
                            MulticoreLicense = true;
                        is4Core = true; LicenseCheck += "Trial License";
                    }
                    else
                    {
                        LicenseCheck = (LicenseCheck + ("Invalid license key: " + LicenseCheck));
                        
                    }
            Console.WriteLine("Autobahn DX 3.02 " + LicenseCheck);
            return lret;
           
        }
        public bool WorkStationKeyValidate(string licenseKey)
        { 
            bool wlret = false;
            string licenseStatusMessage = string.Empty;
            int productStatus = 0;

            license = new IsLicenseMgrClass();
            license.DefineProduct(2, "Autobahn DX Workstation", 3, 0, "dxws", "{2A8C46EC-8475-47D8-8AD1-CAB69976477F}");
            licenseStatusMessage = license.ValidateLicense(licenseKey);

            productStatus = license.GetStatus();
         
            if (IsTrue(productStatus, 8) || IsTrue(productStatus, 16) || IsTrue(productStatus, 32) || IsTrue(productStatus, 256) || IsTrue(productStatus, 128))
            {
                wlret = false;
            }
            else if (IsTrue(productStatus, 4))
            {
                if (IsTrue(productStatus, 64))
                {
                    wlret = false;
                }
                else
                {
                    wlret = true;
                }
            }
            else if (IsTrue(productStatus, 2))
            {
                LicenseCheck += "Workstation Permanent License";
                wlret = true;
            }
            return wlret;
        }
        public bool ServerKeyValidate(string licenseKey)
        {
            bool slret = false;
            string licenseStatusMessage = string.Empty; 
            int productStatus = 0;
            license = new IsLicenseMgrClass();
            license.DefineProduct(3, "Autobahn DX Server", 3, 0, "dxsv", "{34C97619-9853-474F-9B52-8369E958DFFF}");
            licenseStatusMessage = license.ValidateLicense(licenseKey);

            productStatus = license.GetStatus();
            if (IsTrue(productStatus, 8) || IsTrue(productStatus, 16) || IsTrue(productStatus, 32) || IsTrue(productStatus, 256) || IsTrue(productStatus, 128))
            {
                slret = false;
            }
            else if (IsTrue(productStatus, 4))
            {
                if (IsTrue(productStatus, 64))
                {
                    slret = false;
                }
                else
                {
                    slret = true;
                    LicenseCheck += "Temporary Server License";
                    GetExtendedOCRLicenseStatus(licenseKey);
                    GetMultiCoreLicense(licenseKey);
                }
            }
            else if (IsTrue(productStatus, 2))
            {
                LicenseCheck += "Permanent Server License";
                GetExtendedOCRLicenseStatus(licenseKey);
                GetMultiCoreLicense(licenseKey);
                slret = true;
            }
            return slret;
        }
        public bool ValidateLicenseAutobahn()
        {
            bool alret = false;
            string MyString = "";
            System.IO.StreamReader sr;


            string ExePath = System.Reflection.Assembly.GetAssembly(GetType()).CodeBase.ToString();

            string s = new Uri(ExePath).LocalPath;
            s = s.Substring(0, s.IndexOf("/bin/"));
            LicenseCheck = "PDF Junction Professional " + "Version " + ProductVersion + " ";
            string sLicenseKeyFile = s + "/../license/key.txt";

            System.IO.FileInfo fi = new FileInfo(sLicenseKeyFile);
            if (fi.Exists)
            {
                sr = fi.OpenText();
                MyString = sr.ReadLine();
                if (MyString.Length > 30)
                    MyString = MyString.Substring(0, 30);
                sr.Close();
            }
            else
            {
                Console.WriteLine("Cannot Open Autobahn License Key File");
            }


            license = new IsLicenseMgrClass();
            license.DefineProduct(4, "Autobahn", 1, 0, "ba", "{BB666E01-3293-42DC-A708-5366AFBA4C9C}");
            string licenseStatusMessage = license.ValidateLicense(MyString);
            int productStatus = license.GetStatus();
            
            bool workstationLicense = false;

            if (MyString.IndexOf("TRIAL") == 0)
            {
                LicenseCheck += "Autobahn DX Trial License";
            }
            else if (MyString.IndexOf("TRIALOCR") == 0)
            {
                LicenseCheck += "Autobahn DX OCR Trial License";
            }
            else if (IsTrue(productStatus, 8) || IsTrue(productStatus, 16) || IsTrue(productStatus, 32) || IsTrue(productStatus, 256) || IsTrue(productStatus, 128))
            {
                workstationLicense = true;
                license.DefineProduct(6, "Autobahn OCR", 1, 0, "ba", "{6F7D72D1-2B09-4B13-AAC7-3EEABA0D40AF}");
                licenseStatusMessage = license.ValidateLicense(MyString);
                productStatus = license.GetStatus();
                LicenseCheck = LicenseCheck + "Invalid :" + licenseStatusMessage;
                alret = false;
            }

            if (IsTrue(productStatus, 8) || IsTrue(productStatus, 16) || IsTrue(productStatus, 32) || IsTrue(productStatus, 256) || IsTrue(productStatus, 128))
            {
                LicenseCheck = LicenseCheck + "Invalid :" + licenseStatusMessage;
                alret = false;
            }
            else if (IsTrue(productStatus, 4))
            {
                if (IsTrue(productStatus, 64))
                {
                    LicenseCheck = LicenseCheck + "Expired :" + licenseStatusMessage;
                    alret = false;
                }
                else
                {
                    LicenseCheck = LicenseCheck + "Demo Key :" + licenseStatusMessage;
                    alret = true;
                }
            }
            else if (IsTrue(productStatus, 2))
            {
                if (workstationLicense)
                    LicenseCheck = LicenseCheck + "Autobahn DX OCR License " + MyString;
                else
                    LicenseCheck = LicenseCheck + "Autobahn DX License " + MyString;
                alret = true;
            }
            return alret;
        }

        private void GetExtendedOCRLicenseStatus(string licenseKey)
        {
            IrisEnabled = license.IsFeatureEnabled(0, 1) || license.IsFeatureEnabled(0, 2) || licenseKey.ToUpper() == "EXTENDEDOCRTRIAL" || licenseKey.ToUpper() == "EXTENDEDOCRASIANTRIAL" || licenseKey.ToUpper() == "EXTENDEDOCRIHQCTRIAL" || licenseKey.ToUpper() == "EXTENDEDOCRASIANIHQCTRIAL";
            if (IrisEnabled)
            {
                if (license.IsFeatureEnabled(0, 2))
                {
                    LicenseCheck += " - Extended OCR with Asian Languages License ";
                }
                else if (license.IsFeatureEnabled(0, 1))
                {
                    LicenseCheck += " - Extended OCR License ";
                }
                else if (licenseKey.ToUpper() == "EXTENDEDOCRASIANTRIAL")
                {
                    LicenseCheck += " - Extended OCR with Asian Languages Trial License ";
                }
                else if (licenseKey.ToUpper() == "EXTENDEDOCRTRIAL")
                {
                    LicenseCheck += " - Extended OCR Trial License ";
                }
                else if (licenseKey.ToUpper() == "EXTENDEDOCRASIANIHQCTRIAL")
                {
                    LicenseCheck += " - Extended OCR with Asian Languages Trial License - IHQC License";
                }
                else if (licenseKey.ToUpper() == "EXTENDEDOCRIHQCTRIAL")
                {
                    LicenseCheck += " - Extended OCR Trial License - IHQC License";
                }

                if (license.IsFeatureEnabled(0, 16))
                {
                    LicenseCheck += " - IHQC License";
                }
            }
        }

        private void GetMultiCoreLicense(string licenseKey)
        {
            if (license.IsFeatureEnabled(0, 4) || licenseKey.ToUpper() == "MULTICORETRIAL")
            {
                MulticoreLicense = true;
                LicenseCheck += " - Multi-core License";
            }
        }

        private bool IsTrue(int nVal1, int nVal2)
        {
            if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Job File Functions

        static string GetJobFileParameter(string Parameter)
        {
            try
            {
                bool fFound = false;

                XmlTextReader reader = new XmlTextReader(JobFile);
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element: // The node is an element.
                            if (reader.Name.ToLower() == Parameter.ToLower()) fFound = true;
                            else fFound = false;
                            break;
                        case XmlNodeType.Text:
                            if (fFound)
                            {
                                return reader.Value;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            break;
                        case XmlNodeType.Attribute:
                            break;
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                WriteMessage(MessageTypes.FILE_ERROR, "Reading XML Job File: " + e.Message, "", "");
                return null;
            }
        }



        static void doJobFile()
        {
            try
            {
                XmlTextReader reader = new XmlTextReader(JobFile);
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element: // The node is an element.
                            Console.Write("<" + reader.Name);
                            Console.WriteLine(">");
                            break;
                        case XmlNodeType.Text: //Display the text in each element.
                            Console.WriteLine(reader.Value);
                            break;
                        case XmlNodeType.EndElement: //Display the end of the element.
                            Console.Write("</" + reader.Name);
                            Console.WriteLine(">");
                            break;
                        case XmlNodeType.Attribute:
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                WriteMessage(MessageTypes.FILE_ERROR, "Error Opening Job File : " + e.Message, "", "");
            }
        }
        #endregion

        #region TIFF Junction functions

        static string RunTIFFJunction(string f, string taskParameter)
        {

            string output = string.Empty;
            string subfile = string.Empty;
            if (OcrEngine == 0 && (AdvancedFlags == null || (AdvancedFlags != null && !AdvancedFlags.Contains("extendedocr"))))
            {
                if (Threads > 1 && Operation.ToLower() == "ocrimagepdf" && MRC)
                {
                    Console.WriteLine("\nIMPORTANT NOTE : MRC Compression cannot be used in conjunction with Native Image PDF Processing \nChange the PDF Image method from Auto or Native to \"Convert to TIFF\" to enable MRC compression.");
                    MRC = false;
                }
                if (Threads > 1 && Operation.ToLower() == "ocrimagepdf" && ExtractImages != null && (ExtractImages.ToLower() == "auto" || ExtractImages.ToLower() == "native"))
                {
                    Console.WriteLine("\nIMPORTANT NOTE : Multi-threading cannot be used in conjunction with Native Image PDF Processing \nChange the PDF Image method from Auto or Native to \"Convert to TIFF\" to allow multi-threaded processing of Image PDFs\nThe job has been limited to a single thread.\n");
                    Threads = 1;
                }
                if (Threads > 2 && !is4Core)
                {
                    Console.WriteLine("WARNING - License is limited To 2 Threads.  Please contact Welsavex to upgrade");
                    Threads = 2;
                }
                output = taskParameter;
                if (CreateFolders)
                {
                    output += " -d ";
                }
                if (AdvancedFlags != null)
                {
                    output += AdvancedFlags;
                }
                if (PDFA)
                {
                    output += " -a ";
                }
                if (JBIG2)
                {
                    output += " -u 1 ";
                }
                if (MRC)
                {
                    output += " -M ";
                }
                if (OCR)
                {
                    if (OCRTextFile)
                    {
                        output += " -k 3 ";
                    }
                    else
                    {
                        output += " -k 1 ";
                    }
                    output += "-h " + Language;
                    if (Deskew)
                    {
                        output += " -6 ";
                    }
                    if (AutoRotate)
                    {
                        output += " -7 ";
                    }
                    if (Despeckle > 0)
                    {
                        output += " -8 " + Despeckle;
                    }
                    if (PDFDPI > 0)
                    {
                        output += " -r " + PDFDPI;
                    }
                    if (GraphicsProc != null)
                    {
                        switch (GraphicsProc.ToLower())
                        {
                            case ("treat all graphics areas as text"):
                            case ("all"):
                                output += " -9 0 ";
                                break;

                            case ("remove box lines in ocr processing"):
                            case ("box"):
                                output += " -9 100 ";
                                break;

                            case ("remove lines in ocr processing"):
                            case ("lines"):
                                output += " -y lr100.5 ";
                                break;
                        }
                    }
                    if (TextFile != null)
                    {
                        switch (TextFile.ToLower())
                        {
                            case ("plain text"):
                                output += " -g 4 ";
                                break;
                            case ("rtf"):
                                output += " -g 8 ";
                                break;

                            case ("html"):
                                output += " -g 6 ";
                                break;
                        }
                    }
                }
                else
                {
                    if (OCRTextFile)
                    {
                        output += " -k 2 ";
                        output += "-h " + Language;
                        output += " -y 100 ";
                        if (TextFile != null)
                        {
                            switch (TextFile.ToLower())
                            {
                                case ("plain text"):
                                    output += " -g 4 ";
                                    break;
                                case ("rtf"):
                                    output += " -g 8 ";
                                    break;

                                case ("html"):
                                    output += " -g 6 ";
                                    break;
                            }
                        }
                    }
                }
                if (TempFolder != null)
                {
                    output += "  -e " + quotationmarks + TempFolder + quotationmarks;
                }
                if (SplitRange != null)
                {
                    output += " -4 " + quotationmarks + SplitRange + quotationmarks;
                }
                if (SplitRepeatingRange != null)
                {
                    output += " -5 " + SplitRepeatingRange;
                }
                if (Target != null)
                {
                    output += " -t " + quotationmarks + Target + quotationmarks;
                }
                SetTaskParameter(" -1 ", " -3 ", " -2 ");
                if (Output != null)
                {
                    output += " -o " + quotationmarks + Output + quotationmarks;
                }
                output += blank + quotationmarks + f + quotationmarks;
                if (Threads > 1)
                    RunThreadedJob(TIFFJunction, output, new System.IO.FileInfo(f));
                else
                if(Isparallel)
                    subfile = RunParallelJob(TIFFJunction, output, f);
                else
                    RunJob(TIFFJunction, output);
            }
            else
            {
                if (Isparallel)
                    subfile = RunParallelJob(ExtendedOcr, GetExtendedOcrFlags(f), f);
                else
                    RunJob(ExtendedOcr, GetExtendedOcrFlags(f));
            }
            
            return subfile;
        }

        static string RunOCRImagePDF(string f, string taskParameter)
        {
            string output = string.Empty;
            string subfile = string.Empty;

            if (OcrEngine == 0 && (AdvancedFlags == null || (AdvancedFlags != null && !AdvancedFlags.Contains("extendedocr"))))
            {
                if (Operation.ToLower() == "ocrimagepdf" && MRC && Operation.ToLower() == "ocrimagepdf" && ExtractImages != null && (ExtractImages.ToLower() == "auto" || ExtractImages.ToLower() == "native"))
                {
                    Console.WriteLine("\nIMPORTANT NOTE : MRC Compression cannot be used in conjunction with Auto or Native Image PDF Processing \nChange the PDF Image method from Auto or Native to \"Convert to TIFF\" to enable MRC compression.");
                    MRC = false;
                }
                if (Threads > 1 && Operation.ToLower() == "ocrimagepdf" && ExtractImages != null && (ExtractImages.ToLower() == "auto" || ExtractImages.ToLower() == "native"))
                {
                    Console.WriteLine("\nIMPORTANT NOTE : Multi-threading cannot be used in conjunction with Auto or Native Image PDF Processing \nChange the PDF Image method from Auto or Native to \"Convert to TIFF\" to allow multi-threaded processing of Image PDFs\nThe job has been limited to a single thread.\n");
                    Threads = 1;
                }
                if (ExtractImages != null)
                {
                    switch (ExtractImages.ToLower())
                    {
                        case ("auto"):
                            output += " -j 0 ";
                            break;

                        case ("via bitmap"):
                            output += " -j 1  ";
                            break;

                        case ("extract tiff"):
                            output += " -j 2 ";
                            break;

                        case ("convert to tiff"):
                            output += " -j 3 ";
                            break;

                        case ("native"):
                            output += " -j 4 ";
                            break;
                    }
                }
                if (NonImagePDF != null)
                {
                    switch (NonImagePDF.ToLower())
                    {
                        case ("rasterize and ocr"):
                        case ("ocr"):
                            output += " -w 0 ";
                            break;
                        case ("raise error"):
                            output += " -w 1  ";
                            break;

                        case ("skip"):
                            output += " -w 2 ";
                            break;

                        case ("pass through"):
                            output += " -w 3 ";
                            break;
                    }
                }
                if (CreateFolders)
                {
                    output += " -d ";
                }
                if (AdvancedFlags != null)
                {
                    output += AdvancedFlags.Trim();
                }
                if (TempFolder != null)
                {
                    output += "  -e " + quotationmarks + TempFolder + quotationmarks;
                }
                if (PDFA)
                {
                    output += " -a ";
                }
                if (JBIG2)
                {
                    output += " -u 1 ";
                }
                if (MRC)
                {
                    output += " -M ";
                }

                if (OCR)
                {
                    if (OCRTextFile)
                    {
                        output += " -k 6 ";
                    }
                    else
                    {
                        output += " -k 4 ";
                    }
                    output += "-h " + Language;
                    if (Deskew)
                    {
                        output += " -6 ";
                    }
                    if (AutoRotate)
                    {
                        output += " -7 ";
                    }
                    if (Despeckle > 0)
                    {
                        output += " -8 " + Despeckle;
                    }
                    if (PDFDPI > 0)
                    {
                        output += " -r " + PDFDPI;
                    }
                    if (GraphicsProc != null)
                    {
                        switch (GraphicsProc.ToLower())
                        {
                            case ("treat all graphics areas as text"):
                            case ("all"):
                                output += " -9 0 ";
                                break;

                            case ("remove box lines in ocr processing"):
                            case ("box"):
                                output += " -9 100 ";
                                break;

                            case ("remove lines in ocr processing"):
                            case ("lines"):
                                output += " -y lr100.5 ";
                                break;
                        }
                    }
                    if (TextFile != null)
                    {
                        switch (TextFile.ToLower())
                        {
                            case ("plain text"):
                                output += " -g 4 ";
                                break;
                            case ("rtf"):
                                output += " -g 8 ";
                                break;

                            case ("html"):
                                output += " -g 6 ";
                                break;
                        }
                    }
                }
                else
                {
                    if (OCRTextFile)
                    {
                        output += " -k 2 ";
                        output += "-h " + Language;
                        output += " -y 100 ";
                        if (TextFile != null)
                        {
                            switch (TextFile.ToLower())
                            {
                                case ("plain text"):
                                    output += " -g 4 ";
                                    break;
                                case ("rtf"):
                                    output += " -g 8 ";
                                    break;

                                case ("html"):
                                    output += " -g 6 ";
                                    break;
                            }
                        }
                    }
                }
                SetTaskParameter(" -1 ", " -3 ", " -2 ");
                if (Output != null)
                {
                    output += " -o " + quotationmarks + Output + quotationmarks;
                }
                if (RetainMetadata && RetainBookmarks)
                {
                    output += " -m -d -c 0 ";
                }
                else
                {
                    if (RetainBookmarks)
                    {
                        output += " -b -c 1 ";
                    }
                    if (RetainMetadata)
                    {
                        output += " -m -c 2 ";
                    }
                }

                output += blank + taskParameter;
                if (Target != null)
                {
                    output += " -t " + quotationmarks + Target + quotationmarks;
                }
                output += blank + quotationmarks + f + quotationmarks;
                if (Threads > 1)
                    RunThreadedJob(TIFFJunction, output, new System.IO.FileInfo(f));
                else if (Isparallel)
                    subfile = RunParallelJob(TIFFJunction, output, f);
                else
                    RunJob(TIFFJunction, output);
            }
            else
            {
                RunJob(ExtendedOcr, GetExtendedOcrFlags(f));
            }
            return subfile;
        }

        static string GetExtendedOcrFlags(string f)
        {
            string output = string.Empty;
            if (Operation != null)
                output += "/operation=\"" + Operation + "\"";
            if (Source != null)
                output += " /source=\"" + f + "\"";
            if (SourceType != null)
            {
                if(Operation != SelectTask.mergetifftopdf.ToString())
                    output += " /sourcetype=\"file\"";
                else
                    output += " /sourcetype=\"folder\"";
            }
            if (Target != null)
                output += " /target=\"" + Target + "\"";
            if (Output != null)
            {
                System.IO.FileInfo fi = new FileInfo(f);
                string FileName = Output.Replace("%FILENAME", Path.GetFileNameWithoutExtension(fi.FullName));
                FileName = FileName.Replace("%DIRNAME", Path.GetFileNameWithoutExtension(fi.FullName));
                output += " /output=\"" + FileName + "\"";
            }
            if (OutputType != null)
                output += " /outputtype=\"" + OutputType + "\"";
            output += " /layout=\"" + Layout + "\"";
            if (NonImagePDF != null)
                output += " /NonImagePDF=\"" + NonImagePDF + "\"";
            output += " /onerrorcontinue=\"" + OnErrorContinue + "\"";
            output += " /autorotate=\"" + AutoRotate + "\"";
            output += " /deskew=\"" + Deskew + "\"";
            output += " /workdepth=\"" + WorkDepth + "\"";
            output += " /JPEGQuality=\"" + JPEGQuality + "\"";
            output += " /DPI=\"" + DPI + "\"";
            output += " /despeckle=\"" + Despeckle + "\"";
            output += " /language=\"" + IRISLanguage + "\"";
            output += " /createfolders=\"" + CreateFolders + "\"";
            output += " /mrc=\"" + MRC + "\"";
            output += " /IHQCQF=\"" + IHQCQF + "\"";
            output += " /IHQCLevel=\"" + IHQCLevel + "\"";
            output += " /noocr=\"" + NoOcr + "\"";
            output += " /KeepOriginalImage=\"" + KeepOriginalImage + "\"";
            output += " /binarize=\"" + Binarize + "\"";
            if (Brightness > -1)
                output += " /Brightness=\"" + Brightness + "\"";
            if (Contrast > -1)
                output += " /Contrast=\"" + Contrast + "\"";
            if (Threshold > -1)
                output += " /Threshold=\"" + Threshold + "\"";
            if (SmoothingLevel > -1)
                output += " /SmoothingLevel=\"" + SmoothingLevel + "\"";
            output += " /RemoveLines=\"" + RemoveLines + "\"";
            if (HorizontalCleanX > -1)
                output += " /HorizontalCleanX=\"" + HorizontalCleanX + "\"";
            if (HorizontalCleanY > -1)
                output += " /HorizontalCleanY=\"" + HorizontalCleanY + "\"";
            if (VerticalCleanX > -1)
                output += " /VerticalCleanX=\"" + VerticalCleanX + "\"";
            if (VerticalCleanY > -1)
                output += " /VerticalCleanY=\"" + VerticalCleanY + "\"";
            if (HorizontalDilate > -1)
                output += " /HorizontalDilate=\"" + HorizontalDilate + "\"";
            if (VerticalDilate > -1)
                output += " /VerticalDilate=\"" + VerticalDilate + "\"";
            if (HorizontalMaxGap > -1)
                output += " /HorizontalMaxGap=\"" + HorizontalMaxGap + "\"";
            if (VerticalMaxGap > -1)
                output += " /VerticalMaxGap=\"" + VerticalMaxGap + "\"";
            if (HorizontalMaxThickness > -1)
                output += " /HorizontalMaxThickness=\"" + HorizontalMaxThickness + "\"";
            if (VerticalMaxThickness > -1)
                output += " /VerticalMaxThickness=\"" + VerticalMaxThickness + "\"";
            if (HorizontalMinLength > -1)
                output += " /HorizontalMinLength=\"" + HorizontalMinLength + "\"";
            if (VerticalMinLength > -1)
                output += " /VerticalMinLength=\"" + VerticalMinLength + "\"";
            if (AdvancedDespeckle > -1)
                output += " /AdvancedDespeckle=\"" + AdvancedDespeckle + "\"";
            output += " /RemoveDarkBorders=\"" + RemoveDarkBorders + "\"";
            if (Interpolation > -1)
                output += " /Interpolation=\"" + Interpolation + "\"";
            output += " /InterpolationMode=\"" + InterpolationMode + "\"";
            if (PDFVersion != null)
                output += " /PDFVersion=\"" + PDFVersion + "\"";
            if (ResourcesFolder != null)
                output += " /resourcesfolder=\"" + ResourcesFolder + "\"";
            if (AdvancedFlags != null && AdvancedFlags.Contains("-b"))
                output += " /debug=\"" + true + "\"";
            else
                output += " /debug=\"" + debug + "\"";
            return output;
        }

        #endregion

        #region PDF Junction functions

        static void RunSetPDFProperties(string f)
        {
            flags = string.Empty;
            System.IO.FileInfo fi = new FileInfo(f);
            string FileName = (Output ?? "%FILENAME.pdf").Replace("%FILENAME", Path.GetFileNameWithoutExtension(fi.FullName));
            FileName = FileName.Replace("%EXT", Path.GetExtension(fi.FullName));

            flags = "/source=\"" + f + "\"";
            flags += " /output=\"" + Target + Path.DirectorySeparatorChar + FileName + "\"";
            flags += " /sourcepassword=\"" + Password + "\"";
            flags += " /ownerpassword=\"" + OwnerPassword + "\"";
            flags += " /userpassword=\"" + UserPassword + "\"";
            flags += " /author=\"" + Author + "\"";
            flags += " /title=\"" + Title + "\"";
            flags += " /subject=\"" + Subject + "\"";
            flags += " /keywords=\"" + Keywords + "\"";
            flags += " /creator=\"" + Creator + "\"";
            flags += " /strength=\"" + Strength + "\"";
            flags += " /permissions=\"" + Permissions + "\"";
            flags += " /debug=\"" + debug + "\"";
            if (PageLayoutSinglePage != null)
                flags += " /PageLayoutSinglePage ";
            if (PageLayoutContinuous != null)
                flags += " /PageLayoutContinuous ";
            if (PageLayoutContinuousFacingLeft != null)
                flags += " /PageLayoutContinuousFacingLeft ";
            if (PageLayoutContinuousFacingRight != null)
                flags += " /PageLayoutContinuousFacingRight ";
            if (PageModeUseNone != null)
                flags += " /PageModeUseNone ";
            if (PageModeUseOutlines != null)
                flags += " /PageModeUseOutlines ";
            if (PageModeUseThumbs != null)
                flags += " /PageModeUseThumbs ";
            if (PageModeFullScreen != null)
                flags += " /PageModeFullScreen ";
            if (HideToolBar != null)
                flags += " /HideToolBar ";
            if (HideMenuBar != null)
                flags += " /HideMenuBar ";
            if (HideWindowUI != null)
                flags += " /HideWindowUI ";
            if (FitWindow != null)
                flags += " /FitWindow ";
            if (CenterWindow != null)
                flags += " /CenterWindow ";
            if (NonFullScreenPageModeUseNone != null)
                flags += " /NonFullScreenPageModeUseNone ";
            if (NonFullScreenPageModeUseOutline != null)
                flags += " /NonFullScreenPageModeUseOutline ";
            if (NonFullScreenPageModeUseThumbs != null)
                flags += " /NonFullScreenPageModeUseThumbs ";

            RunJob(SetPDFProperties, flags);
        }

        static string  RunPDFJunction(string f, string taskParameter)
        {
            string output = string.Empty;
            string subfile = string.Empty;
            output = " -Xmx256m " + " -jar ";
            output += quotationmarks + Jarpath + quotationmarks;
            output += " -e " + taskParameter;
            output += " -o ";
            if (CreateFolders)
            {
                output += " -c ";
            }
            if (AdvancedFlags != null)
            {
                output += AdvancedFlags.Trim();
            }
            if (Output != null)
            {
                output += " -f " + quotationmarks + Output + quotationmarks;
            }

            if (Operation == SelectTask.splitpdf.ToString())
            {
                switch (SplitBy)
                {
                    case ("Single"):
                        output += " -s ";
                        break;
                    case ("bookmarks"):
                        output += " -k ";
                        break;
                }
                if (SplitRange != null)
                {
                    output += " -r " + quotationmarks + SplitRange + quotationmarks;
                }
                if (SplitRepeatingRange != null)
                {
                    output += " -g " + SplitRepeatingRange;
                }
            }
            if(debug)
                output += " -d";
            if (Password != null)
            {
                output += " -p " + Password;
            }
            if (Target != null)
            {
                output += " -t " + quotationmarks + Target + quotationmarks;
            }
            if (Author != null || Title != null || Subject != null || Keywords != null || Creator != null)
            {
                output += " -x " + quotationmarks;
                if (Author != null)
                {
                    output += "Author=" + Author + semicolon;
                }
                if (Title != null)
                {
                    output += ("Title=" + Title + semicolon);
                }
                if (Subject != null)
                {
                    output += ("Subject=" + Subject + semicolon);
                }
                if (Keywords != null)
                {
                    output += ("Keywords=" + Keywords + semicolon);
                }
                if (Creator != null)
                {
                    output += ("Creator=" + Creator + semicolon);
                }
                output += quotationmarks;
            }
            if (PageLayoutSinglePage != null || PageLayoutContinuous != null || PageLayoutContinuousFacingLeft != null || PageLayoutContinuousFacingRight != null || PageModeUseThumbs != null || PageModeUseOutlines != null || PageModeUseNone != null || PageModeFullScreen != null || HideMenuBar == "true" || HideToolBar == "true" || HideWindowUI == "true" || FitWindow == "true" || CenterWindow == "true" || NonFullScreenPageModeUseNone != null || NonFullScreenPageModeUseOutline != null || NonFullScreenPageModeUseThumbs != null || docoptions != null)
            {
                output += " -y " + quotationmarks;
                if (docoptions != null)
                {
                    output += docoptions;
                }
                if (PageLayoutSinglePage != null)
                {
                    output += ("pagelayoutsinglepage" + comma);
                }
                if (PageLayoutContinuous != null)
                {
                    output += ("pagelayoutcontinuous" + comma);
                }
                if (PageLayoutContinuousFacingLeft != null)
                {
                    output += ("pagelayoutcontinuousfacingleft" + comma);
                }
                if (PageLayoutContinuousFacingRight != null)
                {
                    output += ("pagelayoutcontinuousfacingright" + comma);
                }
                if (PageModeUseThumbs != null)
                {
                    output += ("pagemodeusethumbs" + comma);
                }
                if (PageModeUseOutlines != null)
                {
                    output += ("pagemodeuseoutlines" + comma);
                }
                if (PageModeUseNone != null)
                {
                    output += ("pagemodeusenone" + comma);
                }
                if (PageModeFullScreen != null)
                {
                    output += ("pagemodefullscreen" + comma);
                }
                if (HideMenuBar == "true")
                {
                    output += ("hidemenubar" + comma);
                }
                if (HideToolBar == "true")
                {
                    output += ("hidetoolbar" + comma);
                }
                if (HideWindowUI == "true")
                {
                    output += ("hidewindowui" + comma);
                }
                if (FitWindow == "true")
                {
                    output += ("fitwindow" + comma);
                }
                if (CenterWindow == "true")
                {
                    output += ("centerwindow" + comma);
                }
                if (NonFullScreenPageModeUseNone != null)
                {
                    output += (NonFullScreenPageModeUseNone + comma);
                }
                if (NonFullScreenPageModeUseOutline != null)
                {
                    output += (NonFullScreenPageModeUseOutline + comma);
                }
                if (NonFullScreenPageModeUseThumbs != null)
                {
                    output += (NonFullScreenPageModeUseThumbs + comma);
                }
                output += quotationmarks;
            }
            if (UserPassword != null || OwnerPassword != null || Permissions != null || (Strength != null && Strength != "None"))
            {
                output += " -z " + quotationmarks;
                if (Strength != null)
                {
                    output += ("strength=" + Strength + semicolon);
                }
                if (UserPassword != null)
                {
                    output += ("userpassword=" + UserPassword + semicolon);
                }
                if (OwnerPassword != null)
                {
                    output += ("ownerpassword=" + OwnerPassword + semicolon);
                }
                if (Permissions != null)
                {
                    output += ("permissions=" + Permissions);
                }
                output += quotationmarks;
            }
            output = output + blank + quotationmarks + f + quotationmarks;
            if (Isparallel)
                subfile = RunParallelJob(PDFJunction, output, f);
            else
                RunJob(PDFJunction, output);
            return subfile;
        }

        static string RunToPDFJunction(string f)
        {
            string output = string.Empty;
            string subfile = string.Empty;
            if (Output != null)
            {
                output += " /output=" + quotationmarks + Output + quotationmarks;
            }

            if (Source != null)
            {
                output += " /source=" + quotationmarks + f + quotationmarks;
            }
            if (Target != null)
            {
                output += " /targetfolder=" + quotationmarks + Target + quotationmarks;
            }
            if (Password != null)
            {
                output += " -p " + Password;
            }
            if (PDFA)
                output += " /pdfa ";
            if (PDFX1A == true)
                output += " /pdfx1a ";
            if (PDFX3 == true)
                output += " /pdfx3 ";
            if (ConvertAttachments == true)
                output += " /ConvertAttachments ";
            if (IncludeDocumentMarkups == true)
                output += " /IncludeDocumentMarkups ";
            if (MarginBottom >= 0)
                output += " /MarginBottom=" + MarginBottom;
            if (MarginTop >= 0)
                output += " /MarginTop=" + MarginTop;
            if (MarginLeft >= 0)
                output += " /MarginLeft=" + MarginLeft;
            if (MarginRight >= 0)
                output += " /MarginRight=" + MarginRight;
            if (PageHeight >= 0)
                output += " /PageHeight=" + PageHeight;
            if (PageWidth >= 0)
                output += " /PageWidth=" + PageWidth;

            output += " /PaperOrientation=" + PaperOrientation;

            if (PaperSizeIsSet)
                output += " /PaperSize=" + PaperSize;
            output += " /Convertbookmarks=" + Convertbookmarks;
            if (Bookmarkdepth != null)
                output += " /Bookmarkdepth=" + Bookmarkdepth;
            output += " /Converthyperlinks=" + Converthyperlinks;
            output += " /PrintAllSheets=" + PrintAllSheets;
            if (PrintColorTypeIsSet)
                output += " /PrintColorType=" + PrintColorType;
            if (QueueWaitTimeOut != -1)
                output += " /QueueWaitTimeOut=" + QueueWaitTimeOut;
            if (PrintScale != -1)
                output += " /PrintScale=" + PrintScale;
            output += " /DisableScriptDebugger=" + DisableScriptDebugger;
            output += " /DisplayErrorDialogOnEveryError=" + DisplayErrorDialogOnEveryError;
            output += " /PrintBGColor=" + PrintBGColor;
            if (IEFooter != null)
                output += " /IEFooter=" + IEFooter;
            if (IEHeader != null)
                output += " /IEHeader=" + IEHeader;
            if (ImageDownsizeResolution != -1)
                output += " /ImageDownsizeResolution=" + ImageDownsizeResolution;
            output += " /ImageDownsizing=" + ImageDownsizing;
            if (ImageJPEGQuality != -1)
                output += " /ImageJPEGQuality=" + ImageJPEGQuality;
            output += " /ImageCompression=" + ImageCompression;
            output += " /FontEmbedAsType0=" + FontEmbedAsType0;
            output += " /FontEmbedding=" + FontEmbedding;
            output += " /FontSubstitution=" + FontSubstitution;
            output += " /FileConversionTimeout=" + FileConversionTimeout;
            if (Isparallel)
                subfile = RunParallelJob(ToPDFJunction, output, f);
            else
                RunJob(ToPDFJunction, output);
            return subfile;
        }

        static string RunPDFToTIFFJunction(string f)
        {
            string output = string.Empty;
            string subfile = string.Empty;
            if (TIFFResolution != null)
            {
                output += "/TIFFResolution=" + quotationmarks + TIFFResolution + quotationmarks + blank;
            }
            if (TIFFCompression != null)
            {
                output += "/TIFFCompression=" + quotationmarks + TIFFCompression + quotationmarks + blank;
            }
            if (Output != null)
            {
                output += "/Output=" + quotationmarks + Output + quotationmarks + blank;
            }
            if (Source != null)
            {
                output += "/Source=" + quotationmarks + f + quotationmarks + blank;
            }
            if (Target != null)
            {
                output += "/Target=" + quotationmarks + Target + quotationmarks + blank;
            }
            output += blank + quotationmarks + f + quotationmarks;
            if (Isparallel)
                subfile = RunParallelJob(ToTiffJunction, output, f);
            else
                RunJob(ToTiffJunction, output);
            return subfile;
        }

        static string RunExtractTextJunction(string f)
        {
            string output = string.Empty;
            string subfile = string.Empty;
            if (Output != null)
            {
                subfile += "/output=" + quotationmarks + Output + quotationmarks + blank;
            }
            if (PageSep != null)
            {
                subfile += "/PageSep=" + quotationmarks + PageSep + quotationmarks + blank;
            }
            if (FromPage != null)
            {
                subfile += "/FromPage=" + quotationmarks + FromPage + quotationmarks + blank;
            }
            if (ToPage != null)
            {
                subfile += "/ToPage=" + quotationmarks + ToPage + quotationmarks + blank;
            }
            if (Source != null)
            {
                subfile += "/Source=" + quotationmarks + f + quotationmarks + blank;
            }
            if (Target != null)
            {
                subfile += "/Target=" + quotationmarks + Target + quotationmarks + blank;
            }
            if (Isparallel)
                output = RunParallelJob(ExtractTextJunction, subfile, f);
            else
                RunJob(ExtractTextJunction, subfile);
            return output;
        }

        static string RunOptimizePDF(string f)
        {
            flags = string.Empty;
            string output = string.Empty;
            if (Output != null)
            {
                flags += "/Output=" + quotationmarks + Output + quotationmarks + blank;
            }
            if (Source != null)
            {
                flags += "/Source=" + quotationmarks + f + quotationmarks + blank;
            }
            if (Target != null)
            {
                flags += "/Target=" + quotationmarks + Target + quotationmarks + blank;
            }
            if (Linearize != null)
            {
                flags += "/Linearize=" + quotationmarks + Linearize + quotationmarks + blank;
            }

            if (Isparallel)
                output = RunParallelJob(OptimizePDF, flags, f);
            else
                RunJob(OptimizePDF, flags);

            return output;
        }

        static void RunPDFtoPDFA(FileInfo fi)
        {
            string f = fi.FullName;
            flags = string.Empty;
            string FileName = (Output ?? "%FILENAME.pdf").Replace("%FILENAME", Path.GetFileNameWithoutExtension(fi.FullName));
            FileName = FileName.Replace("%EXT", Path.GetExtension(fi.FullName));

            flags = flags + quotationmarks + f + quotationmarks + blank;

            flags = flags + quotationmarks + Target + Path.DirectorySeparatorChar + FileName + quotationmarks + blank;
            if (Target != null)
            {
                DirectoryInfo exefolder = new DirectoryInfo(Target);
                if (!exefolder.Exists)
                {
                    exefolder.Create();
                }
            }
            RunJob(PDFtoPDFA, flags);
        }

        

        static string RunCompressPDF(FileInfo fi)
        {
            string output = string.Empty;
            string infile = fi.FullName;
            flags = string.Empty;
            string FileName = (Output ?? "%FILENAME.pdf").Replace("%FILENAME", Path.GetFileNameWithoutExtension(fi.FullName));
            FileName = FileName.Replace("%EXT", Path.GetExtension(fi.FullName));
            flags = flags + "/destination=" + quotationmarks + Target + Path.DirectorySeparatorChar + FileName + quotationmarks + blank;
            flags = flags + " /source=" + quotationmarks + infile + quotationmarks + blank;
            flags += " /compressiontype=3 ";
            if (mrcf != "")
                flags = flags + " /mrcf=" + mrcf;
            if (mrcb != "")
                flags = flags + " /mrcb=" + mrcb;
            if (mrcq != "")
                flags = flags + " /mrcq=" + mrcq;
            if (AdvancedFlags != null)
            {
                flags = flags + " " + AdvancedFlags;
            }
            if (debug)
                flags += " /debug ";
            if (Target != null)
            {
                DirectoryInfo exefolder = new DirectoryInfo(Target);
                if (!exefolder.Exists)
                {
                    exefolder.Create();
                }
            }

            if (Isparallel)
                output = RunParallelJob(CompressPDF, flags, infile);
            else
                RunJob(CompressPDF, flags);

            return output;
        }



        #endregion 

        #region RunJob 

        static void SetTaskParameter(string metadataParameter, string securityParameter, string docoptionsParameter)
        {
            flags = string.Empty;
            if (Author != null || Title != null || Subject != null || Keywords != null || Creator != null)
            {
                flags = flags + (metadataParameter + quotationmarks);
                if (Author != null)
                {
                    flags = flags + "Author=" + Author + semicolon;
                }
                if (Title != null)
                {
                    flags = flags + ("Title=" + Title + semicolon);
                }
                if (Subject != null)
                {
                    flags = flags + ("Subject=" + Subject + semicolon);
                }
                if (Keywords != null)
                {
                    flags = flags + ("Keywords=" + Keywords + semicolon);
                }
                if (Creator != null)
                {
                    flags = flags + ("Creator=" + Creator + semicolon);
                }
                flags += quotationmarks;
            }
            if (PageLayoutSinglePage != null || PageLayoutContinuous != null || PageLayoutContinuousFacingLeft != null || PageLayoutContinuousFacingRight != null || PageModeUseThumbs != null || PageModeUseOutlines != null || PageModeUseNone != null || PageModeFullScreen != null || HideMenuBar == "true" || HideToolBar == "true" || HideWindowUI == "true" || FitWindow == "true" || CenterWindow == "true" || NonFullScreenPageModeUseNone != null || NonFullScreenPageModeUseOutline != null || NonFullScreenPageModeUseThumbs != null || docoptions != null)
            {
                flags = flags + (docoptionsParameter + quotationmarks);
                if (docoptions != null)
                {
                    flags += docoptions;
                }
                if (PageLayoutSinglePage != null)
                {
                    flags = flags + ("pagelayoutsinglepage" + comma);
                }
                if (PageLayoutContinuous != null)
                {
                    flags = flags + ("pagelayoutcontinuous" + comma);
                }
                if (PageLayoutContinuousFacingLeft != null)
                {
                    flags = flags + ("pagelayoutcontinuousfacingleft" + comma);
                }
                if (PageLayoutContinuousFacingRight != null)
                {
                    flags = flags + ("pagelayoutcontinuousfacingright" + comma);
                }
                if (PageModeUseThumbs != null)
                {
                    flags = flags + ("pagemodeusethumbs" + comma);
                }
                if (PageModeUseOutlines != null)
                {
                    flags = flags + ("pagemodeuseoutlines" + comma);
                }
                if (PageModeUseNone != null)
                {
                    flags = flags + ("pagemodeusenone" + comma);
                }
                if (PageModeFullScreen != null)
                {
                    flags = flags + ("pagemodefullscreen" + comma);
                }
                if (HideMenuBar == "true")
                {
                    flags = flags + ("hidemenubar" + comma);
                }
                if (HideToolBar == "true")
                {
                    flags = flags + ("hidetoolbar" + comma);
                }
                if (HideWindowUI == "true")
                {
                    flags = flags + ("hidewindowui" + comma);
                }
                if (FitWindow == "true")
                {
                    flags = flags + ("fitwindow" + comma);
                }
                if (CenterWindow == "true")
                {
                    flags = flags + ("centerwindow" + comma);
                }
                if (NonFullScreenPageModeUseNone != null)
                {
                    flags = flags + (NonFullScreenPageModeUseNone + comma);
                }
                if (NonFullScreenPageModeUseOutline != null)
                {
                    flags = flags + (NonFullScreenPageModeUseOutline + comma);
                }
                if (NonFullScreenPageModeUseThumbs != null)
                {
                    flags = flags + (NonFullScreenPageModeUseThumbs + comma);
                }
                flags += quotationmarks;
            }
            if (UserPassword != null || OwnerPassword != null || Permissions != null || (Strength != null && Strength != "None"))
            {
                flags = flags + securityParameter + quotationmarks;
                if (Strength != null)
                {
                    flags = flags + ("strength=" + Strength + semicolon);
                }
                if (UserPassword != null)
                {
                    flags = flags + ("userpassword=" + UserPassword + semicolon);
                }
                if (OwnerPassword != null)
                {
                    flags = flags + ("ownerpassword=" + OwnerPassword + semicolon);
                }
                if (Permissions != null)
                {
                    flags = flags + ("permissions=" + Permissions);
                }
                flags += quotationmarks;
            }
        }
        static void RunJob(string execName, string execArgs)
        {
            try
            {
                using (Process process = new Process())
                {
                    Debug.Assert(null != process);
                    process.StartInfo.FileName = execName;
                    process.StartInfo.Arguments = execArgs;
                    process.StartInfo.Verb = "Open";
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardError = true;
                    process.Start();
                    // Standard error is drained beside standard output, so a child that writes much to it
                    // does not block on a full pipe.
                    process.StandardError.ReadToEndAsync();
                    if (debug) System.Console.WriteLine(execName + " " + execArgs);
                    string output = string.Empty;
                    string error = string.Empty;
                    using (StreamReader output_sr = process.StandardOutput)
                    {
                        Debug.Assert(null != output_sr);
                        while (true)
                        {
                            output = output_sr.ReadLine();
                            if (null != output)
                            {
                                System.Console.WriteLine(output);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    process.WaitForExit();
                    processExitCode = process.ExitCode;
                    System.Console.WriteLine("Exit Code : " + processExitCode + "\r\n");
                }
            }
            catch (System.Exception ex)
            {
                System.Console.Write("Error Running Command : " + execName + " " + execArgs + ":" + ex.Message);
                WriteMessage(MessageTypes.INFORMATION, "Run Job Error" + ex, "", "");
                Environment.Exit(1);                
            }
        }
        static string RunParallelJob(string execName, string execArgs, string outputObj)
        {
            string output = string.Empty;
            try
            {
                using (Process process = new Process())
                {
                    Debug.Assert(null != process);
                    process.StartInfo.FileName = execName;
                    process.StartInfo.Arguments = execArgs;
                    process.StartInfo.Verb = "Open";
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardError = true;
                    process.Start();
                    process.StandardError.ReadToEndAsync();
                    if (debug) System.Console.WriteLine(execName + " " + execArgs);
                    string tempout = string.Empty;

                    output = output + "File:" + outputObj + "\r\n";
                    output = output + execName + " " + execArgs + "\r\n";
                    using (StreamReader output_sr = process.StandardOutput)
                    {
                        Debug.Assert(null != output_sr);
                        while (true)
                        {
                            tempout = output_sr.ReadLine();
                            if (null != tempout)
                            {
                                output = output + tempout + "\r\n";
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    process.WaitForExit();
                    processExitCode = process.ExitCode;
                }
            }
            catch (System.Exception ex)
            {
                System.Console.Write("Error Running Command : " + execName + " " + execArgs + ":" + ex.Message);
                
                WriteMessage(MessageTypes.INFORMATION, "Run Job Error" + ex, "", "");
                Environment.Exit(1);
            }
            return output;
        }

        static void RunSharepointJob()
        {
            string execName = SharepointFileAccessor;
            string execArgs = " /s=\"" + SharepointURL + "\"";
            execArgs += " /l=\"" + SharepointLib + "\"";
            if (Operation.ToLower() == "sharepointdownload")
            {
                execArgs += " /a=0";
                execArgs += " /f=\"" + Target + "\"";
            }
            else if (Operation.ToLower() == "sharepointupload")
            {
                execArgs += " /a=1";
                execArgs += " /f=\"" + Source + "\"";
            }
            if (SharepointRecurse)
                execArgs += " /r";
            if (SharepointExt != null)
                execArgs += " /e=" + SharepointExt;

            try
            {
                using (Process process = new Process())
                {
                    Debug.Assert(null != process);
                    process.StartInfo.FileName = execName;
                    process.StartInfo.Arguments = execArgs;
                    process.StartInfo.Verb = "Open";
                    process.StartInfo.CreateNoWindow = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardError = true;
                    process.Start();
                    process.StandardError.ReadToEndAsync();
                    if (debug) System.Console.WriteLine(execName + " " + execArgs);
                    string output = string.Empty;
                    using (StreamReader output_sr = process.StandardOutput)
                    {
                        Debug.Assert(null != output_sr);
                        while (true)
                        {
                            output = output_sr.ReadLine();
                            if (null != output)
                            {
                                System.Console.WriteLine(output);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                   
                    process.WaitForExit();
                    processExitCode = process.ExitCode;
                    System.Console.WriteLine("Exit Code : " + processExitCode + "\r\n");
                }
            }
            catch (System.Exception ex)
            {
                System.Console.Write("Error Running Command : " + execName + " " + execArgs + ":" + ex.Message);
                WriteMessage(MessageTypes.INFORMATION, "Run Job Error" + ex, "", "");
                Environment.Exit(1);
            }
        }
        #endregion 

        static void CreateTempFolder()
        {
            if (TempFolder == null)
            {
            }
            else
            {
                if (!Directory.Exists(TempFolder))
                {
                    Directory.CreateDirectory(TempFolder);
                }
            }
        }
        static void OCRFlags(string k1, string k2)
        {
            flags = string.Empty;
            if (OCR)
            {
                if (OCRTextFile)
                {
                    flags += k1;
                }
                else
                {
                    flags += k2;
                }
                flags += "-h " + Language;
                if (Deskew)
                {
                    flags += " -6 ";
                }
                if (AutoRotate)
                {
                    flags += " -7 ";
                }
                if (Despeckle > 0)
                {
                    flags += " -8 " + Despeckle;
                }
                if (PDFDPI > 0)
                {
                    flags += " -r " + PDFDPI;
                }
                if (GraphicsProc != null)
                {
                    switch (GraphicsProc.ToLower())
                    {
                        case ("treat all graphics areas as text"):
                        case ("all"):
                            flags += " -9 0 ";
                            break;

                        case ("remove box lines in ocr processing"):
                        case ("box"):
                            flags += " -9 100 ";
                            break;

                        case ("remove lines in ocr processing"):
                        case ("lines"):
                            flags += " -y lr100.5 ";
                            break;
                    }
                }
                if (TextFile != null)
                {
                    switch (TextFile.ToLower())
                    {
                        case ("plain text"):
                            flags += " -g 4 ";
                            break;
                        case ("rtf"):
                            flags += " -g 8 ";
                            break;

                        case ("html"):
                            flags += " -g 6 ";
                            break;
                    }
                }
            }
            else
            {
                if (OCRTextFile)
                {
                    flags += " -k 2 ";
                    flags += "-h " + Language;
                    flags += " -y 100 ";
                    if (TextFile != null)
                    {
                        switch (TextFile.ToLower())
                        {
                            case ("plain text"):
                                flags += " -g 4 ";
                                break;
                            case ("rtf"):
                                flags += " -g 8 ";
                                break;

                            case ("html"):
                                flags += " -g 6 ";
                                break;
                        }
                    }
                }
            }
        }
        static void IncludeFiles(string filterType, string sourceDir, string destDir)
        {
            try
            {
                if (Directory.Exists(destDir))
                {
                    Directory.Delete(destDir, true);
                }
               Directory.CreateDirectory(destDir);
                string[] filterStr = filterType.Split(' ');
                foreach (string str in filterStr)
                {
                    string[] item = Directory.GetFiles(sourceDir, str);
                    if (item != null && 0 < item.Length)
                    {
                        for (int i = 0; i < item.Length; i++)
                        {
                            File.Copy(item[i], Path.Combine(destDir, Path.GetFileName(item[i])), true);
                        }
                    }
                }
            }
            catch
            {
                Console.WriteLine("Please Input The Right Filter Expression");
            }
        }
        static string GetSubFilder(string sourceDir, string sourFile, string destDir,bool isDir)
        {
            string subFileDir = sourFile;
            if (!isDir)
            {
                subFileDir = Path.GetDirectoryName(sourFile);
            }
            subFileDir = subFileDir.Substring(sourceDir.Length);
            
            if (subFileDir.Length > 1)
            {
                destDir += subFileDir;
            }

            return destDir;
        }

        static void DeleteDirectory(string directStr)
        {
            string[] iteraDir = Directory.GetDirectories(directStr);
            foreach (string i_dir in iteraDir)
            {
                string[] fileName = Directory.GetFiles(i_dir);
                if (fileName.Length < 1)
                {
                    if (Directory.Exists(i_dir))
                        Directory.Delete(i_dir, true);
                }               
            }
        }

        #region Function for parallel

        static void RunJobFile(string oriSource, string sdSource, string comType, string option)
        {
            if (option != "mergepdf")
                RunTIFFJunction(sdSource, comType);
            else
                RunPDFJunction(sdSource, comType);

            if (SourceType == "tree")
            {
                DirectoryInfo dirInfo = new DirectoryInfo(sdSource);
                List<string> locList = new List<string>();
                foreach (DirectoryInfo d in dirInfo.EnumerateDirectories("*", SearchOption.AllDirectories))
                {
                    locList.Add(d.FullName);
                }

                string[] arr = locList.ToArray();
                if (Isparallel && option == SelectTask.mergetifftopdf.ToString())
                {
                    ParallelOptions po = new ParallelOptions();
                    po.MaxDegreeOfParallelism = MaxCores;
                    System.Console.WriteLine("Max degree of parallelism = " + po.MaxDegreeOfParallelism);
                    System.Console.WriteLine("parallel almost called");
    
                    Parallel.ForEach(arr, po, subFileDir =>
                    {
                        System.Console.WriteLine("parallel exe");
                        try
                        {
                            System.Console.WriteLine(comType);
                            Target = GetSubFilder(oriSource, subFileDir.ToString(), GetStringParameter("Target"), true);
                            if (option != "mergepdf")
                                RunTIFFJunction(subFileDir, comType);
                            else
                                RunPDFJunction(subFileDir, comType);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("EXCEPTION " + e.Message + "\r\n" + e.StackTrace);
                        }
                    });
                }
                else
                {
                    string[] fileDir = Directory.GetDirectories(sdSource);
                    foreach (string subFileDir in fileDir)
                    {
                        Target = GetSubFilder(oriSource, subFileDir.ToString(), GetStringParameter("Target"), true);
                        RunJobFile(oriSource, subFileDir, comType, option);
                    }
                }
            }
        }

        #endregion

        #region ErrorFile
        static void SetErrorFile(string ErrorFolder, string SourceFolder, string FileName, bool IsRetainStructure, string InError, FileInfo f)
        {
            if (InError.Trim().ToLower() != "take no action")
            {
                try
                {
                  
                    DirectoryInfo exefolder = null;
                    exefolder = new DirectoryInfo(ErrorFolder);
                    if (!exefolder.Exists)
                    {
                        exefolder.Create();
                    }
                    if (oSourFile != null && oSourFile.Length > 0)
                    {
                        string destpath = ErrorFolder;
                        string SourceFile = SourceFolder;
                        string filepath = string.Empty;
                        
                            filepath = f.FullName.Substring(GetStringParameter("Source").Length);
                        SourceFile += filepath;

                        if (IsRetainStructure)
                        {
                            destpath += filepath;

                            FileInfo newdir = new FileInfo(destpath);
                            exefolder = new DirectoryInfo(newdir.DirectoryName);
                            if (!exefolder.Exists)
                            {
                                exefolder.Create();
                            }
                        }
                        else
                        {
                            destpath += Path.DirectorySeparatorChar + FileName;
                        }

                        if (File.Exists(SourceFile))
                        {
                            FileInfo orifile = new FileInfo(SourceFile);
                            if (InError.Trim().ToLower() == "move to error folder")
                            {
                                orifile.MoveTo(destpath);
                                WriteMessage(MessageTypes.INFORMATION, "Moved File " + SourceFile + " To Error Folder :" + destpath, "", "");
                            }
                            else
                            {
                                orifile.CopyTo(destpath);
                                WriteMessage(MessageTypes.INFORMATION, "Copied File " + SourceFile + " To Error Folder :" + destpath, "", "");
                            }
                        }
                        else
                        {
                            if (InError.Trim().ToLower() == "move to error folder")
                            {
                                f.MoveTo(destpath);
                                WriteMessage(MessageTypes.INFORMATION, "Moved File " + SourceFile + " To Error Folder :" + destpath, "", "");
                            }
                            else
                            {
                                f.CopyTo(destpath);
                                WriteMessage(MessageTypes.INFORMATION, "Copied File " + SourceFile + " To Error Folder :" + destpath, "", "");
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    WriteMessage(MessageTypes.ERROR, "Error Moving or Copying File to Error Folder : " + ex.Message, f.FullName, "");
                }
            }
        }
        #endregion

       

        #region Threaded Jobs

        static void RunThreadedJob(string execName, string execArgs, System.IO.FileInfo f)
        {
            Console.WriteLine("Running Threaded Job.  Threads=" + Threads);
            int Exit1 = 0;
            int Exit2 = 0;
            int Exit3 = 0;
            int Exit4 = 0;
            if (Threads > 2 && !is4Core)
            {
                Console.WriteLine("WARNING - License is limited To 2 Threads.  Please contact Welsavex to upgrade");
                Threads = 2;
            }
            output2 = string.Empty;
            output3 = string.Empty;
            output4 = string.Empty;
            try
            {


                Process process = new Process();
                Process processsec = new Process();
                Process processthr = new Process();
                Process processfour = new Process();

                StreamReader output_sr = null;

                process.StartInfo.FileName = execName;
                process.StartInfo.Arguments = " -4 1-" + Threads + " " + execArgs;
                process.StartInfo.Verb = "Open";
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardError = true;
                process.Start();
                process.StandardError.ReadToEndAsync();
                output_sr = process.StandardOutput;
                System.Console.WriteLine(execName + " " + process.StartInfo.Arguments);

                processsec.StartInfo.FileName = execName;
                processsec.StartInfo.Arguments = " -4 2-" + Threads + " " + execArgs;
                processsec.StartInfo.Verb = "Open";
                processsec.StartInfo.CreateNoWindow = true;
                processsec.StartInfo.RedirectStandardOutput = true;
                processsec.StartInfo.UseShellExecute = false;
                processsec.StartInfo.RedirectStandardError = true;
                processsec.Start();
                processsec.StandardError.ReadToEndAsync();
                processsec.OutputDataReceived += new DataReceivedEventHandler(OutputHandler2);
                processsec.BeginOutputReadLine();
                System.Console.WriteLine(execName + " " + processsec.StartInfo.Arguments);
                if (Threads > 2)
                {
                    processthr.StartInfo.FileName = execName;
                    processthr.StartInfo.Arguments = " -4 3-" + Threads + " " + execArgs;
                    processthr.StartInfo.Verb = "Open";
                    processthr.StartInfo.CreateNoWindow = true;
                    processthr.StartInfo.RedirectStandardOutput = true;
                    processthr.StartInfo.UseShellExecute = false;
                    processthr.StartInfo.RedirectStandardError = true;
                    processthr.Start();
                    processthr.StandardError.ReadToEndAsync();
                    processthr.OutputDataReceived += new DataReceivedEventHandler(OutputHandler3);
                    processthr.BeginOutputReadLine();
                    System.Console.WriteLine(execName + " " + processthr.StartInfo.Arguments);
                }
                if (Threads > 3)
                {
                    processfour.StartInfo.FileName = execName;
                    processfour.StartInfo.Arguments = " -4 4-" + Threads + " " + execArgs;
                    processfour.StartInfo.Verb = "Open";
                    processfour.StartInfo.CreateNoWindow = true;
                    processfour.StartInfo.RedirectStandardOutput = true;
                    processfour.StartInfo.UseShellExecute = false;
                    processfour.StartInfo.RedirectStandardError = true;
                    processfour.Start();
                    processfour.StandardError.ReadToEndAsync();
                    processfour.OutputDataReceived += new DataReceivedEventHandler(OutputHandler4);
                    processfour.BeginOutputReadLine();
                    System.Console.WriteLine(execName + " " + processfour.StartInfo.Arguments);
                }
                if (debug) System.Console.WriteLine(execName + " " + execArgs);
                string output = string.Empty;

                while (true)
                {
                    output = output_sr.ReadLine();
                    if (null != output)
                    {
                        System.Console.WriteLine(output);
                    }
                    else
                    {
                        break;
                    }
                }

                process.WaitForExit();
                processExitCode = process.ExitCode;
                System.Console.WriteLine("Exit Code : " + processExitCode + "\n");
                Exit1 = processExitCode;

                System.Console.WriteLine("Waiting for Thread 2 to Complete...");
                processsec.WaitForExit();
                System.Console.WriteLine(output2);
                processExitCode = processsec.ExitCode;
                System.Console.WriteLine("Exit Code : " + processExitCode + "\n");
                Exit2 = processExitCode;
                processsec.Close();
                if (Threads > 2)
                {
                    System.Console.WriteLine("Waiting for Thread 3 to Complete...");
                    processthr.WaitForExit();
                    processExitCode = processthr.ExitCode;
                    System.Console.WriteLine(output3);
                    System.Console.WriteLine("Exit Code : " + processExitCode + "\r\n");
                    Exit3 = processExitCode;
                    processthr.Close();
                }
                if (Threads > 3)
                {

                    System.Console.WriteLine("Waiting for Thread 4 to Complete...");
                    processfour.WaitForExit();
                    processExitCode = processfour.ExitCode;
                    System.Console.WriteLine(output4);
                    System.Console.WriteLine("Exit Code : " + processExitCode + "\r\n");
                    Exit4 = processExitCode;
                    processfour.Close();
                }


                if (Exit1 == 0 && Exit2 == 0 && Exit3 == 0 && Exit4 == 0)
                {
                    System.Console.WriteLine("Conversion OK");
                    process.StartInfo.FileName = execName;
                    process.StartInfo.Arguments = " -4 0-" + Threads + " " + execArgs;
                }
                else
                {
                    System.Console.WriteLine("Conversion ERROR");
                    processExitCode = 1;
                    process.StartInfo.FileName = execName;
                    process.StartInfo.Arguments = " -4 9-" + Threads + " " + execArgs;
                }
                process.StartInfo.Verb = "Open";
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardError = true;
                process.Start();
                process.StandardError.ReadToEndAsync();
                output_sr = process.StandardOutput;

                while (true)
                {
                    output = output_sr.ReadLine();
                    if (null != output)
                    {
                        System.Console.WriteLine(output);
                    }
                    else
                    {
                        break;
                    }
                }
                process.Close();
                if (Exit1 == 0 && Exit2 == 0 && Exit3 == 0 && Exit4 == 0)
                {
                }
                else
                {
                    ConversionError(f);
                }
            }
            catch (System.Exception ex)
            {
                System.Console.Write("Error Running Command : " + execName + " " + execArgs + ":" + ex.Message);
                WriteMessage(MessageTypes.INFORMATION, "Run Job Error" + ex, "", "");
                Environment.Exit(1);
            }

        }
        static void OutputHandler2(object sendingProcess, DataReceivedEventArgs outLine)
        {
            if (!String.IsNullOrEmpty(outLine.Data))
            {
                // Collect the command output.
                output2 += Environment.NewLine;
                output2 += outLine.Data;
            }
        }
        static void OutputHandler3(object sendingProcess, DataReceivedEventArgs outLine)
        {
            if (!String.IsNullOrEmpty(outLine.Data))
            {
                // Collect the command output.
                output3 += Environment.NewLine;
                output3 += outLine.Data;
            }
        }
        static void OutputHandler4(object sendingProcess, DataReceivedEventArgs outLine)
        {
            if (!String.IsNullOrEmpty(outLine.Data))
            {
                // Collect the command output.
                output4 += Environment.NewLine;
                output4 += outLine.Data;
            }
        }

        #endregion
    }
}
