/*
 * Runs optical character recognition over a multi-page TIFF, a single bitmap or a folder of
 * bitmaps. Page image files are handed one at a time to a separate worker process, and the
 * per-page results are assembled into PDF, text, RTF and HTML documents. Run parses the command
 * line, turns a lone bitmap into a TIFF, checks that there is a source and an output, prepares the
 * temp folder and starts the worker, then loops in ProcessPages until ContinueProcessing says
 * stop. Two shared lists carry the work: _filesToOcr is the queue of page paths still to
 * recognise, with its head being the page in flight, and _fileOcrStatus records each page's state.
 * The public callbacks HandleOcrResultStatus and PipeConnectionEventHandler advance those states,
 * and AddCompletedFilesToOutput appends finished pages strictly in queue order. The worker is
 * relaunched when it is marked stopped or after a configured number of results.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using Cuneiform;
using System.Threading;
using System.Runtime.CompilerServices;
using Welsavex.Shared.Definitions.Interfaces;
using Welsavex.Shared.Definitions.Enums;
using Welsavex.Shared.Definitions.Structs;
using Welsavex.Shared.ConfigurationData;
using System.Reflection;

namespace TorsaNia.Core
{
    /// <summary>
    /// Most queues, writers and the temp folder path are static, so every instance in one process
    /// shares them. Initialise must run before any property whose setter talks to the messaging
    /// object.
    /// </summary>
    public class TorsaNia : IDisposable
    {

        /// <summary>
        /// An empty path means that output was not requested; CreateOutputDocuments,
        /// AddPageToOutput and CloseAllOutputFiles all test for string.Empty.
        /// </summary>
        private string _pdfFilePath = string.Empty;
        private string _txtFilePath = string.Empty;
        private string _rtfFilePath = string.Empty;
        private string _htmFilePath = string.Empty;
        /// <summary>
        /// StartPage and EndPage are 1-based TIFF page numbers. A value of 0 means no limit was
        /// given, and OcrPagesInTiff then uses page 1 or the last page.
        /// </summary>
        private int _startPage = 0;
        private int _endPage = 0;
        /// <summary>
        /// Null means no limit. Initialise sets 3 when isLicensed returns false, and
        /// AddPageToOutput then stops adding to the text, RTF and HTML outputs once
        /// _numberPagesOutput reaches it.
        /// </summary>
        private int? _pageLimit = null;
        /// <summary>
        /// Counts only pages whose OCR passed. Failed pages still go into the PDF but do not use up
        /// the trial limit.
        /// </summary>
        private int _numberPagesOutput = 0;
        /// <summary>
        /// Set true after the ProcessPages loop ends, which makes ContinueProcessing return false
        /// from then on.
        /// </summary>
        private bool _ocrComplete = false;
        /// <summary>
        /// Milliseconds the setup timer waits before marking a starting worker as stopped. It can
        /// be overridden by the OcrProcessSetupTimeout property.
        /// </summary>
        private int _ocrProcessSetupTimeout = 5000;
        /// <summary>
        /// The worker is relaunched after this many results. A value of 0 or less disables the
        /// restart, because ProcessPages tests for a value greater than 0.
        /// </summary>
        private int _restartEngineEvery = 10;
        /// <summary>
        /// Reset to 0 in SetupChildProcessForOcr and incremented once per call to
        /// HandleOcrResultStatus.
        /// </summary>
        private int _pagesSinceRestart = 0;
        private bool _leaveOutputFiles = false;

        /// <summary>
        /// Set by OcrPagesInTiff. While true, ProcessPages pulls one TIFF page per iteration into
        /// the queue instead of relying on a prebuilt file list.
        /// </summary>
        private static bool _multiPageTiff;
        private string _sourceFilePath;
        private string _bitmapFilePath;
        private static string _bitmapSourceFolder;
        private static IPdfWriter _pdfPageWriter;
        private static ITextFileWriter _htmlPageWriter;
        private static ITextFileWriter _txtPageWriter;
        private static ITextFileWriter _rtfPageWriter;
        private Process _ocrProcess;
        private int _languageCode;
        /// <summary>
        /// After OcrPagesInTiff this holds the last page to process, clipped to EndPage, rather
        /// than the file's full page count.
        /// </summary>
        private int _numberTiffPages;
        /// <summary>
        /// Next 1-based TIFF page to queue. It ends one past _numberTiffPages when all pages are
        /// queued.
        /// </summary>
        private int _currentTiffPage;
        private int _bpp;
        /// <summary>
        /// True from the moment an /ocr message is set until a result arrives or TidyUp runs. While
        /// it is true, OcrProcessorAvailable returns false, so only one page is ever sent at a
        /// time.
        /// </summary>
        private bool _ocrInProgress;
        /// <summary>
        /// When true, this process calls no welsavexPreProcess for TIFF pages and only queues page
        /// file names; the TIFF path goes to the worker in the /pp argument instead. The TiffSource
        /// setter sets it and the BitmapSource setter clears it.
        /// </summary>
        private bool _shellPreProcessing;
        private bool _deskew;
        private int _despeckle;
        private int _boxSize;
        private string _morph;
        private bool _autorotate;
        private bool _noPictures;
        private int _binarize;
        private bool _isTrial;
        private bool _tables;
        private bool _debug;
        private Thread _ocrProcessThread;
        /// <summary>
        /// Maintained only by PipeConnectionEventHandler. No page is dispatched while it is false.
        /// </summary>
        private bool _pipeConnected;
        private bool _savePredespeckle;
        /// <summary>
        /// Once set, ContinueProcessing returns false and the main loop ends.
        /// </summary>
        private bool _fatalError;
        /// <summary>
        /// Returned by Run: 0 on success, 1 after any pre-processing failure or exception.
        /// </summary>
        private int _exitCode;
        /// <summary>
        /// A one-shot timer, created disarmed in Initialise and armed in SetupChildProcessForOcr.
        /// If it fires, the worker is marked Stopped.
        /// </summary>
        private System.Threading.Timer _ocrProcessSetupTimer;
        /// <summary>
        /// StartOcrProcess polls while this is Starting. The shown code leaves Starting only
        /// through the setup timer, which sets Stopped.
        /// </summary>
        private OcrProcessStatusEnum _ocrProcessState;
        private Messaging messaging;
        private OcrProcessLauncher _ocrProcessLauncher;

        /// <summary>
        /// Set from /timeout, in milliseconds.
        /// </summary>
        private static int _timeoutPeriodMilliSeconds = 30000;
        /// <summary>
        /// Ends with a directory separator. Code such as _tempfolder + page + ".bmp" relies on
        /// that, and GetOcrWorkerProcessArgs strips it. PrepareTempFolder later appends the current
        /// process ID, giving a per-run subfolder.
        /// </summary>
        private static string _tempfolder = Path.GetTempPath() + "TorsaNia" + Path.DirectorySeparatorChar;
        /// <summary>
        /// Kept in command-line order. The first entry chooses the worker's first output extension,
        /// and GetNextOutputFormat walks the list in this order.
        /// </summary>
        private static List<OutputFormatEnum> _outputFormats = new List<OutputFormatEnum>();
        /// <summary>
        /// One entry per page in the order pages were dispatched. AddCompletedFilesToOutput depends
        /// on that order to write pages in sequence.
        /// </summary>
        private static List<FileOcrStatus> _fileOcrStatus = new List<FileOcrStatus>();
        /// <summary>
        /// Pending page paths. Index 0 is always the page being sent or re-sent to the worker.
        /// </summary>
        private static List<string> _filesToOcr = new List<string>();
        /// <summary>
        /// Loads the .hocr file produced for the PdfImageText format and exposes its words for the
        /// PDF text layer.
        /// </summary>
        private static IOcrOutputParser _ocrOutputParser = new CuniformOutputParser();

        /// <summary>
        /// Flag values passed to the Windows SetErrorMode call. They match the
        /// SEM_FAILCRITICALERRORS, SEM_NOGPFAULTERRORBOX, SEM_NOALIGNMENTFAULTEXCEPT and
        /// SEM_NOOPENFILEERRORBOX constants.
        /// </summary>
        public enum ErrorModes
        {
            Default = 0x0000,
            FailCriticalErrors = 0x0001,
            NoGpFaultErrorBox = 0x0002,
            NoAlignmentFaultExcept = 0x0004,
            NoOpenFileErrorBox = 0x8000
        }

        /// <summary>
        /// The add and remove accessors are synchronized, so subscribing from other threads is
        /// serialised. Both events are raised from HandleOcrResultStatus while the _fileOcrStatus
        /// lock is held.
        /// </summary>
        public event PageCompleteHandler PageComplete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._pageComplete += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._pageComplete -= value; }
        }
        public event FileCompleteHandler FileComplete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._fileComplete += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._fileComplete -= value; }
        }
        private PageCompleteHandler _pageComplete;
        private FileCompleteHandler _fileComplete;

        /// <summary>
        /// textAvailable reports whether OCR produced text; imageAvailable reports whether a page
        /// image exists for the output.
        /// </summary>
        public delegate void PageCompleteHandler(int pageNumber, bool textAvailable, bool imageAvailable);
        public delegate void FileCompleteHandler(string filePath, bool textAvailable, bool imageAvailable);


        /// <summary>
        /// Used as the page count of the file at the given path.
        /// </summary>
        [DllImport("welsaveximage.dll")]
        private static extern int TIFFPages(string s);

        /// <summary>
        /// Takes a 0-based page index and writes a .bmp plus a second image of type typeout. A
        /// return value of 0 is treated as success; any other value is reported as a failure code.
        /// </summary>
        [DllImport("welsaveximage.dll")]
        private static extern int welsavexPreProcess(string t, int p, string b, bool desk, int despeckle,
            int boxsize, string o, string typeout, bool isTrial, int binarize, string morph, bool savepredespeckle, bool debug);

        /// <summary>
        /// Takes a 0-based page index. The result chooses between JPEG and Group 4 output in
        /// PreProcessNextTiffPage.
        /// </summary>
        [DllImport("welsaveximage.dll")]
        private static extern int TIFFPageBPP(string f, int page);

        /// <summary>
        /// A false result puts the run into trial mode with a three-page limit.
        /// </summary>
        [DllImport("welsaveximage.dll")]
        private static extern bool isLicensed();

        /// <summary>
        /// The Windows API that sets the process error mode and returns the previous mode.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern uint SetErrorMode(uint uMode);


        /// <summary>
        /// Returns the exit code. Exceptions thrown anywhere in the sequence, including bad numbers
        /// in command-line values, end up in the catch block and give 1.
        /// </summary>
        public int Run(string[] args)
        {
            Initialise();
            DateTime processingStart = DateTime.Now;
            try
            {
                Console.WriteLine("TorsaNia");
                ParseCommandLine(args);

                // A single bitmap is first turned into a one-page TIFF, so the rest of the run
                // follows the TIFF path.
                if (BitmapSource != null)
                {
                    ConvertBmpToTiffForPreProcessing();
                }

                SufficientInfoToProceed();

                // Must follow ParseCommandLine, because the worker arguments and the temp folder
                // depend on the parsed options.
                PrepareForOcrProcessing();

                if (TiffSource != null)
                {
                    OcrPagesInTiff();
                }
                else if (_bitmapSourceFolder != null)
                {
                    OcrAllBitmapsInSourceFolder();
                }
                ProcessPages();
            }
            catch (Exception e)
            {
                // The worker is terminated before leaving. The finally block still closes whatever
                // writers were created, and the temp folder is kept only in debug mode.
                FatalError = true;
                Console.WriteLine("Error message: {0}, source: {1}, stack: {2}", e.Message, e.Source, e.StackTrace);
                TidyUp();
                _exitCode = 1;
            }
            finally
            {
                CloseAllOutputFiles();
                if (!DebugOutput)
                {
                    DeleteTemporaryFolder();
                }
            }
            // TimeSpan.Minutes is only the 0–59 component, so a run of 1 hour 5 minutes 3 seconds
            // prints "5 minutes 3 seconds".
            TimeSpan processingTime = DateTime.Now - processingStart;
            if (DebugOutput)
            {
                Console.WriteLine("Processing took " + processingTime.Minutes.ToString() + " minutes " +
                            processingTime.Seconds.ToString() + " seconds.");
            }
            return _exitCode;
        }

        /// <summary>
        /// Writes the bitmap as a single-page TIFF named 1.tif under a source_tiff subfolder, then
        /// points TiffSource at it. It runs before PrepareTempFolder appends the process ID, so the
        /// file lands under whatever _tempfolder held at parse time.
        /// </summary>
        public void ConvertBmpToTiffForPreProcessing()
        {
            string bmpFile = BitmapSource;

            if (!Directory.Exists(_tempfolder + "source_tiff"))
            {
                Directory.CreateDirectory(_tempfolder + "source_tiff");
            }

            string tiffFile = Path.Combine(_tempfolder + "source_tiff", "1.tif");

            Bitmap bitmap = new Bitmap(bmpFile);
            // The depth picks the compression: 1 bit per pixel gives CCITT Group 4, anything else
            // gives LZW. For example, a 24bpp bitmap is saved with LZW at colour depth 24.
            long bpp = GetBppFromBitmap(bitmap);

            ImageCodecInfo info = GetEncoder(ImageFormat.Tiff);
            System.Drawing.Imaging.Encoder enc = System.Drawing.Imaging.Encoder.Compression;
            EncoderParameters ep = new EncoderParameters(2);
            EncoderParameter myEncoderParameter;
            if (bpp == 1)
            {
                myEncoderParameter = new EncoderParameter(enc, (long)EncoderValue.CompressionCCITT4);
            }
            else
            {
                myEncoderParameter = new EncoderParameter(enc, (long)EncoderValue.CompressionLZW);
            }

            enc = System.Drawing.Imaging.Encoder.ColorDepth;
            EncoderParameter myEncoderParameter2 = new EncoderParameter(enc, bpp);


            ep.Param[0] = myEncoderParameter;
            ep.Param[1] = myEncoderParameter2;

            bitmap.Save(tiffFile, info, ep);
            // The bitmap is disposed only after Save so that the source file is no longer held
            // open.
            bitmap.Dispose();

            TiffSource = tiffFile;
        }

        /// <summary>
        /// Maps a GDI+ pixel format to bits per pixel. Formats not listed fall back to 1 and are
        /// therefore saved with CCITT Group 4 compression.
        /// </summary>
        private long GetBppFromBitmap(Bitmap bitmap)
        {
            long bpp = 1;
            switch (bitmap.PixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                    bpp = 1;
                    break;

                case PixelFormat.Format4bppIndexed:
                    bpp = 4;
                    break;

                case PixelFormat.Format8bppIndexed:
                    bpp = 8;
                    break;

                case PixelFormat.Format16bppArgb1555:
                case PixelFormat.Format16bppGrayScale:
                case PixelFormat.Format16bppRgb555:
                case PixelFormat.Format16bppRgb565:
                    bpp = 16;
                    break;

                case PixelFormat.Format24bppRgb:
                    bpp = 24;
                    break;

                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format32bppRgb:
                    bpp = 32;
                    break;

                case PixelFormat.Format64bppArgb:
                case PixelFormat.Format64bppPArgb:
                    bpp = 64;
                    break;
            }
            return bpp;
        }

        /// <summary>
        /// Searches the installed GDI+ codec list returned by GetImageDecoders for one whose
        /// FormatID equals the format's Guid. Returns null when there is no match.
        /// </summary>
        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] decoders = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in decoders)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        /// <summary>
        /// The temp folder is set up first because the worker's /tempfolder argument is built from
        /// it.
        /// </summary>
        public void PrepareForOcrProcessing()
        {
            PrepareTempFolder();
            StartOcrProcess();
        }

        /// <summary>
        /// Resets per-run state and reads settings. The Messaging object is created first because
        /// the DebugOutput setter writes to it.
        /// </summary>
        public void Initialise()
        {
            messaging = new Messaging(this);
            _ocrInProgress = false;
            _exitCode = 0;
            FatalError = false;
            DebugOutput = false;
            Autorotate = false;
            Deskew = false;
            Despeckle = 0;
            _shellPreProcessing = false;
            _multiPageTiff = false;
            BoxSize = 0;
            NoPictures = false;
            Morph = "";
            _pipeConnected = false;
            _savePredespeckle = false;
            // Without a licence the run is marked as trial, and _pageLimit is set to 3 at the end
            // of this method.
            _isTrial = !isLicensed();

            _ocrProcessLauncher = new OcrProcessLauncher(messaging, this);

            // Each property present in the settings overrides the field's default value; a missing
            // property leaves the default in place.
            PropertiesXml props = new PropertiesXml();

            int? setupTimeOut = props.GetInt("OcrProcessSetupTimeout");
            if (setupTimeOut != null)
            {
                _ocrProcessSetupTimeout = (int)setupTimeOut;
            }

            setupTimeOut = props.GetInt("RestartEngineEvery");
            if (setupTimeOut != null)
            {
                _restartEngineEvery = (int)setupTimeOut;
            }

            // Both due time and period are Infinite, so the timer is disarmed until
            // SetupChildProcessForOcr arms it.
            OcrProcessSetupTimer = new System.Threading.Timer(ChildProcessInitializationTimeout, null /* no state info */, Timeout.Infinite, Timeout.Infinite);

            // Without an ErrorMode setting, only NoGpFaultErrorBox (0x0002) is applied.
            int? errorMode = props.GetInt("ErrorMode");
            if (errorMode == null)
            {
                errorMode = (int)ErrorModes.NoGpFaultErrorBox;
            }
            SetErrorMode((uint)errorMode);

            if (_isTrial)
            {
                _pageLimit = 3;
            }
        }

        /// <summary>
        /// Terminates any previous worker, launches a new one, arms the setup timer and queues the
        /// first output format message. It then polls every 100 ms, sending pending messages, until
        /// the state leaves Starting. With the default 5000 ms timeout, a silent worker is marked
        /// Stopped after about 5 seconds.
        /// </summary>
        void StartOcrProcess()
        {
            TidyUp();
            OcrProcessState = OcrProcessStatusEnum.Stopped;
            _ocrProcessLauncher.LaunchOcrWorkerProcess();
            OcrProcessState = OcrProcessStatusEnum.Starting;
            SetupChildProcessForOcr();
            while (OcrProcessState == OcrProcessStatusEnum.Starting)
            {
                Thread.Sleep(100);
                messaging.SendMessage();
            }
        }

        /// <summary>
        /// The main loop runs about every 100 ms and stops when ContinueProcessing returns false.
        /// Each pass relaunches the worker if needed, queues the next TIFF page, dispatches the
        /// queue head when the worker is idle, sends the pending message and flushes at most one
        /// finished page. Exceptions are logged here and rethrown to Run.
        /// </summary>
        public void ProcessPages()
        {
            CreateOutputDocuments();
            _ocrComplete = false;
            try
            {
                while (ContinueProcessing())
                {
                    // With _restartEngineEvery at 10, the tenth result makes _pagesSinceRestart 10
                    // and triggers a relaunch, and SetupChildProcessForOcr sets the count back to
                    // 0. A worker that timed out or lost its pipe is in state Stopped.
                    if ((OcrProcessState == OcrProcessStatusEnum.Stopped) ||
                        ((_restartEngineEvery > 0) && (_pagesSinceRestart >= _restartEngineEvery)))
                    {
                        TidyUp();
                        StartOcrProcess();
                        // A new worker has nothing in flight, so the queue head is sent to it
                        // again.
                        if (_filesToOcr.Count > 0)
                        {
                            SetMessageForNextFileInListToProcess();
                        }
                    }
                    // One page is queued per pass. In shell mode only the file name is queued;
                    // otherwise the page is pre-processed here first.
                    if (_multiPageTiff)
                    {
                        if (_shellPreProcessing)
                        {
                            PrepareForNextTiffPage();
                        }
                        else
                        {
                            PreProcessNextTiffPage();
                        }
                    }
                    if (OcrProcessorAvailable())
                    {
                        SetMessageForNextFileInListToProcess();
                    }
                    messaging.SendMessage();

                    AddCompletedFilesToOutput();

                    System.Threading.Thread.Sleep(100);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error message: {0}, source: {1}, stack: {2}", e.Message, e.Source, e.StackTrace);
                throw (e);
            }
            // Marks the run complete and stops the worker once every page has been written out.
            _ocrComplete = true;
            TidyUp();
        }

        /// <summary>
        /// Clears the in-progress flag and sends /terminate. It then gives the worker up to 1 s to
        /// exit, kills it if it is still running, and waits up to 1 s more. When OcrProcess is
        /// null, only the message is sent.
        /// </summary>
        void TidyUp()
        {
            _ocrInProgress = false;
            messaging.SetMessage("/terminate");
            messaging.SendMessage();
            if (OcrProcess != null)
            {
                OcrProcess.WaitForExit(1000);
                if (!OcrProcess.HasExited)
                {
                    OcrProcess.Kill();
                }
                OcrProcess.WaitForExit(1000);
            }
        }

        /// <summary>
        /// Used in shell mode. It adds "&lt;temp&gt;&lt;page&gt;.bmp" to the queue but produces no
        /// image here. Because it requires an idle worker, and the same pass then dispatches that
        /// page, the queue runs at most one page ahead.
        /// </summary>
        private void PrepareForNextTiffPage()
        {
            if ((_currentTiffPage <= _numberTiffPages) && OcrProcessorAvailable())
            {
                int tiffPageNumber;
                lock (_filesToOcr)
                {
                    tiffPageNumber = _currentTiffPage;
                    _filesToOcr.Add(_tempfolder + tiffPageNumber + ".bmp");
                    _currentTiffPage++;
                }
            }
        }

        /// <summary>
        /// The worker can take a page only when the pipe is connected, the worker is not still
        /// starting, and no page is in flight.
        /// </summary>
        private bool OcrProcessorAvailable()
        {
            if ((!_pipeConnected) || (OcrProcessState == OcrProcessStatusEnum.Starting))
            {
                return false;
            }
            return (!_ocrInProgress);
        }

        /// <summary>
        /// Clamps the requested range to the file and sets the first and last page. For a 10-page
        /// TIFF with /startpage=3 /endpage=20, EndPage becomes 10 and pages 3 to 10 are processed;
        /// with /endpage=5, pages 3 to 5 are processed. If StartPage exceeds EndPage,
        /// _currentTiffPage starts above the last page and nothing is queued.
        /// </summary>
        public void OcrPagesInTiff()
        {
            _multiPageTiff = true;
            _numberTiffPages = GetNumberOfPagesInTiff();
            if (StartPage > _numberTiffPages)
            {
                StartPage = _numberTiffPages;
            }
            if (EndPage > _numberTiffPages)
            {
                EndPage = _numberTiffPages;
            }
            if (StartPage != 0)
            {
                _currentTiffPage = StartPage;
            }
            else
            {
                _currentTiffPage = 1;
            }
            if (EndPage != 0)
            {
                if (EndPage <= _numberTiffPages)
                {
                    _numberTiffPages = EndPage;
                }
            }
        }

        /// <summary>
        /// The page count is read from the file only when the extension is ".tif" or ".tiff" after
        /// lower-casing. Any other source is treated as a single page.
        /// </summary>
        public int GetNumberOfPagesInTiff()
        {
            int numberOfPages = 1;
            string extension = Path.GetExtension(_sourceFilePath);
            extension = extension.ToLower();
            if ((extension == ".tif") || (extension == ".tiff"))
            {
                // TiffSource reads the same field as _sourceFilePath, so the extension test and
                // the page count refer to the same file.
                numberOfPages = TorsaNia.TIFFPages(TiffSource);
            }
            return numberOfPages;
        }

        /// <summary>
        /// Returns false after a fatal error or completion. For a TIFF, it continues while pages
        /// remain to be queued or any status entry has not reached OutputToFinalFile. For a bitmap
        /// list, it continues while the queue has entries, or otherwise while any status entry is
        /// unfinished.
        /// </summary>
        public bool ContinueProcessing()
        {
            bool cont = false;
            if (((FatalError == true) || (_ocrComplete == true)))
            {
                return false;
            }
            if (_multiPageTiff)
            {
                lock (_fileOcrStatus)
                {
                    if ((_currentTiffPage <= _numberTiffPages) || _fileOcrStatus.Exists(
                             item => item.Status != OcrStatusEnum.OutputToFinalFile))
                    {
                        cont = true;
                    }
                }
            }
            else
            {
                // queueEmpty is set when the queue has entries; in that case the status list is
                // not consulted.
                bool queueEmpty = false;
                lock (_filesToOcr)
                {
                    if (_filesToOcr.Count > 0)
                    {
                        queueEmpty = true;
                        cont = true;
                    }
                }
                if (!queueEmpty)
                {
                    lock (_fileOcrStatus)
                    {
                        if (_fileOcrStatus.Exists(item => item.Status != OcrStatusEnum.OutputToFinalFile))
                        {
                            cont = true;
                        }
                    }
                }
            }
            return cont;
        }

        /// <summary>
        /// Pre-processes the current TIFF page into "&lt;temp&gt;&lt;n&gt;.bmp", plus
        /// "&lt;n&gt;.jpg" (JPEG) for pages above 1 bpp or "&lt;n&gt;.tif" (Group 4) for 1 bpp
        /// pages. The page counter advances whether the page succeeds or fails.
        /// </summary>
        private void PreProcessNextTiffPage()
        {
            string picFileName = "";
            int res = 0;

            // The native call takes a 0-based index, so page 3 of the file is index 2.
            _bpp = TorsaNia.TIFFPageBPP(TiffSource, _currentTiffPage - 1);
            if (_currentTiffPage <= _numberTiffPages)
            {
                // Leftover files from an earlier attempt at this page are removed before new ones
                // are written.
                DeleteTemporaryFilesForPage(_tempfolder + _currentTiffPage + ".bmp");
                if (DebugOutput)
                {
                    Console.WriteLine("PROCESSING PAGE " + _currentTiffPage);
                }
                if (_bpp > 1)
                {
                    res = TorsaNia.welsavexPreProcess(TiffSource, _currentTiffPage - 1,
                                _tempfolder + _currentTiffPage + ".bmp",
                                _deskew, _despeckle, _boxSize, _tempfolder + _currentTiffPage + ".jpg",
                                "JPEG", _isTrial, _binarize, _morph, _savePredespeckle, DebugOutput);
                    // A non-zero result triggers one retry with deskew, despeckle, box removal,
                    // binarize, morph and save-predespeckle all turned off. picFileName collects
                    // both codes for the error message, for example "4 and 0".
                    if (res != 0)
                    {
                        picFileName = res.ToString();
                        res = TorsaNia.welsavexPreProcess(TiffSource, _currentTiffPage - 1,
                                _tempfolder + _currentTiffPage + ".bmp",
                                false, 0, 0, _tempfolder + _currentTiffPage + ".jpg",
                                "JPEG", _isTrial, 0, "", false, DebugOutput);

                        picFileName = picFileName + " and " + res;
                    }
                }
                // If TIFFPageBPP returns less than 1, neither branch runs, res stays 0 and the
                // page path is queued without pre-processing.
                if (_bpp == 1)
                {
                    try
                    {
                        res = TorsaNia.welsavexPreProcess(TiffSource, _currentTiffPage - 1,
                                    _tempfolder + _currentTiffPage + ".bmp",
                                    _deskew, _despeckle, _boxSize, _tempfolder + _currentTiffPage + ".tif",
                                    "GROUP4", _isTrial, _binarize, _morph, _savePredespeckle, DebugOutput);
                        if (res != 0)
                        {
                            picFileName = res.ToString();
                            res = TorsaNia.welsavexPreProcess(TiffSource, _currentTiffPage - 1,
                                        _tempfolder + _currentTiffPage + ".bmp",
                                        false, 0, 0, _tempfolder + _currentTiffPage + ".tif",
                                        "GROUP4", _isTrial, 0, "", false, DebugOutput);

                            picFileName = picFileName + " and " + res;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Exception {0} thrown in pre-processing. Failed to extract page {1}", e.Message, _currentTiffPage);
                        _exitCode = 1;
                        FatalError = true;
                    }

                }
                // Only a page whose pre-processing (first attempt or retry) returned 0 is queued.
                // Any other result stops the run with exit code 1.
                if (res == 0)
                {
                    lock (_filesToOcr)
                    {
                        _filesToOcr.Add(_tempfolder + _currentTiffPage + ".bmp");
                    }
                }
                else
                {
                    Console.WriteLine("Failed to pre-process page {0}; return code: {1}", _currentTiffPage, picFileName);
                    _exitCode = 1;
                    FatalError = true;
                }
                _currentTiffPage++;
            }
        }

        /// <summary>
        /// Writes at most one page per call. It picks the first entry marked OcrPassed or
        /// OcrFailed, but only if it directly follows the last entry already written. For example,
        /// with statuses [Output, Output, OcrPassed], the last written index is 1 and the candidate
        /// is 2, so it is written. With [Output, OcrSecondAttempt, OcrPassed], index 2 does not
        /// follow index 0, so it waits. With nothing written yet, the last index is -1, so only
        /// index 0 can go first.
        /// </summary>
        private void AddCompletedFilesToOutput()
        {
            lock (_fileOcrStatus)
            {
                int lastIndexWithStatusOutputToFinalFile = _fileOcrStatus.FindLastIndex(
                                                         value => value.Status == OcrStatusEnum.OutputToFinalFile);
                int index = _fileOcrStatus.FindIndex(value => (value.Status == OcrStatusEnum.OcrPassed) || 
                                                              (value.Status == OcrStatusEnum.OcrFailed));
                if (index > -1)
                {
                    if (index == (lastIndexWithStatusOutputToFinalFile + 1))
                    {
                        if (DebugOutput)
                        {
                            Console.WriteLine("Adding " + _fileOcrStatus[index].FilePath + 
                                " OCR = " + _fileOcrStatus[index].Status);
                        }
                        if (_fileOcrStatus[index].Status == OcrStatusEnum.OcrPassed)
                        {
                            AddPageToOutput(_fileOcrStatus[index].FilePath, true);
                            _fileOcrStatus[index].Status = OcrStatusEnum.OutputToFinalFile;
                            _numberPagesOutput++;
                        }
                        else if (_fileOcrStatus[index].Status == OcrStatusEnum.OcrFailed)
                        {
                            AddPageToOutput(_fileOcrStatus[index].FilePath, false);
                            _fileOcrStatus[index].Status = OcrStatusEnum.OutputToFinalFile;
                        }
                        // Per-page temp files are kept in debug mode or when LeaveOutputFiles is
                        // set.
                        if (!DebugOutput && !LeaveOutputFiles)
                        {
                            DeleteTemporaryFilesForPage(_fileOcrStatus[index].FilePath);
                        }
                        if (DebugOutput)
                        {
                            Console.WriteLine("Adding " + _fileOcrStatus[index].FilePath + 
                                " OCR = " + _fileOcrStatus[index].Status + " complete");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives each run its own subfolder named after the current process ID, for example
        /// "&lt;temp&gt;TorsaNia\1234\". Any leftover folder of that name is deleted before it is
        /// created empty. TempFolder writes the static _tempfolder, so every later path uses the
        /// subfolder.
        /// </summary>
        private void PrepareTempFolder()
        {
            string ocrProcessPID = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
            TempFolder = _tempfolder + String.Format("{0}{1}", ocrProcessPID, Path.DirectorySeparatorChar);
            DeleteTemporaryFolder();

            Directory.CreateDirectory(_tempfolder);
        }

        /// <summary>
        /// Recursively deletes whatever _tempfolder currently points to, including all page files.
        /// </summary>
        private void DeleteTemporaryFolder()
        {
            if (Directory.Exists(_tempfolder))
            {
                Directory.Delete(_tempfolder, true);
            }
        }

        /// <summary>
        /// Deletes files sharing the page's base name that carry one of the listed extensions, plus
        /// a "&lt;name&gt;_files" subfolder. For "…\5.bmp" this removes 5.bmp, 5.jpg, 5.tif,
        /// 5.hocr, 5.txt, 5.rtf, 5.html and 5_files. FileInfo.Extension keeps its case, so the
        /// comparison is case-sensitive.
        /// </summary>
        private void DeleteTemporaryFilesForPage(string filePath)
        {
            string directory = Path.GetDirectoryName(filePath);
            string fileWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
            DirectoryInfo di = new DirectoryInfo(directory);
            FileInfo[] filesToDelete = di.GetFiles(fileWithoutExtension + ".*");
            foreach (FileInfo f in filesToDelete)
            {
                if ((f.Extension == ".rtf") ||
                    (f.Extension == ".txt") ||
                    (f.Extension == ".hocr") ||
                    (f.Extension == ".html") ||
                    (f.Extension == ".tif") ||
                    (f.Extension == ".bmp") ||
                    (f.Extension == ".jpg")
                    )
                {
                    f.Delete();
                }
            }

            //Delete the page's _files subdirectory if it exists
            di = new DirectoryInfo(directory + "\\" + fileWithoutExtension + "_files");
            if (di.Exists)
            {
                di.Delete(true);
            }

        }



        /// <summary>
        /// Arms the one-shot setup timer, resets the restart counter and queues "/" plus the first
        /// output extension, for example "/hocr" when PDF was requested first. GetNextOutputFormat
        /// reads _outputFormats[0], so the list must not be empty here.
        /// </summary>
        void SetupChildProcessForOcr()
        {
            OcrProcessSetupTimer.Change(_ocrProcessSetupTimeout, Timeout.Infinite);
            OcrProcessState = OcrProcessStatusEnum.Starting;
            _pagesSinceRestart = 0;

            messaging.SetMessage('/' + GetNextOutputFormat(""));
        }

        /// <summary>
        /// An empty lastFormat returns the first format's extension. Otherwise it returns the
        /// extension after the one matching lastFormat, or "" when that was the last. With
        /// [PdfImageText, Txt]: "" gives "hocr", "hocr" gives "txt", and "txt" gives "". An
        /// unmatched value returns the first extension. Txt and both Docx formats share "txt", so
        /// the first of them in the list matches.
        /// </summary>
        public string GetNextOutputFormat(string lastFormat)
        {
            OutputFormatEnum format = _outputFormats[0];
            if (lastFormat != "")
            {
                int index = 0;
                foreach (OutputFormatEnum outFormat in _outputFormats)
                {
                    if (GetAppropriateExtension(outFormat) == lastFormat)
                    {
                        if (index == (_outputFormats.Count - 1))
                        {
                            return "";
                        }
                        else
                        {
                            format = _outputFormats[index + 1];
                        }
                        break;
                    }
                    index++;
                }
            }
            return GetAppropriateExtension(format);
        }

        /// <summary>
        /// The pipe name is this process's ID, and the temp folder is passed without its trailing
        /// separator. For process 1234 with language 7 and defaults, this gives /pipeName=1234
        /// /language=7 /despeckle=0 /boxremoval=0 /binarize=0 /tempfolder="…\1234". Flags are
        /// appended only when set.
        /// </summary>
        public string GetOcrWorkerProcessArgs()
        {
            string args = string.Format("/pipeName={0} /language={1} /despeckle={2} /boxremoval={3} /binarize={4} /tempfolder=\"{5}\"", 
                                        Process.GetCurrentProcess().Id, _languageCode, _despeckle, _boxSize, _binarize, _tempfolder.Substring(0, _tempfolder.Length - 1));
            if (_shellPreProcessing)
            {
                args = args + " /pp=\"" + TiffSource + "\"";
            }
            if (_deskew)
            {
                args = args + " /deskew";
            }
            if (_autorotate)
            {
                args = args + " /autorotate";
            }
            if (_noPictures)
            {
                args = args + " /nopictures";
            }
            if (_tables)
            {
                args = args + " /tables";
            }
            if (_morph != "")
            {
                args = args + " /morph=" + _morph;
            }
            if (_savePredespeckle == true)
            {
                args = args + " /savepredespeckle";
            }
            if (DebugOutput)
            {
                args = args + " /debug";
            }
            return args;
        }

        /// <summary>
        /// "12" gives 12. Any non-numeric name, such as "scan", gives 1, so bitmaps from a folder
        /// with non-numeric names all report page 1.
        /// </summary>
        public int GetPageNumberFromFileName(string filename)
        {
            int pageNumber;
            if (!int.TryParse(filename, out pageNumber))
            {
                pageNumber = 1;
            }
            return pageNumber;
        }

        /// <summary>
        /// Element 1 of the array is the page file path. Element 2, when present, holds the return
        /// codes. Element 1 must exist.
        /// </summary>
        public void ReportPreprocessingFailure(string[] argValuePair)
        {
            int pageNumber = GetPageNumberFromFileName(Path.GetFileNameWithoutExtension(argValuePair[1]));
            if (argValuePair.Length == 3)
            {
                System.Console.WriteLine("Pre-processing failed on page: {0}; return codes: {1}", pageNumber, argValuePair[2]);
            }
            else
            {
                System.Console.WriteLine("Pre-processing failed on page: {0}", pageNumber);
            }
        }

        /// <summary>
        /// A page's first failure only marks it OcrSecondAttempt and leaves it at the head of the
        /// queue, so the next loop pass sends it again. A success, or a failure on that second
        /// attempt, removes it from the queue. A failed page with a non-empty image becomes
        /// OcrFailed and is later written image-only. Without an image the whole process exits with
        /// code 1. The in-progress flag is cleared only for a known path, while the restart counter
        /// always advances.
        /// </summary>
        public void HandleOcrResultStatus(string filePath, bool success)
        {
            lock (_fileOcrStatus)
            {
                int pageNumber = GetPageNumberFromFileName(Path.GetFileNameWithoutExtension(filePath));

                int index = _fileOcrStatus.FindIndex(value => filePath == value.FilePath);
                if ((index > -1) && (index < _fileOcrStatus.Count))
                {
                    if ((_fileOcrStatus[index].Status == OcrStatusEnum.OcrSecondAttempt) || (success == true))
                    {
                        RemoveNamedFileFromOcrList(filePath);

                        if (success)
                        {
                            if (_multiPageTiff)
                            {
                                System.Console.WriteLine("OCR page " + pageNumber + " complete");
                                if (_pageComplete != null)
                                {
                                    _pageComplete(pageNumber, true, true);
                                }
                            }
                            else
                            {
                                System.Console.WriteLine("OCR " + filePath + " complete");
                                if (_fileComplete != null)
                                {
                                    _fileComplete(filePath, true, true);
                                }
                            }

                            _fileOcrStatus[index].Status = OcrStatusEnum.OcrPassed;
                        }
                        else
                        {
                            if (!CheckFileExists(GetPdfImageFilePath(filePath)))
                            {
                                System.Console.WriteLine("OCR page " + pageNumber + " failed to extract image.");
                                _fileOcrStatus[index].Status = OcrStatusEnum.OcrImageExtractionFailed;
                                FatalError = true;
                                if (_pageComplete != null)
                                {
                                    _pageComplete(pageNumber, false, false);
                                }
                                TidyUp();
                                Environment.Exit(1);
                            }
                            else
                            {
                                System.Console.Write("Could not recognise text on page {0}\n" +
                                   "Attempting to reprocess the page as image only.\n", pageNumber);
                                _fileOcrStatus[index].Status = OcrStatusEnum.OcrFailed;
                                if (_pageComplete != null)
                                {
                                    _pageComplete(pageNumber, false, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        _fileOcrStatus[index].Status = OcrStatusEnum.OcrSecondAttempt;
                    }
                    _ocrInProgress = false;
                }
                _pagesSinceRestart++;
            }
        }

        /// <summary>
        /// True only when the file exists and has a length above 0. Any exception while checking
        /// counts as false, and an empty path makes File.Exists false.
        /// </summary>
        private bool CheckFileExists(string filePath)
        {
            bool exists = false;
            try
            {
                if (File.Exists(filePath))
                {
                    FileInfo fi = new FileInfo(filePath);
                    if (fi.Length > 0)
                    {
                        exists = true;
                    }
                }
            }
            catch (Exception)
            {
                exists = false;
            }
            return exists;
        }

        /// <summary>
        /// A connection only records the flag. A disconnection while work remains marks the worker
        /// Stopped so that ProcessPages relaunches it. If a page was in flight, the queue head is
        /// recorded as a failed attempt: its first such failure leads to a retry, its second to a
        /// final failure.
        /// </summary>
        public void PipeConnectionEventHandler(bool value)
        {
            _pipeConnected = value;
            if (value)
            {
                return;
            }
            if (!ContinueProcessing())
            {
                return;
            }
            lock (OcrProcess)
            {
                OcrProcessState = OcrProcessStatusEnum.Stopped;
                if (_ocrInProgress)
                {
                    HandleOcrResultStatus(_filesToOcr[0], false);
                }
                if (DebugOutput)
                {
                    Console.WriteLine("OcrProcess missing assumed dead; starting new process!");
                }
            }
        }

        /// <summary>
        /// Resolves the directory of the assembly file from its CodeBase URI. The trial pages are
        /// read from there.
        /// </summary>
        public string GetWorkingFolder()
        {
            string codebase = Assembly.GetAssembly(GetType()).CodeBase;
            string workingFolder = new Uri(codebase).LocalPath;
            workingFolder = Path.GetDirectoryName(workingFolder);

            return workingFolder;
        }

        /// <summary>
        /// Splits each argument on '=' and sets options, ignoring unknown names. Errors are
        /// collected so that every problem is printed before the process exits with code 1. Numbers
        /// are parsed with Convert.ToInt32, and a non-numeric value throws into Run's catch block.
        /// </summary>
        private void ParseCommandLine(string[] args)
        {
            _languageCode = -1;
            bool error = false;
            for (int i = 0; i < args.Length; ++i)
            {
                string[] arg_value_pair = args[i].Split('=');
                if (arg_value_pair[0] == "/language")
                {
                    foreach (LanguageStruct l in PumaHelper.GetLanguages())
                    {
                        if (l.Name == arg_value_pair[1])
                        {
                            LanguageCode = (int)l.Language_Number;
                            break;
                        }
                    }
                    // LanguageCode stays -1 unless a name from PumaHelper.GetLanguages matches
                    // exactly.
                    if (_languageCode == -1)
                    {
                        Console.WriteLine("Unknown language {0}.", args[i]);
                        Console.WriteLine(GetSupportedLanguages(PumaHelper.GetLanguages()));
                        error = true;
                    }
                }
                else if (arg_value_pair[0] == "/tempfolder")
                {
                    if (arg_value_pair[1] == "")
                    {
                        Console.WriteLine("Missing temporary folder value.");
                        error = true;
                    }
                    else
                    {
                        // The second assignment replaces the first with the given value plus a
                        // separator, because _tempfolder already holds the value. For example,
                        // /tempfolder=D:\work gives "D:\work\".
                        TempFolder = arg_value_pair[1];
                        TempFolder = _tempfolder + Path.DirectorySeparatorChar;
                    }
                }
                else if (arg_value_pair[0] == "/sourcefile")
                {
                    // The extension is lower-cased for the checks, so ".TIF" and ".tiff" both select
                    // the TIFF path.
                    string SourceFile = arg_value_pair[1];
                    if (SourceFile == "")
                    {
                        Console.WriteLine("Missing source file.");
                        error = true;
                    }
                    else if (Path.GetExtension(SourceFile).ToLower().Contains(".tif"))
                    {
                        TiffSource = SourceFile;
                    }
                    else if (string.Compare(Path.GetExtension(SourceFile), ".bmp", true) == 0)
                    {
                        // Any other extension sets no source, and SufficientInfoToProceed then
                        // stops the run.
                        BitmapSource = SourceFile;
                    }
                }
                else if (arg_value_pair[0] == "/bitmapfolder")
                {
                    if (arg_value_pair[1] == "")
                    {
                        Console.WriteLine("Missing output folder.");
                        error = true;
                    }
                    else
                    {
                        _bitmapSourceFolder = arg_value_pair[1];
                    }
                }
                else if (arg_value_pair[0] == "/shellpp")
                {
                    // Also queues "pp" on the messaging object, which is sent with the next
                    // SendMessage.
                    _shellPreProcessing = true;
                    messaging.SetMessage("pp");
                }
                else if (arg_value_pair[0] == "/pdf")
                {
                    if (arg_value_pair[1] == "")
                    {
                        Console.WriteLine("Missing .pdf output file name.");
                        error = true;
                    }
                    else
                    {
                        PdfFilePath = arg_value_pair[1];
                        // /pdf and /htm add their format at most once, while /txt and /rtf add
                        // theirs each time they appear.
                        if (!_outputFormats.Contains(OutputFormatEnum.PdfImageText))
                        {
                            _outputFormats.Add(OutputFormatEnum.PdfImageText);
                        }
                    }
                }
                else if (arg_value_pair[0] == "/txt")
                {
                    if (arg_value_pair[1] == "")
                    {
                        Console.WriteLine("Missing .txt output file name.");
                        error = true;
                    }
                    else
                    {
                        TxtFilePath = arg_value_pair[1];
                        _outputFormats.Add(OutputFormatEnum.Txt);
                    }
                }
                else if (arg_value_pair[0] == "/rtf")
                {
                    if (arg_value_pair[1] == "")
                    {
                        Console.WriteLine("Missing .rtf output file name.");
                        error = true;
                    }
                    else
                    {
                        RtfFilePath = arg_value_pair[1];
                        _outputFormats.Add(OutputFormatEnum.Rtf);
                    }
                }
                else if (arg_value_pair[0] == "/htm")
                {
                    if (arg_value_pair[1] == "")
                    {
                        Console.WriteLine("Missing .htm output file name.");
                        error = true;
                    }
                    else
                    {
                        HtmFilePath = arg_value_pair[1];
                        if (!_outputFormats.Contains(OutputFormatEnum.Html))
                        {
                            _outputFormats.Add(OutputFormatEnum.Html);
                        }
                    }
                }
                else if (arg_value_pair[0] == "/deskew")
                {
                    Deskew = true;
                }
                else if (arg_value_pair[0] == "/despeckle")
                {
                    if (arg_value_pair[1] == "")
                    {
                        Console.WriteLine("Missing value for despeckle.");
                        error = true;
                    }
                    else
                    {
                        Despeckle = Convert.ToInt32(arg_value_pair[1]);
                    }
                }
                else if (arg_value_pair[0] == "/savepredespeckle")
                {
                    _savePredespeckle = true;
                }
                else if (arg_value_pair[0] == "/boxremoval")
                {
                    if (arg_value_pair[1] == "")
                    {
                        Console.WriteLine("Missing value for box removal.");
                        error = true;
                    }
                    else
                    {
                        BoxSize = Convert.ToInt32(arg_value_pair[1]);
                    }
                }
                else if (arg_value_pair[0] == "/binarize")
                {
                    if (arg_value_pair[1] == "")
                    {
                        Console.WriteLine("Missing value for binarize.");
                        error = true;
                    }
                    else
                    {
                        Binarize = Convert.ToInt32(arg_value_pair[1]);
                    }
                }
                else if (arg_value_pair[0] == "/morph")
                {
                    if (arg_value_pair[1] != "")
                    {
                        Morph = arg_value_pair[1];
                    }
                }
                else if (arg_value_pair[0] == "/autorotate")
                {
                    Autorotate = true;
                }
                else if (arg_value_pair[0] == "/nopictures")
                {
                    NoPictures = true;
                }
                else if (arg_value_pair[0] == "/tables")
                {
                    Tables = true;
                }
                else if (arg_value_pair[0] == "/debug")
                {
                    DebugOutput = true;
                }
                else if (arg_value_pair[0] == "/startpage")
                {
                    if (arg_value_pair[1] != "")
                    {
                        StartPage = Convert.ToInt32(arg_value_pair[1]);
                    }
                }
                else if (arg_value_pair[0] == "/endpage")
                {
                    if (arg_value_pair[1] != "")
                    {
                        EndPage = Convert.ToInt32(arg_value_pair[1]);
                    }
                }
                else if (arg_value_pair[0] == "/timeout")
                {
                    if (arg_value_pair[1] == "")
                    {
                        Console.WriteLine("Missing timeout period.");
                        error = true;
                    }
                    else
                    {
                        // Setting a numeric /timeout value replaces the 30000 ms default.
                        _timeoutPeriodMilliSeconds = Convert.ToInt32(arg_value_pair[1]);
                    }
                }
            }
            if (error)
            {
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// For languages A and B this returns "Supported languages: A B.".
        /// </summary>
        private static string GetSupportedLanguages(List<LanguageStruct> langs)
        {
            System.Text.StringBuilder sb = new StringBuilder();
            sb.Append("Supported languages:");
            foreach (LanguageStruct lang in langs)
            {
                sb.AppendFormat(" {0}", lang.Name);
            }
            sb.Append(".");
            return sb.ToString();
        }

        /// <summary>
        /// A writer is closed for each output path that is set and whose writer was created.
        /// </summary>
        public void CloseAllOutputFiles()
        {
            // The writers are not reset to null here, so a second call, such as Dispose after Run,
            // reaches CloseDocument again for each writer.
            if ((PdfFilePath != string.Empty) && (_pdfPageWriter != null))
            {
                _pdfPageWriter.CloseDocument();
            }
            if ((TxtFilePath != string.Empty) && (_txtPageWriter != null))
            {
                _txtPageWriter.CloseDocument();
            }
            if ((HtmFilePath != string.Empty) && (_htmlPageWriter != null))
            {
                _htmlPageWriter.CloseDocument();
            }
            if ((RtfFilePath != string.Empty) && (_rtfPageWriter != null))
            {
                _rtfPageWriter.CloseDocument();
            }
        }

        /// <summary>
        /// Replaces the queue with the copied bitmaps, records a status entry for the first one and
        /// queues its /ocr message. An empty folder makes _filesToOcr[0] throw, and that exception
        /// reaches Run's catch block.
        /// </summary>
        private void OcrAllBitmapsInSourceFolder()
        {
            _filesToOcr = GetSourceFileList();
            lock (_fileOcrStatus)
            {
                _fileOcrStatus.Add(new FileOcrStatus(_filesToOcr[0]));
            }

            messaging.SetMessage("/ocr=" + _filesToOcr[0]);
        }

        /// <summary>
        /// Queues the head of the queue as "/ocr=&lt;path&gt;" and marks it in flight. A status
        /// entry is added only the first time a path is sent, so a re-send after a failure keeps
        /// the existing entry. Nothing happens when the queue is empty.
        /// </summary>
        private void SetMessageForNextFileInListToProcess()
        {
            lock (_fileOcrStatus)
            {
                if (_filesToOcr.Count > 0)
                {
                    string filePath = _filesToOcr[0];
                    if (!_fileOcrStatus.Exists(item => item.FilePath == filePath))
                    {
                        _fileOcrStatus.Add(new FileOcrStatus(_filesToOcr[0]));
                    }
                    messaging.SetMessage("/ocr=" + filePath);
                    _ocrInProgress = true;
                }
            }
        }

        /// <summary>
        /// Removes only the first entry equal to the path. A path not found leaves the queue
        /// unchanged.
        /// </summary>
        private void RemoveNamedFileFromOcrList(string filePath)
        {
            lock (_filesToOcr)
            {
                int index = _filesToOcr.FindIndex(item => item == filePath);
                if ((index > -1) && (index < _filesToOcr.Count))
                {
                    _filesToOcr.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// The PDF receives every page, image-only when OCR failed. With a page limit, text, RTF
        /// and HTML pages are added only while _numberPagesOutput is below the limit and the path
        /// is set; with no limit the path check is skipped. With a limit of 3, the third passed
        /// page raises the count to 3 after this call, so later pages reach only the PDF.
        /// </summary>
        private void AddPageToOutput(string filePath, bool ocrSucceeded)
        {
            foreach (OutputFormatEnum outputFormat in _outputFormats)
            {
                switch (outputFormat)
                {
                    case OutputFormatEnum.PdfImageText:
                        if (_pdfFilePath != string.Empty)
                        {
                            AddPageToPdf(filePath, ocrSucceeded);
                        }
                        break;
                    case OutputFormatEnum.Html:
                        if (!_pageLimit.HasValue || 
                            (_numberPagesOutput < _pageLimit) && (_htmFilePath != string.Empty))
                        {
                            AddPageToHtml(filePath, ocrSucceeded);
                        }
                        break;
                    case OutputFormatEnum.Rtf:
                        if (!_pageLimit.HasValue || 
                            (_numberPagesOutput < _pageLimit) && (_rtfFilePath != string.Empty))
                        {
                            AddPageToRtf(filePath, ocrSucceeded);
                        }
                        break;
                    case OutputFormatEnum.Txt:
                        if (!_pageLimit.HasValue || 
                            (_numberPagesOutput < _pageLimit) && (_txtFilePath != string.Empty))
                        {
                            AddPageToText(filePath, ocrSucceeded);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Creates a writer for each requested format that has a path. The Create methods do
        /// nothing when the writer already exists.
        /// </summary>
        private void CreateOutputDocuments()
        {
            foreach (OutputFormatEnum outputFormat in _outputFormats)
            {
                switch (outputFormat)
                {
                    case OutputFormatEnum.PdfImageText:
                        if (_pdfFilePath != string.Empty)
                        {
                            CreatePdfOutputDocument();
                        }
                        break;
                    case OutputFormatEnum.Html:
                        if (_htmFilePath != string.Empty)
                        {
                            CreateHtmlOutputDocument();
                        }
                        break;
                    case OutputFormatEnum.Rtf:
                        if (_rtfFilePath != string.Empty)
                        {
                            CreateRtfOutputDocument();
                        }
                        break;
                    case OutputFormatEnum.Txt:
                        if (_txtFilePath != string.Empty)
                        {
                            CreateTxtOutputDocument();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// In trial mode, the Trial.txt page from the assembly folder is added first, before any
        /// OCR page; the RTF and HTML creators do the same with their own files.
        /// </summary>
        private void CreateTxtOutputDocument()
        {
            if (_txtPageWriter == null)
            {
                _txtPageWriter = new Welsavex.TxtWriter();
                _txtPageWriter.CreateDocument(TxtFilePath);
                if (_pageLimit != null)
                {
                    _txtPageWriter.AddPage(Path.Combine(GetWorkingFolder(), "Trial.txt"));
                }
            }
        }

        private void CreateRtfOutputDocument()
        {
            if (_rtfPageWriter == null)
            {
                _rtfPageWriter = new Welsavex.RtfWriter();
                _rtfPageWriter.Debug = DebugOutput;
                _rtfPageWriter.CreateDocument(RtfFilePath);
                if (_pageLimit != null)
                {
                    _rtfPageWriter.AddPage(Path.Combine(GetWorkingFolder(), "Trial.rtf"));
                }
            }
        }

        private void CreateHtmlOutputDocument()
        {
            if (_htmlPageWriter == null)
            {
                _htmlPageWriter = new HtmlWriter();
                _htmlPageWriter.CreateDocument(HtmFilePath);
                if (_pageLimit != null)
                {
                    _htmlPageWriter.AddPage(Path.Combine(GetWorkingFolder(), "Trial.html"));
                }
            }
        }

        private void CreatePdfOutputDocument()
        {
            if (_pdfPageWriter == null)
            {
                _pdfPageWriter = new Welsavex.PdfHandler.iTextSharpPageWriter();
                _pdfPageWriter.Debug = DebugOutput;
                _pdfPageWriter.CreateDocument(PdfFilePath);
            }
        }

        /// <summary>
        /// A failed page adds nothing to the text output. The same holds for the RTF and HTML
        /// outputs below.
        /// </summary>
        private void AddPageToText(string filePath, bool ocrSucceeded)
        {
            if (ocrSucceeded)
            {
                _txtPageWriter.AddPage(GetOutputFilePath(filePath, OutputFormatEnum.Txt));
            }
        }

        private void AddPageToRtf(string filePath, bool ocrSucceeded)
        {
            if (ocrSucceeded)
            {
                _rtfPageWriter.AddPage(GetOutputFilePath(filePath, OutputFormatEnum.Rtf));
            }
        }

        private void AddPageToHtml(string filePath, bool ocrSucceeded)
        {
            if (ocrSucceeded)
            {
                _htmlPageWriter.AddPage(GetOutputFilePath(filePath, OutputFormatEnum.Html));
            }
        }

        /// <summary>
        /// On success, the page's .hocr words are loaded and laid over the page image. On failure,
        /// only the image is added.
        /// </summary>
        private void AddPageToPdf(string filePath, bool ocrSucceeded)
        {
            if (ocrSucceeded)
            {
                _ocrOutputParser.LoadFile(GetOutputFilePath(filePath, OutputFormatEnum.PdfImageText));
                _pdfPageWriter.AddPage(GetPdfImageFilePath(filePath), _ocrOutputParser.Words);
            }
            else
            {
                _pdfPageWriter.AddPage(GetPdfImageFilePath(filePath));
            }
        }

        /// <summary>
        /// Loads "&lt;temp&gt;&lt;page&gt;.hocr" and returns its words cast to the PDF handler's
        /// Words type.
        /// </summary>
        public Welsavex.PdfHandler.Words GetPageWords(int pageNumber)
        {
            _ocrOutputParser.LoadFile(TempFolder + pageNumber + ".hocr");
            return (Welsavex.PdfHandler.Words)_ocrOutputParser.Words;
        }

        /// <summary>
        /// Looks in _tempfolder for the page's base name, preferring .jpg, then .tif, then .bmp;
        /// the directory part of filePath is not used. For "…\7.bmp" with both 7.jpg and 7.bmp
        /// present, 7.jpg is returned. An empty string means no image was found.
        /// </summary>
        private static string GetPdfImageFilePath(string filePath)
        {
            string imagePath = string.Empty;
            string fileWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
            DirectoryInfo di = new DirectoryInfo(_tempfolder);
            FileInfo[] found = di.GetFiles(fileWithoutExtension + ".jpg");
            if (found.Length == 1)
            {
                imagePath = found[0].FullName;
                return imagePath;
            }
            found = di.GetFiles(fileWithoutExtension + ".tif");
            if (found.Length == 1)
            {
                imagePath = found[0].FullName;
                return imagePath;
            }
            found = di.GetFiles(fileWithoutExtension + ".bmp");
            if (found.Length == 1)
            {
                imagePath = found[0].FullName;
                return imagePath;
            }
            return "";
        }

        /// <summary>
        /// Swaps the extension for the format's own, keeping the directory. For example,
        /// "&lt;temp&gt;7.bmp" with Rtf gives "&lt;temp&gt;7.rtf", and with PdfImageText gives
        /// "&lt;temp&gt;7.hocr".
        /// </summary>
        private static string GetOutputFilePath(string filePath, OutputFormatEnum outputFormat)
        {
            string outputFilePath = Path.GetDirectoryName(filePath) + Path.DirectorySeparatorChar;
            outputFilePath = outputFilePath + Path.GetFileNameWithoutExtension(filePath) + ".";
            outputFilePath = outputFilePath + GetAppropriateExtension(outputFormat);
            return outputFilePath;
        }

        /// <summary>
        /// Formats not listed give an empty extension.
        /// </summary>
        private static string GetAppropriateExtension(OutputFormatEnum outputFormat)
        {
            string extension = string.Empty;
            switch (outputFormat)
            {
                case OutputFormatEnum.PdfImageText:
                    extension = "hocr";
                    break;
                case OutputFormatEnum.Rtf:
                    extension = "rtf";
                    break;
                case OutputFormatEnum.Html:
                    extension = "html";
                    break;
                case OutputFormatEnum.Docx:
                    extension = "txt";
                    break;
                case OutputFormatEnum.Docx1phase:
                    extension = "txt";
                    break;
                case OutputFormatEnum.Txt:
                    extension = "txt";
                    break;
            }
            return extension;
        }

        /// <summary>
        /// Copies every .bmp in the source folder into the temp folder, overwriting existing
        /// copies, and returns the copies' paths. Files are sorted by ordinal, case-insensitive
        /// name, so "10.bmp" comes before "2.bmp".
        /// </summary>
        private static List<string> GetSourceFileList()
        {
            List<string> fileList = new List<string>();
            DirectoryInfo di = new DirectoryInfo(_bitmapSourceFolder);
            FileInfo[] filesToOcr = di.GetFiles("*.bmp");
            Array.Sort(filesToOcr, (a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase)); // name order, as Windows lists them
            foreach (FileInfo file in filesToOcr)
            {
                File.Copy(file.FullName, _tempfolder + file.Name, true);
                fileList.Add(_tempfolder + file.Name);
            }
            return fileList;
        }

        /// <summary>
        /// Exits with code 1 when no output format was requested or no source of any kind was
        /// given. Both messages are printed before exiting.
        /// </summary>
        private void SufficientInfoToProceed()
        {
            bool exit = false;
            if (PdfFilePath == string.Empty && _outputFormats.Count == 0)
            {
                exit = true;
                Console.Write("No filename provided for any of the supported outputs.\n");
            }
            if ((_bitmapSourceFolder == null) && (TiffSource == null) && (BitmapSource == null))
            {
                exit = true;
                Console.Write("No bitmap source folder provided; " +
                    "\"/bitmapfolder=folder\".\n");
            }
            if (exit)
            {
                Environment.Exit(1);
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread when the setup timer fires. It disarms the timer and marks
        /// the worker Stopped, which ends StartOcrProcess's wait and makes ProcessPages relaunch
        /// the worker.
        /// </summary>
        private void ChildProcessInitializationTimeout(Object state)
        {
            OcrProcessSetupTimer.Change(Timeout.Infinite, Timeout.Infinite);
            if (DebugOutput)
            {
                Console.WriteLine("OCR Process Launch Timeout");
            }
            OcrProcessState = OcrProcessStatusEnum.Stopped;
        }

        /// <summary>
        /// Closes the writers and, unless debug mode or LeaveOutputFiles is on, deletes the whole
        /// temp folder.
        /// </summary>
        public void Dispose()
        {
            CloseAllOutputFiles();
            if (!DebugOutput && !LeaveOutputFiles)
            {
                DeleteTemporaryFolder();
            }
        }

        /// <summary>
        /// The setter turns off shell pre-processing. If the worker is idle, it immediately sends
        /// an empty /pp= message; during command-line parsing the pipe is not yet connected, so
        /// only the fields change.
        /// </summary>
        public string BitmapSource
        {
            get
            {
                return _bitmapFilePath;
            }
           set
            {
                _bitmapFilePath = value;
                _shellPreProcessing = false;
                if (OcrProcessorAvailable())
                {
                    messaging.SetMessage("/pp=");
                    messaging.SendMessage();
                }
            }
        }
        public bool Autorotate
        {
            set
            {
                _autorotate = value;
            }
        }
        public bool NoPictures
        {
            set
            {
                _noPictures = value;
            }
        }
        public int Binarize
        {
            set
            {
                _binarize = value;
            }
        }
        public bool Tables
        {
            set
            {
                _tables = value;
            }
        }
        public bool Deskew
        {
            set
            {
                _deskew = value;
            }
        }
        public int Despeckle
        {
            set
            {
                _despeckle = value;
            }
        }
        public int BoxSize
        {
            set
            {
                _boxSize = value;
            }
        }
        public string Morph
        {
            set
            {
                _morph = value;
            }
        }
        /// <summary>
        /// The backing field is static, so a new value affects every instance and the static path
        /// helpers.
        /// </summary>
        public string TempFolder
        {
            get
            {
                return _tempfolder;
            }
            set
            {
                _tempfolder = value;
            }
        }
        public int LanguageCode
        {
            set
            {
                _languageCode = value;
            }
        }
        public int StartPage
        {
            get
            {
                return _startPage;
            }
            set
            {
                _startPage = value;
            }
        }
        public int EndPage
        {
            get
            {
                return _endPage;
            }
            set
            {
                _endPage = value;
            }
        }
        /// <summary>
        /// The next page to be queued, not necessarily the page the worker is currently
        /// recognising.
        /// </summary>
        public int CurrentPage
        {
            get
            {
                return _currentTiffPage;
            }
        }
        public string PdfFilePath
        {
            get
            {
                return _pdfFilePath;
            }
            set
            {
                _pdfFilePath = value;
            }
        }
        public string TxtFilePath
        {
            get
            {
                return _txtFilePath;
            }
            set
            {
                _txtFilePath = value;
            }
        }
        public string RtfFilePath
        {
            get
            {
                return _rtfFilePath;
            }
            set
            {
                _rtfFilePath = value;
            }
        }
        /// <summary>
        /// The setter turns on shell pre-processing. If the worker is idle, it immediately sends
        /// the quoted path in a /pp message.
        /// </summary>
        public string TiffSource
        {
            get
            {
                return _sourceFilePath;
            }
            set
            {
                _sourceFilePath = value;
                _shellPreProcessing = true;
                if (OcrProcessorAvailable())
                {
                    messaging.SetMessage("/pp=\"" + _sourceFilePath + "\"");
                    messaging.SendMessage();
                }
            }
        }
        /// <summary>
        /// The setter forwards the value to the messaging object, which must already exist, as
        /// Initialise ensures.
        /// </summary>
        public bool DebugOutput
        {
            get
            {
                return _debug;
            }
            set
            {
                _debug = value;
                messaging.DebugOutput = value;
            }
        }
        public string HtmFilePath
        {
            get
            {
                return _htmFilePath;
            }
            set
            {
                _htmFilePath = value;
            }
        }
        public bool LeaveOutputFiles
        {
            get
            {
                return _leaveOutputFiles;
            }
            set
            {
                _leaveOutputFiles = value;
            }
        }

        /// <summary>
        /// Read by TidyUp to stop the worker and used as the lock object in
        /// PipeConnectionEventHandler. A null value means there is no worker to stop.
        /// </summary>
        public Process OcrProcess
        {
            get
            {
                return _ocrProcess;
            }
            set
            {
                _ocrProcess = value;
            }
        }
        public Thread OcrProcessThread
        {
            get
            {
                return _ocrProcessThread;
            }
            set
            {
                _ocrProcessThread = value;
            }
        }
        public System.Threading.Timer OcrProcessSetupTimer
        {
            get
            {
                return _ocrProcessSetupTimer;
            }
            set
            {
                _ocrProcessSetupTimer = value;
            }
        }
        public OcrProcessStatusEnum OcrProcessState
        {
            get
            {
                return _ocrProcessState;
            }
            set
            {
                _ocrProcessState = value;
            }
        }
        /// <summary>
        /// Read by ContinueProcessing; once true, the main loop stops.
        /// </summary>
        public bool FatalError
        {
            get
            {
                return _fatalError;
            }
            set
            {
                _fatalError = value;
            }
        }
        /// <summary>
        /// Appends to the shared static list without a duplicate check.
        /// </summary>
        public void AddOutputFormat(OutputFormatEnum outputFormat)
        {
            _outputFormats.Add(outputFormat);
        }
    }
}
