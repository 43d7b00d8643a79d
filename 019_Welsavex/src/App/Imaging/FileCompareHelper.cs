/*
 * Runs an image conversion for each page of a PDF and stamps the results into an output PDF, and
 * also supplies thin typed wrappers over iTextSharp, file, console, string and license calls.
 * CompareFiles drives the flow: it opens a PdfPageStamper on the input and output paths and asks
 * an ImageConverter for a result code per page, and that code chooses whether and how the page
 * gets an image. Work files for a page share the prefix workFolder plus the zero-based page index.
 * They are removed after the page unless debug is set. The boolean result reports whether the
 * stamper was closed.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using iTextSharp.text;
using iTextSharp.text.pdf;
using IsLicense40;
using Utilities = Welsavex.PDF.Compressor.FileComparer.Utilities;

namespace App.Imaging
{
	internal static class FileCompareHelper
	{
		/// <summary>
		/// Returns true only when the page loop finishes and the stamper is closed. Any exception
		/// along the way is caught and yields false, and its message is printed only in debug mode.
		/// </summary>
		internal static bool CompareFiles(string inputFile, string outputFile, string workFolder, bool debug)
		{
			bool result = false;
			try
			{
				if (debug)
				{
					object[] parameters = new object[]
					{
						Utilities.DecodeString(null, 4, 1950338277),
						inputFile,
						Utilities.DecodeString(null, 8, 1950338197),
						outputFile,
						Utilities.DecodeString(null, 4, 1950338201),
						workFolder,
						Utilities.DecodeString(null, 1, 1950338204),
						debug,
						Utilities.DecodeString(null, 1, 1950338193)
					};
					PageImageConverter.LogAndDeleteFile<string>(PageImageConverter.ConcatObjects(parameters, 'Ɔ', 421), 'ɱ', 'ɀ');
				}
				PdfPageStamper stamper = new PdfPageStamper(inputFile, outputFile);
				ImageConverter converter = new ImageConverter();
				// Pages are 1-based and the loop covers pages 1 to stamper.CurrentPage - 1. Work
				// files use page - 1, so page 3 reads and writes files starting with workFolder
				// followed by "2".
				for (int page = 1; page < stamper.CurrentPage; page++)
				{
					PageImageConverter.LogAndDeleteFile<string>(CompressionHelper.CombineStrings<object, object>(Utilities.DecodeString(null, 2, 1950338239), (object)page, '1', 66), 'Ģ', 'ē');
					// Both path arguments start with workFolder plus the zero-based index and
					// differ only in their suffix. The second path goes through GetPathPart first.
					// The returned code drives every stamping step below.
					int conversionResult = converter.ConvertImage(
						Utilities.ConcatThreeStrings<object, object, object>(workFolder, (object)(page - 1), Utilities.DecodeString(null, 7, 1950339063), '\u0005', 'R'),
						Utilities.GetPathPart<string>(Utilities.ConcatThreeStrings<object, object, object>(workFolder, (object)(page - 1), Utilities.DecodeString(null, 0, 1950339056), 'ɔ', 'ȃ'), 'ɂ', 512),
						debug);
					if (debug)
					{
						object[] details = new object[]
						{
							Utilities.DecodeString(null, 7, 1950338214),
							workFolder,
							Utilities.DecodeString(null, 2, 1950338207),
							page - 1,
							Utilities.DecodeString(null, 2, 1950338207),
							debug,
							Utilities.DecodeString(null, 7, 1950338890),
							conversionResult
						};
						PageImageConverter.LogAndDeleteFile<string>(PageImageConverter.ConcatObjects(details, 'y', 90), 'Ȼ', 'Ȋ');
					}
					// Any positive code makes the stamper collect the page's image names before
					// the switch. Zero or negative codes skip every stamping step for this page.
					if (conversionResult > 0)
					{
						stamper.CollectImageNames(page);
					}
					// Code 1 adds a single image file. Codes 2 and 3 add a masked image from the
					// same page prefix, each with its own set of suffix strings. Any other code
					// adds nothing to the page.
					switch (conversionResult)
					{
					case 1:
						stamper.AddImageToPage(Utilities.ConcatThreeStrings<object, object, object>(workFolder, (object)(page - 1), Utilities.DecodeString(null, 2, 1950338845), 'ɽ', 'Ȫ'), page);
						break;
					case 2:
						stamper.AddMaskedImage(CompressionHelper.CombineStrings<object, object>(workFolder, (object)(page - 1), '̉', 890), Utilities.DecodeString(null, 4, 1950338939), Utilities.DecodeString(null, 2, 1950338921), Utilities.DecodeString(null, 0, 1950338913), page);
						break;
					case 3:
						stamper.AddMaskedImage(CompressionHelper.CombineStrings<object, object>(workFolder, (object)(page - 1), 'ĕ', 358), Utilities.DecodeString(null, 8, 1950338840), Utilities.DecodeString(null, 5, 1950338926), Utilities.DecodeString(null, 6, 1950338919), page);
						break;
					}
					// In debug mode the page's work files stay on disk. Otherwise they are removed
					// before the next page is converted.
					if (!debug)
					{
						DeleteWorkFiles(string.Concat((object)workFolder, (object)(page - 1)));
					}
				}
				// Reached only when every page went through without an exception. If the loop is
				// interrupted, the stamper is not closed and result stays false.
				stamper.ClosePdfStamper();
				result = true;
			}
			catch (Exception ex)
			{
				if (debug)
				{
					Console.WriteLine(ex.Message);
				}
			}
			return result;
		}

		/// <summary>
		/// Builds five paths by appending fixed suffixes to the given prefix, which is workFolder
		/// plus a page index rather than a directory. Each path is handled by its own call, so a
		/// failure on one does not stop the others.
		/// </summary>
		private static void DeleteWorkFiles(string folder)
		{
			DeleteIfExists(ConcatStrings<string, string>(folder, Utilities.DecodeString(null, 4, 1950339060), 575, 'ɻ'));
			DeleteIfExists(ConcatStrings<string, string>(folder, Utilities.DecodeString(null, 2, 1950338941), 531, 'ɗ'));
			DeleteIfExists(ConcatStrings<string, string>(folder, Utilities.DecodeString(null, 0, 1950338832), 589, 'ȉ'));
			DeleteIfExists(ConcatStrings<string, string>(folder, Utilities.DecodeString(null, 2, 1950338915), 154, 'Þ'));
			DeleteIfExists(folder + Utilities.DecodeString(null, 6, 1950338925));
		}

		/// <summary>
		/// Checks File.Exists first so missing files are skipped. Any exception from the check or
		/// the call is swallowed, which makes the cleanup best effort.
		/// </summary>
		private static void DeleteIfExists(string path)
		{
			try
			{
				if (IsExistingPath<string>(path, 634, 617))
				{
					PageImageConverter.LogAndDeleteFile<string>(path, 'Ó', 'á');
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The cast through object throws InvalidCastException if path is not a string. A null path
		/// gives false, because File.Exists returns false for null.
		/// </summary>
		internal static bool IsExistingPath<T0>(T0 path, int key1, int key2) where T0 : class
		{
			return File.Exists((string)(object)path);
		}

		/// <summary>
		/// string.Concat treats a null argument as empty, so a null suffix returns the prefix
		/// unchanged.
		/// </summary>
		internal static string ConcatStrings<T0, T1>(T1 first, T0 second, int key1, char key2) where T0 : class where T1 : class
		{
			return string.Concat((string)(object)first, (string)(object)second);
		}

		internal static PdfObject GetDictionaryEntry<T0, T1>(T1 dictionary, T0 key, short key1, char key2) where T0 : PdfName where T1 : PdfDictionary
		{
			return ((PdfDictionary)dictionary).Get((PdfName)key);
		}

		internal static bool IsIndirectObject<T0>(T0 pdfObject, short key1, int key2) where T0 : PdfObject
		{
			return ((PdfObject)pdfObject).IsIndirect();
		}

		/// <summary>
		/// Calls Equals on the first argument, so a null first argument throws
		/// NullReferenceException.
		/// </summary>
		internal static bool IsSameObject<T0, T1>(T1 first, T0 second, short key1, char key2)
		{
			return ((object)first).Equals((object)second);
		}

		internal static PdfContentByte GetOverlayContent<T0>(T0 stamper, int page, short key1, short key2) where T0 : PdfStamper
		{
			return stamper.GetOverContent(page);
		}

		internal static Rectangle GetPageBox<T0, T1>(T0 reader, int page, T1 boxName, short key1, short key2) where T0 : PdfReader where T1 : class
		{
			return ((PdfReader)reader).GetBoxSize(page, (string)(object)boxName);
		}

		internal static int CountItems<T0>(T0 list, int key1, short key2) where T0 : ArrayList
		{
			return list.Count;
		}

		internal static string GetFullName<T0>(T0 info, int key1, char key2) where T0 : FileSystemInfo
		{
			return info.FullName;
		}

		internal static string GetEncodingName<T0>(T0 encoding, short key1, char key2) where T0 : Encoding
		{
			return encoding.EncodingName;
		}

		internal static void DefineLicenseProduct<T0, T1, T2, T3>(T0 manager, int productId, T1 productName, int firstNumber, int secondNumber, T3 firstText, T2 secondText, short key1, short key2) where T0 : IsLicenseMgrClass where T1 : class where T2 : class where T3 : class
		{
			((IsLicenseMgrClass)manager).DefineProduct(productId, (string)(object)productName, firstNumber, secondNumber, (string)(object)firstText, (string)(object)secondText);
		}

		internal static string ValidateLicenseKey<T0, T1>(T1 manager, T0 licenseKey, short key1, short key2) where T0 : class where T1 : IsLicenseMgrClass
		{
			// The as string cast turns a validation result that is not a string into null rather
			// than throwing, so callers must handle null.
			return ((IsLicenseMgrClass)manager).ValidateLicense((string)(object)licenseKey) as string;
		}

		internal static string[] SplitString<T0>(T0 text, char[] separators, char key1, char key2) where T0 : class
		{
			return ((string)(object)text).Split(separators);
		}

		/// <summary>
		/// Convert.ToInt32 returns 0 for a null string. It throws FormatException for non-numeric
		/// text and OverflowException for values outside the Int32 range.
		/// </summary>
		internal static int ParseIntValue<T0>(T0 text, int key1, int key2) where T0 : class
		{
			return Convert.ToInt32((string)(object)text);
		}

		/// <summary>
		/// Reads only the horizontal resolution of the image.
		/// </summary>
		internal static int GetImageDpi<T0>(T0 image, short key1, int key2) where T0 : Image
		{
			return ((Image)image).DpiX;
		}

		internal static void LogMessage<T0, T1>(T0 format, T1 argument, int key1, int key2) where T0 : class
		{
			// Uses composite formatting, so argument appears wherever the format contains {0}.
			Console.WriteLine((string)(object)format, (object)argument);
		}

		internal static void CloseReader<T0>(T0 reader, short key1, int key2) where T0 : TextReader
		{
			reader.Close();
		}

		internal static bool AddElement<T0, T1>(T1 document, T0 element, short key1, int key2) where T0 : IElement where T1 : Document
		{
			return document.Add((IElement)element);
		}

		internal static string GetAssemblyCodeBase<T0>(T0 assembly, short key1, char key2) where T0 : Assembly
		{
			return assembly.CodeBase;
		}

		/// <summary>
		/// The returned temp path ends with a directory separator, so a file name can be appended
		/// directly.
		/// </summary>
		internal static string GetTempDirectory(int key1, int key2)
		{
			return Path.GetTempPath();
		}

		/// <summary>
		/// Coordinates are in PDF user space, measured from the lower-left corner of the page.
		/// </summary>
		internal static void ConfigureImagePosition<T0>(T0 image, float x, float y, char key1, short key2) where T0 : Image
		{
			((Image)image).SetAbsolutePosition(x, y);
		}

		internal static int IndexOfSubstring<T0, T1>(T0 text, T1 value, char key1, short key2) where T0 : class where T1 : class
		{
			// IndexOf(string) is culture-sensitive. It returns -1 when value is not found and 0
			// when value is empty.
			return ((string)(object)text).IndexOf((string)(object)value);
		}
	}
}
