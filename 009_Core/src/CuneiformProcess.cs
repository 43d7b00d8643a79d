/*
 * Runs as an OCR worker process that is driven over a named pipe. Main reads command-line switches
 * into static settings, creates and initializes the Cuneiform engine, connects a
 * PipeMessagingClient, and then idles while pipe messages arrive. Startup arguments and pipe
 * messages go through the same DecodeCommand parser, which either changes a setting or, for /ocr,
 * starts a job through Run. A job OCRs one .bmp file or every .bmp in a folder; with /pp set, the
 * named TIFF page is first preprocessed by the native welsaveximage library into the temp folder.
 * Results go back over the pipe as /done=, /failed=, /timeout= or /PreProcessTiffPageFailed=
 * messages, and all state is static and shared between the main thread, pipe callbacks and the
 * timer.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections.Generic;
using TorsaNia.Cuneiform;
using TorsaNia.Core.Definitions;
using TorsaNia.Core.Definitions.Enums;
using TorsaNia.Core.Definitions.Interfaces;
using TorsaNia.Core.Definitions.Structs;
using System.Text;
using System.Threading;

namespace Core
{
    using PipeMessaging;
    using System.IO.Compression;

    /// <summary>
    /// Static-only worker: every setting and the current job live in static fields, so the main
    /// thread, pipe callbacks and the timer callback all read and write the same values.
    /// </summary>
    public class CuneiformProcess
    {
        #region PrivateDataMembers

        /// <summary>
        /// The current job target: a .bmp path, a folder, or with /pp a name whose base is the
        /// zero-based TIFF page number; PreProcessTiffPage rewrites it to the temp-folder bitmap.
        /// </summary>
        static private string _imageSource;
        static private IOcrEngine _ocrEngine = null;
        static private bool _keepAlive;
        static private PipeMessagingClient _pipeMessaging = null;
        static private string _sourceFilePath = null;
        static private bool _performPreProcessing = false;
        static private bool _deskew = false;
        static private int _despeckle = 0;
        static private int _boxSize = 0;
        static private string _morph = "";
        static private int _autorotate = 0;
        static private int _noPictures = 0;
        static private int _binarize = 0;
        static private int _tables = 0;
        static private bool _savePredespeckle = false;
        /// <summary>
        /// TIFF page count, read from the native library on the first preprocessed page and kept
        /// for later calls.
        /// </summary>
        static private int? _numberTiffPages = null;
        /// <summary>
        /// Bits per pixel of the page being preprocessed; it chooses the JPEG or GROUP4 path.
        /// </summary>
        static private int? _bpp = null;
        static private bool _debug = false;
        static private bool _isTrial;

        /// <summary>
        /// Base OCR timeout per file; /timeout replaces it and /autorotate multiplies it by four in
        /// OcrFile.
        /// </summary>
        static private int _timeoutPeriodMilliSeconds = 30000;
        static private List<OutputFormatEnum> _outputFormats = new List<OutputFormatEnum>();
        static private string _pipeName = "ocrProcessPipe";
        /// <summary>
        /// Default is the system temp path plus "TorsaNia" and a separator; /tempfolder replaces it
        /// and adds the separator itself, so callers pass the folder without one.
        /// </summary>
        static private string _tempfolder = Path.GetTempPath() + "TorsaNia" + Path.DirectorySeparatorChar;

        /// <summary>
        /// Native page count for a TIFF file, used only to fill _numberTiffPages.
        /// </summary>
        [DllImport("welsaveximage.dll")]
        private static extern int TIFFPages(string s);

        /// <summary>
        /// Native preprocessing of one TIFF page into a .bmp plus a .jpg or .tif; callers treat a
        /// return of 0 as success and any other value as an error code.
        /// </summary>
        [DllImport("welsaveximage.dll")]
        private static extern int welsavexPreProcess(
            string t,        // Name of TIFF file
            int p,           // Page number
            string b,        // Temporary file name with bmp extension
            bool desk,       // Whether to deskew or not
            int despeckle,   // Size for despeckling.
            int boxsize,     // removal of black boxes, 0 - off
            string o,        // Temporary file name with either .jpg or .tif extension
            string typeout,  // "JPEG" or "GROUP4"
            bool isTrial,    // Whether to brand image
            int binarize,    // Whether binarization is enabled
            string morph,    // Morphology operations to perform (P and/or E)
            bool savepredespeckle, // Whether to save an image pre despeckling
            bool debug);     // Whether to save modified image - used for testing

        [DllImport("welsaveximage.dll")]
        private static extern int TIFFPageBPP(string f, int page); // f = filename, page = page number

        [DllImport("welsaveximage.dll")]
        private static extern bool isLicensed();

        #endregion

        #region
        /// <summary>
        /// Returns 0 on a normal end and 1 if any exception escapes setup or a startup /ocr job;
        /// the exception message is written to the console.
        /// </summary>
        static int Main(string[] args)
        {
            int retVal = 0;
            _keepAlive = true;

            //
            // Due to the way we have drafted the logic defaults need to be hard coded here
            //
            _autorotate = 0;
            _noPictures = 0;
            _tables = 0;
            _savePredespeckle = false;
            _numberTiffPages = null;
            _bpp = null;
            _morph = "";
            _debug = false;

            // Trial mode comes from the native licence check and is passed to every preprocessing
            // call as the branding flag.
            _isTrial = !isLicensed();

            try
            {
                _performPreProcessing = false;

                if (_debug)
                {
                    Console.WriteLine("TorsaNia Process Window");
                }
                // The engine must exist before ParseCommandLine, because switches such as
                // /language, /autorotate, /tables and /debug set engine properties directly.
                _ocrEngine = new CuneiformWrapper();

                ParseCommandLine(args);

                // Initialization follows parsing, so engine settings from the command line are
                // already in place.
                _ocrEngine.Initialize();

                // The client is created after parsing so that a /pipeName argument decides which
                // pipe is opened.
                _pipeMessaging = new PipeMessagingClient(_pipeName);

                _pipeMessaging.MessageReceived += new PipeMessagingClient.MessageReceivedHandler(DecodeCommand);

                _pipeMessaging.PipeConnected += new PipeMessagingClient.PipeConnectionEventHandler(PipeConnectionEventHandler);

                // Spins without sleeping until the pipe reports a connection; no job can report
                // results before then.
                while (!_pipeMessaging.Connected)
                {
                };

                bool problemWithArgs = false;
                // /ocr arguments were skipped by ParseCommandLine and run only here, once every
                // other switch is set and the pipe is open.
                foreach (string arg in args)
                {
                    if (arg.Split('=')[0] == "/ocr")
                        DecodeCommand(arg, ref problemWithArgs);
                }

                // Keeps the main thread alive while pipe callbacks do the work; the process
                // usually ends through Environment.Exit in the disconnect handler or on
                // /terminate.
                while (_keepAlive)
                {
                    Thread.Sleep(500);
                }
                _ocrEngine.ReleaseOcrEngine();
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                retVal = 1;
            }
            finally
            {
            }
            if (_debug)
            {
                Console.WriteLine("Complete with exit code: " + retVal);
            }
            return retVal;
        }

        static void Run()
        {
            // The match is case-sensitive and must sit at the very end, e.g. "C:\scans\3.bmp" has
            // ".bmp" at Length - 4 and is OCRed directly, while "C:\scans\3.BMP" or "C:\scans" is
            // treated as a folder.
            if (_imageSource.LastIndexOf(".bmp") == _imageSource.Length - 4) // It's a bitmap file!
                OcrFile();
            else
            {
                // It's a directory!
                //   Ocr all bitmap files in the directory.
                //
                OcrAllFilesInSourceFolder();
            }
        }

        /// <summary>
        /// Preprocesses one TIFF page into the temp folder and returns true when the native call,
        /// or its fallback, returned 0. On failure it sends /PreProcessTiffPageFailed with the page
        /// index and the error codes, and OcrFile then stops without OCR.
        /// </summary>
        static bool PreProcessTiffPage()
        {
            bool returnVal = false;
            int ret = 0;
            string code = "";

            if (_numberTiffPages == null)
                _numberTiffPages = TIFFPages(_sourceFilePath);

            int i = 0;

            code = "";

            // Take the required page number from the ImageSource name
            i = Convert.ToInt32(Path.GetFileNameWithoutExtension(_imageSource));
            _imageSource = _tempfolder + i + ".bmp";

            _bpp = TIFFPageBPP(_sourceFilePath, i);

            string fileName = Path.GetDirectoryName(_imageSource) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(_imageSource);

            // Clears any earlier outputs and images for this page index, so results from an
            // earlier run cannot be mistaken for new ones.
            DeleteTemporaryFiles(_imageSource);

            if (_debug)
            {
                Console.WriteLine("PROCESSING PAGE " + (i + 1));
            }

            // Greyscale or colour pages (more than 1 bpp) are written as JPEG, and bilevel pages
            // as Group 4 TIFF; the engine's ImageFormat is set to match.
            if (_bpp > 1)
            {
                _ocrEngine.ImageFormat = "JPEG";

                ret = welsavexPreProcess(_sourceFilePath, i, _tempfolder + i + ".bmp", _deskew, _despeckle, _boxSize, _tempfolder + i + ".jpg", "JPEG", _isTrial, _binarize, _morph, _savePredespeckle, _debug);

                // On failure the page is written again with deskew, despeckle, box removal,
                // binarization, morphology and the pre-despeckle save switched off. The code
                // records both results, e.g. "5 and 0".
                if (ret != 0)
                {
                    code = ret.ToString();
                    ret = welsavexPreProcess(_sourceFilePath, i, _tempfolder + i + ".bmp", false, 0, 0, _tempfolder + i + ".jpg", "JPEG", _isTrial, 0, "", false, _debug);
                    code += " and " + ret;
                }
            }
            else if (_bpp == 1)
            {
                try
                {
                    _ocrEngine.ImageFormat = "GROUP4";

                    ret = welsavexPreProcess(_sourceFilePath, i, _tempfolder + i + ".bmp", _deskew, _despeckle, _boxSize, _tempfolder + i + ".tif", "GROUP4", _isTrial, _binarize, _morph, _savePredespeckle, _debug);

                    if (ret != 0)
                    {
                        code = ret.ToString();
                        ret = welsavexPreProcess(_sourceFilePath, i, _tempfolder + i + ".bmp", false, 0, 0, _tempfolder + i + ".tif", "GROUP4", _isTrial, 0, "", false, _debug);
                        code += " and " + ret;
                    }
                }
                catch (Exception)
                {
                    if (_debug)
                    {
                        Console.WriteLine("PRE FAILED");
                    }

                    _pipeMessaging.SendMessage("/PreProcessTiffPageFailed=" + i);
                }
            }

            // Only the last native result counts: a first failure of 5 followed by a retry of 0
            // gives true, and no message is sent.
            if (ret == 0)
            {
                // I.e. processing succeeded
                returnVal = true;
            }
            else
            {
                if (_debug)
                {
                    Console.WriteLine("PROCESSING PAGE {0} failed", i + 1);
                }

                // For example, page 3 with codes 5 then 2 sends "/PreProcessTiffPageFailed=3=5 and
                // 2".
                _pipeMessaging.SendMessage("/PreProcessTiffPageFailed=" + i + "=" + code);

            }

            return returnVal;
        }

        // doco.tif
        // 0.tif, 1.tif
        // 0.bmp, 0.jpg / 0.tif
        // 1.bmp, 1.jpg / 1.tif
        static void DeleteTemporaryFiles(string filePath)
        {
            // For "C:\temp\TorsaNia\3.bmp", matches "3.*" in that folder and deletes only the
            // listed extensions, such as 3.bmp, 3.jpg, 3.tif and 3.txt, leaving any other
            // extension in place.
            string directory = Path.GetDirectoryName(filePath);
            string nameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);

            DirectoryInfo directoryInfo = new DirectoryInfo(directory);
            foreach (FileInfo file in directoryInfo.GetFiles(nameWithoutExtension + ".*"))
            {
                if (file.Extension == ".rtf" ||
                    file.Extension == ".txt" ||
                    file.Extension == ".hocr" ||
                    file.Extension == ".html" ||
                    file.Extension == ".tif" ||
                    file.Extension == ".bmp" ||
                    file.Extension == ".jpg")
                {
                    file.Delete();
                }
            }

            // Also removes a "3_files" companion folder and the shared "autorotate" folder with
            // all their contents, if they exist.
            directoryInfo = new DirectoryInfo(directory + "\\" + nameWithoutExtension + "_files");
            if (directoryInfo.Exists)
            {
                directoryInfo.Delete(true);
            }

            string autorotatedImageExists = System.IO.Path.GetDirectoryName(filePath) + System.IO.Path.DirectorySeparatorChar + "autorotate";
            directoryInfo = new DirectoryInfo(autorotatedImageExists);
            if (directoryInfo.Exists)
            {
                directoryInfo.Delete(true);
            }
        }

        /// <summary>
        /// A connection sets the keep-alive flag, and losing the pipe ends the process at once with
        /// exit code 1, so the worker never outlives its controller.
        /// </summary>
        static void PipeConnectionEventHandler(bool value)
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

                System.Environment.Exit(1);
            }
            _keepAlive = value;
        }

        /// <summary>
        /// Runs OcrFile for each bitmap in turn; each file sends its own /done or /failed message,
        /// and _imageSource is left as the last file's path.
        /// </summary>
        static void OcrAllFilesInSourceFolder()
        {
            List < FileInfo > fileSources = GetSourceFileList();

            foreach(var file in fileSources)
            {
                _imageSource = file.FullName;
                OcrFile();
            }
        }

        /// <summary>
        /// OCRs the current _imageSource. The engine's input path and output names are taken from
        /// the name as it arrives, before any preprocessing rewrites _imageSource, so the final
        /// /done or /failed message carries the rewritten temp-folder path.
        /// </summary>
        static void OcrFile()
        {
            string signal = "/done=";

            _ocrEngine.ImageFilePath = _imageSource;

            // Registers one output file per requested format, each named after the source with the
            // format's extension.
            foreach (OutputFormatEnum format in _outputFormats)
            {
                SetupForOutputFiles(_imageSource, format);
            }


            // Allow a longer timeout if autorotation is used
            //   as this takes a bit longer...

            int remainingTimeOut = _timeoutPeriodMilliSeconds;

            if (_autorotate > 0)
            {
                // For example, the default 30000 ms becomes 120000 ms with /autorotate.
                remainingTimeOut *= 4;
            }

            // A one-shot timer: after the period it sends a /timeout message from a thread-pool
            // thread but does not stop the OCR call, which may still finish and send /done.
            using (Timer timeoutTimer = new Timer(TimeoutTick, null, remainingTimeOut, Timeout.Infinite))
            {
                try
                {
                    if (_performPreProcessing)
                    {
                        if (!PreProcessTiffPage())
                        {
                            // The timer is disarmed before returning, and no /done or /failed is
                            // sent, because PreProcessTiffPage has already reported the failure.
                            timeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
                            return;
                        }
                    }

                    if (_debug)
                    {
                        Console.WriteLine("OCR file " + _imageSource);
                    }

                    _ocrEngine.OcrImageFile();

                }
                catch (Exception ex)
                {
                    // Any engine exception turns the final message into /failed= for this file
                    // instead of /done=.
                    signal = "/failed=";
                    if (_debug)
                    {
                        Console.WriteLine("OCR file " + _imageSource + " failed with error: " + ex.Message);
                    }
                }
                finally
                {
                    // Disarms the timer on both success and failure, so a /timeout message can
                    // only arrive while OCR is still running.
                    timeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }

            _pipeMessaging.SendMessage(signal + _imageSource);
        }

        static void SetupForOutputFiles(string filePath, OutputFormatEnum outputFormat)
        {
            string fileName = GetOutputFilePath(filePath, outputFormat);
            _ocrEngine.AddOutputFileFormatAndName(outputFormat, fileName);
        }

        static string GetOutputFilePath(string filePath, OutputFormatEnum outputFormat)
        {
            // Replaces everything after the last dot, e.g. "C:\scans\3.bmp" with TXT gives
            // "C:\scans\3.txt"; a name with no dot gives just the bare extension, since
            // Substring(0, 0) is empty.
            string fileName = filePath;

            int lastDot = fileName.LastIndexOf('.');
            fileName = fileName.Substring(0, lastDot + 1);

            fileName += GetAppropriateExtension(outputFormat);

            return fileName;
        }

        static string GetAppropriateExtension(OutputFormatEnum outputFormat)
        {
            string result = String.Empty;

            // TXT, SMARTTEXT and TABLETXT all share "txt"; any format not listed gives an empty
            // string, leaving the output path ending in a dot.
            switch (outputFormat)
            {
                case OutputFormatEnum.RTF:
                    {
                        result = "rtf";
                        break;
                    }
                case OutputFormatEnum.TXT:
                case OutputFormatEnum.SMARTTEXT:
                case OutputFormatEnum.TABLETXT:
                    {
                        result = "txt";
                        break;
                    }
                case OutputFormatEnum.HOCR:
                    {
                        result = "hocr";
                        break;
                    }
                case OutputFormatEnum.HTML:
                    {
                        result = "html";
                        break;
                    }
            }

            return result;
        }

        static List<FileInfo> GetSourceFileList()
        {
            List<FileInfo> fileSources = new List<FileInfo>();
            DirectoryInfo dirInfo = new DirectoryInfo(_imageSource);

            // Top-level bitmaps only; subfolders are not searched.
            FileInfo[] files = dirInfo.GetFiles("*.bmp");

            foreach (var file in files)
            {
                fileSources.Add(file);
            }

            return fileSources;
        }


        /// <summary>
        /// A problem flag is collected but not acted on here; any exception from a bad value, such
        /// as a non-numeric /timeout, reaches Main's catch and gives exit code 1.
        /// </summary>
        private static void ParseCommandLine(string[] args)
        {
            bool problemWithArgs = false;
            for (int i = 0; i < args.Length; i++)
            {
                // The same decoder serves both startup arguments and pipe messages. "/ocr=" on
                // the command line is left for Main to run once the pipe is connected.
                if (args[i].Split('=')[0] == "/ocr")
                    continue;
                DecodeCommand(args[i], ref problemWithArgs);
            }
        }

        /// <summary>
        /// Pipe entry point: handles one message, then replies "Processed=" plus the message, so
        /// for /ocr the reply comes only after the job's /done or /failed message.
        /// </summary>
        private static void DecodeCommand(string message)
        {
            bool problemWithArgs = false;

            if (_debug)
            {
                Console.WriteLine(message + " received");
            }

            DecodeCommand(message, ref problemWithArgs);

            _pipeMessaging.SendMessage("Processed=" + message);
        }

        /// <summary>
        /// Parses one "name=value" token and applies it to static settings or to the engine.
        /// Switches that read a value expect an '='; only the text between the first and second '='
        /// is used, so "/ocr=a=b" gives "a". Flag switches ignore any value.
        /// </summary>
        private static void DecodeCommand(string command, ref bool probemWithArgs)
        {
            int lang = -1;

            string[] arg = command.Split(new char[] { '=' });
            if (arg[0] == "/pipeName")
            {
                if(arg[1] == "")
                {
                    Console.WriteLine("Missing pipe name.");
                    probemWithArgs = true;
                }
                else
                {
                    _pipeName = arg[1];
                }
            }
            else if (arg[0] == "/language")
            {
                // An empty value leaves lang at -1, which prints the supported languages; a
                // non-numeric value throws from Convert.ToInt32.
                if (arg[1] != "")
                {
                    lang = Convert.ToInt32(arg[1]);
                    _ocrEngine.LanguageCode = (LanguageEnum)lang;
                }
                if (lang == -1)
                {
                    Console.WriteLine("Unknown language {0}.", command);
                    Console.WriteLine(GetSupportedLanguages(_ocrEngine.SupportedLangages));
                    probemWithArgs = true;
                }
            }
            else if (arg[0] == "/ocr")
            {
                if (arg[1] == "")
                {
                    Console.WriteLine("Missing source filename.");
                    probemWithArgs = true;
                }
                else
                {
                    _imageSource = arg[1];
                    // Starts the job at once on the calling thread, either at startup from Main or
                    // within a pipe callback.
                    Run();
                }
            }
            else if (arg[0] == "/pdf")
            {
                // /pdf requests hOCR output, the same as /hocr; adding a format twice has no
                // effect.
                if (!_outputFormats.Contains(OutputFormatEnum.HOCR))
                {
                    _outputFormats.Add(OutputFormatEnum.HOCR);
                }
            }
            else if (arg[0] == "/hocr")
            {
                if (!_outputFormats.Contains(OutputFormatEnum.HOCR))
                {
                    _outputFormats.Add(OutputFormatEnum.HOCR);
                }
            }
            else if (arg[0] == "/txt")
            {
                if (!_outputFormats.Contains(OutputFormatEnum.TXT))
                {
                    _outputFormats.Add(OutputFormatEnum.TXT);
                }
            }
            else if (arg[0] == "/rtf")
            {
                if (!_outputFormats.Contains(OutputFormatEnum.RTF))
                {
                    _outputFormats.Add(OutputFormatEnum.RTF);
                }
            }
            else if (arg[0] == "/html")
            {
                if (!_outputFormats.Contains(OutputFormatEnum.HTML))
                {
                    _outputFormats.Add(OutputFormatEnum.HTML);
                }
            }
            else if (arg[0] == "/terminate")
            {
                // Ends the process at once with code 0, without releasing the OCR engine.
                Environment.Exit(0);
            }
            else if (arg[0] == "/pp")
            {
                if (arg[1] == "")
                {
                    Console.WriteLine("Missing source filename.");
                    probemWithArgs = true;
                }
                else
                {
                    // Preprocessing stays on for all later jobs once set; the value is the TIFF
                    // file, and each /ocr name then gives the page index.
                    _sourceFilePath = arg[1];
                    _performPreProcessing = true;
                }
            }
            else if (arg[0] == "/deskew")
            {
                _deskew = true;
            }
            else if (arg[0] == "/despeckle")
            {
                if (arg[1] == "")
                {
                    Console.WriteLine("Missing value for despeckle.");
                    probemWithArgs = true;
                }
                else
                {
                    _despeckle = Convert.ToInt32(arg[1]);
                }
            }
            else if (arg[0] == "/savepredespeckle")
            {
                _savePredespeckle = true;
            }
            else if (arg[0] == "/boxremoval")
            {
                if (arg[1] == "")
                {
                    Console.WriteLine("Missing value for box removal.");
                    probemWithArgs = true;
                }
                else
                {
                    _boxSize = Convert.ToInt32(arg[1]);
                }
            }
			else if (arg[0] == "/binarize")
            {
                if (arg[1] == "")
                {
                    Console.WriteLine("Missing value for binarize.");
                    probemWithArgs = true;
                }
                else
                {
                    _binarize = Convert.ToInt32(arg[1]);
                }
            }
			else if (arg[0] == "/morph")
            {
                if(arg[1] != "")
                {
                    _morph = arg[1];
                }
            }
            else if (arg[0] == "/autorotate")
            {
                _autorotate = 1;
                // _autorotate only lengthens the timeout; the engine value 4 is what is passed to
                // the OCR engine.
                _ocrEngine.Autorotate = 4;
            }
            else if (arg[0] == "/nopictures")
            {
                _noPictures = 1;
                _ocrEngine.Pictures = 1;
            }
            else if (arg[0] == "/tables")
            {
                _tables = 1;
                _ocrEngine.Tables = 1;
            }
            else if (arg[0] == "/debug")
            {
                _debug = true;
                _ocrEngine.DebugOutput = true;
            }
            else if (arg[0] == "/tempfolder")
            {
                if (arg[1] == "")
                {
                    Console.WriteLine("Missing temporary folder value.");
                    probemWithArgs = true;
                }
                else
                {
                    _tempfolder = arg[1];

                    _tempfolder += System.IO.Path.DirectorySeparatorChar;
                }
            }
            else if (arg[0] == "/timeout")
            {
                if (arg[1] == "")
                {
                    Console.WriteLine("Missing timeout period.");
                    probemWithArgs = true;
                }
                else
                {
                    _timeoutPeriodMilliSeconds = Convert.ToInt32(arg[1]);
                }
            }
        }

        /// <summary>
        /// Prints a message for each missing requirement, no output format or no image source, and
        /// ends the process with code 1 if either is missing.
        /// </summary>
        static private void SufficientInfoToProceed()
        {
            bool problem = false;

            if (_outputFormats.Count == 0)
            {
                problem = true;
                System.Console.Write("None of the supported outputs requested.\n");
            }
            if (_imageSource == null)
            {
                problem = true;
                System.Console.Write("No bitmap source provided; \"/image=filepath\".\n");
            }

            if (problem)
            {
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// For languages named English and German, builds "Supported languages: English German.".
        /// </summary>
        static string GetSupportedLanguages(System.Collections.Generic.List<LanguageStruct> langs)
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("Supported languages:");
            foreach (LanguageStruct lang in langs)
            {
                builder.AppendFormat(" {0}", lang.Name);
            }
            builder.Append(".");

            return builder.ToString();
        }

        /// <summary>
        /// Runs on a thread-pool thread and reads _imageSource at that moment, so it reports
        /// whichever file is current when the period expires.
        /// </summary>
        private static void TimeoutTick(object state)
        {
            _pipeMessaging.SendMessage("/timeout=" + _imageSource);
        }

        #endregion
    }
}
