/*
 * Converts an image file into an encoded output by running external command-line tools and a
 * native image library. The constructor gives each tuning field a literal value and then replaces
 * it from a settings Parser read from beside the assembly, so every later call uses the configured
 * values. ConvertFile runs one tool and, only if it exits with 0, hands the file to ConvertImage.
 * ConvertImage picks a path from the image's bit depth: one-bit images go straight to
 * PrepareOutputFile, while deeper images first go through a second tool whose first output is then
 * passed to PrepareOutputFile. Every external step runs through RunProcess, which waits for the
 * tool and reports its exit code.
 */
namespace App.Imaging
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using Welsavex.PDF.Compressor;
    using Welsavex.Shared.Settings;

    internal sealed class ImageConverter
    {
        /// <summary>
        /// Returns the bit depth of an image file; ConvertImage treats -1 as failure and then asks
        /// TiffPageBpp for page 0 instead.
        /// </summary>
        [DllImport("welsaveximage.dll", EntryPoint="GetBpp")]
        private static extern int GetBpp(string fileName);

        [DllImport("kernel32.dll", EntryPoint="GetShortPathName", CharSet=CharSet.Auto)]
        public static extern int GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string lpszShortPath, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder shortPath, int cchBuffer);

        [DllImport("welsaveximage.dll", EntryPoint="TIFFPageBPP")]
        private static extern int TiffPageBpp(string fileName, int PageNo);

        /// <summary>
        /// Passed as the second argument of the command built in PrepareOutputFile; it is set from
        /// the Jbig2EncFlags setting.
        /// </summary>
        private string jbig2Flags;

        /// <summary>
        /// The foreground and background factors and the quality default to 3, 3 and 75, are
        /// replaced from settings, and go into the deeper-image command in ConvertImage.
        /// </summary>
        public int MrcForegroundFactor;

        public int MrcBackgroundFactor;

        public int MrcQuality;

        private int maskLevel;

        private int boxSize;

        /// <summary>
        /// Holds the numeric parameters for the deeper-image command and the supported-types label
        /// returned by SupportedTypes.
        /// </summary>
        private FileComparer.PageMetrics metrics;

        /// <summary>
        /// Every literal assigned here is overwritten further down from the parser, and boxSize
        /// keeps its default of 0 until then, so a failing parser call makes the constructor throw
        /// rather than fall back.
        /// </summary>
        internal ImageConverter()
        {
            jbig2Flags = FileComparer.Utilities.DecodeString(null, 0, 1950338474);
            MrcForegroundFactor = 3;
            MrcBackgroundFactor = 3;
            MrcQuality = 75;
            metrics.PrimaryIndex = 130;
            metrics.ResultIndex = 130;
            metrics.Length = 40;
            maskLevel = 40;
            metrics.Scale = 1d;
            metrics.Angle = 0.95f;
            metrics.Extent = 0.6f;
            metrics.Threshold = 0.5;
            metrics.Flags = 50;
            metrics.Label = FileComparer.Utilities.DecodeString(null, 7, 1950338477);

            // The settings source is a file whose name is joined onto GetAssemblyDirectory, which
            // already ends in a separator.
            Parser parser = new Parser(FileCompareHelper.ConcatStrings<string, string>(GetAssemblyDirectory(), FileComparer.Utilities.DecodeString(null, 8, 1950337408), 481, 'ƥ'));
            metrics.PrimaryIndex = FileComparer.GetTextLayerFilter<PreProcessing>(CompressionHelper.Y<Parser>(parser, 0, 790, 866), '\u0303', 883);
            metrics.ResultIndex = FileComparer.GetTextLayerFilter<PreProcessing>(CompressionHelper.Y<Parser>(parser, 0, 499, 391), 'Ȯ', 607);
            maskLevel = FileComparer.GetTextLayerFilter<PreProcessing>(CompressionHelper.Y<Parser>(parser, 0, 788, 864), '\u0016', 100);
            metrics.Length = FileComparer.GetTextLayerFilter<PreProcessing>(CompressionHelper.Y<Parser>(parser, 0, 15, 123), 'Ϩ', 923);
            metrics.Scale = CompressionHelper.R<PreProcessing>(CompressionHelper.Y<Parser>(parser, 0, 431, 475), '\u001E', 122);
            metrics.Angle = CompressionHelper.R<PreProcessing>(CompressionHelper.Y<Parser>(parser, 0, 582, 562), 'π', 933);
            metrics.Extent = CompressionHelper.R<PreProcessing>(CompressionHelper.Y<Parser>(parser, 0, 781, 889), 'Ň', 289);
            metrics.Threshold = CompressionHelper.R<PreProcessing>(CompressionHelper.Y<Parser>(parser, 0, 980, 928), 'ş', 312);
            // GetSettings(0) is called once per value, so each of these fields reads the same
            // settings entry.
            metrics.Flags = parser.GetSettings(0).GrayscaleQuality;
            jbig2Flags = parser.GetSettings(0).Jbig2EncFlags;
            boxSize = parser.GetSettings(0).BoxSize;
            metrics.Label = parser.ImageToPdfSupportedTypes;
            MrcQuality = parser.GetSettings(0).MrcQuality;
            MrcForegroundFactor = parser.GetSettings(0).MrcForegroundFactor;
            MrcBackgroundFactor = parser.GetSettings(0).MrcBackgroundFactor;
        }

        /// <summary>
        /// Returns -1 when the first tool exits with a non-zero code, otherwise whatever
        /// ConvertImage returns (0 to 3). The two flags are passed to the format as 1 or 0.
        /// </summary>
        internal int ConvertFile(string exeLoc, int type, string options, string filePath, bool enableOption, bool debugEnabled)
        {
            int result = -1;
            string format = FileComparer.Utilities.DecodeString(null, 1, 1950337470);
            object[] args = new object[] {
                    exeLoc,
                    type,
                    options,
                    filePath,
                    enableOption ? 1 : 0,
                    debugEnabled ? 1 : 0};
            string command = CompressionHelper.FormatString<string>(format, args, 249, 229);
            if (debugEnabled)
                PageImageConverter.LogAndDeleteFile<string>(PageImageConverter.ConcatStrings<string, string, string>(FileComparer.Utilities.DecodeString(null, 4, 1950337112), command, FileComparer.Utilities.DecodeString(null, 8, 1950338200), 145, 240), 'À', 'ñ');
            // A non-zero exit code, including -1 from a failed start, stops the conversion here.
            if (this.RunProcess(FileCompareHelper.ConcatStrings<string, string>(this.GetAssemblyDirectory(), FileComparer.Utilities.DecodeString(null, 1, 1950337092), 684, '˨'), command) != 0)
                return result;
            // The output directory gets a trailing separator because ConvertImage joins file names
            // directly onto it.
            result = this.ConvertImage(filePath, Path.GetDirectoryName(filePath) + Path.DirectorySeparatorChar, debugEnabled);
            return result;
        }

        /// <summary>
        /// Returns 0 when nothing was produced, when the bit depth is 0 or negative, or when an
        /// exception occurs, which is only printed in debug mode. It returns 1 for an encoded
        /// one-bit image, 3 when both deeper-image steps succeed, and 2 when the tool succeeds but
        /// PrepareOutputFile does not.
        /// </summary>
        internal int ConvertImage(string filename, string outputDir, bool debugEnabled)
        {
            int number = 0;
            try
            {
                int bpp = GetBpp(filename);
                if (bpp == -1)
                    bpp = TiffPageBpp(filename, 0);

                if (bpp == 1)
                {
                    // A one-bit image needs no splitting and is encoded directly, with the output
                    // name built from a part of the input path plus a suffix.
                    if (this.PrepareOutputFile(filename, FileCompareHelper.ConcatStrings<string, string>(FileComparer.Utilities.GetPathPart<string>(filename, 'p', 54), FileComparer.Utilities.DecodeString(null, 5, 1950338842), 206, '\u008A')) == 0)
                        number = 1;
                }
                else if (bpp > 1)
                {
                    // The format string picks arguments by position, so this array's order (three
                    // output paths, then the factors, the quality, the metrics values and boxSize,
                    // sixteen items in all) must match its placeholders.
                    string command = CompressionHelper.FormatString<string>(FileComparer.Utilities.DecodeString(null, 1, 1950337134), new object[] {
                                filename,
                                PageImageConverter.ConcatStrings<string, string, string>(outputDir, FileComparer.Utilities.GetPathPart<string>(filename, 'Ğ', 344), FileComparer.Utilities.DecodeString(null, 2, 1950338941), 573, 604),
                                PageImageConverter.ConcatStrings<string, string, string>(outputDir, FileComparer.Utilities.GetPathPart<string>(filename, '˭', 683), FileComparer.Utilities.DecodeString(null, 7, 1950338924), 495, 398),
                                PageImageConverter.ConcatStrings<string, string, string>(outputDir, FileComparer.Utilities.GetPathPart<string>(filename, 'ΐ', 982), FileComparer.Utilities.DecodeString(null, 0, 1950338913), 1012, 917),
                                this.MrcForegroundFactor,
                                this.MrcBackgroundFactor,
                                this.MrcQuality,
                                this.metrics.PrimaryIndex,
                                this.metrics.ResultIndex,
                                this.metrics.Length,
                                this.maskLevel,
                                this.metrics.Extent,
                                this.metrics.Threshold,
                                this.metrics.Scale,
                                this.metrics.Angle,
                                this.boxSize
                            }, 256, 284);
                    if (debugEnabled)
                        PageImageConverter.LogAndDeleteFile<string>(PageImageConverter.ConcatStrings<string, string, string>(FileComparer.Utilities.DecodeString(null, 5, 1950337241), command, FileComparer.Utilities.DecodeString(null, 2, 1950338194), 853, 820), '˸', 'ˉ');
                    if (this.RunProcess(FileCompareHelper.ConcatStrings<string, string>(this.GetAssemblyDirectory(), FileComparer.Utilities.DecodeString(null, 6, 1950337279), 1000, 'ά'), command) == 0)
                    {
                        // The input here is the first of the three paths given to the tool,
                        // rebuilt the same way. For "C:\in\scan.png" with outputDir "C:\in\", it
                        // is "C:\in\scan" plus the first suffix.
                        if (this.PrepareOutputFile(outputDir + Path.GetFileNameWithoutExtension(filename) + FileComparer.Utilities.DecodeString(null, 2, 1950338941), Path.GetFileNameWithoutExtension(filename) + FileComparer.Utilities.DecodeString(null, 5, 1950338837)) == 0)
                            number = 3;
                        else
                            number = 2;
                    }
                }
            }
            catch (Exception ex)
            {
                if (debugEnabled)
                    Console.WriteLine(ex.Message);
            }
            return number;
        }

        /// <summary>
        /// Uses a 256-character buffer. When GetShortPathName returns 0, the Win32 error is printed
        /// and the method still returns whatever the buffer holds.
        /// </summary>
        private string GetShortPath(string sPath)
        {
            int numChars = 256;
            StringBuilder ShortNameStringBuilder = new StringBuilder(numChars);
            int dwLength = GetShortPathName(sPath, ShortNameStringBuilder, numChars);
            if (dwLength == 0)
            {
                Exception ex = new Win32Exception(PageImageConverter.GetLastWin32Error(441, 441));
                Console.WriteLine(PageImageConverter.GetExceptionDetail<Exception>(ex, 31, 110));
            }
            return ShortNameStringBuilder.ToString();
        }

        /// <summary>
        /// Returns 0 on success, and also when the tool exits with -4. Any other non-zero exit code
        /// is returned as is, after a partly written output file is deleted.
        /// </summary>
        internal int PrepareOutputFile(string inputFile, string outputName)
        {
            int result = 0;
            // A missing input returns -1, so callers do not treat an absent file as encoded.
            if (!FileCompareHelper.IsExistingPath<string>(inputFile, 564, 551))
                return -1;

            string shortInput = this.GetShortPath(inputFile);
            // The output goes into the same directory as the short input path: the text before its
            // last backslash, a separator, then outputName. For "C:\DOCS~1\scan.png" that is
            // "C:\DOCS~1\" plus outputName.
            string outputFile = FileComparer.Utilities.ConcatThreeStrings<object, object, object>(CompressionHelper.SubstringOf<string>(shortInput, 0, FileComparer.Utilities.LastIndexOfChar<string>(shortInput, '\\', 311, 'Ā'), 649, 673), Path.DirectorySeparatorChar, outputName, 'Ɵ', 'ǈ');
            // The tool path is also shortened, and its position first in this array must match the
            // format string.
            object[] args = new object[] {
                    this.GetShortPath(FileCompareHelper.ConcatStrings<string, string>(this.GetAssemblyDirectory(), FileComparer.Utilities.DecodeString(null, 2, 1950337154), 403, 'Ǘ')),
                    this.jbig2Flags,
                    shortInput,
                    outputFile};
            string command = CompressionHelper.FormatString<string>(FileComparer.Utilities.DecodeString(null, 1, 1950337254), args, 140, 144);
            FileCompareHelper.LogMessage<string, object>(FileComparer.Utilities.DecodeString(null, 3, 1950337202), command, 214, 187);
            int exitCode = this.RunProcess(FileComparer.Utilities.DecodeString(null, 2, 1950337886), command);
            if (exitCode != 0 && exitCode != -4)
            {
                if (File.Exists(outputFile))
                    File.Delete(outputFile);
                result = exitCode;
            }
            return result;
        }

        /// <summary>
        /// Returns 0 on a zero exit code, the tool's own code when it is non-zero, and -1 if
        /// starting or waiting throws. The Process is disposed in every case.
        /// </summary>
        public int RunProcess(string fileName, string arguments)
        {
            int exitCode = 0;
            Process process = new Process();
            try
            {
                PageImageConverter.LogAndDeleteFile<string>(FileComparer.Utilities.DecodeString(null, 5, 1950337871), '˕', 'ˤ');
                // The start info is filled in through helper calls before Start, and the check at
                // the output read depends on what they set.
                PageImageConverter.MM<ProcessStartInfo, string>(PageImageConverter.GetStartInfo<Process>(process, 574, 520), fileName, 963, 'Φ');
                PageImageConverter.MM<ProcessStartInfo, string>(PageImageConverter.GetStartInfo<Process>(process, 998, 976), arguments, 794, 'ͼ');
                CompressionHelper.QN<ProcessStartInfo>(PageImageConverter.GetStartInfo<Process>(process, 998, 976), true, 476, 'ƨ');
                CompressionHelper.QN<ProcessStartInfo>(PageImageConverter.GetStartInfo<Process>(process, 407, 417), true, 205, '¸');
                CompressionHelper.QN<ProcessStartInfo>(PageImageConverter.GetStartInfo<Process>(process, 342, 352), false, 312, 'Ŏ');
                // Standard error is redirected and drained asynchronously, so a tool that writes a
                // lot to it does not block while WaitForExit waits.
                PageImageConverter.GetStartInfo<Process>(process, 454, 496).RedirectStandardError = true;
                process.Start();
                process.BeginErrorReadLine();
                // BeginOutputReadLine throws unless standard output was redirected, so it is only
                // called when the settings above enabled that.
                if (process.StartInfo.RedirectStandardOutput)
                    process.BeginOutputReadLine();
                // The exit code is read only after WaitForExit, because ExitCode is not available
                // while the process is still running.
                process.WaitForExit();
                if (process.ExitCode != 0)
                    exitCode = process.ExitCode;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + FileComparer.Utilities.DecodeString(null, 1, 1950337906) + ex.StackTrace);
                exitCode = -1;
            }
            finally
            {
                process.Dispose();
            }
            return exitCode;
        }

        /// <summary>
        /// Takes the code base of the assembly that holds this type, finds a marker in it and drops
        /// the eight characters starting there, keeping the rest as a file path. It returns that
        /// path's directory with a trailing separator, which every caller relies on when joining
        /// file names.
        /// </summary>
        public string GetAssemblyDirectory()
        {
            string codeBase = FileCompareHelper.GetAssemblyCodeBase<Assembly>(CompressionHelper.GetAssemblyOf<Type>(FileComparer.GetObjectType<object>(this, 'M', ':'), '\u031F', '\u0356'), 489, 'Ǫ');
            codeBase = FileComparer.Utilities.GetPathPart<string>(codeBase, 'ǐ', 404);
            string path = codeBase.Substring(FileCompareHelper.IndexOfSubstring<string, string>(codeBase, FileComparer.Utilities.DecodeString(null, 5, 1950337906), 'Ľ', 261) + 8);
            path = Path.GetDirectoryName(path);
            return path + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Returns the label loaded from the ImageToPdfSupportedTypes setting in the constructor.
        /// </summary>
        internal string SupportedTypes()
        {
            return this.metrics.Label;
        }
    }
}
