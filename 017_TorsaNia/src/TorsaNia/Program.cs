/*
 * Runs a Controller with the command-line arguments and returns its result as the process exit
 * code, with any exception mapped to -1. The /pdf= path is read first, so a failed run can delete
 * a partial PDF left there.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Welsavex.OCR.Manager;

namespace TorsaNia
{
    class Program
    {

        static string pdfOutput = string.Empty;

        static int Main(string[] args)
        {
            int result = 0;

            pdfOutput = GetPDFOutputPath(args);

            Controller controller = new Controller();
            controller.autobahnDX = true;
            try
            {
                result = controller.Run(args);
            }
            catch (Exception x)
            {
                Debug.WriteLine(Process.GetCurrentProcess().Id + String.Format("Error message: {0}, source: {1}, stack: {2}",  x.Message, x.Source, x.StackTrace));
                // The exception is written to the console only when bit 0x10 of DebugOutput is
                // set.
                if ((controller.DebugOutput & 0x10) > 0)
                {
                    Console.Write("Exception thrown: " + x.Message);
                    Console.Write("Exception thrown: " + x.StackTrace);
                }
                result = -1;
            }
            if (result != 0 && pdfOutput != string.Empty)
            {
                if (File.Exists(pdfOutput))
                {
                    Debug.WriteLine("Deleting output PDF");
                    try
                    {
                        // A failed delete is ignored, so the exit code is still reported.
                        File.Delete(pdfOutput);
                    }
                    catch(Exception) {}
                }
            }
            controller.Dispose();

            Console.WriteLine("Complete with exit code: " + result);
            Debug.WriteLine("Exit code = " + result);
            // Environment.Exit ends the process here, so the return below is never reached.
            Environment.Exit(result);
            return result;
        }

        private static string GetPDFOutputPath(string[] args)
        {
            string outputPDF = string.Empty;
            // If several arguments start with /pdf=, the last one wins; "/pdf=a.pdf" yields
            // "a.pdf" once its five-character prefix is removed.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].StartsWith("/pdf="))
                {
                    outputPDF = args[i].Remove(0, 5);
                }
            }
            return outputPDF;
        }
    }
}
