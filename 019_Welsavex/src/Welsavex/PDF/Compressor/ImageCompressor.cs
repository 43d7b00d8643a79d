using System;
using System.Text;

using System.Runtime.InteropServices;
using Welsavex.Shared.Settings;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.ComponentModel;
using System.Globalization;

namespace Welsavex.PDF.Compressor
{
    /// <summary>
    /// Classifies a page image by bit depth and drives external tools: jbig2enc for bitonal pages,
    /// welsavexImage.exe for MRC layer separation of colour or gray pages.
    /// </summary>
    internal class ImageCompressor
    {

        #region ImportDLL
        [DllImport("welsaveximage.dll")]
        static extern private int GetBpp(string file);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetShortPathName(
          [MarshalAs(UnmanagedType.LPTStr)] string path,
          [MarshalAs(UnmanagedType.LPTStr)] StringBuilder shortPath,
          int shortPathLength
          );

        [DllImport("welsaveximage.dll")]
        static extern private int TIFFPageBPP(string f, int page);
        #endregion ImportDLL


        #region ClassVariables
        /// <summary>
        /// The values returned by CompressSinglePageImage and CompressTIFFPageImage; the page loops
        /// switch on them.
        /// </summary>
        internal const int Compression_Not_Available = -1;
        internal const int Compression_None = 0;
        internal const int Compression_JBIG2 = 1;
        internal const int Compression_MRC = 2;
        internal const int Compression_MRC_Plus_JBIG2 = 3;
        internal const int Compression_GRAY = 4;


        /// <summary>
        /// Never assigned here, so it stays 0 and the error output in GetShortPath is not reached.
        /// </summary>
        private int _debug;
        private int _maxBoxes;

        //Key - Values Name in Config Xml File
        private string _jbig2EncFlags = "";

        public int _mrcForegroundFactor=3;

        public int _mrcBackgroundFactor=3;

        public int _mrcQuality=75;

        private int _filterWidth = 130;
        private int _filterHeight = 130;
        private int _filterWidthInverted = 40;
        private int _filterHeightInverted = 40;

        private double _filterRatio = 1.0;
        private double _filterRatioInverted = 0.95f;
        private double _filterPercentage = 0.6f;
        private double _filterPercentageInverted = 0.5;

        private int _grayscaleQuality = 50;

        /// <summary>
        /// Supported image to PDF types, read from the Properties.xml config file
        /// </summary>
        private string _supportedImageToPdfTypes = "";

        #endregion ClassVariables


        #region Constructor and Private support Functions

        internal ImageCompressor()
        {
            // Properties.xml values replace every field initialiser above, including the MRC
            // values, which callers may override afterwards.
            Parser settingsXml = new Parser(this.GetApplicationFolder() + "Properties.xml");
            _filterWidth = settingsXml.GetSettings(0).TextLayerFilterWidth;
            _filterHeight = settingsXml.GetSettings(0).TextLayerFilterHeight;
            _filterHeightInverted = settingsXml.GetSettings(0).TextLayerFilterHeightInverted;
            _filterWidthInverted = settingsXml.GetSettings(0).TextLayerFilterWidthInverted;
            _filterRatio = settingsXml.GetSettings(0).TextLayerFilterRatio;
            _filterRatioInverted = settingsXml.GetSettings(0).TextLayerFilterRatioInverted;
            _filterPercentage = settingsXml.GetSettings(0).TextLayerFilterPercentage;
            _filterPercentageInverted = settingsXml.GetSettings(0).TextLayerFilterPercentageInverted;
            _grayscaleQuality = settingsXml.GetSettings(0).GrayscaleQuality;
            _jbig2EncFlags = settingsXml.GetSettings(0).Jbig2EncFlags;
            _maxBoxes = settingsXml.GetSettings(0).BoxSize;
            _supportedImageToPdfTypes = settingsXml.ImageToPdfSupportedTypes;
            _mrcQuality = settingsXml.GetSettings(0).MrcQuality;
            _mrcForegroundFactor = settingsXml.GetSettings(0).MrcForegroundFactor;
            _mrcBackgroundFactor = settingsXml.GetSettings(0).MrcBackgroundFactor;
        }
        #endregion Constructor and Private support Functions


        #region APIPublicToOtherSolutions

