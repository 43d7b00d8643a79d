/*
 * Turns one image file or a list of image files into a single PDF through a PdfImageWriter. An
 * ImageConverter, kept in a shared static field, breaks each input into intermediate files inside
 * a temp folder. CompressFile and CompressFiles create the writer and a fresh converter, then pass
 * each input that passes a supported-type check to ProcessFile. ProcessFile sends inputs that
 * match either of two path checks to CompressTiffPages, which converts them page by page using a
 * page count and bit depth read through native exports. Every other input can first be re-saved as
 * a JPEG with a Graphics created on it, and is then converted whole. Unless keepTempFiles is set,
 * each input's intermediate files are deleted after it is appended, and the rest of the class is
 * thin generic wrappers over iTextSharp, System.Drawing, file and settings calls.
 */
using System;
using System.IO;
using Welsavex.PDF.Compressor;

namespace App.Imaging
{
  internal static partial class CompressionHelper
  {
    /// <summary>
    /// Both CompressFile and CompressFiles replace this with a new ImageConverter before any
    /// ProcessFile call, so ProcessFile and CompressTiffPages always see the converter created by
    /// the current entry call.
    /// </summary>
    private static ImageConverter converter;
    /// <summary>
    /// CompressTiffPages loops over page indexes from 0 up to this count, so a count of zero or
    /// below appends nothing and leaves its result true.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("welsaveximage.dll", EntryPoint = "TIFFPages")]
    private static extern int GetTiffPageCount(string fileName);
    /// <summary>
    /// CompressTiffPages only checks whether this value is exactly 1 for the page, which decides
    /// which of two extensions its files get.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("welsaveximage.dll", EntryPoint = "TIFFPageBPP")]
    private static extern int GetTiffBitsPerPixel(string fileName, int page);

    /// <summary>
    /// Writes straight into outputFile. The writer is closed on every path, so an input that fails
    /// the type check still leaves a closed output and a true result. Only a processing failure
    /// deletes the output.
    /// </summary>
    internal static bool CompressFile(string inputFile, string outputFile, string tempFolder, bool stampImages, bool keepTempFiles)
    {
      bool success = true;
      PdfImageWriter writer = new PdfImageWriter(outputFile);
      converter = new ImageConverter();
      // The input is processed only when this comparison against the converter's SupportedTypes()
      // matches. Otherwise success stays true and nothing is appended.
      if (FileComparer.Utilities.MatchesString<string, string>(FileComparer.Utilities.GetPathPart<string>(converter.SupportedTypes(), 'Ɉ', 524), FileComparer.Utilities.GetPathPart<string>(FileComparer.Utilities.GetPathPart<string>(inputFile, 'Ο', 986), 'Q', 21), 9, '?'))
        success = ProcessFile(inputFile, tempFolder, stampImages, keepTempFiles, writer);
      writer.Close();
      if (!success && File.Exists(outputFile))
        File.Delete(outputFile);
      return success;
    }

    /// <summary>
    /// Builds the combined PDF inside tempFolder first and copies it to outputFile only when every
    /// processed input succeeded.
    /// </summary>
    internal static bool CompressFiles(string[] inputFiles, string outputFile, string tempFolder, bool stampImages, bool keepTempFiles)
    {
      bool success = true;
      // The same writer is passed to every ProcessFile call, so pages appear in the output in the
      // order of inputFiles.
      PdfImageWriter writer = new PdfImageWriter(FileCompareHelper.ConcatStrings<string, string>(tempFolder, FileComparer.Utilities.GetPathPart<string>(outputFile, '4', 119), 893, '̹'));
      converter = new ImageConverter();
      // A failing file clears success, so the returned result reflects all processed files, not
      // only the last one.
      for (int index = 0; index < inputFiles.Length; index++)
      {
        string file = inputFiles[index];
        if (FileComparer.Utilities.MatchesString<string, string>(FileComparer.Utilities.GetPathPart<string>(converter.SupportedTypes(), '\\', 24), FileComparer.Utilities.GetPathPart<string>(FileComparer.Utilities.GetPathPart<string>(file, '˥', 672), '̢', 870), 535, 'ȡ'))
          success = ProcessFile(file, tempFolder, stampImages, keepTempFiles, writer) && success;
      }
      writer.Close();
      // On failure the temporary PDF is never copied, and the method returns before reaching the
      // copy.
      if (!success)
      {
        if (File.Exists(FileCompareHelper.ConcatStrings<string, string>(tempFolder, FileComparer.Utilities.GetPathPart<string>(outputFile, 'Ų', 305), 424, 'Ǭ')))
          File.Delete(outputFile);
        return success;
      }
      // The source path is built by plain concatenation with no separator, so tempFolder must
      // already end with one. Passing true overwrites an existing outputFile.
      File.Copy(tempFolder + Path.GetFileName(outputFile), outputFile, true);
      // The copy has already succeeded at this point, so an error while removing the temporary PDF
      // is ignored and does not change the result.
      try
      {
        if (!keepTempFiles)
          File.Delete(tempFolder + Path.GetFileName(outputFile));
      }
      catch (Exception)
      {
      }
      return success;
    }

