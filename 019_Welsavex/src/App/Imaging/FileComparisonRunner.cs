/*
 * Runs as a command-line entry point: it parses key=value arguments into static settings, creates
 * a per-process work folder, then dispatches on an integer mode to compare files, compress one
 * file, compress a name-sorted list of files, or process a document with quality and factor
 * settings. Mode 3 can also pass the result through an external tool and copy that tool's output
 * back over the result file. The static fields carry state from TreatArgs to every later step, so
 * TreatArgs must run first. A finally block deletes matching files next to comparePath and removes
 * the work folder unless IsForced is set.
 */
using System;
using System.Collections;
using System.IO;
using Welsavex.PDF.Compressor;
using Utilities = Welsavex.PDF.Compressor.FileComparer.Utilities;

namespace App.Imaging
{
    internal sealed class FileComparisonRunner
    {
        /// <summary>
        /// Selects the branch in Main: 0 compare, 1 single-file compression (the default), 2
        /// compression of a file list, 3 document processing; any other value only logs a message
        /// and returns 0.
        /// </summary>
        private static int mode = 1;
        private static string inputPath = Utilities.DecodeString(null, 3, 1950338473);
        private static string outputPath = Utilities.DecodeString(null, 8, 1950338466);
        private static string comparePath = Utilities.DecodeString(null, 2, 1950338472);
        /// <summary>
        /// Base work folder: the helper's temp directory, a decoded name and a trailing separator;
        /// CreateTempFolder later appends the process id.
        /// </summary>
        private static string tempFolder = Utilities.ConcatThreeStrings<object, object, object>(FileCompareHelper.GetTempDirectory(381, 340), Utilities.DecodeString(null, 7, 1950338297), Path.DirectorySeparatorChar, 'η', 'Ϡ');
        /// <summary>
        /// When true, exception details are logged, the external tool command line is printed, and
        /// the finally cleanup in Main is skipped.
        /// </summary>
        public static bool IsForced = false;
        private static bool alternateCompression = false;
        public static bool UseRecursion = false;
        public static bool ShowProgress = false;
        public static bool SkipContent = false;
        public static bool ArgumentsParsed = false;
        /// <summary>
        /// These three values have defaults used unless an argument overrides them, and are read
        /// only by mode 3.
        /// </summary>
        private static int mrcQuality = 75;
        private static int mrcForegroundFactor = 3;
        private static int mrcBackgroundFactor = 3;
        /// <summary>
        /// 0 picks the first external tool path in PostProcessOutput; any other value picks the
        /// second.
        /// </summary>
        private static int toolVariant = 1;

