/*
 * Extracts the text of one PDF file into a text file, using options read from the command line by
 * Arguments. Main sets the license key on both COM objects, reads Source, Output, Target, PageSep
 * and the page range into static fields, then calls ConvertPDFtoTXT. OutputFile reads those same
 * fields, so parsing must finish before conversion starts. WriteMessage is the shared console
 * reporter; for ERROR and FATAL_ERROR it also ends the process.
 */
using System;
using System.IO;
using BCL.easyPDF6.Interop.EasyPDFProcessor;
using BCL.easyPDF6.Interop.EasyPDFPrinter;
using CommandLine.Utility;


namespace pdfo
{
    class pdfo
    { 
        #region Data Structures

        /// <summary>
        /// WriteMessage prints the type name as a prefix for every kind except BANNER, and ends the
        /// process for ERROR and FATAL_ERROR.
        /// </summary>
        private enum MessageTypes
        {
            PROCESSING,
            INFORMATION,
            WARNING,
            ERROR,
            FATAL_ERROR,
            BANNER,
            CONVERSION_ERROR
        }

        #endregion

        #region Class Attributes

        static string ProductBuild = "3.01.81101.01";
        static string ProductID = "TJ260";
        static string Banner = "Optimize PDF " + ProductBuild + " (C) Welsavex 2008";

        static bool debug = false; //Direct printing and debugging

        static Printer oPrinter = new PrinterClass();
        static PDFProcessor oPDFProcessor = new PDFProcessorClass();

        static string BCLKey = "YOUR-EASYPDF-LICENSE-KEY";

        static string Source = null ;
        static string TargetFolder = null;
        static string Output = null;
        static string ErrorFolder = null;
        /// <summary>
        /// These are one-based page numbers; ConvertPDFtoTXT subtracts one from each, so
        /// /FromPage=1 /ToPage=3 passes 0 and 2.
        /// </summary>
        static int FromPage = 0;
        static int ToPage = 10000000;
        static string PageSep = null;

        /// <summary>
        /// Chooses exit code 1000 instead of 1 when an error ends the process.
        /// </summary>
        static bool ContinueOnError = false;

        #endregion

        #region Misc Methods

        static Arguments CommandLine = null;

        #endregion

        static void Main(string[] args)
        {
            oPrinter.LicenseKey = BCLKey;
            oPDFProcessor.LicenseKey = BCLKey;

            // Options may be written as -Name=value, /Name:value or --Name value. StringDictionary
            // keys are case-insensitive, so -source matches "Source", and a missing option reads
            // as null.
            CommandLine = new Arguments(args);

           if(CommandLine["Source"] != null)
                Source = CommandLine["Source"];
            if(CommandLine["Output"] != null)
                Output = CommandLine["Output"];
            if (CommandLine["Target"] != null)
                TargetFolder = CommandLine["Target"];
            if (CommandLine["PageSep"] != null)
                PageSep = CommandLine["PageSep"];

            // Convert.ToInt32 throws on non-numeric or out-of-range text; that is caught here,
            // reported, and the process exits with code 1.
            if (CommandLine["FromPage"] != null)
            {
                try
                {
                    FromPage = Convert.ToInt32(CommandLine["FromPage"]);
                }
                catch (Exception) 
                {
                    Console.WriteLine("Invalid FromPage");
                    Environment.Exit(1);
                }
            }

            if (CommandLine["ToPage"] != null)
            {
                try
                {
                    ToPage = Convert.ToInt32(CommandLine["ToPage"]);
                }
                catch (Exception)
                {
                    Console.WriteLine("Invalid ToPage");
                    Environment.Exit(1);
                }
            }

            // If no Source option was given, Source is still null and the FileInfo constructor
            // throws ArgumentNullException.
            FileInfo f = new FileInfo(Source);
            ConvertPDFtoTXT(f);
           


        }

        static void ConvertPDFtoTXT(FileInfo f)
        {
            if (debug) WriteMessage(MessageTypes.INFORMATION, "PDF to TXT Conversion***", "", "");
            oPDFProcessor.LicenseKey = BCLKey;
            try
            {
                // OutputFile runs first, while the arguments are evaluated, so the target folder
                // is created and the file name is reported before extraction begins. The page
                // numbers are passed zero-based, and the text is written in the Unicode code page.
                oPDFProcessor.ExtractText(
                        f.FullName,
                        OutputFile(f),
                        null,
                        FromPage - 1, ToPage - 1, PageSep,
                        prcCodePage.prcUnicode
                    );
            }
            catch (System.Runtime.InteropServices.COMException err)
            {
                // Any COM error from extraction is printed and ends the process with code 1.
                Console.WriteLine(err.Message);
                Environment.Exit(1);
            }
        }