    /// <summary>
    /// Appends the pages of one input to the shared writer and removes its intermediate files,
    /// returning false only when the page-by-page branch fails.
    /// </summary>
    private static bool ProcessFile(string inputFile, string tempFolder, bool stampImages, bool keepTempFiles, PdfImageWriter writer)
    {
      // Starts false and is set by the TIFF branch from its result, or set to true once the
      // non-TIFF path has appended.
      bool success = false;
      if (FileComparer.Utilities.MatchesString<string, string>(FileComparer.Utilities.GetPathPart<string>(inputFile, 'ǋ', 399), FileComparer.Utilities.DecodeString(null, 6, 1950338178), 706, '˵')
        || FileComparer.Utilities.MatchesString<string, string>(FileComparer.Utilities.GetPathPart<string>(inputFile, '̈', 844), FileComparer.Utilities.DecodeString(null, 4, 1950337405), 408, 'Ư'))
      {
        success = CompressTiffPages(inputFile, converter, tempFolder, stampImages, keepTempFiles, writer);
      }
      else
      {
        // When stamping, the bitmap is drawn on through a Graphics and saved as a new JPEG in
        // tempFolder at quality 75. Both using blocks dispose the Graphics and Bitmap even if
        // saving throws.
        if (stampImages)
        {
          using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(inputFile))
          {
            using (System.Drawing.Graphics graphics = FileComparer.CreateGraphics<System.Drawing.Image>(bitmap, 975, 963))
            {
              N<System.Drawing.Brush, string, System.Drawing.Font, System.Drawing.Graphics>(graphics, FileComparer.Utilities.DecodeString(null, 7, 1950337398), new System.Drawing.Font(FileComparer.Utilities.DecodeString(null, 5, 1950337317), 12f), PageImageConverter.GetBlackBrush('˺', 700), new System.Drawing.PointF(0f, 0f), 3, 76);
              // Reassigning inputFile means the conversion, the appended paths and the cleanup
              // below all use the stamped copy's name instead of the original file.
              inputFile = PageImageConverter.ConcatStrings<string, string, string>(tempFolder, FileComparer.Utilities.GetPathPart<string>(inputFile, 'ǫ', 429), FileComparer.Utilities.DecodeString(null, 1, 1950337502), 139, 234);
              SaveJpeg(inputFile, bitmap, 75L);
            }
          }
        }
        // The converter's return code chooses how many intermediate files are appended: one for 1,
        // three for 2 and 3. Any other code appends nothing, yet success is still set to true
        // below.
        switch (converter.ConvertImage(inputFile, tempFolder, keepTempFiles))
        {
          case 1:
            // Each intermediate path is tempFolder plus a directory separator, a part of the input
            // path and a suffix. The same pattern is used in the other cases.
            writer.AppendImage(inputFile, PageImageConverter.ConcatObjects(new object[] { tempFolder, Path.DirectorySeparatorChar, FileComparer.Utilities.GetPathPart<string>(inputFile, '_', 25), FileComparer.Utilities.DecodeString(null, 7, 1950338840) }, 'Ϡ', 963));
            break;
          case 2:
            writer.AppendImages(inputFile,
              PageImageConverter.ConcatObjects(new object[] { tempFolder, Path.DirectorySeparatorChar, FileComparer.Utilities.GetPathPart<string>(inputFile, '\u0014', 82), FileComparer.Utilities.DecodeString(null, 2, 1950338941) }, 'ϳ', 976),
              PageImageConverter.ConcatObjects(new object[] { tempFolder, Path.DirectorySeparatorChar, FileComparer.Utilities.GetPathPart<string>(inputFile, 'Ι', 991), FileComparer.Utilities.DecodeString(null, 7, 1950338924) }, '͜', 895),
              PageImageConverter.ConcatObjects(new object[] { tempFolder, Path.DirectorySeparatorChar, FileComparer.Utilities.GetPathPart<string>(inputFile, 'Ƒ', 471), FileComparer.Utilities.DecodeString(null, 3, 1950338914) }, 'ª', 137));
            break;
          case 3:
            // Unlike case 2, two of these paths are built from the input's file name without its
            // extension.
            writer.AppendImages(inputFile,
              PageImageConverter.ConcatObjects(new object[] { tempFolder, Path.DirectorySeparatorChar, FileComparer.Utilities.GetPathPart<string>(inputFile, 'Ü', 154), FileComparer.Utilities.DecodeString(null, 5, 1950338837) }, '\u0383', 928),
              string.Concat(new object[] { tempFolder, Path.DirectorySeparatorChar, Path.GetFileNameWithoutExtension(inputFile), FileComparer.Utilities.DecodeString(null, 8, 1950338915) }),
              string.Concat(new object[] { tempFolder, Path.DirectorySeparatorChar, Path.GetFileNameWithoutExtension(inputFile), FileComparer.Utilities.DecodeString(null, 0, 1950338913) }));
            break;
        }
        success = true;
      }
      // The cleanup base is tempFolder, a separator and the input's name without its extension.
      // DeleteTemporaryFiles adds each suffix to it.
      if (!keepTempFiles)
        DeleteTemporaryFiles(string.Concat((object) tempFolder, (object) Path.DirectorySeparatorChar, (object) Path.GetFileNameWithoutExtension(inputFile)));
      return success;
    }