        /// <summary>
        /// Main method for compressing a single page image (a .bmp or .tif that is uncompressed - provided from calling imgop DLLs)
        /// it will return zero if its bitonal, and JBIG2 was not succesful
        /// it will return 1 if its bitonal, and JBIG2 returns succesful
        /// it will return 2 if its non-bitonal and MRC OK
        /// it will return 3 if its non-bitonal and JBIG2+MRC OK
        /// </summary>
        /// <param name="source">source bitmap .bmp file or .tif file, filename on disk</param>
        /// <returns>
        /// 0 == Compression_None
        /// 1 == Compression_JBIG2
        /// 2 == Compression_MRC
        /// 3 == Compression_MRC_Plus_JBIG2</returns>
        internal int CompressSinglePageImage(string source, string destinationFolder, bool debug)
        {
            // Stays 0 on unknown bit depth, any tool failure, or an exception.
            int retVal = Compression_None;

            try
            {
                int iBitsPerPixel = GetBpp(source);

                //if GetBpp couldn't read it, maybe we'll have better luck with the TIFF page reader.
                if (iBitsPerPixel == -1)
                {
                    iBitsPerPixel = TIFFPageBPP(source, 0);
                }

                //1bpp!  OK we're JBIG2 time!
                if (1 == iBitsPerPixel)
                {
                    // Only the bare file name is passed; ConvertToJBIG2 puts the output in the
                    // input's own folder.
                    if (0 == ConvertToJBIG2(source, Path.GetFileNameWithoutExtension(source) + ".jb2"))
                    {
                        retVal = Compression_JBIG2;
                    }
                }
                //more than 1bpp!  OK we're MRC time!
                else if (1 < iBitsPerPixel)
                {
                    // Mode 25 of welsavexImage.exe: input, text, foreground and background paths,
                    // then the numeric filter settings in this fixed order.
                    string args = "25 \"{0}\" \"{1}\" \"{2}\" \"{3}\" {4} {5} {6} {7} {8} {9} {10} {11} {12} {13} {14} {15}";

                    string aguments = string.Format(CultureInfo.InvariantCulture, args,
                            source,
                            destinationFolder + Path.GetFileNameWithoutExtension(source) + "_text.tif",
                            destinationFolder + Path.GetFileNameWithoutExtension(source) + "_fg.jpg",
                            destinationFolder + Path.GetFileNameWithoutExtension(source) + "_bg.jpg",
                            _mrcForegroundFactor,
                            _mrcBackgroundFactor,
                            _mrcQuality,
                            _filterWidth,
                            _filterHeight,
                            _filterWidthInverted,
                            _filterHeightInverted,
                            _filterPercentage,
                            _filterPercentageInverted,
                            _filterRatio,
                            _filterRatioInverted,
                            _maxBoxes);

                    if(debug)
                        System.Console.WriteLine("mrc\\welsavexImage.exe(" + aguments + ")");

                    if(0 == LaunchProcess(GetApplicationFolder() + @"mrc\welsavexImage.exe", aguments))
                    {
                        // Results in 2 when jbig2enc fails on the text layer, in which case
                        // placement falls back to the TIFF text layer.
                        if (0 == ConvertToJBIG2(destinationFolder + Path.GetFileNameWithoutExtension(source) + "_text.tif", Path.GetFileNameWithoutExtension(source) + "_text.jb2"))
                        {
                            retVal = Compression_MRC_Plus_JBIG2;
                        }
                        else  //no jbig2 for the fg - it was too small to make it worthwhile.
                        {
                            retVal = Compression_MRC;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (debug)
                    System.Console.WriteLine(e.Message);
            }
            
            return retVal;
        }

        internal int CompressTIFFPageImage(string source, int pageNumber, string intermediate, string destination, bool isTrial, bool debug)
        {
            int retVal = ImageCompressor.Compression_Not_Available;

            // Mode 30 extracts one TIFF page to the destination, then the page is compressed like
            // any single page.
            string args = "30 \"{0}\" {1} \"{2}\" \"{3}\" {4} {5}";

            string aguments = String.Format(args, source, pageNumber, intermediate, destination, isTrial ? 1 : 0, debug ? 1 : 0);

            if (debug)
                System.Console.WriteLine("welsavexImage.exe(" + aguments + ")");


            if (0 == LaunchProcess(GetApplicationFolder() + "welsavexImage.exe", aguments))
            {
                retVal = CompressSinglePageImage(destination, Path.GetDirectoryName(destination) + Path.DirectorySeparatorChar, debug);
            }
            return retVal;

        }


        private string GetShortPath(string longPath)
        {
            // Paths whose short form exceeds 256 characters come back empty.
            int buffLen = 256;
            StringBuilder shortPath = new StringBuilder(buffLen);

            int result = GetShortPathName(longPath, shortPath, buffLen);

            // On failure the buffer stays empty, so callers get an empty string.
            if (result == 0 && (_debug & 0x20) > 0)
            {
                Win32Exception errorMsg = new Win32Exception(Marshal.GetLastWin32Error());
                Console.WriteLine(errorMsg.Message);
            }

            return shortPath.ToString();
        }



        /// <summary>
        /// calls the jbig2.exe utility.
        /// </summary>
        /// <param name="input">input file</param>
        /// <param name="outputName">output filename</param>
        /// <returns></returns>
        internal int ConvertToJBIG2(string input, string outputName)
        {
            int iRetval = -1;

            if (File.Exists(input))
            {
                string sInputShort = this.GetShortPath(input);

                //output filename is the same path as _inputShort, but with a new filename
                string sOutputLong = sInputShort.Substring(0, sInputShort.LastIndexOf(Path.DirectorySeparatorChar)) + Path.DirectorySeparatorChar + outputName;

                // Runs through the shell so that jbig2enc's standard output can be redirected into
                // the .jb2 file.
                string args = "-c \"\\\"{0}\\\" {1} \\\"{2}\\\" > \\\"{3}\\\"\"";
                string aguments = String.Format(args, GetShortPath(GetApplicationFolder() + "jbig2enc.exe"), _jbig2EncFlags, sInputShort, sOutputLong);

                int launchStatus = LaunchProcess("/bin/sh", aguments);

                // An exit code of -4 still counts as success, because the output is written before
                // the error occurs.
                if ((-4 == launchStatus) || (0 == launchStatus))  //errors occur after file is created, do a crude check if output file exists
                {
                    if (File.Exists(sOutputLong))
                    {
                        // The return value is 0 only when the output file exists.
                        iRetval = 0;
                    }
                }
                else if (0 != launchStatus)
                {
                    //jbig2.exe unknown error, delete output file.
                    if (File.Exists(sOutputLong))
                    {
                        File.Delete(sOutputLong);
                    }
                    iRetval = launchStatus;
                }

            }
            return iRetval;
        }

        /// <summary>
        /// simple wrapper around a System.Diagnostics.Process
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public int LaunchProcess(string fileName, string args)
        {
            int iRet = 0;
            Process compression = new Process();

            try
            {
                Console.WriteLine("Launching Subprocess");

                compression.StartInfo.FileName = fileName;
                compression.StartInfo.Arguments = args;
                compression.StartInfo.CreateNoWindow = true;


                // Both streams are redirected and drained asynchronously so the child never
                // blocks on a full pipe buffer.
                compression.StartInfo.RedirectStandardOutput = true;
                compression.StartInfo.UseShellExecute = false;

                compression.StartInfo.RedirectStandardError = true;

                compression.Start();

                compression.BeginOutputReadLine();
                compression.BeginErrorReadLine();

                compression.WaitForExit();

                // Returns the child's exit code, or -1 when the process cannot be started.
                if (compression.ExitCode != 0)
                {
                    iRet = compression.ExitCode;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + ":" + e.StackTrace);
                iRet = -1;
            }
            finally
            {
                compression.Dispose();
                compression = null;
            }
            return iRet;
        }

        public string GetApplicationFolder()
        {
            //the codebase is a file:/// uri, so strip the scheme and return the folder it lives in
            string exeLocation = new Uri(System.Reflection.Assembly.GetAssembly(this.GetType()).CodeBase).LocalPath;

            string directory = Path.GetDirectoryName(exeLocation);
            //return location of app
            return directory + Path.DirectorySeparatorChar;
        }

        #endregion APIPublicToOtherSolutions

        #region Property

        internal string SupportedImageToPdfTypes { get { return _supportedImageToPdfTypes; } }

        #endregion Property
    }
}
