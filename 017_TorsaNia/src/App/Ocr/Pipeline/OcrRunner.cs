#define DEBUG

using System;
using System.Diagnostics;
using Welsavex.OCR.Manager;
using System.IO;

namespace App.Ocr.Pipeline
{
    /// <summary>
    /// Entry point that passes the whole argument list to the OCR controller and turns any
    /// exception into exit code -1.
    /// </summary>
    internal sealed class OcrRunner
    {
        /// <summary>
        /// Empty means no input file was named, which turns off the cleanup after a failed run.
        /// </summary>
        static string assembly_path = string.Empty;

        static int Main(string[] args)
        {
            int result;

            // We get the assembly path from the arguments
            assembly_path = GetArgumentAssembly(args);

            // Get the OCR.Manager
            var ocr = new Controller();

            // ### Auto Controller
            // Activate the auto controller
            ocr.autobahnDX = true;

            // This ensures if something goes wrong that
            // the ocr object will be cleaned up afterwards
            try
            {
                result = ocr.Run(args);
            }
            catch (Exception e)
            {
                // A missing inner exception formats as an empty string.
                WriteMessage(string.Concat(Process.GetCurrentProcess().Id, string.Format("AQV input error: {0} >> Plugin input Error: {1}", e.Message, e.InnerException?.Message, e.StackTrace)));

                // Dump some more info to stdout and debug
                if ((ocr.DebugOutput & 16) > 0)
                {
                    WriteMessage("AQV input error: " + e.Message);
                }

                WriteMessage("AQV stack trace: " + e.StackTrace);

                // Any nonzero result, this one included, triggers the input-file removal below.
                result = -1;
            }

            // if the run failed and we have an assembly path that
            // still exists then remove that file, if that fails
            // don't worry about it
            if (result != 0 && assembly_path != string.Empty && File.Exists(assembly_path))
            {
                // The file-level DEBUG define keeps Debug.WriteLine calls compiled in, even in
                // release builds.
                Debug.WriteLine("Removing input file");
                try
                {
                    File.Delete(assembly_path);
                }
                catch (Exception)
                {
                }
            }

            // We always dispose the ocr object, otherwise
            // the ocr dependencies stay locked.
            
            ocr.Dispose();

            // Debug some messages.
            Console.WriteLine($"AQV_Exit_Code: {result}");
            Debug.WriteLine($"AQV_Exit_Code: {result}");

            // exit the program with the result code,
            // the default return value is the exit_code.
            Environment.Exit(result);

            return result;
        }

        /// <summary>
        /// Returns the value from the last argument starting with "--aqv_assembly", or an empty
        /// string when none matches or the array is empty.
        /// </summary>
        static string GetArgumentAssembly(string[] args)
        {
            string filename = string.Empty;
            for (int i = 0; i < args.Length; i++)
            {
                if (!args[i].StartsWith("--aqv_assembly")) continue;

                filename = args[i].Remove(0, "--aqv_assembly".Length);
            }
            return filename;
        }

        private static void WriteMessage(string message)
        {
            Debug.WriteLine(message);
            Console.Write(message);
        }
    }
}