    /// <summary>
    /// Saves the bitmap with the encoder that GetEncoderInfo finds, passing quality as a long
    /// because the Quality encoder parameter takes a long value. If no matching encoder is
    /// installed, it returns without writing any file.
    /// </summary>
    private static void SaveJpeg(string fileName, System.Drawing.Bitmap bitmap, long quality)
    {
      System.Drawing.Imaging.EncoderParameter qualityParameter = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
      System.Drawing.Imaging.ImageCodecInfo codec = GetEncoderInfo(FileComparer.Utilities.DecodeString(null, 8, 1950337496));
      if (codec == null)
        return;
      System.Drawing.Imaging.EncoderParameters parameters = new System.Drawing.Imaging.EncoderParameters(1);
      U<System.Drawing.Imaging.EncoderParameters>(parameters, '¶', 208)[0] = qualityParameter;
      bitmap.Save(fileName, codec, parameters);
    }

    /// <summary>
    /// Scans the installed encoders in order and returns the first one whose value matches
    /// mimeType, or null if none match.
    /// </summary>
    private static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(string mimeType)
    {
      System.Drawing.Imaging.ImageCodecInfo[] encoders = GetImageEncoders('˔', 642);
      for (int index = 0; index < encoders.Length; index++)
      {
        if (FileComparer.Utilities.MatchesString<string, string>(FileComparer.M<System.Drawing.Imaging.ImageCodecInfo>(encoders[index], 1017, 948), mimeType, 293, 'Ĝ'))
          return encoders[index];
      }
      return null;
    }

