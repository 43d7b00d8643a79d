/*
 * Runs a console OCR worker that is driven by command-line switches and then by commands arriving
 * over a named pipe, all in the form "/name=value". Main reads timeouts and the Windows error mode
 * from the properties XML, applies the command-line switches, starts the OCR engine, then polls
 * Run every 100 ms until the pipe disconnects. A pipe "/ocr=path" command sets _imageSource and
 * raises _ocrFile, and Run then OCRs one bitmap or every bitmap in a folder. With "/pp" set, each
 * page is first extracted from a TIFF and preprocessed by the native image library. Results and
 * failures go back over the pipe as "/done=", "/failed=", "/timeout=" or
 * "/PreProcessTiffPageFailed=" messages, and all state lives in static fields shared by these
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;
using Welsavex.Shared.Definitions.Enums;
using Welsavex.Shared.Definitions.Interfaces;
using Welsavex.Communications;
using System.Security;
using System.Runtime.InteropServices;

namespace TorsaNia.Core
{
    public class OcrProcess
    {
        /// <summary>
        /// Flags passed to the Win32 SetErrorMode call in Main; they can be combined bitwise, and
        /// the properties XML may supply any integer in their place.
        /// </summary>
        public enum ErrorModes
        {
            Default = 0,
            FailCriticalErrors = 0x0001,
            NoGpFaultErrorBox = 0x0002,
            NoAlignmentFaultExcept = 0x0004,
            NoOpenFileErrorBox = 0x8000
        }
        
        #region Image library imports

        /// <summary>
        /// Returns the page count of the named TIFF file.
        /// </summary>
        [DllImport("welsaveximage.dll")]
        private static extern int TIFFPages(string s);

        /// <summary>
        /// Extracts one zero-based TIFF page to a bitmap and writes a preprocessed copy in the
        /// given output type. A nonzero return is treated as failure by PreProcessTiffPage.
        /// </summary>
        [DllImport("welsaveximage.dll")]
        private static extern int welsavexPreProcess(String t, int p, String b, Boolean desk, int despeckle,
            int boxsize, String o, String typeout, bool isTrial, int binarize, String morph,
            bool savepredespeckle, bool debug);

        /// <summary>
        /// Returns the bits per pixel of a zero-based TIFF page; PreProcessTiffPage uses it to
        /// choose between JPEG and Group 4 output.
        /// </summary>
        [DllImport("welsaveximage.dll")]
        private static extern int TIFFPageBPP(String f, int page);

        [DllImport("welsaveximage.dll")]
        private static extern bool isLicensed();

        #endregion

        #region Local data
        /// <summary>
        /// Milliseconds before OcrFile sends a "/timeout=" message; the properties XML and then a
        /// "/timeout=" switch can override it, so the switch wins.
        /// </summary>
        private static int _ocrTimeoutMilliSeconds = 30000;
        /// <summary>
        /// Output formats requested by switches such as "/txt" or "/hocr"; each format appears at
        /// most once because DecodeCommand checks Contains before adding.
        /// </summary>
        private static List<OutputFormatEnum> _outputFormats = new List<OutputFormatEnum>();
        private static String _pipeName = "ocrProcessPipe";
        /// <summary>
        /// Working folder for extracted pages and their outputs; "/tempfolder=" replaces it and
        /// always appends a trailing separator.
        /// </summary>
        private static String _tempfolder = Path.GetTempPath() + "TorsaNia" + Path.DirectorySeparatorChar;
        private static int _preprocessingTimeoutMilliSeconds = 5000;

        /// <summary>
        /// Either a single .bmp path or a folder path; PreProcessTiffPage rewrites it to the
        /// temp-folder bitmap, and messages report its current value.
        /// </summary>
        private static string _imageSource;
        private static IOcrEngine _ocrEngine;
        /// <summary>
        /// Keeps Main's polling loop alive; PipeConnectionEventHandler sets it from the connection
        /// state.
        /// </summary>
        private static bool _keepAlive;
        private static PipeMessagingClient _pipeMessaging;
        /// <summary>
        /// Path of the TIFF that preprocessing reads pages from, set by "/pp=path".
        /// </summary>
        private static String _sourceFilePath;
        private static bool _performPreProcessing = false;
        private static bool _deskew = false;
        private static int _despeckle = 0;
        private static int _boxSize = 0;
        private static string _morph;
        private static int _autorotate = 0;
        private static int _noPictures;
        private static int _binarize = 0;
        private static int _tables = 0;
        private static bool _savePredespeckle = false;
        private static bool _debug = false;
        /// <summary>
        /// True when the native library reports no license; it is passed through to every
        /// preprocessing call.
        /// </summary>
        private static bool _isTrial = false;
        /// <summary>
        /// Raised by "/ocr=path" and cleared by Run before the work starts, so one command causes
        /// one pass.
        /// </summary>
        private static bool _ocrFile = false;
        #endregion

        [DllImport("Kernel32.dll")]
        public static extern uint SetErrorMode(uint uMode);

        [STAThread]
        static int Main(string[] args)
        {
            _debug = false;
            int retVal = 0;
            _keepAlive = true;
            _autorotate = 0;
            _noPictures = 1;
            _tables = 0;
            _savePredespeckle = false;
            _morph = "";
            // Asks the native library for its license state before any switch is parsed.
            _isTrial = !isLicensed();
            _ocrFile = false;

            //Set the timeouts from the XML if they exist

            var properties = new Welsavex.Shared.ConfigurationData.PropertiesXml();
            // Config values are read before the command line is parsed, so switches parsed later
            // can replace them.
            var temp = properties.GetInt("PreProcessingTimeout");
            if (temp != null)
            {
                _preprocessingTimeoutMilliSeconds = temp.Value;
            }

            temp = properties.GetInt("OcrTimeout");
            if (temp != null)
            {
                _ocrTimeoutMilliSeconds = temp.Value;
            }

            try
            {
                // When the XML has no ErrorMode entry, only the flag that suppresses the
                // general-protection-fault dialog is set.
                temp = properties.GetInt("ErrorMode");
                
                if (temp == null)
                    temp = (int) ErrorModes.NoGpFaultErrorBox;
                
                SetErrorMode((uint)temp.Value);

                _performPreProcessing = false;
                if (_debug)
                {
                    Console.WriteLine("JalreZo Window");
                }
                // The engine must exist before ParseCommandLine, because switches such as
                // "/language" and "/debug" write engine properties directly, and before
                // Initialize.
                _ocrEngine = new CuneiformWrapper();
                // Parsing must precede pipe creation so that a "/pipeName=" switch sets the name
                // the client connects with.
                ParseCommandLine(args);
                _ocrEngine.Initialize();

                AppDomain.CurrentDomain.UnhandledException +=
                    new System.UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

                // From here on, each pipe message is decoded, applied and echoed back through
                // DecodeCommand(String).
                _pipeMessaging = new PipeMessagingClient(_pipeName);
                _pipeMessaging.MessageReceived += new PipeMessagingClient.MessageReceivedHandler(DecodeCommand);
                _pipeMessaging.PipeConnected += new PipeMessagingClient.PipeConnectionEventHandler(PipeConnectionEventHandler);

                // Spins until the client reports a connection; no work is polled before that.
                while (!_pipeMessaging.Connected)
                {
                    //need to wait until we are connected
                }

                // Only Run reads _ocrFile, so OCR work happens on this loop, at most about every
                // 100 ms after a command arrives.
                while (_keepAlive)
                {
                    Run();
                    Thread.Sleep(100);
                }
                
                // Reached only when _keepAlive goes false, which needs PipeConnectionEventHandler
                // to receive a connected value of false.
                _ocrEngine.ReleaseOcrEngine();
            }
            catch (Exception exc)
            {
                Console.Write(exc.Message);
                // Any exception during setup or the loop gives exit code 1 after its message is
                // printed.
                retVal = 1;
            }

            if (_debug)
            {
                Console.WriteLine("Complete with exit code: " + retVal);
            }

            return retVal;
        }

        /// <summary>
        /// Logs any unhandled exception and ends the process with code -1; the finally block makes
        /// sure the exit happens even if the logging throws.
        /// </summary>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                Exception ex = (Exception)e.ExceptionObject;
                Console.WriteLine("Unhandled exception:" + ex.ToString());
            }
            finally
            {
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Same handling as the AppDomain handler above, for a thread-exception event: log, then
        /// exit with -1.
        /// </summary>
        public static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            try
            {
                Exception ex = (Exception)e.Exception;
                Console.WriteLine("Unhandled exception:" + ex.ToString());
            }
            finally
            {
                Environment.Exit(-1);
            }
        }

        /// <summary>
        /// Dispatches one pending "/ocr" request; it does nothing when no request is pending.
        /// </summary>
        static void Run()
        {
            if (_ocrFile)
            {
                // The flag is cleared before the work, so an "/ocr" command that arrives during a
                // long job is picked up on a later pass instead of being lost.
                _ocrFile = false;
                // A path is treated as a single file only when ".bmp" is its last four characters.
                // For "C:\in\3.bmp" LastIndexOf returns Length-4; for "C:\in\pages" it returns -1
                // and the folder branch runs.
                if (_imageSource.LastIndexOf(".bmp") == _imageSource.Length - 4)
                {
                    OcrFile();
                }
                else
                {
                    OcrAllFilesInSourceFolder();
                }
            }
        }

        /// <summary>
        /// Turns the current page request into preprocessed files in the temp folder and returns
        /// true only if both the bitmap and the output file exist and are non-empty. On failure it
        /// sends "/PreProcessTiffPageFailed=" itself, so callers only need to stop.
        /// </summary>
        private static bool PreProcessTiffPage()
        {
            bool bRetVal = false;
            int rc = 0;
            String returnCode = "";
            string outputPath = "";
            // The page number is taken from the request's file name. For "C:\in\3.bmp" this gives
            // 3, which becomes TIFF page index 2 and temp files "3.bmp" and "3.jpg" or "3.tif". A
            // name that is not a number makes Convert throw, which OcrFile reports as "/failed=".
            int pageNoToProcess = Convert.ToInt32(Path.GetFileNameWithoutExtension(_imageSource));
            _imageSource = _tempfolder + pageNoToProcess + ".bmp";

            TIFFPageBPP(_sourceFilePath, pageNoToProcess - 1); // always call this prior to call for actual bbp (works like ReadTiffFile)
            int retBpp = TIFFPageBPP(_sourceFilePath, pageNoToProcess - 1);
            // Clears any earlier outputs for this page, so stale files cannot satisfy the
            // existence checks below. GetFiles throws if the temp folder does not exist.
            DeleteTemporaryFiles(_imageSource);

            Exception preprocessingException;
            if (_debug)
            {
                Console.WriteLine("PROCESSING PAGE " + pageNoToProcess);
                Console.WriteLine("bpp=" + retBpp);
            }

            //handle colour jpeg
            if (retBpp > 1)
            {
                try
                {
                    _ocrEngine.ImageFormat = "JPEG";
                    outputPath = _tempfolder + pageNoToProcess + ".jpg";

                    // Colour or greyscale pages are preprocessed with every requested option and
                    // written as JPEG; the engine is told to expect JPEG input.
                    rc = welsavexPreProcess(_sourceFilePath,
                            pageNoToProcess - 1,
                            _tempfolder + pageNoToProcess + ".bmp",
                            _deskew,
                            _despeckle,
                            _boxSize,
                            outputPath,
                            "JPEG",
                            _isTrial,
                            _binarize,
                            _morph,
                            _savePredespeckle,
                            _debug);
                    // returnCode collects every attempt's code for the failure message. For
                    // example, "5 and 0" means the first call failed and the plain retry
                    // succeeded.
                    returnCode = rc.ToString();

                    //retry without the preprocessing options
                    if (rc != 0)
                    {
                         // The retry turns off deskew, despeckle, box removal, binarization, morph
                         // and the pre-despeckle save, but keeps the page, output path, format,
                         // trial flag and debug flag.
                         rc = welsavexPreProcess(_sourceFilePath,
                            pageNoToProcess - 1,
                            _tempfolder + pageNoToProcess + ".bmp",
                            false,
                            0,
                            0,
                            outputPath,
                            "JPEG",
                            _isTrial,
                            0,
                            "",
                            false,
                            _debug);
                         returnCode = returnCode + " and " + rc;
                    }
                }
                catch (Exception preprocException)
                {
                    preprocessingException = preprocException;
                    if (_debug)
                    {
                        Console.WriteLine("PRE FAILED");
                    }
                    SendMessage("/PreProcessTiffPageFailed=" + _imageSource);
                }
            }

            //handle bilevel g4
            if (retBpp == 1)
            {
                try
                {
                    _ocrEngine.ImageFormat = "GROUP4";
                    outputPath = _tempfolder + pageNoToProcess + ".tif";

                    rc = welsavexPreProcess(_sourceFilePath,
                            pageNoToProcess - 1,
                            _tempfolder + pageNoToProcess + ".bmp",
                            _deskew,
                            _despeckle,
                            _boxSize,
                            outputPath,
                            "GROUP4",
                            _isTrial,
                            _binarize,
                            _morph,
                            _savePredespeckle,
                            _debug);
                    returnCode = rc.ToString();

                    //retry without the preprocessing options
                    if (rc != 0)
                    {
                        rc = welsavexPreProcess(_sourceFilePath,
                            pageNoToProcess - 1,
                            _tempfolder + pageNoToProcess + ".bmp",
                            false,
                            0,
                            0,
                            outputPath,
                            "GROUP4",
                            _isTrial,
                            0,
                            "",
                            false,
                            _debug);
                        returnCode = returnCode + " and " + rc;
                    }
                }
                catch (Exception preprocException)
                {
                    preprocessingException = preprocException;
                    if (_debug)
                    {
                        Console.WriteLine("PRE FAILED");
                    }
                    SendMessage("/PreProcessTiffPageFailed=" + _imageSource);
                }
            }

            // rc holds the last attempt's code. If the bit depth was below 1, neither branch ran,
            // outputPath is still empty, and the check fails even though rc is 0.
            if (rc == 0 && CheckFileExists(_tempfolder + pageNoToProcess + ".bmp") && CheckFileExists(outputPath))
            {
                bRetVal = true;
            }
            else
            {
                if (_debug)
                {
                    Console.WriteLine("PROCESSING PAGE {0} failed", pageNoToProcess);
                }
                // This failure message adds the return codes, so after a caught exception the
                // caller can receive two failure messages for one page.
                SendMessage("/PreProcessTiffPageFailed=" + _imageSource + "=" + returnCode);
            }

            if (_debug)
            {
                Console.WriteLine("Pre-processing returned {0} and bbp = {1}", returnCode, retBpp);
            }

            return bRetVal;
        }

        /// <summary>
        /// Counts a file as present only if it exists and has a length above zero; any I/O
        /// exception counts as absent.
        /// </summary>
        private static bool CheckFileExists(string filePath)
        {
            bool bRetVal = false;

            try
            {
                if (File.Exists(filePath))
                {
                    FileInfo fi = new FileInfo(filePath);

                    if (fi.Length > 0)
                    {
                        bRetVal = true;
                    }
                }
            }
            catch(Exception)
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Deletes the outputs for one page: files that share the base name and have one of the
        /// listed extensions, the "&lt;name&gt;_files" folder, and the whole "autorotate" folder
        /// next to the file.
        /// </summary>
        private static void DeleteTemporaryFiles(string filePath)
        {
            string filedir = Path.GetDirectoryName(filePath);
            string filename = Path.GetFileNameWithoutExtension(filePath);

            DirectoryInfo di = new DirectoryInfo(filedir);

            // The wildcard matches every extension, so the extension list decides what is deleted;
            // other files with the same base name are kept.
            foreach (FileInfo fi in di.GetFiles(filename + ".*"))
            {
                if (fi.Extension == ".rtf" ||
                    fi.Extension == ".txt" ||
                    fi.Extension == ".hocr" ||
                    fi.Extension == ".html" ||
                    fi.Extension == ".tif" ||
                    fi.Extension == ".bmp" ||
                    fi.Extension == ".jpg")
                {
                    fi.Delete();
                }
            }

            // This path is joined with a literal backslash, unlike the other paths, which use
            // Path.DirectorySeparatorChar.
            di = new DirectoryInfo(filedir + "\\" + filename + "_files");

            if (di.Exists)
            {
                di.Delete(true);
            }

            string orientationDetectionDir = Path.GetDirectoryName(filePath) + Path.DirectorySeparatorChar + "autorotate";
            di = new DirectoryInfo(orientationDetectionDir);
            if (di.Exists)
            {
                di.Delete(true);
            }
        }

        /// <summary>
        /// Called by the pipe client when its connection state changes. A disconnect ends the
        /// process at once with code 1, so the assignment below only ever runs with true.
        /// </summary>
        private static void PipeConnectionEventHandler(bool value)
        {
            if (value)
            {
                if (_debug)
                {
                    Console.WriteLine("Pipe Connected");
                }
            }
            else
            {
                if (_debug)
                {
                    Console.WriteLine("Pipe Disonnected");
                }

                Environment.Exit(1);
            }
            _keepAlive = value;
        }

        /// <summary>
        /// OCRs every .bmp in the folder named by _imageSource, one after another; each file sends
        /// its own result message.
        /// </summary>
        static void OcrAllFilesInSourceFolder()
        {
            List<FileInfo> infos = GetSourceFileList();
            foreach (FileInfo info in infos)
            {
                _imageSource = info.FullName;
                OcrFile();
            }
        }

        /// <summary>
        /// Runs one OCR job with a one-shot timeout and reports "/done=" or "/failed=". The
        /// engine's image path and output names are set from _imageSource before preprocessing, so
        /// they use the path as given, while the final message uses the value PreProcessTiffPage
        /// may have rewritten.
        /// </summary>
        private static void OcrFile()
        {
            string fileMessage = "/done=";
            _ocrEngine.ImageFilePath = _imageSource;
            foreach (OutputFormatEnum outputFormat in _outputFormats)
            {
                SetupForOutputFiles(_imageSource, outputFormat);
            }

            //start timeout
            int ocrTimeout = _ocrTimeoutMilliSeconds;
            // The timer fires once after ocrTimeout ms because its period is Infinite. It only
            // sends a "/timeout=" message and does not stop the engine.
            using (Timer timeoutTimer = new Timer(new TimerCallback(OcrTimeout), null, ocrTimeout, System.Threading.Timeout.Infinite)) 
            {
                try
                {
                    //ocr the file, preprocess first if necessary
                    if (_performPreProcessing)
                    {
                        bool preProcessingOk = PreProcessTiffPage();
                        if (!preProcessingOk)
                        {
                            //stop the timer
                            timeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
                            // A preprocessing failure was already reported inside
                            // PreProcessTiffPage, so no "/done=" or "/failed=" message is sent for
                            // this job.
                            return;
                        }
                    }
                    if (_debug)
                    {
                        Console.WriteLine("OCR file " + _imageSource);
                    }
                    _ocrEngine.OcrImageFile();
                }
                catch (Exception failureReason)
                {
                    fileMessage = "/failed=";
                    if (_debug)
                    {
                        Console.WriteLine("OCR file " + _imageSource + " failed with error: " + failureReason.Message);
                    }
                }
                // Stopping the timer before the using block disposes it keeps a timeout message
                // from firing after a finished job.
                timeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            SendMessage(fileMessage + _imageSource);
        }

        private static void SetupForOutputFiles(string filePath, OutputFormatEnum outputFormat)
        {
            string outputfilepath = GetOutputFilePath(filePath, outputFormat);
            _ocrEngine.AddOutputFileFormatAndName(outputFormat, outputfilepath);
        }

        /// <summary>
        /// Replaces the text after the last dot with the format's extension. For example,
        /// "C:\t\3.bmp" with HYCR gives "C:\t\3.hocr".
        /// </summary>
        private static string GetOutputFilePath(string filePath, OutputFormatEnum outputFormat)
        {
            string outputFileName = filePath;
            int index = outputFileName.LastIndexOf('.');
            outputFileName = outputFileName.Substring(0, index + 1);
            outputFileName += GetAppropriateExtension(outputFormat);
            return outputFileName;
        }

        /// <summary>
        /// Several formats share the "txt" extension. Any format not listed gives an empty string,
        /// so its output path ends in a bare dot.
        /// </summary>
        private static string GetAppropriateExtension(OutputFormatEnum outputFormat)
        {
            string extension = string.Empty;
            switch (outputFormat)
            {
                case OutputFormatEnum.RTF:
                    {
                        extension = "rtf";
                        break;
                    }
                case OutputFormatEnum.TEXT:
                case OutputFormatEnum.Searchable_CLEAN:
                case OutputFormatEnum.Searchable_PDF:
                    {
                        extension = "txt";
                        break;
                    }
                case OutputFormatEnum.HYCR:
                    {
                        extension = "hocr";
                        break;
                    }
                case OutputFormatEnum.HTML:
                    {
                        extension = "html";
                        break;
                    }
                default:
                    break;
            }
            return extension;
        }

        /// <summary>
        /// Lists only the top level of the folder and only files matching "*.bmp", in the order
        /// GetFiles returns them.
        /// </summary>
        private static List<FileInfo> GetSourceFileList()
        {
            List<FileInfo> infos = new List<FileInfo>();
            DirectoryInfo di = new DirectoryInfo(_imageSource);
            foreach (FileInfo info in di.GetFiles("*.bmp"))
            {
                infos.Add(info);
            }
            return infos;
        }

        /// <summary>
        /// Applies each command-line switch in order, so a later switch overrides an earlier one.
        /// The problem flag is set, but its value is not used here.
        /// </summary>
        static void ParseCommandLine(string[] args)
        {
            bool problemWithArgs = false;
            for (int i = 0; i < args.Length; i++)
            {
                DecodeCommand(args[i], ref problemWithArgs);
            }
        }

        /// <summary>
        /// Pipe message handler: applies the command, then sends the same text back over the pipe.
        /// </summary>
        static void DecodeCommand(String message)
        {
            bool problemWithArgs = false;
            if (_debug)
            {
                Console.WriteLine(message + " received");
            }
            DecodeCommand(message, ref problemWithArgs);
            SendMessage(message);
        }

        /// <summary>
        /// Sends only while the pipe reports a connection. An ObjectDisposedException from a pipe
        /// already torn down is swallowed, so reporting never throws from this path.
        /// </summary>
        static void SendMessage(String message)
        {
            try
            {
                if (_pipeMessaging.Connected)
                {
                    _pipeMessaging.SendMessage(message);
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Splits the command on '='. args[0] selects the switch and args[1] is its value, and a
        /// value that itself contains '=' is cut at the first one. Unknown switches are ignored
        /// without a message.
        /// </summary>
        private static void DecodeCommand(string command, ref bool probemWithArgs)
        {
            int langCode = -1;
            String[] args = command.Split('=');
            if (args[0] == "/pipeName")
            {
                if (args[1] == "")
                {
                    Console.WriteLine("Missing pipe name.");
                    probemWithArgs = true;
                }
                else
                {
                    _pipeName = args[1];
                }
            }
            else if (args[0] == "/language")
            {
                if (args[1] != "")
                {
                    // A non-numeric value makes Convert.ToInt32 throw; the number is cast to
                    // LanguageEnum without a range check.
                    langCode = Convert.ToInt32(args[1]);
                    _ocrEngine.LanguageCode = (LanguageEnum)langCode;
                }
                // langCode stays -1 only when the value was empty, and then the engine's supported
                // languages are printed.
                if (langCode == -1)
                {
                    Console.WriteLine("Unknown language {0}.", command);
                    Console.WriteLine(GetSupportedLanguages(_ocrEngine.SupportedLangages));
                    probemWithArgs = true;
                }
            }
            else if (args[0] == "/ocr")
            {
                if (args[1] == "")
                {
                    Console.WriteLine("Missing source filename.");
                    probemWithArgs = true;
                }
                else
                {
                    _imageSource = args[1];
                    // Setting the path before the flag lets Run find _imageSource filled in when
                    // it sees the pending request.
                    _ocrFile = true;
                }
            }
            else if (args[0] == "/pdf")
            {
                // "/pdf" requests the same HYCR output as "/hocr", and the Contains check stops a
                // duplicate entry when both are given.
                if (!_outputFormats.Contains(OutputFormatEnum.HYCR))
                {
                    _outputFormats.Add(OutputFormatEnum.HYCR);
                }
            }
            else if (args[0] == "/hocr")
            {
                if (!_outputFormats.Contains(OutputFormatEnum.HYCR))
                {
                    _outputFormats.Add(OutputFormatEnum.HYCR);
                }
            }
            else if (args[0] == "/txt")
            {
                if (!_outputFormats.Contains(OutputFormatEnum.TEXT))
                {
                    _outputFormats.Add(OutputFormatEnum.TEXT);
                }
            }
            else if (args[0] == "/rtf")
            {
                if (!_outputFormats.Contains(OutputFormatEnum.RTF))
                {
                    _outputFormats.Add(OutputFormatEnum.RTF);
                }
            }
            else if (args[0] == "/html")
            {
                if (!_outputFormats.Contains(OutputFormatEnum.HTML))
                {
                    _outputFormats.Add(OutputFormatEnum.HTML);
                }
            }
            else if (args[0] == "/terminate")
            {
                // Ends the process at once with code 0; no engine release or reply is sent.
                Environment.Exit(0);
            }
            else if (args[0] == "/pp")
            {
                if (args[1] == "")
                {
                    _performPreProcessing = false;
                }
                else
                {
                    // A non-empty path names the source TIFF and turns on per-page preprocessing
                    // for later OCR jobs. An empty value turns it off and leaves the previous
                    // path.
                    _sourceFilePath = args[1];;
                    _performPreProcessing = true;
                }
            }
            else if (args[0] == "/deskew")
            {
                _deskew = true;
            }
            else if (args[0] == "/despeckle")
            {
                if (args[1] == "")
                {
                    Console.WriteLine("Missing value for despeckle.");
                    probemWithArgs = true;
                }
                else
                {
                    // Despeckle, box removal and binarize values are passed unchanged to the
                    // native preprocessing call; a non-numeric value throws.
                    _despeckle = Convert.ToInt32(args[1]);
                }
            }
            else if (args[0] == "/savepredespeckle")
            {
                _savePredespeckle = true;
            }
            else if (args[0] == "/boxremoval")
            {
                if (args[1] == "")
                {
                    Console.WriteLine("Missing value for box removal.");
                    probemWithArgs = true;
                }
                else
                {
                    _boxSize = Convert.ToInt32(args[1]);
                }
            }
            else if (args[0] == "/binarize")
            {
                if (args[1] == "")
                {
                    Console.WriteLine("Missing value for binarize.");
                    probemWithArgs = true;
                }
                else
                {
                    _binarize = Convert.ToInt32(args[1]);
                }
            }
            else if (args[0] == "/morph")
            {
                // An empty "/morph=" value keeps the previous morph string instead of clearing it.
                if (args[1] != "")
                {
                    _morph = args[1];
                }
            }
            else if (args[0] == "/autorotate")
            {
                _autorotate = 1;
                _ocrEngine.Autorotate = 4;
            }
            else if (args[0] == "/nopictures")
            {
                _noPictures = 0;
                _ocrEngine.Pictures = 0;
            }
            else if (args[0] == "/tables")
            {
                _tables = 0;
                _ocrEngine.Tables = 0;
            }
            else if (args[0] == "/debug")
            {
                // Turns on both this process's console tracing and the engine's own debug output.
                _debug = true;
                _ocrEngine.DebugOutput = true;
            }
            else if (args[0] == "/tempfolder")
            {
                if (args[1] == "")
                {
                    Console.WriteLine("Missing temporary folder value.");
                    probemWithArgs = true;
                }
                else
                {
                    _tempfolder = args[1];
                    // The separator is always appended, so a value that already ends with one gets
                    // a doubled separator.
                    _tempfolder += Path.DirectorySeparatorChar;
                }
            }
            else if (args[0] == "/timeout")
            {
                if (args[1] == "")
                {
                    Console.WriteLine("Missing timeout period.");
                    probemWithArgs = true;
                }
                else
                {
                    // Overrides both the default and the config value for OCR jobs that start
                    // after this command.
                    _ocrTimeoutMilliSeconds = Convert.ToInt32(args[1]);
                }
            }
        }

        /// <summary>
        /// Builds one line such as "Supported languages: English German." from the engine's
        /// language list.
        /// </summary>
        private static string GetSupportedLanguages(List<Welsavex.Shared.Definitions.Structs.LanguageStruct> langs)
        {
            StringBuilder langString = new StringBuilder();
            langString.Append("Supported languages:");
            foreach (Welsavex.Shared.Definitions.Structs.LanguageStruct lang in langs)
            {
                langString.AppendFormat(" {0}", lang.Name);

            }
            langString.Append(".");
            return langString.ToString();
        }

        /// <summary>
        /// Timer callback on a thread-pool thread. It reports the image path current at the moment
        /// the timer fires.
        /// </summary>
        private static void OcrTimeout(Object state)
        {
            if (_debug)
            {
                Console.WriteLine("OCR Timeout");
            }
            SendMessage("/timeout=" + _imageSource);
        } //OcrTimeout

        /// <summary>
        /// Sends a "/preprocessingtimeout=" message with the current image path.
        /// </summary>
        private static void PreProcessingTimeout(Object state)
        {
            SendMessage("/preprocessingtimeout=" + _imageSource);
        } //PreProcessingTimeout
    }
}
