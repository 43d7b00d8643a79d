/*
 * Runs a command-line OCR conversion. Main first validates a licence key read from a file next to
 * the program, which sets the feature flags it checks next. It then reads each setting through
 * GetStringParameter, where a command-line value overrides the app configuration, and sets up the
 * OCR library's modules. Each page of either every file in a folder or a single multi-page file
 * goes through optional deskew and despeckle and then recognition, and its export plus a reduced
 * image are written to temp files handed to a Format2 collector. Finally one output document is
 * written for each format named in OutputType, and the temp files are deleted. State is shared
 * through static fields, so the parsed arguments must exist before any setting is read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

using IDRSNET;
using CommandLine.Utility;
using BitMiracle.LibTiff.Classic;

using IDRSNET.Format.PDF;
using IDRSNET.Format;

namespace iris14
{
    class Program
    {
        static bool _bUseFixedThreshold = false;
        static bool _bKeepBitonal = false;
        static bool _bSmoothColorImage = true;
        static int _iLanguage = 0;
        /// <summary>
        /// Created in Main after the OCR context is built and used to recognise every page.
        /// </summary>
        static Reader _myReader;
        /// <summary>
        /// Created in Main and used for deskewing when Deskew is set.
        /// </summary>
        static ImgProcessor _myImgProcessor;
        /// <summary>
        /// When set, every setting read from the configuration and the progress steps are echoed to
        /// the console.
        /// </summary>
        static bool debug = false;
        /// <summary>
        /// Null until Main parses its arguments, and GetStringParameter indexes it, so no setting
        /// may be read before that point.
        /// </summary>
        static Arguments CommandLine = null;

        static string Source = null;
        static String SourceType = "file";
        static string Target = null;
        static string Output = null;
        static string OutputType = null;
        static bool AutoRotate = false;
        static bool Deskew = false;
        static int Despeckle = 0;
        static int Language = 0;
        /// <summary>
        /// Passed to the OCR context unchanged.
        /// </summary>
        static int WorkDepth = 128;
        /// <summary>
        /// Cast to byte when the PDF image compression is set, so only the low 8 bits count: 300
        /// becomes 44.
        /// </summary>
        static int JPEGQuality = 128;
        /// <summary>
        /// Quality for the temporary grayscale page images only; colour pages are saved bitonal
        /// instead.
        /// </summary>
        static int TempJPEGQuality = 128;
        /// <summary>
        /// Receives a description of the licence type from the validation methods and is printed in
        /// the banner.
        /// </summary>
        static string LicenseCheck = "";
        /// <summary>
        /// Set by the last licence validation that ran, whether that validation succeeded or not.
        /// </summary>
        static bool IRISEnabled = false;
        static bool AsianOCREnabled = false;
        /// <summary>
        /// An empty or unrecognised value leaves the PDF output at version 1.4.
        /// </summary>
        static string PDFVersion = "";

        /// <summary>
        /// Holds every temp path created during the run, so the file can be deleted after
        /// formatting or after an OCR library error.
        /// </summary>
        static List<string> tempFiles = new List<string>();

        enum MessageTypes
        {
            PROCESSING = 0,
            INFORMATION = 1,
            WARNING = 2,
            ERROR = 3,
            FILE_ERROR = 4,
            BANNER = 5,
            CONVERSION_ERROR = 6
        }

        static void Main(string[] args)
        {
            try
            {

                Program p = new Program();
                Stopwatch sw = new Stopwatch();
                sw.Start(false);

                // The licence check runs before the arguments are parsed, and it is what sets
                // IRISEnabled and AsianOCREnabled, which are tested next.
                bool licenceRes = p.ValidateLicense();
                if(licenceRes == false)
                {
                    Console.WriteLine("Error - No License.");
                    Environment.Exit(1);  
                }

                if (IRISEnabled == false)
                {
                    Console.WriteLine("Error - No License for IRIS.");
                    Environment.Exit(1);
                }

                if (AsianOCREnabled == false)    Console.WriteLine ("Autobahn DX 3.01 IRIS OCR - "+LicenseCheck); 
                else Console.WriteLine("Autobahn DX 3.01 IRIS OCR with Asian Languages - "+LicenseCheck);


                // Only after this assignment may GetStringParameter be called.
                CommandLine = new Arguments(args);

                bool needHelp = false;

                string Value = "";
                // Any value other than "false" in any case turns this on, and a bare "-Debug"
                // arrives as "true".
                Value = GetStringParameter("Debug");
                if (Value != null)
                {
                    if (Value.ToLower() == "false") debug = false;
                    else debug = true;
                }
                if(debug) Console.WriteLine("Debug=" + debug);

                Value = GetStringParameter("Source");
                if (Value != null) Source = Value;
                if (debug) Console.WriteLine("Source=" + Source);

                Value = GetStringParameter("SourceType");
                if (Value != null) SourceType = Value;
                if (debug) Console.WriteLine("SourceType=" + SourceType);

                Value = GetStringParameter("Target");
                if (Value != null) Target = Value;
                if (debug) Console.WriteLine("Target=" + Target);

                Value = GetStringParameter("Output");
                if (Value != null) Output = Value;
                if (debug) Console.WriteLine("Output=" + Output);

                Value = GetStringParameter("OutputType");
                if (Value != null) OutputType = Value;
                if (debug) Console.WriteLine("OutputType=" + OutputType);

                Value = GetStringParameter("Language");
                if (Value != null)
                {
                    try
                    {
                        // If parsing fails, the message is printed, Language keeps its previous
                        // value and the run goes on.
                        Language = Convert.ToInt32(Value);
                        if (debug) Console.WriteLine("Language=" + Language);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Invalid Language : " + Value);
                    }

                    // This range check also runs after a failed parse, when Language is still its
                    // default.
                    if (Language >= 47 && Language <= 50 && AsianOCREnabled == false)
                    {
                        Console.WriteLine("License does not support Asian languages");
                        Environment.Exit(1);
                    }
                }

                Value = GetStringParameter("JPEGQuality");
                if (Value != null)
                {
                    try
                    {
                        // The same pattern applies as for Language: a bad number is reported and
                        // the default of 128 stays.
                        JPEGQuality = Convert.ToInt32(Value);
                        if (debug) Console.WriteLine("JPEGQuality=" + JPEGQuality);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Invalid JPEGQuality : " + Value);
                    }
                }

                Value = GetStringParameter("TempJPEGQuality");
                if (Value != null)
                {
                    try
                    {
                        TempJPEGQuality = Convert.ToInt32(Value);
                        if (debug) Console.WriteLine("TempJPEGQuality=" + TempJPEGQuality);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Invalid TempJPEGQuality : " + Value);
                    }
                }

                Value = GetStringParameter("AutoRotate");
                if (Value != null)
                {
                    // Only the text "false", in any case, disables this, so "-AutoRotate=no"
                    // enables it.
                    if (Value.ToLower() == "false") AutoRotate = false;
                    else AutoRotate = true;
                }
                if (debug) Console.WriteLine("AutoRotate=" + AutoRotate);

                Value = GetStringParameter("Deskew");
                if (Value != null)
                {
                    if (Value.ToLower() == "false") Deskew = false;
                    else Deskew = true;
                }
                if (debug) Console.WriteLine("Deskew=" + Deskew);

                Value = GetStringParameter("Despeckle");
                if (Value != null)
                {
                    try
                    {
                        Despeckle = Convert.ToInt32(Value);
                        if (debug) Console.WriteLine("Despeckle=" + Despeckle);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Invalid Despeckle : " + Value);
                    }
                }

                Value = GetStringParameter("WorkDepth");
                if (Value != null)
                {
                    try
                    {
                        WorkDepth = Convert.ToInt32(Value);
                        if (debug) Console.WriteLine("WorkDepth=" + WorkDepth);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Invalid WorkDepth : " + Value);
                    }
                }

                Value = GetStringParameter("PDFVersion");
                if (Value != null) PDFVersion = Value;
                if (debug) Console.WriteLine("PDFVersion=" + PDFVersion);

                // The four required settings are checked in order, and the first missing one ends
                // the run with exit code 1, so later omissions go unreported.
                if(Source == null)
                {
                    Console.WriteLine("Missing Parameter : Source");
                    Environment.Exit(1);
                }
                if (Target == null)
                {
                    Console.WriteLine("Missing Parameter : Target");
                    Environment.Exit(1);
                }
                if (Output == null)
                {
                    Console.WriteLine("Missing Parameter : Output");
                    Environment.Exit(1);
                }
                if (OutputType == null)
                {
                    Console.WriteLine("Missing Parameter : OutputType");
                    Environment.Exit(1);
                }

                Reader myReader = new Reader();

                LicenseDRS pMyDRSLicense = new LicenseDRS();

                LicensePreprocessing pMyPrepLicense = new LicensePreprocessing();

                LicenseFormatting pMyFmtLicense = new LicenseFormatting();

                LicenseImageFile pMyImageFileLicense = new LicenseImageFile();

                //get DRS license informations
                pMyDRSLicense.ResourcesPath = @"C:\dev\iDRS_14_2_0_184\welsavex\iris14\bin\Debug\resources";
                pMyDRSLicense.LicenseType = (int)IDRSNET.LicensingModule.E_LicenseType.LT_DEVELOPPEMENT;
                pMyDRSLicense.SoftwareKey = "<DRS_SOFTWARE_KEY>";
                
                //get format license informations
                pMyFmtLicense.LicenseType = (int)IDRSNET.LicensingModule.E_LicenseType.LT_DEVELOPPEMENT;
                pMyFmtLicense.SoftwareKey = "<FMT_SOFTWARE_KEY>";
               
                //get preprocessing license informations
                pMyPrepLicense.LicenseType = (int)IDRSNET.LicensingModule.E_LicenseType.LT_DEVELOPPEMENT;
                pMyPrepLicense.SoftwareKey = "<PREPRO_SOFTWARE_KEY>";
                
               // get image file license informations
                pMyImageFileLicense.LicenseType = (int)IDRSNET.LicensingModule.E_LicenseType.LT_DEVELOPPEMENT;
                pMyImageFileLicense.SoftwareKey = "<IMAGE_FILE_SOFTWARE_KEY>";
                // Entry 0 of both extension arrays is enabled together with its own key before the
                // module is set up.
                pMyImageFileLicense.ExtensionsToLoad[0] = true;
                pMyImageFileLicense.ExtensionsSoftwareKeys[0] = "<IMAGE_FILE_JPEG_SOFTWARE_KEY>";;
                 

                //setting up ICR/OCR modules
                IDRSManager.SetupModule((int)IDRSManager.ModuleType.DRS_MODULE, pMyDRSLicense);

                //setting up preprocessing module
                IDRSManager.SetupModule((int)IDRSManager.ModuleType.PRE_PROCESSING_MODULE, pMyPrepLicense);

                //setting up csv/xml format module
                IDRSManager.SetupModule((int)IDRSManager.ModuleType.FORMATTING_MODULE, pMyFmtLicense);

                //setting up image file (PDF...) module
                IDRSManager.SetupModule((int)IDRSManager.ModuleType.IMAGE_FILE_MODULE, pMyImageFileLicense);
                //check if DRS is available
                if (IDRSManager.IsModuleReady((int)IDRSManager.ModuleType.DRS_MODULE) == false)
                {
                    // These readiness checks only print a message, and processing continues
                    // regardless of the result.
                    Console.WriteLine("ERROR - This requires the DRS module to work.");
                }
                
                if (IDRSManager.IsModuleReady((int)IDRSManager.ModuleType.PRE_PROCESSING_MODULE) == false)
                {
                    Console.WriteLine("ERROR - This requires the Preprocessing module to work.");
                }

                    //check if Formatting module is avaliable
                    if (IDRSManager.IsModuleReady((int)IDRSManager.ModuleType.FORMATTING_MODULE) == false)
                    {
                        Console.WriteLine("ERROR - This requires the Formatting module to work.");
                    }

                    //chek if file_image module is avaliable
                    if (IDRSManager.IsModuleReady((int)IDRSManager.ModuleType.IMAGE_FILE_MODULE) == false)
                    {
                        Console.WriteLine("ERROR - This requires the ImageFile module to work.");
                    }

                    // Collects a recognition export and image pair per page, and it later writes
                    // each requested output document from them.
                    Format2 pFormat2 = new Format2();

                    //---------------------------- init IRIS ROCModule

                    OCRContext MyOCRContext = new OCRContext(Language);
                    // The OCR context is built from the chosen language and work depth before
                    // being handed to the reader, so both must be settled by now.
                    MyOCRContext.SetWorkDepth(WorkDepth);

                     _myReader = new Reader();
                    _myReader.SetOCRParameters(MyOCRContext);
                    // set the binarization parameters
                    _myReader.SetBinarizationParameters(true, false, true);
                    // Orientation detection is configured only when AutoRotate is set.
                    if (AutoRotate) _myReader.SetOrientationDetectionParameters(true, true);

                    _myImgProcessor = new ImgProcessor();

                    Page pPage = new Page();
                    PageCollection pCollection = new PageCollection();

                    string ocFile = "";
                    string jpgFile = "";

                    Export pExport = new Export(2);

                    // Compared case-insensitively, so "folder" and "Folder" both take this branch.
                    // Every other value, including the default "file", takes the single-file
                    // branch.
                    if (SourceType.ToLower() == "folder")
                    {
                        DirectoryInfo dInfo;
                        FileInfo[] Files = null;

                        try
                        {
                            dInfo = new DirectoryInfo(Source);
                            // All files are taken with no filter on type, and a file the OCR
                            // library cannot load fails inside the per-file try below and is
                            // skipped.
                            Files = dInfo.GetFiles("*.*");
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Could not get folder contents - " + Source);
                            Console.WriteLine(ex.Message);
                            Environment.Exit(1);
                        }

                        foreach (FileInfo fi in Files)
                        {
                            Console.WriteLine("Loading..." + fi.FullName);

                            // Catching Exception also catches OCR library errors, so one bad file
                            // is reported and the loop moves on instead of ending the run.
                            try
                            {
                                pPage = new Page();

                                if (debug) Console.WriteLine("File:" + fi.FullName);

                                //load source image
                                pPage.LoadSourceImage(fi.FullName, true);

                                //deskew
                                if (Deskew) _myImgProcessor.Deskew(pPage);

                                //Despeckle
                                if (Despeckle > 0)
                                {
                                    ImgProcessor.Despeckle(pPage, Despeckle);
                                }

                                _myReader.ReadFmt(pPage);

                                //create the temp ocr file
                                ocFile = Path.GetTempFileName();
                                // Both temp paths are recorded at once, so cleanup removes them
                                // even if a later step for this page fails.
                                tempFiles.Add(ocFile);
                                jpgFile = Path.GetTempFileName();
                                tempFiles.Add(jpgFile);
                                //save the temporary image file
                                if (pPage.SourceImageType == (int)Page.E_IMAGE_TYPE.IT_COLOR)
                                {
                                    // A colour page is saved as black and white with quality 0,
                                    // and every other page is saved as grayscale with
                                    // TempJPEGQuality.
                                    if (debug) Console.WriteLine("BW");
                                    pPage.SaveSourceImage(jpgFile, (int)Page.E_IMAGE_TYPE.IT_BW, 0);
                                }
                                else
                                {
                                    // The export below must follow ReadFmt, because it writes the
                                    // recognition result of this page to ocFile.
                                    pPage.SaveSourceImage(jpgFile, (int)Page.E_IMAGE_TYPE.IT_GRAYSCALE, TempJPEGQuality);
                                }
                                //write out the opc file
                                pExport.DoExport(pPage, ocFile);

                                //add the page to the output collection
                                pFormat2.AddPage(ocFile, jpgFile);

                                //finally dispose of page object
                                pPage.Dispose();
                            }
                            catch (Exception ex)
                            {
                                // The exception text is not printed, only the file name.
                                Console.WriteLine("Could not process " + fi.FullName);
                            }

                        }
                    }
                    else
                    {

                        // Starts at one page, so if the page count cannot be read the source is
                        // still loaded as a single page.
                        int iPageCount = 1;
                        bool pagecountOk = true;
                        // Stays 0 when the page count failed, which makes every page load directly
                        // from the source.
                        int iCompressionMethod = 0;

                        if (File.Exists(Source) == false)
                        {
                            Console.WriteLine("File " + Source + " does not exist");
                            Environment.Exit(1);
                        }

                        // This path is recorded for cleanup even though ocFile is reassigned for
                        // each page in the loop below.
                        ocFile = Path.GetTempFileName();
                        tempFiles.Add(ocFile);

                        try
                        {
                            // Uses LibTiff to count the directories in the file. A thrown error
                            // only clears pagecountOk, while a count of 0 ends the run.
                            iPageCount = getPageCount(Source);
                            if (iPageCount == 0)
                            {
                                Console.WriteLine("Cannot Get Page Count for " + Source);
                                Environment.Exit(1);
                            }
                        }
                        catch (Exception ex)
                        {
                            pagecountOk = false;
                        }

                        Console.WriteLine("Loading..." + Source + " (" + iPageCount + ") pages");

                        for (int i = 0; i < iPageCount; i++)
                        {
                            pPage = new Page();

                            if (pagecountOk)
                            {
                                // The compression tag is looked up only when LibTiff could open
                                // the file to count its pages.
                                iCompressionMethod = getCompressionType(Source, i);
                                if (debug) Console.WriteLine("Page " + i + " Compression " + iCompressionMethod);
                            }

                            Console.WriteLine("Loading Page " + (i + 1));

                            // Under the TIFF standard, codes 1 to 4 are no compression and the
                            // CCITT bilevel schemes. Pages with higher codes, such as 5 for LZW or
                            // 7 for JPEG, are first converted through LibTiff to a JPEG temp file
                            // and loaded from there.
                            if (iCompressionMethod>4) {
                              ocFile = Path.GetTempFileName();
                              tempFiles.Add(ocFile);
                              savePageAsJPEG(Source, i, ocFile);
                              pPage.LoadSourceImage(ocFile);
                              // The file is deleted as soon as it is loaded. Its path stays in
                              // tempFiles, and the later File.Delete on an absent file does not
                              // throw.
                              File.Delete(ocFile);
                            } else {
                              // Loads page i of the source directly, with the same true flag used
                              // for folder files.
                              pPage.LoadSourceImage(Source, true, i);
                            }
                            //deskew
                            if (Deskew) _myImgProcessor.Deskew(pPage);

                            //Despeckle
                            if (Despeckle > 0)
                            {
                                ImgProcessor.Despeckle(pPage, Despeckle);
                            }

                            // Recognition runs after deskew and despeckle, so it works on the
                            // cleaned page.
                            _myReader.ReadFmt(pPage);

                            //create the temp ocr file
                            ocFile = Path.GetTempFileName();
                            tempFiles.Add(ocFile);
                            jpgFile = Path.GetTempFileName();
                            tempFiles.Add(jpgFile);
                            //save the temporary image file
                            if (pPage.SourceImageType == (int)Page.E_IMAGE_TYPE.IT_COLOR)
                            {
                                if (debug) Console.WriteLine("BW");
                                pPage.SaveSourceImage(jpgFile, (int)Page.E_IMAGE_TYPE.IT_BW, 0);
                            }
                            else
                            {
                                pPage.SaveSourceImage(jpgFile, (int)Page.E_IMAGE_TYPE.IT_GRAYSCALE, TempJPEGQuality);
                            }
                            //write out the opc file
                            pExport.DoExport(pPage, ocFile);

                            //add the page to the output collection
                            pFormat2.AddPage(ocFile, jpgFile);

                            //finally dispose of page object
                            pPage.Dispose();
                        }

                    }

                    // The extension is added per format below, so Target "out" and Output "doc"
                    // give out\doc.pdf and so on.
                    string path = Target + "\\" + Output;
                    string Name = null;
                    // Each format is chosen by substring, so one OutputType can request several,
                    // for example "pdf,docx" writes both files. "htm" also matches "html".
                    if (OutputType.ToLower().Contains("pdf"))
                    {
                        PDFOutputParameters pPDFParams = null;
                        PDFOutputParameters.ePDFVersion pVersion = PDFOutputParameters.ePDFVersion.VERSION_1_4;
                        // The comparisons are case-insensitive, so "PDFA1B" also selects PDF/A-1,
                        // and any other text keeps 1.4.
                        if(PDFVersion.ToLower() == "pdfa1b") pVersion = PDFOutputParameters.ePDFVersion.VERSION_PDF_A1;
                        if(PDFVersion.ToLower() == "1.4") pVersion = PDFOutputParameters.ePDFVersion.VERSION_1_4;
                        if(PDFVersion.ToLower() == "1.5") pVersion = PDFOutputParameters.ePDFVersion.VERSION_1_5;
                        if(PDFVersion.ToLower() == "1.6") pVersion = PDFOutputParameters.ePDFVersion.VERSION_1_6;
                        if(PDFVersion.ToLower() == "1.7") pVersion = PDFOutputParameters.ePDFVersion.VERSION_1_7;
                        // The PDF is configured with its text placed over the page image.
                        pPDFParams = new PDFOutputParameters(PDFOutputParameters.ePDFType.PdfOverImage, pVersion);

                        ImageCompressionParameters pICParams = new ImageCompressionParameters();
                        pICParams.SetQualityFactor( (byte)JPEGQuality );
                        pPDFParams.SetImageCompressionParameters(pICParams);

                        Name = path + ".pdf";
                        Console.WriteLine("Creating PDF");

                        // Each Format call receives the paths gathered by AddPage, which is why
                        // the temp files are deleted only after the last format.
                        pFormat2.Format(Name, pPDFParams, pCollection);
                    }
                    
                    if (OutputType.ToLower().Contains("docx"))
                    {
                        DocXOutputParameters pDocXParams = new DocXOutputParameters(OutputParameters.eLayoutType.eTagedFlow);
                        pDocXParams.SetIncludeGraphics(true);

                        Name = path + ".docx";
                        Console.WriteLine("Creating docx");
                        pFormat2.Format(Name, pDocXParams, pCollection);
                    }
                    
                    if(OutputType.ToLower().Contains("rtf"))
                    {
                        RTFOutputParameters pRTFParams = new RTFOutputParameters(OutputParameters.eLayoutType.eTagedFlow);
                        pRTFParams.SetIncludeGraphics(true);
                        Name = path + ".rtf";
                        Console.WriteLine("Creating rtf");
                        pFormat2.Format(Name, pRTFParams, pCollection);

                    }

                    if (OutputType.ToLower().Contains("csv"))
                    {
                        CSVOutputParameters pCSVParams = new CSVOutputParameters();
                        Name = path + ".csv";
                        Console.WriteLine("Creating csv");
                        pFormat2.Format(Name, pCSVParams, pCollection);
                    }

                    if (OutputType.ToLower().Contains("sml"))
                    {
                        // SpreadsheetML output is written with the .xml extension and keeps the
                        // page layout, unlike the flowed layouts used for docx, rtf and htm.
                        SpreadsheetMLOutputParameters pSMLParams = new SpreadsheetMLOutputParameters(OutputParameters.eLayoutType.eKeepLayout);
                        Name = path + ".xml";
                        Console.WriteLine("Creating SML");
                        pFormat2.Format(Name, pSMLParams, pCollection);
                    }

                    if (OutputType.ToLower().Contains("htm"))
                    {
                        HTMLOutputParameters pHTMLParams = new HTMLOutputParameters(OutputParameters.eLayoutType.eTagedFlow);
                        Name = path + ".htm";
                        Console.WriteLine("Creating htm");
                        pFormat2.Format(Name, pHTMLParams, pCollection);
                    }

                    //cleanup
                    foreach (String f in tempFiles)
                    {
                        if (debug) Console.WriteLine("Deleting " + f);
                        // Runs only after every requested format has been written, because Format2
                        // reads the temp files by path.
                        File.Delete(f);
                    }


                    sw.Stop();
                    int sec = 0;
                    int min = 0;
                    int ms = 0;
                    int micro = 0;
                    // The elapsed parts are returned through ref parameters.
                    sw.GetElapsedTime(ref sec, ref min, ref ms, ref micro);
                    Console.WriteLine("Total elapsed time: " + min.ToString() + "m " + ms.ToString() + "s " + micro.ToString() + "ms");
                    // Exits explicitly with 0, so the process ends here once the work is done.
                    Environment.Exit(0);
                }
                catch (IDRSException ex)
                {
                    // Only OCR library exceptions reach this handler. It prints the library's
                    // source file, line and error code to standard error, deletes the temp files
                    // and exits with 1.
                    Console.Error.WriteLine("Error in OCR Processing");
                    Console.Error.WriteLine("Source:" + ex.IDRSSourceFile);
                    Console.Error.WriteLine("Line:" + ex.IDRSSourceLine.ToString());
                    Console.Error.WriteLine("Code:" + ex.IDRSErrorCode);

                    //cleanup
                    foreach (String f in tempFiles)
                    {
                        if (debug) Console.WriteLine("Deleting " + f);
                        File.Delete(f);
                    }

                    Environment.Exit(1);
                }

        }

//Get Page Count
            static int getPageCount(string f) {

              // Each TIFF directory is one page, and the using block closes the file once the
              // count is read.
              using (Tiff image = Tiff.Open(f, "r")) {
                return image.NumberOfDirectories();
              }
            }
            
            /// <summary>
            /// Opens the file, steps forward p directories from the first, and returns the first
            /// value of the COMPRESSION tag of that page. For example, p = 2 reads two further
            /// directories to reach the third page.
            /// </summary>
            static int getCompressionType(string f,int p) {

              Tiff image = Tiff.Open(f, "r");
              try {
                while (p > 0)
                {
                   image.ReadDirectory();
                   p--;
                }
                FieldValue[] value = image.GetField(TiffTag.COMPRESSION);
                image.Dispose();
                return value[0].ToInt();
              }
              finally {
                if (image != null) ((IDisposable)image).Dispose(); ;
              }
            }

            /// <summary>
            /// Decodes page p of the TIFF at f into RGBA pixels, copies them into a 24-bit bitmap
            /// carrying the page's resolution, and saves that bitmap as a JPEG at j. If the pixels
            /// cannot be read, it prints a message and returns without saving.
            /// </summary>
            static void savePageAsJPEG(string f,int p,string j) {

              Tiff image = Tiff.Open(f, "r");
              try {
                // Directories are read forward from the first in the same way as in
                // getCompressionType.
                while (p > 0)
                {
                  image.ReadDirectory();
                  p--;
                }
                FieldValue[] value = image.GetField(TiffTag.IMAGEWIDTH);
                int width = value[0].ToInt();

                value = image.GetField(TiffTag.IMAGELENGTH);
                int height = value[0].ToInt();

                value = image.GetField(TiffTag.XRESOLUTION);
                int xResolution = value[0].ToInt();

                value = image.GetField(TiffTag.YRESOLUTION);
                int yResolution = value[0].ToInt();

                // Holds one packed 32-bit value per pixel, height * width in all.
                int[] raster = new int[height * width];
                if (!image.ReadRGBAImage(width, height, raster))
                {
                  Console.WriteLine("Could not read image");
                  return;
                }
                Bitmap bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                try {
                  Rectangle recta = new Rectangle(0, 0, bmp.Width, bmp.Height);
                  System.Drawing.Imaging.BitmapData data = bmp.LockBits(recta, System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                  byte[] bits = new byte[data.Stride * data.Height];

                  for (int y = 0; y < bmp.Height; y++)
                  {
                    int rasterOffset = y * bmp.Width;
                    // libtiff's RGBA raster starts with the bottom row, so raster row y goes to
                    // bitmap row height - 1 - y. With height 100, raster row 0 becomes bitmap row
                    // 99.
                    int bitsOffset = (bmp.Height - y - 1) * data.Stride;

                    for (int x = 0; x < bmp.Width; x++)
                    {
                      // libtiff packs red in the low byte and blue in bits 16 to 23, while a 24bpp
                      // bitmap stores blue, green and red in that order. Writing bits 16, 8 and 0
                      // in turn therefore keeps the colours right.
                      int rgba = raster[rasterOffset++];
                      bits[bitsOffset++] = (byte)((rgba >> 16) & 0xff);
                      bits[bitsOffset++] = (byte)((rgba >> 8) & 0xff);
                      bits[bitsOffset++] = (byte)(rgba & 0xff);
                    }
                  }

                  // bits is sized by Stride, so the padding bytes at the end of each row stay zero
                  // and every row starts where GDI+ expects it.
                  System.Runtime.InteropServices.Marshal.Copy(bits, 0, data.Scan0, bits.Length);
                  bmp.UnlockBits(data);
                  // Gives the JPEG the same DPI as the TIFF page.
                  bmp.SetResolution(xResolution, yResolution);

                  bmp.Save(j, System.Drawing.Imaging.ImageFormat.Jpeg);
                  bmp.Dispose();bits=null;
                  }
                finally {
                  if (bmp != null) ((IDisposable)bmp).Dispose(); ;
                }

                image.Dispose();
              }
              finally {
                if (image != null) ((IDisposable)image).Dispose(); ;
              }

            }
            
        /// <summary>
        /// Looks the name up first in the app configuration settings and then on the command line,
        /// and the command-line value wins when both exist. For example, Source=a in configuration
        /// with -Source=b gives b. It returns null when neither has the name, and any exception
        /// prints the error and exits with 1.
        /// </summary>
        private static string GetStringParameter(string ParameterName)
        {
            string ReturnValue  = null;
            string AppConfigValue = null;
            try
            {
                if (System.Configuration.ConfigurationSettings.AppSettings.Get(ParameterName) != null)
                {
                    ReturnValue = System.Configuration.ConfigurationSettings.AppSettings.Get(ParameterName);
                }

                // The Arguments indexer ignores case, so "-source" also satisfies the lookup
                // "Source".
                if (CommandLine[ParameterName] != null)
                {
                    ReturnValue = CommandLine[ParameterName];
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed To GetStringParameter: (" + e + " " + e.StackTrace + ")", "", "");
                Environment.Exit(1);
            }

            return ReturnValue;
        }

        
        /// <summary>
        /// Registers the server product with the licence manager, validates the key, and reads back
        /// a status bit set. The invalid-state bits are tested first, then bit 4 (with bit 64 as
        /// the exception inside it), then bit 2. A status matching none of these returns false and
        /// adds nothing to LicenseCheck.
        /// </summary>
        public bool ServerKeyValidate(string licenseKey)
        {
            bool bKeyOk = false;
            string szValResult = string.Empty;
            int status = 0;

            IsLicense40.IsLicenseMgrClass license = new IsLicense40.IsLicenseMgrClass();
            license.DefineProduct(3, "Autobahn DX Server", 3, 0, "dxsv", "{34C97619-9853-474F-9B52-8369E958DFFF}");
            szValResult = license.ValidateLicense(licenseKey);
            status = license.GetStatus();

            // IsTrue also holds when status is a subset of the tested value, so a status of 0
            // already passes the first test and is rejected.
            if (IsTrue(status, 8) || IsTrue(status, 16) || IsTrue(status, 32) || IsTrue(status, 256) || IsTrue(status, 128))
            {
                // Self Key Invlaid
                bKeyOk = false;
            }
            else if (IsTrue(status, 4))
            {
                // Self Vaild or Temp
                if (IsTrue(status, 64))
                {
                    // Temp but expired
                    bKeyOk = false;
                }
                else
                {
                    // Obtained
                    bKeyOk = true;
                    LicenseCheck += "Server Temporary License";
                }
            }
            else if (IsTrue(status, 2))
            {
                bKeyOk = true;
                LicenseCheck += "Server Permanent License";
            }

            // The feature flags are set whether or not the key was accepted, and a later
            // NetWorkServerKeyValidate call overwrites them.
            IRISEnabled = license.IsFeatureEnabled(0, 1);
            AsianOCREnabled = license.IsFeatureEnabled(0, 2);
            return bKeyOk;
        }

        /// <summary>
        /// Repeats ServerKeyValidate for the network server product. ValidateLicense calls it only
        /// after the server check fails, so its feature flags are the ones that remain in that
        /// case.
        /// </summary>
        public bool NetWorkServerKeyValidate(string licenseKey)
        {
            bool bKeyOk = false;
            string szValResult = string.Empty;
            int status = 0;

            IsLicense40.IsLicenseMgrClass license = new IsLicense40.IsLicenseMgrClass();
            license.DefineProduct(4, "Autobahn DX Network Server", 3, 0, "dxns", "{EDB698CE-A39B-4163-92EA-A0E383C47F2E}");
            szValResult = license.ValidateLicense(licenseKey);
            status = license.GetStatus();

            if (IsTrue(status, 8) || IsTrue(status, 16) || IsTrue(status, 32) || IsTrue(status, 256) || IsTrue(status, 128))
            {
                // Self Key Invlaid
                bKeyOk = false;
            }
            else if (IsTrue(status, 4))
            {
                // Self Vaild or Temp
                if (IsTrue(status, 64))
                {
                    // Temp but expired
                    bKeyOk = false;
                }
                else
                {
                    // Obtained
                    bKeyOk = true;
                    LicenseCheck += "Network Server Temporary License";
                }
            }
            else if (IsTrue(status, 2))
            {
                LicenseCheck += "Network Server Permanent License.";
                bKeyOk = true;
            }

            IRISEnabled = license.IsFeatureEnabled(0, 1);
            AsianOCREnabled = license.IsFeatureEnabled(0, 2);
            return bKeyOk;
        }
        
        /// <summary>
        /// Reads the key from license/key.txt under the folder above "bin" in the assembly
        /// location, then tries server validation and, if that fails, network server validation. It
        /// returns true if either accepts the key.
        /// </summary>
        public bool ValidateLicense()
        {
            bool bKeyOk = false;
            FileInfo fileInfo;
            string key = "";

            StreamReader reader;

            string x = System.Reflection.Assembly.GetAssembly(this.GetType()).CodeBase.ToString();
            string t = x.Substring(x.IndexOf("file:///") + 8);
            t = t.Substring(0, t.IndexOf("/bin/"));

            string keyFile = t + "/license/key.txt";

            Console.WriteLine("Key files is " + keyFile);
            fileInfo  = new FileInfo(keyFile);


            if (fileInfo.Exists)
            {
                reader = fileInfo.OpenText();
                key = reader.ReadLine();
                // Only the first line is used, and if it is longer than 30 characters its last 14
                // are dropped, so a 40-character line leaves 26.
                if(key.Length>30) key = key.Substring(0, key.Length - 14);
                reader.Close();
            }

            Console.WriteLine("Key file is " + keyFile);
            // If the key file does not exist, validation still runs, with key left at its initial
            // value.
            if (ServerKeyValidate(key))
            {
                bKeyOk = true;
            }
            else if (NetWorkServerKeyValidate(key))
            {
                bKeyOk = true;
            }

            Console.WriteLine(LicenseCheck);
            return bKeyOk;
        }

        /// <summary>
        /// Returns true when the set bits of one value are all contained in the other. For example,
        /// (12, 4) is true because 12 &amp; 4 equals 4, (1, 4) is false, and (0, n) is always true.
        /// </summary>
        private bool IsTrue(int nVal1, int nVal2)
        {
            if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
            {
                return true;
            }
            return false;
        }
    }
}