        #region Misc Methods

        /// <summary>
        /// Builds the path of the text file. With no Output option, the name is the source name
        /// plus .txt; otherwise %FILENAME in Output is replaced by the source name without
        /// extension. Example: source C:\in\report.pdf, Target out and Output %FILENAME_p.txt give
        /// out\report_p.txt.
        /// </summary>
        static string OutputFile(FileInfo f)
        {
            // Without a target folder there is nowhere to write, so the process exits with code 1.
            if (TargetFolder == null)
            {
                Console.WriteLine("Missing Target");
                Environment.Exit(1);
            }
            if (!Directory.Exists(TargetFolder))
            {
                Directory.CreateDirectory(TargetFolder);
            }
            string new_file="";
            
            string FileName = Output;
            if (Output == null)
            {
                new_file = TargetFolder + "\\" + Path.GetFileNameWithoutExtension(f.FullName) + ".txt";
            }
            else
            {
                FileName=Output.Replace("%FILENAME", Path.GetFileNameWithoutExtension(f.FullName));
                new_file = TargetFolder + "\\" + FileName;
            }
                 
            WriteMessage(MessageTypes.INFORMATION, "Generating File : " + new_file, "", "");
            return new_file;
        }

        /// <summary>
        /// Non-banner lines read "TYPE ID: text object [product:build]". With an empty ID and
        /// object, that is "INFORMATION: Generating File : out\report.txt [TJ260:3.01.81101.01]".
        /// </summary>
        static void WriteMessage(MessageTypes MessageType, string MessageText, string MessageObject, string MessageID)
        {
            // The leading space keeps the object apart from the message text.
            if (MessageObject != "")
                MessageObject = " " + MessageObject + "";

            if (MessageType != MessageTypes.BANNER)
            {
                Console.WriteLine("{0}{3}: {1}{2} [{4}:{5}]", MessageType, MessageText,
                    MessageObject, MessageID, ProductID, ProductBuild);
            }

            switch (MessageType)
            {
                case MessageTypes.BANNER:
                    Console.WriteLine(MessageText);
                    break;
                case MessageTypes.ERROR:
                    if (!ContinueOnError)
                        Environment.Exit(1);
                    else
                        Environment.Exit(1000);
                    break;
                case MessageTypes.FATAL_ERROR:
                    Environment.Exit(1);
                    break;
            }
        }

        /// <summary>
        /// Reports a COM conversion failure for file f, adding the print job's own result messages
        /// for one specific error code, then ends the process.
        /// </summary>
        static void ConversionError(System.Runtime.InteropServices.COMException err,
    PrintJob oPrintJob, FileInfo f)
        {
            WriteMessage(MessageTypes.CONVERSION_ERROR, err.Message.ToString(), f.FullName, "");
            // Only a non-null print job can supply the extra messages, hence the null check.
            if ((err.ErrorCode == -2147155958) && (oPrintJob != null))
            {
                WriteMessage(MessageTypes.CONVERSION_ERROR, oPrintJob.ConversionResultMessage, f.FullName, "");
                prnConversionResult ConversionResult = oPrintJob.ConversionResult;
                if (true)
                    WriteMessage(MessageTypes.CONVERSION_ERROR, oPrintJob.PrinterResultMessage, f.FullName, "");
            }

            if (!ContinueOnError)
            {
                Console.WriteLine("Halting as /ContinueOnError is false or not set.");
                Environment.Exit(1);
            }
            else
                Environment.Exit(1000);

            if (ErrorFolder != null)
            {
                try
                {
                    // The file keeps its name inside ErrorFolder; if the move fails, the failure
                    // is reported as ERROR, which ends the process.
                    string oldPath = ErrorFolder + "\\" + f.Name;
                    f.MoveTo(oldPath);
                    WriteMessage(MessageTypes.INFORMATION, "Moved File " + f.FullName + " To Error Folder :" + oldPath, "", "");
                }
                catch (Exception err2)
                {
                    WriteMessage(MessageTypes.ERROR, "Error Moving File to Error Folder : " + err2.Message, f.FullName, "");
                }
            }
        }

         #endregion
    }// end of class pdfo
}// end of namespace pdfo