    /// <summary>
    /// Converts each page of a multi-page input and appends its files. Names are tempFolder
    /// followed directly by the page number and a suffix, so page 2 gives tempFolder + "2" +
    /// suffix.
    /// </summary>
    private static bool CompressTiffPages(string inputFile, ImageConverter imageConverter, string tempFolder, bool stampImages, bool keepTempFiles, PdfImageWriter writer)
    {
      bool success = true;
      int pageCount = GetTiffPageCount(inputFile);
      for (int page = 0; page < pageCount; page++)
      {
        string extension;
        if (GetTiffBitsPerPixel(inputFile, page) == 1)
          extension = FileComparer.Utilities.DecodeString(null, 4, 1950338176);
        else
          extension = FileComparer.Utilities.DecodeString(null, 5, 1950337498);
        // The page is converted into two target paths built from tempFolder and the page index,
        // one ending in a fixed suffix and the other in the extension chosen above.
        int result = imageConverter.ConvertFile(inputFile, page, FileComparer.Utilities.ConcatThreeStrings<object, object, object>(tempFolder, page, FileComparer.Utilities.DecodeString(null, 7, 1950339063), 'ˮ', 'ʹ'), FileComparer.Utilities.ConcatThreeStrings<object, object, object>(tempFolder, page, extension, 'Ɏ', 'ș'), stampImages, keepTempFiles);
        // A negative result stops the whole input. The console message shows the page number
        // counted from 1, so a failure at index 0 reports 1. Pages appended before the failure
        // stay in the writer.
        if (result <= -1)
        {
          Console.WriteLine(string.Concat((object) FileComparer.Utilities.DecodeString(null, 4, 1950337479), (object) (page + 1)));
          success = false;
          break;
        }
        // Results 0 to 3 choose which files are appended, and a result above 3 appends nothing and
        // moves on to the next page.
        switch (result)
        {
          case 0:
            // For result 0, the same extension-based path is passed as both arguments.
            writer.AppendImage(FileComparer.Utilities.ConcatThreeStrings<object, object, object>(tempFolder, page, extension, '˲', 'ʥ'), FileComparer.Utilities.ConcatThreeStrings<object, object, object>(tempFolder, page, extension, '¯', 'ø'));
            break;
          case 1:
            writer.AppendImage(FileComparer.Utilities.ConcatThreeStrings<object, object, object>(tempFolder, page, extension, 'ʳ', 'ˤ'), FileComparer.Utilities.ConcatThreeStrings<object, object, object>(tempFolder, page, FileComparer.Utilities.DecodeString(null, 6, 1950338841), 'ũ', 'ľ'));
            break;
          case 2:
            writer.AppendImages(
              FileComparer.Utilities.ConcatThreeStrings<object, object, object>(tempFolder, page, FileComparer.Utilities.DecodeString(null, 3, 1950338940), '\u034F', '̘'),
              FileComparer.Utilities.ConcatThreeStrings<object, object, object>(tempFolder, page, FileComparer.Utilities.DecodeString(null, 4, 1950338939), 'ɰ', 'ȧ'),
              FileComparer.Utilities.ConcatThreeStrings<object, object, object>(tempFolder, page, FileComparer.Utilities.DecodeString(null, 7, 1950338924), 'ü', '«'),
              FileComparer.Utilities.ConcatThreeStrings<object, object, object>(tempFolder, page, FileComparer.Utilities.DecodeString(null, 5, 1950338916), 'Ċ', 'ŝ'));
            break;
          case 3:
            writer.AppendImages(
              FileComparer.Utilities.ConcatThreeStrings<object, object, object>(tempFolder, page, FileComparer.Utilities.DecodeString(null, 3, 1950338940), '\u0098', 'Ï'),
              FileComparer.Utilities.ConcatThreeStrings<object, object, object>(tempFolder, page, FileComparer.Utilities.DecodeString(null, 3, 1950338835), '˗', 'ʀ'),
              string.Concat((object) tempFolder, (object) page, (object) FileComparer.Utilities.DecodeString(null, 2, 1950338921)),
              string.Concat((object) tempFolder, (object) page, (object) FileComparer.Utilities.DecodeString(null, 7, 1950338918)));
            break;
        }
      }
      return success;
    }

