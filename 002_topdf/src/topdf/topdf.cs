/*
 * Batch-converts the files that match a source path to PDF by driving the easyPDF interop objects,
 * or, when the Operation option asks for it, turns PDFs into multipage TIFF or extracts their
 * text. Main sets the library keys, checks a local license key, gets the printer from the loader,
 * then fills the shared static option fields from app settings and afterwards from the command
 * line, so command-line values override config. ProcessSource expands the source mask and passes
 * each file to ProcessFile, which chooses a converter from Operation or by searching the
 * configured extension lists for the file's lowercase extension. Each converter copies the shared
 * options onto a print job, calls PDFSetting for image, font, timeout and watermark settings,
 * prints to the path from OutputFile and can linearize the result. Failures go through
 * WriteMessage and ConversionError, which use ContinueOnError and the number of matched files to
 * decide whether to exit with 1 or 1000 or carry on.
 */
using System;
using System.IO;
using System.Configuration;
using BCL.easyPDF7.Interop.EasyPDFPrinter;
using CommandLine.Utility;
using Microsoft.Win32;
using System.Diagnostics;
using BCL.easyPDF7.Interop.EasyPDFLoader;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using EasyPDFConverter = BCL.easyPDF7.Interop.EasyPDFConverter;
using EasyPDFProcessor = BCL.easyPDF7.Interop.EasyPDFProcessor;

namespace topdf
{
	partial class topdf
	{
		// product build number 
		static string ProductBuild 	  = "3.20.311012.01";	
		/// <summary>
		/// ProductVersion appears only in the license text built by ValidateLicense and
		/// ValidateLicenseAutobahn, while ProductBuild goes into the banner and into the bracketed
		/// suffix of every non-banner message.
		/// </summary>
		static string ProductVersion  = "3.20.311012.01";
		/// <summary>
		/// Printed with ProductBuild as "[ProductID:ProductBuild]" at the end of each message line
		/// that WriteMessage writes.
		/// </summary>
		static string ProductID 	= "PJP";	
		static string Banner = "Welsavex PDF Junction Professional Build " + ProductBuild + " (C) 2005-2012";	
		/// <summary>
		/// Set once in Main from ValidateLicense; PDFSetting reads it and adds a watermark to every
		/// job it configures while it is false.
		/// </summary>
		static bool IsLicensed = false;
		
		
		/// <summary>
		/// Built in Main from args; ParseCommandLine treats an option as given when the indexer
		/// returns non-null, and it tests every option, including the presence-only switches, that
		/// way.
		/// </summary>
		static Arguments CommandLine = null;
		/// <summary>
		/// Filled by the license check before the command line is parsed, so the LicenseInfo option
		/// can print it and exit.
		/// </summary>
		static string LicenseCheck = "";
		/// <summary>
		/// Set only from the Debug command-line option and parsed after the license check, so it
		/// gates the extra console lines in the converters.
		/// </summary>
		static bool debug = false;	
		/// <summary>
		/// Null until ProcessSource fills it; WriteMessage and ConversionError read its length to
		/// pick the exit code, and WriteMessage treats null the same as a single file.
		/// </summary>
		static FileInfo[] SourceFiles;
		static string Source = null;
		/// <summary>
		/// Set only from the command line; when null, ProcessSource sets it to the source directory
		/// after CreateTargetFolders has run, so only a folder given explicitly is created there.
		/// </summary>
		static string TargetFolder = null;
		/// <summary>
		/// Optional file-name pattern for OutputFile, in which %FILENAME and %EXT are replaced;
		/// without it each target is the source name plus ".pdf".
		/// </summary>
		static string Output = null;
		/// <summary>
		/// Read from config and overridable from the command line; CreateTargetFolders creates it,
		/// and ConversionError moves failed sources into it.
		/// </summary>
		static string ErrorFolder = null;
		/// <summary>
		/// When false, any ERROR message or conversion error ends the process with exit code 1;
		/// when true, the run goes on only while more than one source file matched.
		/// </summary>
		static Boolean ContinueOnError = false;
		static Boolean CreateFolders = false;
		/// <summary>
		/// The extension lists here are plain config text that ProcessFile searches with IndexOf
		/// for the lowercase extension, so a list text containing ".docx" also matches ".doc" and
		/// ".do", and entries must be lowercase to match.
		/// </summary>
		static String AutoExtension ="";
		static String AutoExtensionEx = "";
		static String AutoExtensionNative = "";
		static String AutoExtensionOpenNative = "";
		/// <summary>
		/// Compared with the exact lowercase text "false" in ConvertOutlook; any other value,
		/// including the empty default, keeps the partly written target file after a conversion
		/// error.
		/// </summary>
		static String ContinueOnAttachmentError = "";
		static String WordExtension ="";
		static String WordExtensionEx ="";
		static String ExcelExtension ="";
		static String VisioExtension ="";
		static String OutlookExtension ="";
		static String OpenOfficeExtension ="";
		static String OpenOfficeNativeExtension ="";
		static String PowerPointExtension ="";
		static String IEExtension ="";
		static String IEExtendedExtension ="";
		static String PDFExtension ="";
		/// <summary>
		/// Stays ".exe" unless config supplies ExcludedExtensions; matched by substring like the
		/// lists above and checked before any converter list.
		/// </summary>
		static String ExcludedExtensions = ".exe";		
		/// <summary>
		/// When true, ConvertWord and ConvertWordEx skip their whole option block, including the
		/// PDFSetting call.
		/// </summary>
		static bool DefaultOnly = false;
		static bool Convertbookmarks = false;
		/// <summary>
		/// Handed as text to the Word job's BookmarkDepth; null or empty means it is not set.
		/// </summary>
		static String Bookmarkdepth = null;
		static bool Converthyperlinks = false;
		/// <summary>
		/// Read from config, then overridden by the Documentpassword option and after that by p;
		/// applied to the Word and Excel jobs.
		/// </summary>
		static string Documentpassword = null;
		/// <summary>
		/// -1 means unset; otherwise ConvertWordEx turns the number into a prnMsoPaperSize through
		/// NumToEnum before PaperSize can override it.
		/// </summary>
		static int PageSize = -1;		
		static bool PrintAllSheets = false;
		/// <summary>
		/// Enum fields cannot be null, so each one here is paired with an IsSet flag that the Set
		/// helpers raise only when a name matches; converters apply the enum only when its flag is
		/// true.
		/// </summary>
		static prnPpColorType PrintColorType;
		static bool PrintColorTypeIsSet = false;
		/// <summary>
		/// -1 is the "leave the library default" value for the numeric settings here; converters
		/// assign a value only when it differs from -1.
		/// </summary>
		static int QueueWaitTimeOut = -1;
		static int PrintScale = -1;
		/// <summary>
		/// Defaults to true and keeps it unless config or the command line give a value; copied
		/// onto both the IE and the IE extended job settings.
		/// </summary>
		static bool DisableScriptDebugger = true;
		static bool DisplayErrorDialogOnEveryError = false;
		static string Footer = null;
		static string Header = null;
		/// <summary>
		/// Defaults to true unlike the other flags and is applied only by ConvertIE.
		/// </summary>
		static bool PrintBGColor = true;
		static prnImageCompression ImageCompression;
		static bool ImageCompressionIsSet = false;
		/// <summary>
		/// PDFSetting applies the downsize resolution and the JPEG quality only when they are above
		/// 0, so both -1 and 0 leave the library defaults.
		/// </summary>
		static int ImageDownsizeResolution = -1;
		static bool ImageDownsizing = false;
		static int ImageJPEGQuality = -1;		
		static bool FontEmbedAsType0 = false;
		static prnFontEmbedding FontEmbedding;
		static bool FontEmbeddingIsSet = false;
		static prnFontSubstitution FontSubstitution;
		static bool FontSubstitutionIsSet = false;
		static prnPaperOrientation  PaperOrientation;
		static bool PaperOrientationIsSet = false;
		static prnMsoPaperSize PaperSize;
		static bool PaperSizeIsSet = false;
		/// <summary>
		/// -1 means "not applied", which ConvertWord, ConvertWordEx, ConvertExcel and ConvertIE
		/// test before assigning, so a value of exactly -1 cannot be requested.
		/// </summary>
		static double MarginBottom = -1;
		static double MarginTop = -1;
		static double MarginLeft = -1;
		static double MarginRight = -1;
		static double PageHeight = -1;
		static double PageWidth = -1;
		/// <summary>
		/// When above -1, PDFSetting applies it to both the file and the page conversion timeouts,
		/// so 0 is passed on as a value.
		/// </summary>
		static int FileConversionTimeout = -1;
		/// <summary>
		/// Presence-only switches; every converter tests them in this order, so PDFA1b wins over
		/// PDFX1a, which wins over PDFX3.
		/// </summary>
		static bool PDFA1b = false;		
		static bool PDFX1a = false;		
		static bool PDFX3 = false;
		/// <summary>
		/// When set, each converter linearizes the finished PDF in place by passing the target as
		/// both the input and the output of Linearize.
		/// </summary>
		static bool WebOptimize = false;
		static bool IncludeDocumentMarkups = false;
		static bool ConvertAttachments = false;

