/*
 * Command-line entry point that selects one of four jobs by /compressiontype: updating a PDF from
 * a template, one image to PDF, a sorted folder of images to one PDF, or recompressing a PDF with
 * optional PDF/A conversion through an external tool. Options arrive as /name=value pairs and set
 * static fields, some of them public and read elsewhere, such as _allowtext in PdfImageExtractor.
 * Main parses the arguments, creates a per-process temp folder, runs the chosen job and returns 0
 * on success, -1 otherwise, or 1 when PDF/A conversion fails. Unless /debug is given, files named
 * after the template and the temp folder are deleted on exit.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace Welsavex.PDF.Compressor
{
    internal class Program
    {
        /// <summary>
        /// Values accepted by /compressiontype; any other number matches no case and leaves the
        /// exit code at -1.
        /// </summary>
        private const int IRIS_TO_PDF = 0;
        private const int IMAGE_TO_PDF = 1;
        private const int MERGE_IMAGE_TO_PDF = 2;
        private const int COMPRESS_PDF = 3;

        private static int _compressionType = IMAGE_TO_PDF;
        private static string _source = "";
        private static string _destinationPdf = "";
        private static string _sourceTemplate = "";
        /// <summary>
        /// Default temp root; PrepareTempFolder appends the process id to it.
        /// </summary>
        private static string _tempFolder = Path.GetTempPath() + "WelsavexCompress" + Path.DirectorySeparatorChar;
        public static bool _debug = false;
        private static bool _isTrial = false;
        public static bool _pdfa = false;
        public static bool _nojb2 = false;
        public static bool _allowtext = false;
        /// <summary>
        /// Passed unchanged to GenericPdfUpdater.Compress in the compress-PDF path.
        /// </summary>
        private static int _mrcq = 75;
        private static int _mrcf = 3;
        private static int _mrcb = 3;
        private static int _pdfaengine = 1;

        private static int Main(string[] args)
        {
            int exitCode = -1;
            // Set only after the per-process folder exists; if parsing or folder creation throws,
            // finally never deletes the shared root without the process id.
            bool tempFolderReady = false;
            try
            {

                ParseCommandLine(args);
                PrepareTempFolder();
                tempFolderReady = true;

                switch (_compressionType)
                {
                    case IRIS_TO_PDF:
                        if (IrisPdfUpdater.Compress(_source, _destinationPdf, _sourceTemplate, _debug))
                            exitCode = 0;
                        break;

                    case IMAGE_TO_PDF:
                        if (ImageToPdf.CreateCompressedPdfFromImage(_source, _destinationPdf, _tempFolder, _isTrial, _debug))
                            exitCode = 0;
                        break;

                    case MERGE_IMAGE_TO_PDF:
                        string[] files = GetImagesList(_source);

                        if (ImageToPdf.CreateCompressedPdfFromImages(files, _destinationPdf, _tempFolder, _isTrial, _debug))
                            exitCode = 0;
                        break;

                    case COMPRESS_PDF:
                        if (GenericPdfUpdater.Compress(_source, _destinationPdf, _tempFolder, _debug, _mrcq, _mrcf, _mrcb))
                            exitCode = 0;
                        // PDF/A runs even when compression failed, and its result overrides the
                        // exit code: success gives 0 and failure gives 1.
                        if (_pdfa)
                        {
                            if (PDFA(_destinationPdf, _tempFolder))
                            {
                                Console.WriteLine("Compressed PDF/A Compliance Succeeded");
                                exitCode = 0;
                            }
                            else
                            {
                                Console.WriteLine("Compressed PDF/A Compliance Failed");
                                exitCode = 1;
                            }
                        }

                        break;
                }
            }
            catch (Exception exception)
            {
                // Any exception leaves the exit code at -1; the message and stack trace are
                // printed only in debug mode.
                Console.WriteLine("Problem during conversion.");
                if (_debug)
                {
                    Console.WriteLine(exception.Message);
                    Console.WriteLine(exception.StackTrace);
                }
            }
            finally
            {
                // Deletes every file in the template's folder whose name begins with the template
                // file name; for template "C:\w\job", the filter "job*.*" removes "job.pdf" and
                // "job_1.tif" alike.
                if (!string.IsNullOrEmpty(_sourceTemplate) && !_debug)
                {
                    string dirPath = Path.GetDirectoryName(Path.GetFullPath(_sourceTemplate));
                    string filter = Path.GetFileName(_sourceTemplate) + "*.*";

                    string[] deleteFiles = System.IO.Directory.GetFiles(dirPath, filter);

                    foreach (string deleteFile in deleteFiles)
                    {
                        try
                        {
                            File.Delete(deleteFile);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // Removes the per-process folder recursively, with all intermediates.
                if (!_debug && tempFolderReady && Directory.Exists(_tempFolder))
                    Directory.Delete(_tempFolder, true);
            }
            return exitCode;
        }

        /// <summary>
        /// Runs an external PDF/A converter located relative to the application folder: engine 0
        /// uses pdfa.exe and any other value uses pdfa_alt.exe. Output goes to a process-id-named
        /// file in the temp folder and is copied over pdfFile only when the tool exits with 0.
        /// </summary>
        private static bool PDFA(string pdfFile, string _tempFolder)
        {
            FileInfo pdffile = new FileInfo(pdfFile);
            ImageCompressor ic = new ImageCompressor();
            string apppath = "\"" + ic.GetApplicationFolder() + @"..\tj\bin\pdfa.exe" + "\"";
            string outputfile = _tempFolder + Path.DirectorySeparatorChar + "PDFA_" + Process.GetCurrentProcess().Id + ".pdf";
            if (_pdfaengine == 0)
                apppath = "\"" + ic.GetApplicationFolder() + @"..\tj\bin\pdfa.exe" + "\"";
            else
                apppath = "\"" + ic.GetApplicationFolder() + @"..\tj\bin\pdfa_alt.exe" + "\"";

            string parameters = "\"" + pdffile.FullName + "\" \"" + outputfile + "\"";
            if (_debug)
            {
                Console.WriteLine("Performing PDF/A Compliance  ");
                Console.WriteLine(apppath + " " + parameters);
            }

            // The surrounding quotes are trimmed for the launch; the quoted form is only printed.
            int ret = ic.LaunchProcess(apppath.Trim('"'), parameters);
            if (ret == 0)
            {
                File.Copy(outputfile, pdfFile, true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lists the files directly in the folder, not in subfolders, sorted by name; ImageToPdf
        /// later skips unsupported extensions.
        /// </summary>
        private static string[] GetImagesList(string source)
        {
            string[] files = Directory.GetFiles(source);
            System.Collections.IComparer comparer = new FileComparer(FileComparer.CompareBy.Name);
            Array.Sort(files, comparer);
            return files;
        }

        /// <summary>
        /// Options that are not recognized are ignored. A valued option written without '=' throws
        /// when arg[1] is read, and Main catches that as a failed run.
        /// </summary>
        private static void ParseCommandLine(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                // For example, "/source=C:\in\a.png" splits into "/source" and "C:\in\a.png"; a
                // value that itself contains '=' keeps only the part before it.
                string[] arg = args[i].Split('=');

                if (arg[0] == "/compressiontype")
                {
                    if (arg[1] != "")
                        _compressionType = Convert.ToInt32(arg[1], CultureInfo.InvariantCulture);
                }
                else if (arg[0] == "/source")
                {
                    if (arg[1] != "")
                        _source = arg[1];
                }
                else if (arg[0] == "/destination")
                {
                    if (arg[1] != "")
                        _destinationPdf = arg[1];
                }
                else if (arg[0] == "/sourcetemplate")
                {
                    if (arg[1] != "")
                        _sourceTemplate = arg[1];
                }
                else if (arg[0] == "/tempfolder")
                {
                    if (arg[1] != "")
                    {
                        _tempFolder = arg[1];
                        // Ensures a trailing separator, because file names are appended to the
                        // folder by plain concatenation elsewhere.
                        if (!_tempFolder.EndsWith(@"\") && !_tempFolder.EndsWith("/"))
                            _tempFolder += @"\";
                    }
                }
                else if (arg[0] == "/debug")
                {
                    _debug = true;
                }
                else if (arg[0] == "/pdfa")
                {
                    _pdfa = true;
                }
                else if (arg[0] == "/trial")
                {
                    _isTrial = true;
                }
                else if (arg[0] == "/nojb2")
                {
                    _nojb2 = true;
                }
                else if (arg[0] == "/mrcq")
                {
                    if (arg[1] != "")
                        _mrcq = Convert.ToInt32(arg[1]);
                }
                else if (arg[0] == "/mrcf")
                {
                    if (arg[1] != "")
                        _mrcf = Convert.ToInt32(arg[1]);
                }
                else if (arg[0] == "/mrcb")
                {
                    if (arg[1] != "")
                        _mrcb = Convert.ToInt32(arg[1]);
                }
                else if (arg[0] == "/pdfaengine")
                {
                    if (arg[1] != "")
                        _pdfaengine = Convert.ToInt32(arg[1]);
                }
                else if (arg[0] == "/allowtext")
                {
                    _allowtext = true;
                }
            }
        }

        private static void PrepareTempFolder()
        {
            // For example, root "C:\tmp\" and process 4120 give "C:\tmp\4120\". Directory.Delete
            // without recursion removes only an empty folder, a failure is ignored, and
            // CreateDirectory succeeds when the folder already exists.
            _tempFolder = _tempFolder + Process.GetCurrentProcess().Id + Path.DirectorySeparatorChar;
            if (Directory.Exists(_tempFolder))
            {
                try
                {
                    Directory.Delete(_tempFolder);
                }
                catch (Exception) { }
            }
            Directory.CreateDirectory(_tempFolder);
        }
    }
}