    /// <summary>
    /// Tries six fixed suffixes on basePath. Each attempt runs on its own, so a missing or
    /// undeletable file does not stop the rest.
    /// </summary>
    private static void DeleteTemporaryFiles(string basePath)
    {
      DeleteFileIfExists(FileCompareHelper.ConcatStrings<string, string>(basePath, FileComparer.Utilities.DecodeString(null, 4, 1950339060), 623, 'ȫ'));
      DeleteFileIfExists(FileCompareHelper.ConcatStrings<string, string>(basePath, FileComparer.Utilities.DecodeString(null, 6, 1950337497), 570, 'ɾ'));
      DeleteFileIfExists(FileCompareHelper.ConcatStrings<string, string>(basePath, FileComparer.Utilities.DecodeString(null, 6, 1950338937), 378, 'ľ'));
      DeleteFileIfExists(FileCompareHelper.ConcatStrings<string, string>(basePath, FileComparer.Utilities.DecodeString(null, 7, 1950338839), 796, '͘'));
      DeleteFileIfExists(basePath + FileComparer.Utilities.DecodeString(null, 3, 1950338914));
      DeleteFileIfExists(basePath + FileComparer.Utilities.DecodeString(null, 6, 1950338925));
    }

    /// <summary>
    /// Any exception from the existence check or the delete is swallowed, so cleanup can never fail
    /// a conversion.
    /// </summary>
    private static void DeleteFileIfExists(string path)
    {
      try
      {
        if (FileCompareHelper.IsExistingPath<string>(path, 842, 857))
          PageImageConverter.LogAndDeleteFile<string>(path, 'Y', 'k');
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// The property is chosen by (p XOR o) - 115. For example, o = 1 and p = 114 give 114 ^ 1 =
    /// 115, which returns LastWriteTime, and a result of 116 returns CreationTime. Any other value
    /// returns default(DateTime).
    /// </summary>
    internal static DateTime GetFileTime<T0>(T0 n, char o, short p) where T0 : FileSystemInfo
    {
      switch ((p ^ o) - 115)
      {
        case 0:
          return n.LastWriteTime;
        case 1:
          return n.CreationTime;
        default:
          return default(DateTime);
      }
    }

    /// <summary>
    /// Only n is used, and its Keys are returned cast to a non-generic ICollection.
    /// </summary>
    internal static System.Collections.ICollection GetDictionaryKeys<T0>(T0 n, short o, char p) where T0 : iTextSharp.text.pdf.PdfDictionary
    {
      return (System.Collections.ICollection) (object) n.Keys;
    }

    /// <summary>
    /// The dimension is chosen by (p XOR o) - 120. For example, o = 1 and p = 121 give 121 ^ 1 =
    /// 120, which returns Width, and 121 returns Height. Any other value returns a fixed constant.
    /// </summary>
    internal static float GetRectangleDimension<T0>(T0 n, char o, short p) where T0 : iTextSharp.text.Rectangle
    {
      switch ((p ^ o) - 120)
      {
        case 0:
          return n.Width;
        case 1:
          return n.Height;
        default:
          return 1.1138004f;
      }
    }

    /// <summary>
    /// Parses content into the caller's list o and returns the parser's result cast to ArrayList.
    /// The parameters p and q are not used.
    /// </summary>
    internal static System.Collections.ArrayList ParseContent<T0, T1>(
      T0 n,
      T1 o,
      short p,
      int q)
      where T0 : iTextSharp.text.pdf.PdfContentParser
      where T1 : System.Collections.ArrayList
    {
      return (System.Collections.ArrayList) n.Parse((System.Collections.ArrayList) o);
    }

    /// <summary>
    /// Both parameters are ignored, and the result is the system's list of installed image
    /// encoders.
    /// </summary>
    internal static System.Drawing.Imaging.ImageCodecInfo[] GetImageEncoders(char n, short o)
    {
      return System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
    }

    /// <summary>
    /// Uses string.Concat on objects, so each value is turned into text and a null counts as empty.
    /// </summary>
    internal static string CombineStrings<T0, T1>(T0 n, T1 o, char p, short q)
    {
      return string.Concat((object) n, (object) o);
    }

    /// <summary>
    /// The 'as' cast returns null when the settings found at index o are not PreProcessing, so
    /// callers must check for null.
    /// </summary>
    internal static Welsavex.Shared.Settings.PreProcessing GetPreProcessingSettings<T0>(
      T0 n,
      int o,
      int p,
      short q)
      where T0 : Welsavex.Shared.Settings.Parser
    {
      return n.GetSettings(o) as Welsavex.Shared.Settings.PreProcessing;
    }

    /// <summary>
    /// The filter value is chosen by (o XOR p) - 100, where 100 to 103 map in order to ratio,
    /// inverted ratio, percentage and inverted percentage. For example, o = (char)100 and p = 3
    /// give 103, the inverted percentage. Any other value returns a fixed constant.
    /// </summary>
    internal static double GetTextLayerFilterValue<T0>(T0 n, char o, int p) where T0 : Welsavex.Shared.Settings.PreProcessing
    {
      switch ((o ^ p) - 100)
      {
        case 0:
          return n.TextLayerFilterRatio;
        case 1:
          return n.TextLayerFilterRatioInverted;
        case 2:
          return n.TextLayerFilterPercentage;
        case 3:
          return n.TextLayerFilterPercentageInverted;
        default:
          return 0.16163315896085767;
      }
    }

    /// <summary>
    /// Formats with the invariant culture, so the output does not change with the machine's locale.
    /// A non-string n throws InvalidCastException.
    /// </summary>
    internal static string FormatString<T0>(T0 n, object[] o, int p, short q) where T0 : class
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, (string) (object) n, o);
    }