		/// <summary>
		/// These library objects are created by the static field initializers and shared by every
		/// file of the run; Main assigns BCLKey to each of them before anything else happens.
		/// </summary>
		static EasyPDFConverter.PDFConverter oPDFConverter = new EasyPDFConverter.PDFConverter();
		static EasyPDFProcessor.PDFProcessor oPDFProcessor = new EasyPDFProcessor.PDFProcessor();
		/// <summary>
		/// Assigned to each library object in Main and again to oPrinter inside each converter.
		/// </summary>
		static string BCLKey = "YOUR-EASYPDF-LICENSE-KEY";
		/// <summary>
		/// Replaced in Main by the object from oLoader, so the key set on this first instance does
		/// not carry over; that is why each converter assigns oPrinter.LicenseKey again.
		/// </summary>
		static Printer oPrinter = new Printer();
		static Loader oLoader = new Loader();
		/// <summary>
		/// ConvertPDFtoTIFF recognises exactly "LZW" and "GROUP4"; any other text also selects
		/// CCITT group 4 compression.
		/// </summary>
		static string TIFFCompression = "GROUP4";
		/// <summary>
		/// Image resolution for PDF2Image; the command-line value is parsed with Convert.ToInt16,
		/// so a number above 32767 throws and ends up reported as an ERROR.
		/// </summary>
		static int TIFFResolution = 200;
		/// <summary>
		/// Only the exact lowercase values "pdftotiff" and "extracttext" change the path
		/// ProcessFile takes; null or any other text means normal conversion.
		/// </summary>
		static string Operation = null;
		
		/// <summary>
		/// The library objects are COM objects created and used on this thread, so Main runs in a
		/// single-threaded apartment.
		/// </summary>
		[STAThread]
		static int Main(string[] args)
		{
			// The steps run in a fixed order: keys, banner, license, arguments, printer, config,
			// command line, folders, files; LoadConfig must come before ParseCommandLine so
			// command-line values win, and folders are created before any output is written.
			try
			{
				oPrinter.LicenseKey = BCLKey;
				oPDFConverter.LicenseKey = BCLKey;
				oPDFProcessor.LicenseKey = BCLKey;
				oLoader.LicenseKey = BCLKey;
				WriteMessage(MessageTypes.BANNER,Banner,"","");
				topdf topdf = new topdf();
				// ValidateLicense is an instance method, hence the throwaway topdf instance; its
				// result only sets IsLicensed.
				if(topdf.ValidateLicense()) IsLicensed = true;
				CommandLine = new Arguments(args);
				// getUseLoader returns true in every case, so the printer always comes from the
				// loader by its ProgID.
				if(getUseLoader())
					oPrinter = (Printer)oLoader.LoadObject("easyPDF.Printer.7");
				else
					oPrinter = new Printer();
				
				CheckLicense();
				LoadConfig();
				ParseCommandLine();
				CreateTargetFolders();
				ProcessSource();								
			}
			catch(Exception e)
			{
				// Trace: with ContinueOnError false, WriteMessage exits with 1; with it true and
				// SourceFiles null or holding one file, it exits with 1000; only otherwise does it
				// return so that Main returns 1.
				WriteMessage(MessageTypes.ERROR, e.Message + "\n" + e.StackTrace, "", "");
				return 1;
			}
			// 0 is returned once every file has been handed to ProcessFile; per-file failures that
			// did not end the process still leave the exit code at 0.
			return 0;
		}

		private static Boolean getUseLoader()
		{
			Boolean ret;
			ret = true;
			return ret;
		}

		private static void CheckLicense()
		{
		}
		