        /// <summary>
        /// Exit code is -1 unless a branch sets it: 0 on success, or 1 when mode 3 post-processing
        /// fails. For example, mode 3 with UseRecursion where ProcessDocument succeeds but the tool
        /// exits non-zero gives 1.
        /// </summary>
        private static int Main(string[] args)
        {
            int result = -1;
            bool tempFolderCreated = false;
            try
            {
                try
                {
                    // Parsing comes first because it can change tempFolder, and CreateTempFolder
                    // builds on that value.
                    TreatArgs(args);
                    CreateTempFolder();
                    // Set only after creation succeeds, so a failure while parsing or creating
                    // leaves any existing folder alone in the finally block.
                    tempFolderCreated = true;

                    switch (mode)
                    {
                        case 0:
                            if (FileCompareHelper.CompareFiles(inputPath, outputPath, comparePath, IsForced))
                            {
                                result = 0;
                            }
                            break;
                        case 1:
                            if (CompressionHelper.CompressFile(inputPath, outputPath, tempFolder, alternateCompression, IsForced))
                            {
                                result = 0;
                            }
                            break;
                        case 2:
                            // The list is sorted by name before compression, so output order
                            // follows file names, not the order the list call returned.
                            string[] files = FilesToArray(inputPath);
                            if (CompressionHelper.CompressFiles(files, outputPath, tempFolder, alternateCompression, IsForced))
                            {
                                result = 0;
                            }
                            break;
                        case 3:
                            // A failed ProcessDocument leaves result at -1; the post-processing
                            // check below can still run and set it to 1.
                            if (Watermarker.ProcessDocument(inputPath, outputPath, tempFolder, IsForced, mrcQuality, mrcForegroundFactor, mrcBackgroundFactor))
                            {
                                result = 0;
                            }
                            // Post-processing runs only when UseRecursion is set, even if
                            // ProcessDocument returned false. If PostProcessOutput throws instead,
                            // the catch below keeps whatever result was already set.
                            if (UseRecursion && !PostProcessOutput(outputPath, tempFolder))
                            {
                                PageImageConverter.LogAndDeleteFile(Utilities.DecodeString(null, 3, 1950338416), '?', '\u000E');
                                result = 1;
                            }
                            break;
                        default:
                            PageImageConverter.LogAndDeleteFile(Utilities.DecodeString(null, 5, 1950338398), 'u', 'D');
                            result = 0;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    PageImageConverter.LogAndDeleteFile(Utilities.DecodeString(null, 7, 1950338321), 'ͤ', '͕');
                    if (IsForced)
                    {
                        PageImageConverter.LogAndDeleteFile(PageImageConverter.GetExceptionDetail(ex, 392, 505), 'Θ', 'Ω');
                        PageImageConverter.LogAndDeleteFile(PageImageConverter.GetExceptionDetail(ex, 848, 802), 'ϸ', 'ω');
                    }
                }
            }
            finally
            {
                // When comparePath does not exist and IsForced is off, deletes files in
                // comparePath's directory that match a pattern built from another part of that
                // path plus a decoded suffix.
                if (!FileCompareHelper.IsExistingPath(comparePath, 549, 567) && !IsForced)
                {
                    string directory = Utilities.GetPathPart(comparePath, 'ϰ', 946);
                    string pattern = FileCompareHelper.ConcatStrings(Utilities.GetPathPart(comparePath, 'Ɉ', 523), Utilities.DecodeString(null, 4, 1950338357), 737, 'ʥ');
                    string[] oldFiles = Utilities.GetFilePaths(directory, pattern, 299, 296);
                    for (int index = 0; index < oldFiles.Length; index++)
                    {
                        string file = oldFiles[index];
                        try
                        {
                            // Each delete has its own try so one locked file does not stop the
                            // rest.
                            File.Delete(file);
                        }
                        catch (Exception) { }
                    }
                }
                if (!IsForced && tempFolderCreated && Directory.Exists(tempFolder))
                {
                    // Recursive delete also removes PostProcessOutput's temp file, which lives in
                    // this folder.
                    Directory.Delete(tempFolder, true);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false and leaves outputFile untouched when the tool exits non-zero. On a zero
        /// exit, the tool's temp output replaces outputFile.
        /// </summary>
        private static bool PostProcessOutput(string outputFile, string workFolder)
        {
            FileInfo outputInfo = new FileInfo(outputFile);
            ImageConverter converter = new ImageConverter();

            object[] tempParts = new object[4];
            tempParts[0] = workFolder;
            tempParts[1] = Utilities.DecodeString(null, 6, 1950338519);
            tempParts[2] = FileComparer.GetProcessId(FileComparer.GetProcess(70, '\u0003'), 1022, '·');
            tempParts[3] = Utilities.DecodeString(null, 8, 1950338496);
            // The process id in the name keeps concurrent runs sharing one work folder from
            // writing the same temp file.
            string tempFile = PageImageConverter.ConcatObjects(tempParts, '$', 7);

            string toolPath;
            if (toolVariant == 0)
            {
                toolPath = PageImageConverter.ConcatStrings(Utilities.DecodeString(null, 1, 1950338346), converter.GetAssemblyDirectory(), Utilities.DecodeString(null, 1, 1950338350), 811, 842);
            }
            else
            {
                toolPath = PageImageConverter.ConcatStrings(Utilities.DecodeString(null, 2, 1950338345), converter.GetAssemblyDirectory(), Utilities.DecodeString(null, 8, 1950338505), 831, 862);
            }

            string[] argumentParts = new string[5];
            argumentParts[0] = Utilities.DecodeString(null, 5, 1950338350);
            argumentParts[1] = FileCompareHelper.GetFullName(outputInfo, 455, 'ǯ');
            argumentParts[2] = Utilities.DecodeString(null, 8, 1950338535);
            argumentParts[3] = tempFile;
            argumentParts[4] = Utilities.DecodeString(null, 8, 1950338339);
            // Five parts go into the argument string: decoded separators around the output file's
            // full name and the temp file path.
            string arguments = CompressionHelper.JoinStrings(argumentParts, 498, 'ƣ');

            if (IsForced)
            {
                Console.WriteLine(Utilities.DecodeString(null, 8, 1950338537));
                Console.WriteLine(toolPath + Utilities.DecodeString(null, 8, 1950338441) + arguments);
            }

            if (converter.RunProcess(toolPath, arguments) != 0)
            {
                return false;
            }
            // Overwrite is true because outputFile already exists from ProcessDocument.
            File.Copy(tempFile, outputFile, true);
            return true;
        }

        private static string[] FilesToArray(string inputFilePath)
        {
            string[] files = CompressionHelper.GetFilesList(inputFilePath, 546, 513);
            IComparer comparer = new FileComparer(FileComparer.CompareBy.Name);
            // FileComparer with CompareBy.Name sets the sort key; the array is sorted in place and
            // returned.
            Array.Sort(files, comparer);
            return files;
        }

        /// <summary>
        /// Reads args left to right, splitting each on '='. The first matching key in the else-if
        /// chain wins, and a repeated key overwrites the earlier value. Flag keys ignore any value;
        /// value keys assign only when their MatchesString or inequality test on parts[1] passes.
        /// </summary>
        private static void TreatArgs(string[] args)
        {
            for (int index = 0; index < args.Length; index++)
            {
                string[] parts = FileCompareHelper.SplitString(args[index], new char[] { '=' }, 'Ž', 'ż');

                if (Utilities.MatchesString(parts[0], Utilities.DecodeString(null, 7, 1950338434), 482, 'Ǜ'))
                {
                    if (Utilities.MatchesString(parts[1], Utilities.DecodeString(null, 6, 1950338476), 971, 'ϱ'))
                    {
                        // Mode is parsed with the invariant culture, so digits mean the same on
                        // every locale.
                        mode = PageImageConverter.ParseInt(parts[1], PageImageConverter.GetInvariantCulture('Ƹ', 494), 256, 'Ŝ');
                    }
                }
                else if (Utilities.MatchesString(parts[0], Utilities.DecodeString(null, 3, 1950338476), 128, '¹'))
                {
                    if (Utilities.MatchesString(parts[1], Utilities.DecodeString(null, 5, 1950338479), 270, 'Ĵ'))
                    {
                        inputPath = parts[1];
                    }
                }
                else if (Utilities.MatchesString(parts[0], Utilities.DecodeString(null, 3, 1950338470), 442, 'ƃ'))
                {
                    if (Utilities.MatchesString(parts[1], Utilities.DecodeString(null, 2, 1950338472), 556, 'Ȗ'))
                    {
                        outputPath = parts[1];
                    }
                }
                else if (Utilities.MatchesString(parts[0], Utilities.DecodeString(null, 7, 1950338129), 693, 'ʌ'))
                {
                    if (Utilities.MatchesString(parts[1], Utilities.DecodeString(null, 5, 1950338479), 993, 'ϛ'))
                    {
                        comparePath = parts[1];
                    }
                }
                else if (Utilities.MatchesString(parts[0], Utilities.DecodeString(null, 7, 1950338115), 428, 'ƕ'))
                {
                    if (Utilities.MatchesString(parts[1], Utilities.DecodeString(null, 7, 1950338477), 696, 'ʂ'))
                    {
                        tempFolder = parts[1];
                        // Unless the value matches either of two decoded strings, a decoded suffix
                        // is appended, so the folder later gets the process id under a consistent
                        // base.
                        if (!Utilities.MatchesString(tempFolder, Utilities.DecodeString(null, 7, 1950338161), 241, 'Æ')
                            && !Utilities.MatchesString(tempFolder, Utilities.DecodeString(null, 3, 1950338153), 1023, 'ψ'))
                        {
                            tempFolder = FileCompareHelper.ConcatStrings(tempFolder, Utilities.DecodeString(null, 5, 1950338163), 897, 'υ');
                        }
                    }
                }
                else if (Utilities.MatchesString(parts[0], Utilities.DecodeString(null, 1, 1950338159), 212, 'í'))
                {
                    // These flags are only ever set to true here; leaving a key out keeps the
                    // field's initial false.
                    IsForced = true;
                }
                else if (Utilities.MatchesString(parts[0], Utilities.DecodeString(null, 7, 1950338146), 966, 'Ͽ'))
                {
                    UseRecursion = true;
                }
                else if (Utilities.MatchesString(parts[0], Utilities.DecodeString(null, 0, 1950338077), 775, '̾'))
                {
                    ShowProgress = true;
                }
                else if (Utilities.MatchesString(parts[0], Utilities.DecodeString(null, 8, 1950338099), 67, 'z'))
                {
                    alternateCompression = true;
                }
                else if (Utilities.MatchesString(parts[0], Utilities.DecodeString(null, 7, 1950338101), 59, '\u0002'))
                {
                    SkipContent = true;
                }
                else if (Utilities.MatchesString(parts[0], Utilities.DecodeString(null, 4, 1950338093), 745, 'ː'))
                {
                    if (Utilities.MatchesString(parts[1], Utilities.DecodeString(null, 0, 1950338474), 349, 'ŧ'))
                    {
                        mrcQuality = FileCompareHelper.ParseIntValue(parts[1], 615, 517);
                    }
                }
                else if (Utilities.MatchesString(parts[0], Utilities.DecodeString(null, 2, 1950338083), 112, 'I'))
                {
                    if (Utilities.MatchesString(parts[1], Utilities.DecodeString(null, 0, 1950338474), 560, 'Ȋ'))
                    {
                        // Convert.ToInt32 throws on a non-numeric value; the exception propagates
                        // to Main's catch.
                        mrcForegroundFactor = Convert.ToInt32(parts[1]);
                    }
                }
                else if (parts[0] == Utilities.DecodeString(null, 6, 1950338271))
                {
                    // These last three keys use plain string equality instead of MatchesString.
                    if (parts[1] != Utilities.DecodeString(null, 2, 1950338472))
                    {
                        mrcBackgroundFactor = Convert.ToInt32(parts[1]);
                    }
                }
                else if (parts[0] == Utilities.DecodeString(null, 1, 1950338256))
                {
                    if (parts[1] != Utilities.DecodeString(null, 2, 1950338472))
                    {
                        toolVariant = Convert.ToInt32(parts[1]);
                    }
                }
                else if (parts[0] == Utilities.DecodeString(null, 6, 1950338245))
                {
                    ArgumentsParsed = true;
                }
            }
        }

        /// <summary>
        /// Makes tempFolder unique per process by appending the process id and a separator, so a
        /// base of X/ becomes X/&lt;pid&gt;/.
        /// </summary>
        private static void CreateTempFolder()
        {
            tempFolder = Utilities.ConcatThreeStrings<object, object, object>(tempFolder, FileComparer.GetProcessId(FileComparer.GetProcess(868, '̡'), 300, 'ŕ'), Path.DirectorySeparatorChar, 'ƫ', 'Ǽ');
            if (FileCompareHelper.IsExistingPath(tempFolder, 157, 137))
            {
                try
                {
                    // This non-recursive Delete throws on a non-empty folder, and the error is
                    // swallowed. CreateDirectory then succeeds on the existing folder, so
                    // leftovers from an earlier run with the same id can remain.
                    Directory.Delete(tempFolder);
                }
                catch (Exception) { }
            }
            Directory.CreateDirectory(tempFolder);
        }
    }
}