    /// <summary>
    /// Here o is the start index and p the length. A range past the end of the string throws
    /// ArgumentOutOfRangeException, and q and r are not used.
    /// </summary>
    internal static string SubstringOf<T0>(T0 n, int o, int p, int q, int r) where T0 : class
    {
      return ((string) (object) n).Substring(o, p);
    }

    /// <summary>
    /// iTextSharp page numbers start at 1, and the size returned takes the page's rotation into
    /// account.
    /// </summary>
    internal static iTextSharp.text.Rectangle GetPageSize<T0>(T0 n, int o, short p, int q) where T0 : iTextSharp.text.pdf.PdfReader
    {
      return n.GetPageSizeWithRotation(o);
    }

    /// <summary>
    /// Sets the fill colour from three RGB parts taken from o, p and q.
    /// </summary>
    internal static void SetFillColor<T0>(T0 n, int o, int p, int q, short r, int s) where T0 : iTextSharp.text.pdf.PdfContentByte
    {
      n.SetRGBColorFill(o, p, q);
    }

    internal static int GetLicenseStatus<T0>(T0 n, char o, short p) where T0 : IsLicense40.IsLicenseMgrClass
    {
      return n.GetStatus();
    }

    /// <summary>
    /// Returns null once the reader has reached the end.
    /// </summary>
    internal static string ReadTextLine<T0>(T0 n, short o, int p) where T0 : TextReader
    {
      return n.ReadLine();
    }

    /// <summary>
    /// The type parameters appear in swapped order in the signature: the document comes first, as
    /// T1, and the stream second, as T0.
    /// </summary>
    internal static iTextSharp.text.pdf.PdfWriter CreatePdfWriter<T0, T1>(
      T1 n,
      T0 o,
      char p,
      char q)
      where T0 : Stream
      where T1 : iTextSharp.text.Document
    {
      return iTextSharp.text.pdf.PdfWriter.GetInstance(n, o);
    }

    internal static string JoinStrings(string[] n, short o, char p)
    {
      return string.Concat(n);
    }

    /// <summary>
    /// Lists only the files directly inside the folder, without subdirectories, and throws if the
    /// folder does not exist.
    /// </summary>
    internal static string[] GetFilesList<T0>(T0 n, int o, short p) where T0 : class
    {
      return Directory.GetFiles((string) (object) n);
    }

    internal static void CloseDocument<T0>(T0 n, int o, short p) where T0 : iTextSharp.text.Document
    {
      n.Close();
    }

    internal static System.Reflection.Assembly GetAssemblyOf<T0>(T0 n, char o, char p) where T0 : Type
    {
      return System.Reflection.Assembly.GetAssembly(n);
    }

    /// <summary>
    /// Pairs a PdfWriter with an integer index. Auto layout lets the runtime order the fields,
    /// which is why the struct has no fixed memory layout for native calls.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct WriterContext
    {
      internal iTextSharp.text.pdf.PdfWriter Writer;
      internal int Index;
    }
  }
}