		// create target and error directories if needed
		private static void CreateTargetFolders()
		{
			// Runs before ProcessSource, so TargetFolder is non-null here only when it was given
			// on the command line; DirectoryInfo.Create also creates missing parent folders.
			DirectoryInfo d = null;
			try
			{
				if(TargetFolder!=null)
				{
					d = new DirectoryInfo(TargetFolder);
					if(!d.Exists)
					{
						d.Create();
					}
				}
								
				if(ErrorFolder!=null)
				{
					d = new DirectoryInfo(ErrorFolder);
					if(!d.Exists)
					{
						d.Create();
					}
				}
			}
			catch(Exception e)
			{
				// The message names TargetFolder even when the ErrorFolder step threw; FATAL_ERROR
				// ends the process with exit code 1.
				WriteMessage(MessageTypes.FATAL_ERROR,e.Message, TargetFolder,"");
			}

		}
		// load the config data from the application config file
		private static void LoadConfig()
		{
			try
			{
				// A missing key returns null; the extension lists are read without defaults, so a
				// key that is absent leaves its list null.
				AutoExtensionNative 	= ConfigurationManager.AppSettings.Get("AutoExtensionNative");
				AutoExtension 			= ConfigurationManager.AppSettings.Get("AutoExtension");
				AutoExtensionEx 		= ConfigurationManager.AppSettings.Get("AutoExtensionEx");
				AutoExtensionOpenNative = ConfigurationManager.AppSettings.Get("AutoExtensionOpenNative");
				WordExtension 			= ConfigurationManager.AppSettings.Get("WordExtension");
				WordExtensionEx 		= ConfigurationManager.AppSettings.Get("WordExtensionEx");
				ExcelExtension 			= ConfigurationManager.AppSettings.Get("ExcelExtension");
				OutlookExtension 		= ConfigurationManager.AppSettings.Get("OutlookExtension");
				PDFExtension 			= ConfigurationManager.AppSettings.Get("PDFExtension");
				OpenOfficeExtension 		= ConfigurationManager.AppSettings.Get("OpenOfficeExtension");				
				PowerPointExtension 		= ConfigurationManager.AppSettings.Get("PowerPointExtension");
				VisioExtension 			= ConfigurationManager.AppSettings.Get("VisioExtension");
				IEExtension 			= ConfigurationManager.AppSettings.Get("IEExtension");
				IEExtendedExtension 	= ConfigurationManager.AppSettings.Get("IEExtendedExtension");
				// When the key is absent the ".exe" default is kept.
				if(ConfigurationManager.AppSettings.Get("ExcludedExtensions")!=null)
				ExcludedExtensions 		= ConfigurationManager.AppSettings.Get("ExcludedExtensions");
				// Reads the same AutoExtensionOpenNative key as AutoExtensionOpenNative above, so
				// the two lists hold the same text.
				OpenOfficeNativeExtension = ConfigurationManager.AppSettings.Get("AutoExtensionOpenNative");
				
				
				// Without AutoExtension the config is treated as missing, and FATAL_ERROR exits
				// with 1 before any later setting is read.
				if(AutoExtension == null)
				{
					WriteMessage(MessageTypes.FATAL_ERROR,"Missing Configuration - No extension information in topdf.exe.config","","");
				}
				// Convert.ToBoolean returns false for a null string, so flags read this way are
				// false when their key is absent, while text other than "true" or "false" in any
				// case throws FormatException.
				DefaultOnly = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("DefaultOnly"));			
				Convertbookmarks = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("Convertbookmarks"));
				Bookmarkdepth = ConfigurationManager.AppSettings.Get("Bookmarkdepth");
				Converthyperlinks = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("Converthyperlinks"));
				Documentpassword = ConfigurationManager.AppSettings.Get("Documentpassword");
				// int.Parse throws on null, and Convert.ToInt32 of null returns 0, so the null
				// checks on numeric keys are what keep the -1 defaults when a key is absent.
				if(ConfigurationManager.AppSettings.Get("PageSize")!=null)
				PageSize = int.Parse(ConfigurationManager.AppSettings.Get("PageSize"));
				IncludeDocumentMarkups = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("IncludeDocumentMarkups"));
				PrintAllSheets = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("PrintAllSheets"));
				if(ConfigurationManager.AppSettings.Get("QueueWaitTimeOut")!=null)
				QueueWaitTimeOut = Convert.ToInt32(ConfigurationManager.AppSettings.Get("QueueWaitTimeOut"));
				// Passed on even when the key is absent; the Set helpers find no match for null
				// and leave the IsSet flag false.
				SetPrintColorType(ConfigurationManager.AppSettings.Get("PrintColorType"));
				if(ConfigurationManager.AppSettings.Get("PrintScale")!=null)
				PrintScale = Convert.ToInt32(ConfigurationManager.AppSettings.Get("PrintScale"));
				if(ConfigurationManager.AppSettings.Get("ContinueOnAttachmentError")!=null)
				ContinueOnAttachmentError = ConfigurationManager.AppSettings.Get("ContinueOnAttachmentError");
				if(ConfigurationManager.AppSettings.Get("DisableScriptDebugger")!=null)
				DisableScriptDebugger = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("DisableScriptDebugger"));
				if(ConfigurationManager.AppSettings.Get("DisplayErrorDialogOnEveryError")!=null)
				DisplayErrorDialogOnEveryError = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("DisplayErrorDialogOnEveryError"));
				if(ConfigurationManager.AppSettings.Get("PrintBGColor")!=null)
				PrintBGColor = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("PrintBGColor"));
				Footer = ConfigurationManager.AppSettings.Get("Footer");
				Header = ConfigurationManager.AppSettings.Get("Header");				
				if(ConfigurationManager.AppSettings.Get("ImageDownsizeResolution")!=null)
				ImageDownsizeResolution = Convert.ToInt32(ConfigurationManager.AppSettings.Get("ImageDownsizeResolution"));
				if(ConfigurationManager.AppSettings.Get("ImageDownsizing")!=null)
				ImageDownsizing = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("ImageDownsizing"));
				if(ConfigurationManager.AppSettings.Get("ImageJPEGQuality")!=null)
				ImageJPEGQuality = Convert.ToInt32(ConfigurationManager.AppSettings.Get("ImageJPEGQuality"));
				SetImageCompression(ConfigurationManager.AppSettings.Get("ImageCompression"));
				if(ConfigurationManager.AppSettings.Get("FontEmbedAsType0")!=null)
				FontEmbedAsType0 = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("FontEmbedAsType0"));
				SetFontEmbedding(ConfigurationManager.AppSettings.Get("FontEmbedding"));				
				SetFontSubstitution(ConfigurationManager.AppSettings.Get("FontSubstitution"));
				if(ConfigurationManager.AppSettings.Get("FileConversionTimeout")!=null)
				FileConversionTimeout = Convert.ToInt32(ConfigurationManager.AppSettings.Get("FileConversionTimeout"));
				CreateFolders = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("CreateFolders"));
				ErrorFolder = ConfigurationManager.AppSettings.Get("ErrorFolder");
				if(ConfigurationManager.AppSettings.Get("ContinueOnError")!=null)
				ContinueOnError = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("ContinueOnError"));
				// Config values reach the Set helpers unchanged, so their case must match the enum
				// member names exactly, unlike the uppercased command-line values.
				if(ConfigurationManager.AppSettings.Get("PaperOrientation")!=null)
				SetPaperOrientation(ConfigurationManager.AppSettings.Get("PaperOrientation"));
				if(ConfigurationManager.AppSettings.Get("PaperSize")!=null)
				SetPaperSize(ConfigurationManager.AppSettings.Get("PaperSize"));
				if(ConfigurationManager.AppSettings.Get("MarginBottom")!=null)
				MarginBottom = Convert.ToDouble(ConfigurationManager.AppSettings.Get("MarginBottom"));
				if(ConfigurationManager.AppSettings.Get("MarginTop")!=null)
				MarginTop = Convert.ToDouble(ConfigurationManager.AppSettings.Get("MarginTop"));
				if(ConfigurationManager.AppSettings.Get("MarginLeft")!=null)
				MarginLeft = Convert.ToDouble(ConfigurationManager.AppSettings.Get("MarginLeft"));
				if(ConfigurationManager.AppSettings.Get("MarginRight")!=null)
				MarginRight = Convert.ToDouble(ConfigurationManager.AppSettings.Get("MarginRight"));
				if (ConfigurationManager.AppSettings.Get("PageHeight") != null) 
				PageHeight = Convert.ToDouble(ConfigurationManager.AppSettings.Get("PageHeight"));
				if (ConfigurationManager.AppSettings.Get("PageWidth") != null) 
				PageWidth = Convert.ToDouble(ConfigurationManager.AppSettings.Get("PageWidth"));
			}
			catch(Exception e)
			{
				// Any parse failure lands here and stops reading the remaining keys; because
				// SourceFiles is still null, WriteMessage then exits with 1, or with 1000 if
				// ContinueOnError was already read as true.
				WriteMessage(MessageTypes.ERROR,e.Message + "\n" + e.StackTrace, "", "");
			}
		}
		
		
		// process commandline can over ride config
		private static void ParseCommandLine()
		{
			try
			{
				// Checked first, so it works with no other option; it prints the text the license
				// check built and exits with 1.
				if(CommandLine["LicenseInfo"] != null)
				{
					WriteMessage(MessageTypes.INFORMATION,LicenseCheck, "", "");
					Environment.Exit(1);
				}
				
				// These switches only turn options on, and any value given with them is ignored.
				if(CommandLine["pdfa"]!=null) PDFA1b = true;
				if(CommandLine["pdfx1a"]!=null)PDFX1a = true;
				if(CommandLine["pdfx3"]!=null)PDFX3 = true;
				if(CommandLine["weboptimize"]!=null) WebOptimize = true;
				if(CommandLine["convertattachments"]!=null)ConvertAttachments = true;

				// Read without a null check, so it is null when absent, and ProcessSource then
				// exits.
				Source = CommandLine["Source"];
				if(CommandLine["TargetFolder"]!=null)
					TargetFolder = CommandLine["TargetFolder"];
				if(CommandLine["Output"]!=null)
					Output = CommandLine["Output"];
				if(CommandLine["ErrorFolder"]!=null)
					ErrorFolder = CommandLine["ErrorFolder"];
				if(CommandLine["ContinueOnError"]!=null) 
					ContinueOnError = Convert.ToBoolean(CommandLine["ContinueOnError"]);
				if(CommandLine["CreateFolders"]!=null) 
					CreateFolders = Convert.ToBoolean(CommandLine["CreateFolders"]);
				
				if(CommandLine["Debug"]!=null) 
					debug = Convert.ToBoolean(CommandLine["Debug"]);

				if(CommandLine["Convertbookmarks"]!=null)
					Convertbookmarks = Convert.ToBoolean(CommandLine["Convertbookmarks"]);
				if(CommandLine["Bookmarkdepth"]!=null)
					Bookmarkdepth = CommandLine["Bookmarkdepth"];
				if(CommandLine["Converthyperlinks"]!=null)
					Converthyperlinks = Convert.ToBoolean(CommandLine["Converthyperlinks"]);
				if(CommandLine["Documentpassword"]!=null)
					Documentpassword = CommandLine["Documentpassword"];
				// p is read after Documentpassword and wins when both are given; IEFooter and
				// IEHeader override Footer and Header in the same way.
				if(CommandLine["p"]!=null) Documentpassword = CommandLine["p"];
				if(CommandLine["IncludeDocumentMarkups"]!=null)
					IncludeDocumentMarkups = Convert.ToBoolean(CommandLine["IncludeDocumentMarkups"]);
				if(CommandLine["PrintAllSheets"]!=null)
					PrintAllSheets = Convert.ToBoolean(CommandLine["PrintAllSheets"]);
				if(CommandLine["PrintColorType"]!=null)
					SetPrintColorType(CommandLine["PrintColorType"].ToUpper());
				if(CommandLine["QueueWaitTimeOut"]!=null)
					QueueWaitTimeOut = Convert.ToInt32(Convert.ToDouble(CommandLine["QueueWaitTimeOut"]));
				if(CommandLine["PrintScale"]!=null)
					PrintScale = Convert.ToInt32(Convert.ToDouble(CommandLine["PrintScale"]));
				if(CommandLine["DisableScriptDebugger"] != null) 
					DisableScriptDebugger = Convert.ToBoolean(CommandLine["DisableScriptDebugger"]);
				if(CommandLine["DisplayErrorDialogOnEveryError"] != null) 
					DisplayErrorDialogOnEveryError = Convert.ToBoolean(CommandLine["DisplayErrorDialogOnEveryError"]);
				if(CommandLine["PrintBGColor"]!=null)
					PrintBGColor = Convert.ToBoolean(CommandLine["PrintBGColor"]);
				if(CommandLine["Footer"]!=null)
					Footer = CommandLine["Footer"];
				if(CommandLine["Header"]!=null)
					Header = CommandLine["Header"];
				if(CommandLine["IEFooter"]!=null) Footer = CommandLine["IEFooter"];
				if(CommandLine["IEHeader"]!=null) Header = CommandLine["IEHeader"];

				// These three use Convert.ToInt32 on the text directly, so unlike QueueWaitTimeOut
				// and PrintScale a fractional value such as "1.5" throws FormatException.
				if(CommandLine["ImageDownsizeResolution"]!=null)
					ImageDownsizeResolution = Convert.ToInt32(CommandLine["ImageDownsizeResolution"]);
				if(CommandLine["ImageDownsizing"]!=null)
					ImageDownsizing = Convert.ToBoolean(CommandLine["ImageDownsizing"]);
				if(CommandLine["ImageJPEGQuality"]!=null)
					ImageJPEGQuality = Convert.ToInt32(CommandLine["ImageJPEGQuality"]);
				if(CommandLine["ImageCompression"]!=null)
					SetImageCompression(CommandLine["ImageCompression"]);
				if(CommandLine["FontEmbedAsType0"]!=null)
					FontEmbedAsType0 = Convert.ToBoolean(CommandLine["FontEmbedAsType0"]);
				if(CommandLine["FontEmbedding"]!=null)
					SetFontEmbedding(CommandLine["FontEmbedding"]);				
				if(CommandLine["FontSubstitution"]!=null)
					SetFontSubstitution(CommandLine["FontSubstitution"]);
				if(CommandLine["FileConversionTimeout"]!=null)
					FileConversionTimeout = Convert.ToInt32(CommandLine["FileConversionTimeout"]);
				if(CommandLine["PaperOrientation"]!=null)
					SetPaperOrientation(CommandLine["PaperOrientation"].ToUpper());
				
				if(CommandLine["PaperSize"]!=null)
					SetPaperSize(CommandLine["PaperSize"].ToUpper());

				if(CommandLine["MarginBottom"]!=null)
					MarginBottom = Convert.ToDouble(CommandLine["MarginBottom"]);
				if(CommandLine["MarginTop"]!=null)
					MarginTop = Convert.ToDouble(CommandLine["MarginTop"]);
				if(CommandLine["MarginLeft"]!=null)
					MarginLeft = Convert.ToDouble(CommandLine["MarginLeft"]);
				if(CommandLine["MarginRight"]!=null)
					MarginRight = Convert.ToDouble(CommandLine["MarginRight"]);
				if(CommandLine["PageHeight"]!=null)
					PageHeight = Convert.ToDouble(CommandLine["PageHeight"]);
				if(CommandLine["PageWidth"]!=null)
					PageWidth = Convert.ToDouble(CommandLine["PageWidth"]);
				if(CommandLine["TIFFCompression"]!=null)
					TIFFCompression = Convert.ToString(CommandLine["TIFFCompression"]);
				if(CommandLine["TIFFResolution"]!=null)
					TIFFResolution = Convert.ToInt16(CommandLine["TIFFResolution"]);
				if(CommandLine["Operation"]!=null)
					Operation = Convert.ToString(CommandLine["Operation"]);
			}
			catch(Exception e)
			{
				// A bad value stops parsing of every option after it; since SourceFiles is still
				// null, WriteMessage then exits with 1 without ContinueOnError or 1000 with it.
				WriteMessage(MessageTypes.ERROR, e.Message, "", "");
			}
		}

		private static void ProcessSource()
		{
			// Both null and empty count as missing, and the process exits with 1.
			if(Source=="" || Source==null) 
    		{
    			WriteMessage(MessageTypes.ERROR,"Source not specified", "","");
				Environment.Exit(1);
    		}
    		// Source is a path ending in a file mask: "C:\in\*.doc" splits into directory "C:\in"
    		// and mask "*.doc", while a bare "*.doc" has an empty directory and uses the current
    		// one.
    		string directory = Path.GetDirectoryName(Source);
    		string fileMask = Path.GetFileName(Source);
    		  if(directory == "") directory = ".";
      		DirectoryInfo di = new DirectoryInfo(directory);
      		if(!di.Exists)
      		{
			   // FATAL_ERROR already exits with 1, so the Exit call after it is not reached.
			   WriteMessage(MessageTypes.FATAL_ERROR,"Directory does not exist",directory,"");
			   Environment.Exit(1);
      		}
      		else
      		{
      			// The default target becomes the absolute source directory, after
      			// CreateTargetFolders has already run.
      			if(TargetFolder == null) TargetFolder=di.FullName;
     			// GetFiles with a mask searches only the top directory, not subfolders.
     			SourceFiles = di.GetFiles(fileMask);
      			// No matching files is reported as a warning, and the process exits with 0.
      			if(SourceFiles.GetLength(0)==0)
      			{
			   		WriteMessage(MessageTypes.WARNING,"No source files to process.","","");
			 		Environment.Exit(0);
      			}
				
      			// An exception from one file is reported as ERROR, which ends the run unless
      			// ContinueOnError is true and more than one file matched; COM errors inside the
      			// converters are handled earlier by ConversionError.
      			foreach( FileInfo f in SourceFiles)
      			{
					try
					{
						ProcessFile(f);
					}
					catch(Exception e)
					{
						WriteMessage(MessageTypes.ERROR, e.Message + "\n" + e.StackTrace, "","");
					}
				}
      		}
		}
		
		
		private static void ProcessFile(FileInfo f)
		{		
			// Operation is tested before the extension rules, so excluded extensions and names
			// without an extension are still handed to the TIFF and text paths.
			WriteMessage(MessageTypes.PROCESSING, "File", f.FullName,"");
			String Extension = f.Extension.ToLower();
			if (Operation == "pdftotiff")
			{
				WriteMessage(MessageTypes.INFORMATION, "Converting PDF to TIFF", f.FullName, "");
				ConvertPDFtoTIFF(f);
				return;
			}
			if (Operation == "extracttext")
			{
				WriteMessage(MessageTypes.INFORMATION, "Extracting Text from : ", f.FullName, "");
				ExtractText(f);
				return;
			}
			
			// FileInfo.Extension is empty for names without a dot; such files are skipped with an
			// INFORMATION message, not counted as errors.
			if (Extension == "") 
			{
				WriteMessage(MessageTypes.INFORMATION, "File Has No Extension - Cannot Process", f.FullName, "");
				return;
			}
			// An excluded extension is reported as ERROR, which exits unless ContinueOnError is
			// true with more than one matched file.
			if (ExcludedExtensions.IndexOf(Extension)>=0)
			{
				WriteMessage(MessageTypes.ERROR, "File Has Excluded Extension - Cannot Process", f.FullName, "");
				return;
			}
			
			//Copy the PDF directly
			if(PDFExtension.IndexOf(Extension)>=0)
			{
				ConvertPDF(f);
				return;
			}
			// The lists are tried in this fixed order and the first one containing the extension
			// wins, so an extension found in both WordExtension and AutoExtensionEx goes to
			// ConvertWord.
			if(OpenOfficeExtension.IndexOf(Extension)>=0)
			{
				ConvertOpenOffice(f);
				return;
			}
			if(OpenOfficeNativeExtension.IndexOf(Extension)>=0)
			{
				ConvertOpenNativeOffice(f);
				return;
			}
			if(WordExtension.IndexOf(Extension)>=0)
			{
				ConvertWord(f);
				return;
			}
			if(WordExtensionEx.IndexOf(Extension)>=0)
			{
				ConvertWordEx(f);
				return;
			}
			if(ExcelExtension.IndexOf(Extension)>=0)
			{
				ConvertExcel(f);
				return;
			}
			if(PowerPointExtension.IndexOf(Extension)>=0)
			{
				ConvertPowerPoint(f);
				return;
			}
			if(AutoExtensionEx.IndexOf(Extension)>=0)
			{
				ConvertAutoEx(f);
				return;
			}
			if(AutoExtensionNative.IndexOf(Extension)>=0)
			{
				ConvertAutoNative(f);
				return;
			}
			if(AutoExtensionOpenNative.IndexOf(Extension)>=0)
			{
				ConvertAutoOpen(f);
				return;
			}
			if(VisioExtension.IndexOf(Extension)>=0)
			{
				ConvertVisio(f);
				return;
			}
			if(IEExtension.IndexOf(Extension)>=0)
			{
				ConvertIE(f);
				return;
			}
			if(IEExtendedExtension.IndexOf(Extension)>=0)
			{
				ConvertIEExtended(f);
				return;
			}
			if(OutlookExtension.IndexOf(Extension)>=0)
			{
				ConvertOutlook(f);
				return;
			}
			
			// Extensions found in no list fall through to ConvertAuto, the plain print job path.
			WriteMessage(MessageTypes.INFORMATION,"Converting Via Auto Print", "", "");
			ConvertAuto(f);
			return;
		}


		/// <summary>
		/// Reports the COM message, adds the job's conversion and printer messages for one specific
		/// error code, then exits with 1 without ContinueOnError or 1000 when exactly one file
		/// matched; only with ContinueOnError and several files is the source moved into
		/// ErrorFolder.
		/// </summary>
		private static void ConversionError(COMException err, PrintJob oPrintJob, FileInfo f)
		{
			WriteMessage(MessageTypes.CONVERSION_ERROR, err.Message.ToString(), f.FullName, "");
			
			if (err.ErrorCode == -2147155958 && oPrintJob != null)
			{
				WriteMessage(MessageTypes.CONVERSION_ERROR, oPrintJob.ConversionResultMessage, f.FullName, "");
				prnConversionResult cResult = oPrintJob.ConversionResult;
				WriteMessage(MessageTypes.CONVERSION_ERROR, oPrintJob.PrinterResultMessage, f.FullName, "");
			}
			
			
			if(!ContinueOnError)
			{
				Console.WriteLine("Halting as /ContinueOnError is false or not set.");
				Environment.Exit(1);
			}
			else
			{
				if(SourceFiles.GetLength(0) == 1) Environment.Exit(1000);
			}
			
			if(ErrorFolder != null)
			{
				try
				{
					// The target is ErrorFolder + "\\" + name; FileInfo.MoveTo throws when that
					// file already exists, and the ERROR message it produces does not exit here,
					// because only the ContinueOnError with several files case reaches this point.
					string ErrorFile = ErrorFolder + "\\" + f.Name;
					f.MoveTo(ErrorFile);
					WriteMessage(MessageTypes.INFORMATION,"Moved File " + f.FullName + " To Error Folder :" + ErrorFile,"","");
				}
				catch(Exception e)
				{
					WriteMessage(MessageTypes.ERROR,"Error Moving File to Error Folder : " + e.Message, f.FullName,"");
				}
			}
		}
		
		/// <summary>
		/// Writes one line as "{type}{id}: {text}{ object} [ProductID:ProductBuild]", e.g.
		/// PROCESSING with text "File" and object "C:\in\a.doc" prints "PROCESSING: File
		/// C:\in\a.doc [...]"; the object gets its leading space only when non-empty.
		/// </summary>
		private static void WriteMessage(MessageTypes MessageType, String MessageText, String MessageObject, String MessageID)
		{
			if(MessageObject!="") MessageObject = " " + MessageObject;
		    // BANNER is the only type printed without the prefix and suffix, by the switch below.
		    if( MessageType!= MessageTypes.BANNER)
			{
				Console.WriteLine("{0}{3}: {1}{2} [{4}:{5}]",MessageType, MessageText, MessageObject, MessageID, ProductID, ProductBuild);
			}
			switch(MessageType)
			{		
				case  MessageTypes.BANNER:
						Console.WriteLine(MessageText);
						break;
				// ERROR can end the process here, so every caller passing ERROR depends on
				// ContinueOnError and the file count in the same way as ConversionError.
				case MessageTypes.ERROR:
					if(!ContinueOnError)
						Environment.Exit(1);
					else
					{
						// SourceFiles is null before ProcessSource, so errors raised during
						// startup and option parsing exit with 1000 when ContinueOnError is true;
						// with two or more files the error only prints.
						if(SourceFiles == null || SourceFiles.GetLength(0) <= 1) Environment.Exit(1000);
					}
					break;
				
				case  MessageTypes.FATAL_ERROR:
					Environment.Exit(1);
					break;
			}
		}

		/// <summary>
		/// True when path names the source file itself.
		/// </summary>
		private static bool IsSource(string path, FileInfo f)
		{
			// Path.GetFullPath resolves a relative path against the current directory, and the
			// case-insensitive compare treats "C:\in\a.pdf" and "c:\IN\A.PDF" as the same file.
			return string.Equals(Path.GetFullPath(path), f.FullName, StringComparison.OrdinalIgnoreCase);
		}

        private static string OutputFile(FileInfo f)
		{
			// With Output "%FILENAME%EXT.pdf" and source report.doc the result is TargetFolder +
			// "\report.doc.pdf", because %EXT carries its leading dot; every call logs the
			// generated name.
			string t = "";
			// The TIFF and text operations use this too, so without an Output pattern their files
			// also end in ".pdf", except a TIFF or text file whose path would equal its source, which
			// ends in ".tif" or ".txt".
			if(Output == null)
			{
				t = TargetFolder + "\\"+ Path.GetFileNameWithoutExtension(f.FullName) + ".pdf" ;
			}
			else
			{
				string s = Output.Replace("%FILENAME",Path.GetFileNameWithoutExtension(f.FullName));
				s = s.Replace("%EXT",Path.GetExtension(f.FullName));
				t = TargetFolder + "\\"+ s;
			}
			WriteMessage(MessageTypes.INFORMATION,"Generating File : " + t, "", "");
			return t;
		}

		private static void ConvertAuto(FileInfo f)
		{
			if(debug) WriteMessage(MessageTypes.INFORMATION, "Auto File Conversion***", "", "");
			
			// Each converter follows the same order: job from the shared printer, job options,
			// PDFSetting, conformance, PrintOut, then Linearize; only COMException is caught, so
			// other exceptions reach the per-file catch in ProcessSource.
			PrintJob oPrintJob = oPrinter.PrintJob;

			oPrinter.LicenseKey = BCLKey;			
			
			string TargetFile = OutputFile(f);				
			try
			{
				PDFSetting(oPrintJob);
				// The conformance is set after PDFSetting, whose first step is Reset on the same
				// settings object, and PDF/A takes priority over the two PDF/X options.
				if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
				else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
				else if (PDFX3) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
				oPrintJob.PrintOut(f.FullName, TargetFile);
				if (WebOptimize)
				{
					Console.WriteLine("Linearizing");
					// Linearize reads and writes the same target path, so the optimized file
					// replaces the printed one.
					oPDFProcessor.Linearize(TargetFile, TargetFile, null);
				}
			}
			catch (COMException err)
			{
				ConversionError(err, oPrintJob, f);
			}
		}
		
		private static void ConvertAutoEx(FileInfo f)
		{
			if(debug) WriteMessage(MessageTypes.INFORMATION, "Auto File Conversion***", "", "");
			WriteMessage(MessageTypes.INFORMATION,"Auto Ex Conversion Selected", "", "");
			PrintJob oPrintJob = oPrinter.PrintJob;
			// The only difference from ConvertAuto is this Office preference on the generic print
			// job.
			oPrintJob.OfficePreference = prnOfficePreference.PRN_MSOFFICE_EXTENDED_PRINT;
			oPrinter.LicenseKey = BCLKey;
			string TargetFile = OutputFile(f);
			
			try
			{
				PDFSetting(oPrintJob);
				if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
				else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
				else if (PDFX3) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
				oPrintJob.PrintOut(f.FullName, TargetFile);
				if (WebOptimize)
				{
					Console.WriteLine("Linearizing");
					oPDFProcessor.Linearize(TargetFile, TargetFile, null);
				}
			}
			catch (COMException err)
			{
				ConversionError(err, oPrintJob, f);
			}
		}
		
		private static void ConvertAutoNative(FileInfo f)
		{
			if(debug) WriteMessage(MessageTypes.INFORMATION, "Auto File Conversion***", "", "");
			WriteMessage(MessageTypes.INFORMATION,"Auto Native Conversion Selected", "", "");
			PrintJob oPrintJob = oPrinter.PrintJob;
			// Same path as ConvertAutoEx with the native Office PDF preference.
			oPrintJob.OfficePreference = prnOfficePreference.PRN_MSOFFICE_NATIVE_PDF;
			oPrinter.LicenseKey = BCLKey;
			string TargetFile= OutputFile(f);
			
			try
			{
				PDFSetting(oPrintJob);
				if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
				else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
				else if (PDFX3)oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
				oPrintJob.PrintOut(f.FullName, TargetFile);
				if (WebOptimize)
				{
					Console.WriteLine("Linearizing");
					oPDFProcessor.Linearize(TargetFile, TargetFile, null);
				}
			}
			catch (COMException err)
			{
				ConversionError(err, oPrintJob, f);
			}
		}

		private static void ConvertAutoOpen(FileInfo f)
		{
			if(debug) WriteMessage(MessageTypes.INFORMATION, "Auto File Conversion***", "", "");
			WriteMessage(MessageTypes.INFORMATION,"Auto Native Open Office Conversion Selected", "", "");
			PrintJob oPrintJob = oPrinter.PrintJob;
			oPrinter.LicenseKey = BCLKey;
			// Same path as ConvertAutoEx with the OpenOffice native PDF preference.
			oPrintJob.OfficePreference = prnOfficePreference.PRN_OPENOFFICE_NATIVE_PDF;
			string TargetFile= OutputFile(f);
			
			try
			{
				PDFSetting(oPrintJob);
				if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
				else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
				else if (PDFX3)oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
				oPrintJob.PrintOut(f.FullName, TargetFile);
				if (WebOptimize)
				{
					Console.WriteLine("Linearizing");
					oPDFProcessor.Linearize(TargetFile, TargetFile, null);
				}
			}
			catch (COMException err)
			{
				ConversionError(err, oPrintJob, f);
			}
		}

		private static void ConvertGeneric(FileInfo f)
		{
			if(debug) WriteMessage(MessageTypes.INFORMATION, "Auto Conversion***", "", "");
			// Same steps as ConvertAuto, with the generic print job cast to PrintJob for
			// PDFSetting and ConversionError.
			GenericPrintJob oPrintJob = oPrinter.GenericPrintJob;
			oPrinter.LicenseKey = BCLKey;
			string TargetFile = OutputFile(f);
			try
			{
				PDFSetting((PrintJob)oPrintJob);
				if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
				else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
				else if (PDFX3) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
				oPrintJob.PrintOut(f.FullName, TargetFile);
				if (WebOptimize)
				{
					Console.WriteLine("Linearizing");
					oPDFProcessor.Linearize(TargetFile, TargetFile, null);
				}
			}
			catch (COMException err)
			{
				ConversionError(err, (PrintJob)oPrintJob, f);
			}
		}

		private static void ExtractText(FileInfo f)
		{
			// Every exception is caught and dropped without a message, so a failed extraction
			// neither stops the run nor appears in the output.
			oPrinter.LicenseKey = BCLKey;
			try
			{
				string textFile = OutputFile(f);
				if (IsSource(textFile, f))
					textFile = Path.ChangeExtension(textFile, ".txt");
				oPDFProcessor.ExtractText(f.FullName, textFile, null, 0,9999999,null, EasyPDFProcessor.prcCodePage.PRC_CP_UNICODE);
			}
			catch (Exception)
			{
			}
		}
		private static void ConvertPDFtoTIFF(FileInfo f)
		{
			// There is no try block here, so a conversion failure reaches the per-file catch in
			// ProcessSource and is reported as ERROR there.
			WriteMessage(MessageTypes.INFORMATION, "PDF to TIFF Conversion***", "", "");
			GenericPrintJob oPrintJob = oPrinter.GenericPrintJob;
			oPrinter.LicenseKey = BCLKey;
			EasyPDFConverter.PDF2Image oPDF2Image = oPDFConverter.PDF2Image;
			oPDF2Image.ImageFormat = EasyPDFConverter.cnvImageFormat.CNV_IMAGE_FMT_TIFF;
			// All pages go into one TIFF file.
			oPDF2Image.TiffMultiPage = true;
			if (TIFFCompression == "LZW") oPDF2Image.TiffCompression = EasyPDFConverter.cnvTiffCompression.CNV_TIFF_COMPRESSION_LZW;
			else if (TIFFCompression == "GROUP4") oPDF2Image.TiffCompression = EasyPDFConverter.cnvTiffCompression.CNV_TIFF_COMPRESSION_CCITTFAX4;
			else oPDF2Image.TiffCompression = EasyPDFConverter.cnvTiffCompression.CNV_TIFF_COMPRESSION_CCITTFAX4;
			oPDF2Image.ImageResolution = TIFFResolution;
			string tiffFile = OutputFile(f);
			if (IsSource(tiffFile, f))
				tiffFile = Path.ChangeExtension(tiffFile, ".tif");
			oPDF2Image.Convert(f.FullName, tiffFile, "", "", "");
		}
		private static void ConvertWord(FileInfo f)
		{
			if(debug) WriteMessage(MessageTypes.INFORMATION, "Word Conversion***", "", "");
			WordPrintJob oPrintJob = oPrinter.WordPrintJob;
			oPrinter.LicenseKey = BCLKey;
			// With DefaultOnly true none of these options are set and PDFSetting is not called, so
			// the job prints with whatever settings it already holds.
			if(!DefaultOnly)
			{
				// Null and empty both mean "no depth given".
				if (Bookmarkdepth != null && Bookmarkdepth!="")
				{
					if(debug) Console.WriteLine("Bookmarkdepth=" + Bookmarkdepth);
					oPrintJob.BookmarkDepth = Bookmarkdepth;
				}	
				oPrintJob.ConvertHyperlinks = Converthyperlinks;
				if (Documentpassword != null)
				{
					if(debug) Console.WriteLine("Password=********");
					oPrintJob.DocumentPassword = Documentpassword;
				}
				if (PaperOrientationIsSet)
				{
					if(debug) Console.WriteLine("PaperOrientation=" + PaperOrientation);
					oPrintJob.PaperOrientation = PaperOrientation;
				}
				if (PaperSizeIsSet)
				{
					if(debug) Console.WriteLine("PaperSize=" + PaperSize);
					oPrintJob.PaperSize = PaperSize;
				}
				// Each margin and page dimension is assigned only when it is not the -1 default.
				if (MarginBottom != -1) oPrintJob.MarginBottom = MarginBottom;
				if (MarginTop != -1) oPrintJob.MarginTop = MarginTop;
				if (MarginLeft != -1) oPrintJob.MarginLeft = MarginLeft;
				if (MarginRight != -1) oPrintJob.MarginRight = MarginRight;
				if (PageHeight != -1) oPrintJob.PageHeight = PageHeight;
				if (PageWidth != -1) oPrintJob.PageWidth = PageWidth;
				// Only turns bookmarks on; false leaves the job's own value.
				if (Convertbookmarks) oPrintJob.ConvertBookmarks = true;

				PDFSetting((PrintJob)oPrintJob);
				if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
				else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
				else if (PDFX3) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
			}
			string TargetFile = OutputFile(f);
			try
			{
			    // PrintOut runs for DefaultOnly too; only the option block above is skipped.
			    oPrintJob.PrintOut(f.FullName, TargetFile);
				if (WebOptimize)
				{
					Console.WriteLine("Linearizing");
					oPDFProcessor.Linearize(TargetFile, TargetFile, null);
				}
				if(debug) Console.WriteLine("Conversion Success!");
			}
			catch (COMException err)
			{
				ConversionError(err, (PrintJob)oPrintJob, f);
			}
		}

		public static T NumToEnum<T>(int number)
		{
			// Enum.ToObject also accepts numbers with no named member, so
			// NumToEnum<prnMsoPaperSize>(9) returns the member whose value is 9, or an unnamed
			// value 9 when none has it.
			return (T)Enum.ToObject(typeof(T), number);
		}
		private static void ConvertWordEx(FileInfo f)
		{
			if(debug) WriteMessage(MessageTypes.INFORMATION, "Word Conversion***", "", "");
			WordPrintJobEx oPrintJob = oPrinter.WordPrintJobEx;
			// Applied before the DefaultOnly check, so DefaultOnly runs still use PageSize, and a
			// named PaperSize set later in the block replaces it.
			if (PageSize != -1)
			{
				prnMsoPaperSize val = NumToEnum<prnMsoPaperSize>(PageSize);
				oPrintJob.PaperSize = val;
			}
			oPrinter.LicenseKey = BCLKey;
			if(!DefaultOnly)
			{
				
				if (Bookmarkdepth !=null && Bookmarkdepth!="")
				{
					if(debug) Console.WriteLine("Bookmarkdepth=" + Bookmarkdepth);
				}
				oPrintJob.ConvertHyperlinks = Converthyperlinks;
				
				if (Documentpassword!=null)
				{
					if(debug) Console.WriteLine("Password=********");
					oPrintJob.DocumentPassword = Documentpassword;
				}
				if (PaperOrientationIsSet)
				{
					if(debug) Console.WriteLine("PaperOrientation=" + PaperOrientation);
					oPrintJob.PaperOrientation = PaperOrientation;
				}
				if (PaperSizeIsSet)
				{
					if(debug) Console.WriteLine("PaperSize=" + PaperSize);
					oPrintJob.PaperSize = PaperSize;
				}
				if (MarginBottom != -1) oPrintJob.MarginBottom = MarginBottom;
				if (MarginTop != -1) oPrintJob.MarginTop = MarginTop;
				if (MarginLeft != -1) oPrintJob.MarginLeft = MarginLeft;
				if (MarginRight != -1) oPrintJob.MarginRight = MarginRight;
				if (PageHeight != -1) oPrintJob.PageHeight = PageHeight;
				if (PageWidth != -1) oPrintJob.PageWidth = PageWidth;
				// This job type takes an enum for ConvertBookmarks, and bookmarks are built from
				// headings.
				if (Convertbookmarks) oPrintJob.ConvertBookmarks = prnBookmarks.PRN_BOOKMARKS_FROM_HEADINGS;
				// Like ConvertBookmarks, this only turns markups on.
				if (IncludeDocumentMarkups) oPrintJob.IncludeDocumentMarkups = true;

				PDFSetting((PrintJob)oPrintJob);
				if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
				else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
				else if (PDFX3) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
			}
			string targetFile = OutputFile(f);
			try
			{
				oPrintJob.PrintOut(f.FullName, targetFile);
				if (WebOptimize)
				{
					Console.WriteLine("Linearizing");
					oPDFProcessor.Linearize(targetFile, targetFile, null);
				}
				if (debug) Console.WriteLine("Conversion Success!");
			}
			catch (COMException err)
			{
				ConversionError(err, (PrintJob)oPrintJob, f);
			}
		}

		private static void ConvertExcel(FileInfo f)
		{
			if(debug) WriteMessage(MessageTypes.INFORMATION, "Excel Conversion***", "", "");
			ExcelPrintJob oPrintJob = oPrinter.ExcelPrintJob;
			oPrinter.LicenseKey = BCLKey;
			// Set here and again after PDFSetting below, which begins with Reset on the same
			// settings object.
			if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
			else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
			else if (PDFX3) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
			
			// Always assigned, so a false value is passed on explicitly.
			oPrintJob.PrintAllSheets = PrintAllSheets;
			
			if (Documentpassword != null) oPrintJob.DocumentPassword = Documentpassword;
			if (PaperOrientationIsSet) oPrintJob.PaperOrientation = PaperOrientation;
			if (PaperSizeIsSet) oPrintJob.PaperSize = PaperSize;
			
			if (MarginBottom != -1) oPrintJob.MarginBottom = MarginBottom;
			if (MarginTop != -1) oPrintJob.MarginTop = MarginTop;
			if (MarginLeft != -1) oPrintJob.MarginLeft = MarginLeft;
			if (MarginRight != -1) oPrintJob.MarginRight = MarginRight;

			string TargetFile = OutputFile(f);
			try
			{
				PDFSetting((PrintJob)oPrintJob);
				if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
				else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
				else if (PDFX3) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
				
				oPrintJob.PrintOut(f.FullName, TargetFile);
				if (WebOptimize)
				{
					Console.WriteLine("Linearizing");
					oPDFProcessor.Linearize(TargetFile, TargetFile, null);
				}
				if (debug) Console.WriteLine("Conversion Success!");
			}
			catch (COMException err)
			{
				ConversionError(err, (PrintJob)oPrintJob, f);
			}
		}

		private static void ConvertPowerPoint(FileInfo f)
		{
			if(debug) WriteMessage(MessageTypes.INFORMATION, "PPT Conversion***", "", "");
			PowerPointPrintJob oPrintJob = oPrinter.PowerPointPrintJob;
			oPrinter.LicenseKey = BCLKey;
			if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
			else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
			else if (PDFX3) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
			string TargetFile = OutputFile(f);
			try
			{
				// The color type is used only when a PrintColorType name matched, and the queue
				// wait timeout only when it is not -1.
				if (PrintColorTypeIsSet) oPrintJob.PrintColorType = PrintColorType;
				if (QueueWaitTimeOut != -1) oPrintJob.QueueWaitTimeout = QueueWaitTimeOut;
				PDFSetting((PrintJob)oPrintJob);
				if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
				else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
				else if (PDFX3) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
				oPrintJob.PrintOut(f.FullName, TargetFile);
				if (WebOptimize)
				{
					Console.WriteLine("Linearizing");
					oPDFProcessor.Linearize(TargetFile, TargetFile, null);
				}
				if (debug) Console.WriteLine("Conversion Success!");
			}
			catch (COMException err)
			{
				ConversionError(err, (PrintJob)oPrintJob, f);
			}


		}

		private static void ConvertIE(FileInfo f)
		{
			Console.WriteLine("IE Standard Conversion");
			if(debug) WriteMessage(MessageTypes.INFORMATION,
			    "IE Conversion/" + "F=" + PrintBGColor + 
				" H=" + PaperOrientation,"","");
			IEPrintJob oPrintJob = oPrinter.IEPrintJob;
			oPrinter.LicenseKey = BCLKey;
			if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
			else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
			else if (PDFX3) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
			string TargetFile = OutputFile(f);
			try
			{
				// All IESetting values are assigned and then saved before PDFSetting and PrintOut
				// run; header and footer change only when given.
				oPrintJob.IESetting.DisableScriptDebugger = DisableScriptDebugger;
				oPrintJob.IESetting.DisplayErrorDialogOnEveryError = DisplayErrorDialogOnEveryError;
				oPrintJob.IESetting.PrintBGColor = PrintBGColor;
				if (Footer != null)
					oPrintJob.IESetting.Footer = Footer;
				if (Header != null)
					oPrintJob.IESetting.Header = Header;
				// The shared margins go onto the IE settings here rather than onto the job.
				if (MarginBottom != -1) oPrintJob.IESetting.MarginBottom = MarginBottom;
				if (MarginTop != -1) oPrintJob.IESetting.MarginTop = MarginTop;
				if (MarginLeft != -1) oPrintJob.IESetting.MarginLeft = MarginLeft;
				if (MarginRight != -1) oPrintJob.IESetting.MarginRight = MarginRight;
				
				oPrintJob.IESetting.Save();
				
				PDFSetting((PrintJob)oPrintJob);
				if (PDFA1b) { oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1; }
				else if (PDFX1a) { oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A; }
				else if (PDFX3) { oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3; }
				oPrintJob.PrintOut(f.FullName, TargetFile);
				if (WebOptimize)
				{
					Console.WriteLine("Linearizing");
					oPDFProcessor.Linearize(TargetFile, TargetFile, null);
				}
				if (debug) Console.WriteLine("Conversion Success!");
			}
			catch (COMException err)
			{
				ConversionError(err, (PrintJob)oPrintJob, f);
			}
		}
		private static void ConvertIEExtended(FileInfo f)
		{
			Console.WriteLine("IE Extended Conversion");
			IEExtendedPrintJob oPrintJob = oPrinter.IEExtendedPrintJob;
			oPrinter.LicenseKey = BCLKey;
			if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
			else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
			else if (PDFX3) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
			string TargetFile = OutputFile(f);
			try
			{
				// Only the two script and error-dialog options apply to this job; header, footer,
				// background color and margins are not passed on.
				oPrintJob.IEExtendedSetting.DisableScriptDebugger = DisableScriptDebugger;
				oPrintJob.IEExtendedSetting.DisplayErrorDialogOnEveryError = DisplayErrorDialogOnEveryError;
				oPrintJob.IEExtendedSetting.Save();
				
				
				PDFSetting((PrintJob)oPrintJob);
				if (PDFA1b) { oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1; }
				else if (PDFX1a) { oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A; }
				else if (PDFX3) { oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3; }
				oPrintJob.PrintOut(f.FullName, TargetFile);
				if (WebOptimize)
				{
					Console.WriteLine("Linearizing");
					oPDFProcessor.Linearize(TargetFile, TargetFile, null);
				}
				if (debug) Console.WriteLine("Conversion Success!");
			}
			catch (COMException err)
			{
				ConversionError(err, (PrintJob)oPrintJob, f);
			}
		}

		private static void ConvertOutlook(FileInfo f)
		{
			if(debug) WriteMessage(MessageTypes.INFORMATION, "Outlook Conversion", "", "");
			OutlookPrintJob oPrintJob = oPrinter.OutlookPrintJob;
			oPrinter.LicenseKey = BCLKey;
			// Only turns attachment conversion on.
			if (ConvertAttachments) oPrintJob.ConvertAttachments = true;
			// PDFSetting runs outside the try block here, so a COM error there reaches the
			// per-file catch in ProcessSource instead of ConversionError.
			PDFSetting((PrintJob)oPrintJob);
			if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
			else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
			else if (PDFX3) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
			string TargetFile = OutputFile(f);
			try
			{
				oPrintJob.PrintOut(f.FullName, TargetFile);
				if (WebOptimize)
				{
					Console.WriteLine("Linearizing");
					oPDFProcessor.Linearize(TargetFile, TargetFile, null);
				}
				if (debug) Console.WriteLine("Conversion Success!");
			}
			catch(COMException err)
			{
				// The target is deleted only for the exact text "false"; File.Delete does not
				// throw when the file was never created.
				if (ContinueOnAttachmentError == "false")
				{
					File.Delete(TargetFile);
					Console.WriteLine("Rolling Back Conversion As ContinueOnAttachmentError is set to true. ");
				}
				// checkOffice is an instance method, hence the new topdf; its help text is printed
				// before ConversionError, which may then end the process.
				topdf mytopdf = new topdf();
				mytopdf.checkOffice();
				ConversionError(err, (PrintJob)oPrintJob, f);
			}
		}

		public void checkOffice()
		{
			// Prints a fixed help message followed by the text from GetSytemInfo; nothing is
			// returned or stored.
			GetOffice getoffice = new GetOffice();
			string message = string.Empty;
			message = "Your job was aborted because of one or two errors concerning microsoft office security issues. Try the options below\n";
			message += "1. Read the following blogs on our website\n\n   a)  http://www.vendor.example/wp/index.php/autobahn-dx-windows-service/";
			message += "\n  b) http://www.vendor.example/wp/index.php/microsoft-word-setup-for-autobahn-dx/";
			message += "\n\n2. If the above steps fail, Contact the Welsavex support team at support@vendor.example with the following information\n";
			message += getoffice.GetSytemInfo() + "\n";
			Console.WriteLine(message);
		}

		private static void ConvertOpenOffice(FileInfo f)
		{
			if(debug) WriteMessage(MessageTypes.INFORMATION, "Open Office Conversion", "", "");
			OpenOfficePrintJob oPrintJob = oPrinter.OpenOfficePrintJob;
			oPrinter.LicenseKey = BCLKey;
			// As in ConvertOutlook, PDFSetting runs outside the try block.
			PDFSetting((PrintJob)oPrintJob);
			
			if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
			else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
			else if (PDFX3) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
			string targetFile = OutputFile(f);
			try
			{
				oPrintJob.PrintOut(f.FullName, targetFile);
				if (WebOptimize)
				{
					Console.WriteLine("Linearizing");
					oPDFProcessor.Linearize(targetFile, targetFile, null);
				}
				if(debug) Console.WriteLine("Conversion Success!");
			}
			catch(COMException err)
			{
				ConversionError(err, (PrintJob)oPrintJob, f);
			}
		}

		private static void ConvertOpenNativeOffice(FileInfo f)
		{
			if(debug) WriteMessage(MessageTypes.INFORMATION, "Auto File Conversion***", "", "");
			WriteMessage(MessageTypes.INFORMATION,"Open Office Native Conversion Selected", "", "");
			PrintJob oPrintJob = oPrinter.PrintJob;
			// Same job type and preference as ConvertAutoOpen, reached through the
			// OpenOfficeNativeExtension list.
			oPrintJob.OfficePreference = prnOfficePreference.PRN_OPENOFFICE_NATIVE_PDF;
			oPrinter.LicenseKey = BCLKey;
			string TargetFile= OutputFile(f);
			
			try
			{
				PDFSetting(oPrintJob);
				if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
				else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
				else if (PDFX3)oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
				oPrintJob.PrintOut(f.FullName, TargetFile);
				if (WebOptimize)
				{
					Console.WriteLine("Linearizing");
					oPDFProcessor.Linearize(TargetFile, TargetFile, null);
				}
			}
			catch (COMException err)
			{
				ConversionError(err, oPrintJob, f);
			}
		}
		private static void ConvertPDF(FileInfo f)
		{
			if(debug) WriteMessage(MessageTypes.INFORMATION, "PDF Conversion", "", "");

			string FileName = OutputFile(f);
			try
			{
				// The copy is skipped when the target is the source itself, e.g. C:\in\a.pdf with
				// no TargetFolder or Output maps back to C:\in\a.pdf; otherwise an existing target
				// is overwritten.
				if (!IsSource(FileName, f))
					File.Copy(f.FullName, FileName, true);
				// The two-second pause happens whether or not a copy was made.
				System.Threading.Thread.Sleep(2000);
			}
			catch(Exception e)
			{
				// Copy failures are reported as ERROR, which may end the run like any other error.
				WriteMessage(MessageTypes.ERROR, e.Message, "", "");
			}
		}

        private static void ConvertVisio(FileInfo f)
		{
			if(debug) WriteMessage(MessageTypes.INFORMATION, "VSD Conversion***", "", "");
			VisioPrintJob oPrintJob = oPrinter.VisioPrintJob;
			oPrinter.LicenseKey = BCLKey;
			if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
			else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
			else if (PDFX3) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
			string TargetFile = OutputFile(f);
			try
			{
				// The scale is applied only when it is not -1.
				if (PrintScale != -1) oPrintJob.PrintScale = PrintScale;
				PDFSetting((PrintJob)oPrintJob);
				if (PDFA1b) oPrintJob.PDFSetting.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1;
				else if (PDFX1a) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
				else if (PDFX3) oPrintJob.PDFSetting.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_3;
				oPrintJob.PrintOut(f.FullName, TargetFile);
				if (WebOptimize)
				{
					Console.WriteLine("Linearizing");
					oPDFProcessor.Linearize(TargetFile, TargetFile, null);
				}
				if (debug) Console.WriteLine("Conversion Success!");
			}
			catch (COMException err)
			{
				ConversionError(err, (PrintJob)oPrintJob, f);
			}

		}

		static void PDFSetting(PrintJob p)
		{
			// Reset runs first so that only the options below and the library defaults apply,
			// whatever was set on this settings object earlier.
			p.PDFSetting.Reset();
			if (ImageCompressionIsSet) p.PDFSetting.ImageCompression = ImageCompression;
			if (ImageJPEGQuality > 0) p.PDFSetting.ImageJPEGQuality = ImageJPEGQuality;
			// ImageDownsizing and FontEmbedAsType0 are always assigned, so their false defaults
			// are passed on too.
			p.PDFSetting.ImageDownsizing = ImageDownsizing;
			if (ImageDownsizeResolution > 0) p.PDFSetting.ImageDownsizeResolution = ImageDownsizeResolution;
			if (FontEmbeddingIsSet) p.PDFSetting.FontEmbedding = FontEmbedding;
			if (FontSubstitutionIsSet) p.PDFSetting.FontSubstitution = FontSubstitution;
			p.PDFSetting.FontEmbedAsType0 = FontEmbedAsType0;
			// 0 counts as a value here, and the same number becomes both the file and the page
			// timeout.
			if (FileConversionTimeout > -1)
			{
				p.FileConversionTimeout = FileConversionTimeout;
				p.PageConversionTimeout = FileConversionTimeout;
			}
			if (!IsLicensed)
			{
				// Without a valid license, watermark slot 0 is turned on for every page as
				// outlined text at 60 degrees and size 72, drawn behind the page content.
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

		private static void PrintPaperSizeValues()
		{
			// Writes "name = number" for each public field of prnMsoPaperSize, the numbers a
			// PageSize setting can use; the default instance only serves as the GetValue argument.
			Type type = typeof(prnMsoPaperSize);
			Object t = Activator.CreateInstance(type);
			foreach (System.Reflection.FieldInfo field in type.GetFields())
			{
				object value = field.GetValue(t);
				System.Console.WriteLine("{0} = {1}", value, (int)value);
			}
		}
		private static void SetPaperOrientation(string s)
		{

			// Compares s with each member name exactly and case-sensitively; the first match sets
			// the value and its flag, while no match or a null s leaves both as they were.
			Type type = typeof(prnPaperOrientation);
			Object t = Activator.CreateInstance(type);
			foreach (System.Reflection.FieldInfo field in type.GetFields())
			{
				object value = field.GetValue(t);
				if (s == value.ToString())
				{
					PaperOrientation = (prnPaperOrientation)value;
					PaperOrientationIsSet = true;
					return;
				}

			}

		}
		private static void SetPaperSize(string s)
		{
			// Same lookup as SetPaperOrientation over prnMsoPaperSize names; a numeric size goes
			// through PageSize and NumToEnum instead.
			Type type = typeof(prnMsoPaperSize);
			Object t = Activator.CreateInstance(type);
			foreach (System.Reflection.FieldInfo field in type.GetFields())
			{
				object value = field.GetValue(t);
				if (s == value.ToString())
				{
					PaperSize = (prnMsoPaperSize)value;
					PaperSizeIsSet = true;
					return;
				}

			}

		}
		private static void SetPrintColorType(string s)
		{
			// Same lookup over prnPpColorType names; the result is used only by ConvertPowerPoint.
			Type type = typeof(prnPpColorType);
			Object t = Activator.CreateInstance(type);
			foreach (System.Reflection.FieldInfo field in type.GetFields())
			{
				object value = field.GetValue(t);
				if (s == value.ToString())
				{
					PrintColorType = (prnPpColorType)value;
					PrintColorTypeIsSet = true;
					return;
				}

			}

		}
		private static void SetImageCompression(string s)
		{
			// Same lookup over prnImageCompression names; the result is used by PDFSetting.
			Type type = typeof(prnImageCompression);
			Object t = Activator.CreateInstance(type);
			foreach (System.Reflection.FieldInfo field in type.GetFields())
			{
				object value = field.GetValue(t);
				if (s == value.ToString())
				{
					ImageCompression = (prnImageCompression)value;
					ImageCompressionIsSet = true;
					return;
				}

			}

		}
		private static void SetFontEmbedding(string s)
		{
			// Same lookup over prnFontEmbedding names; the result is used by PDFSetting.
			Type type = typeof(prnFontEmbedding);
			Object t = Activator.CreateInstance(type);
			foreach (System.Reflection.FieldInfo field in type.GetFields())
			{
				object value = field.GetValue(t);
				if (s == value.ToString())
				{
					FontEmbedding = (prnFontEmbedding)value;
					FontEmbeddingIsSet = true;
					return;
				}

			}

		}
		private static void SetFontSubstitution(string s)
		{
			// Same lookup over prnFontSubstitution names; the result is used by PDFSetting.
			Type type = typeof(prnFontSubstitution);
			Object t = Activator.CreateInstance(type);
			foreach (System.Reflection.FieldInfo field in type.GetFields())
			{
				object value = field.GetValue(t);
				if (s == value.ToString())
				{
					FontSubstitution = (prnFontSubstitution)value;
					FontSubstitutionIsSet = true;
					return;
				}

			}

		}
		
		public bool ValidateLicense()
		{
		 	bool result=false;
			FileInfo l;
			String key = "";

			// 1 verify install directory based on location of the parent file (.exe)
			String assembly = System.Reflection.Assembly.GetAssembly(this.GetType()).CodeBase.ToString();
			// installdir is the text before the first "/bin/" in the executable's local path; when
			// the path has no "/bin/", IndexOf gives -1, Substring throws, and Main reports the
			// error.
			String installdir = new Uri(assembly).LocalPath;
			installdir = installdir.Substring(0,installdir.IndexOf("/bin/"));
			LicenseCheck = "PDF Junction Professional Version " + ProductVersion + " ";	
			LicenseCheck = LicenseCheck + "Installation Directory : " + installdir + " ";
			
			
			// 2 look for a license key in the license folder 
			String keyfile = installdir + "/license/key.txt";
			// Only the first line of license/key.txt under installdir is used, cut to 30
			// characters; when the file is missing the key stays empty and is still validated.
			l = new FileInfo(keyfile);
			if(l.Exists) 
			{
				System.IO.StreamReader s = l.OpenText();
				key = s.ReadLine();
				if(key.Length > 30) key = key.Substring(0,30);
				s.Close();
			}
			
			 // The key is validated before the prefix checks below, so status and rtnstatus exist
			 // for every branch.
			 IsLicense50.IsLicenseMgr oLicense = new IsLicense50.IsLicenseMgr();
			oLicense.DefineProduct(6,"PDF Junction Professional",3,01,"pjp","{YOUR-PJP-PRODUCT-ID}");
			// 3 validate the key 
			string rtnstatus = oLicense.ValidateLicense(key);
			int status = oLicense.GetStatus();
			// Branch order: one prefix hands the check to ValidateLicenseAutobahn; the two trial
			// prefixes only add text and leave result false, so PDFSetting adds the watermark;
			// then the status bits are tested with IsTrue, and no matching branch also leaves
			// result false.
			if(key.IndexOf("AUTOBAHN")==0)
			{
				return ValidateLicenseAutobahn();
			}
			else if(key.IndexOf("TRIALSE")==0)
			{
				LicenseCheck = LicenseCheck + "Standard Edition Trial License";
			}
		
			else if(key.IndexOf("TRIALPE")==0)
			{
				LicenseCheck = LicenseCheck + "Professional Edition Trial License";	
			}
			else if(IsTrue(status,8) || IsTrue(status,16) || IsTrue(status,32)  || IsTrue(status,256) || IsTrue(status,128))
			{
				LicenseCheck = LicenseCheck + "Invalid :" + rtnstatus;	
				result=false;
			}
			else if(IsTrue(status,4))
			{
				// Bit 4 gives result true unless bit 64 is also present.
				if(IsTrue(status,64))
				{
					LicenseCheck = LicenseCheck + "Expired :" + rtnstatus;	
					result=false;
				}
				else
				{
					LicenseCheck = LicenseCheck + "Demo Key :" + rtnstatus;
					result=true;
				}
			}
			else if(IsTrue(status,2))
			{
				LicenseCheck = LicenseCheck + "Permanent License " + key;
				result=true;
			}
			
			
			if(debug) Console.WriteLine(LicenseCheck);
			return result;
		}
		public bool ValidateLicenseAutobahn()
		{
		 	bool result=false;
			FileInfo l;
			String key = "";

			// 1 verify install directory based on location of the parent file (.exe)
			String assembly = System.Reflection.Assembly.GetAssembly(this.GetType()).CodeBase.ToString();
			String installdir = new Uri(assembly).LocalPath;
			installdir = installdir.Substring(0,installdir.IndexOf("/bin/"));
			LicenseCheck = "PDF Junction Professional Version " + ProductVersion + " ";	
			LicenseCheck = LicenseCheck + "Installation Directory : " + installdir + " ";
			
			
			// 2 look for a license key in the license folder 
			String keyfile = installdir + "/../license/key.txt";
			// This key file is one folder above installdir; a line longer than 30 characters loses
			// its last 14, e.g. 44 characters become 30 and 31 become 17.
			l = new FileInfo(keyfile);
			if(l.Exists) 
			{
				System.IO.StreamReader s = l.OpenText();
				key = s.ReadLine();
				if(key.Length > 30) key = key.Substring(0,key.Length-14);
				s.Close();
			}
			else
			{
				Console.WriteLine("Cannot Open Autobahn License Key File");
			}
			
			 IsLicense50.IsLicenseMgr oLicense = new IsLicense50.IsLicenseMgr();
			oLicense.DefineProduct(2,"Autobahn DX Workstation",3,0,"dxws","{YOUR-DXWS-PRODUCT-ID}");
			// 3 validate the key 
			string rtnstatus = oLicense.ValidateLicense(key);
			int status = oLicense.GetStatus();
			bool ocr=false;
			// The trial prefix only adds text; the check below starts a new if, so the result
			// still comes from status.
			if(key.IndexOf("TRIAL")==0)
			{
				LicenseCheck = LicenseCheck + "Autobahn DX Trial License";
			}

			else if(IsTrue(status,8) || IsTrue(status,16) || IsTrue(status,32)  || IsTrue(status,256) || IsTrue(status,128))
			{
				/* This could be either an Autobahn Server, a Network Server or an OCR license */
				ocr = true;
				// Up to three further product definitions are tried in turn while status keeps an
				// invalid bit; ocr is set as soon as the first definition fails, so a key accepted
				// by a later one is labelled OCR, and "Invalid :" is added to the text either way.
				oLicense.DefineProduct(3,"Autobahn DX Server",3,0,"dxsv","{YOUR-DXSV-PRODUCT-ID}");
				rtnstatus = oLicense.ValidateLicense(key);
				status = oLicense.GetStatus();
				if(IsTrue(status,8) || IsTrue(status,16) || IsTrue(status,32)  || IsTrue(status,256) || IsTrue(status,128))
				{
					oLicense.DefineProduct(3,"Autobahn DX Server",2,14,"dxsv","{YOUR-DXSV-214-PRODUCT-ID}");
					rtnstatus = oLicense.ValidateLicense(key);
					status = oLicense.GetStatus();
					if(IsTrue(status,8) || IsTrue(status,16) || IsTrue(status,32)  || IsTrue(status,256) || IsTrue(status,128))
					{
						oLicense.DefineProduct(4,"Autobahn DX Network Server",3,0,"dxns","{YOUR-DXNS-PRODUCT-ID}");
						rtnstatus = oLicense.ValidateLicense(key);
						status = oLicense.GetStatus();
					}
				}
				LicenseCheck = LicenseCheck + "Invalid :" + rtnstatus;	
				result=false;
				
			}
			// The final status decides the result for every key, including trial keys and keys
			// accepted by a retry definition.
			if(IsTrue(status,8) || IsTrue(status,16) || IsTrue(status,32)  || IsTrue(status,256) || IsTrue(status,128))
			{
				LicenseCheck = LicenseCheck + "Invalid :" + rtnstatus;	
				result=false;
			}
			else if(IsTrue(status,4))
			{
				if(IsTrue(status,64))
				{
					LicenseCheck = LicenseCheck + "Expired :" + rtnstatus;	
					result=false;
				}
				else
				{
					LicenseCheck = LicenseCheck + "Demo Key :" + rtnstatus;
					result=true;
				}
			}
			else if(IsTrue(status,2))
			{
				// The label depends on whether the first product definition rejected the key.
				if(ocr)
					LicenseCheck = LicenseCheck + "Autobahn DX OCR License " + key;
				else
					LicenseCheck = LicenseCheck + "Autobahn DX License " + key;
				result=true;
			}
			if(debug) Console.WriteLine(LicenseCheck);
			return result;
		}
		private bool IsTrue(int nVal1, int nVal2)
		{
			// Example: status 6 with mask 4 gives 6 & 4 = 4, equal to the mask, so true; status 2
			// with mask 4 gives 0, equal to neither, so false; a status of 0 gives 0, equal to
			// nVal1, so it is true for every mask.
			bool result = false;
			
			// true when the masked value equals either operand
			if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
			{
				result = true;
			}
			return result;
		}
		enum MessageTypes
		{
			/// <summary>
			/// Only ERROR and FATAL_ERROR can end the process in WriteMessage; BANNER is printed
			/// bare and every other type is printed with its name as prefix.
			/// </summary>
			PROCESSING,
			INFORMATION,
			WARNING,
			ERROR,
			FATAL_ERROR,
			BANNER,
			CONVERSION_ERROR
		}
	}
}
