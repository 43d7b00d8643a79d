/*
 * Runs an external converter executable from a "bin" folder one level above the application's base
 * directory, hands it a TIFF-to-PDF command line built from that same root, and prints the exit
 * code it returns. RunProcess starts the child without a shell or a window. It can redirect
 * standard error and standard output to the two handlers, which echo each non-empty line to the
 * console as it arrives, and then waits for the child to exit. Any exception during launch or
 * waiting is reported as exit code -1.
 */
using System;
using System.Diagnostics;

namespace RunCommandLineApp
{
    class Program
    {
        static void Main(string[] args)
        {
            bool outputOutput = true;
            bool outputError = true;
            // Combining with ".." points at the parent of the base directory, and GetFullPath
            // resolves it, so the paths placed in the arguments below are absolute.
            string root = System.IO.Path.GetFullPath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            string fileName = System.IO.Path.Combine(root, "bin", "autobahndx.exe");
            // Each value is wrapped in quotes so that a root path containing spaces still reaches
            // the executable as one argument.
            string arguments = "/Operation=\"tifftopdf\" /SourceType=\"file\"  /PDFA=\"false\" /Target=\"" + root + "/samples/tiff\" /Output=\"%FILENAME.pdf\" /Language=\"0\" /Source=\"" + root + "/samples/tiff/sample.tif\" /OCR=\"true\" /GraphicsProc=\"Remove Lines in OCR Processing\"";
            int res = RunProcess(fileName, arguments, outputOutput, outputError);
            Console.WriteLine("autobahndx exit code: " + res);
        }

        static int RunProcess(string fileName, string args, bool captureStandardError, bool captureStandardOut)
        {
            int result = 0;
            try
            {
                using (Process process = new Process())
                {
                    process.StartInfo.FileName = fileName;
                    process.StartInfo.Arguments = args;
                    // Redirecting standard error or output requires UseShellExecute to be false;
                    // otherwise Start throws.
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.Verb = "Open";
                    // CreateNoWindow is quite important if you are running this on a Windows service
                    process.StartInfo.CreateNoWindow = true;
                    if (captureStandardError)
                    {
                        process.StartInfo.RedirectStandardError = true;
                        process.ErrorDataReceived += new System.Diagnostics.DataReceivedEventHandler(ChildProcessStandardErrorDataHandler);
                    }
                    if (captureStandardOut)
                    {
                        process.StartInfo.RedirectStandardOutput = true;
                        process.OutputDataReceived += new System.Diagnostics.DataReceivedEventHandler(ChildProcessStandardOutputDataHandler);
                    }
                    // Handlers must be attached before Start, and
                    // BeginErrorReadLine/BeginOutputReadLine may only be called after it.
                    process.Start();
                    if (captureStandardError)
                    {
                        process.BeginErrorReadLine();
                    }
                    if (captureStandardOut)
                    {
                        process.BeginOutputReadLine();
                    }
                    // With no timeout this blocks until the child ends. With asynchronous reading
                    // active, it also waits for the redirected streams to reach end of file, so
                    // every line is echoed before ExitCode is read.
                    process.WaitForExit();
                    if (captureStandardError)
                    {
                        process.ErrorDataReceived -= new System.Diagnostics.DataReceivedEventHandler(ChildProcessStandardErrorDataHandler);
                    }
                    if (captureStandardOut)
                    {
                        process.OutputDataReceived -= new System.Diagnostics.DataReceivedEventHandler(ChildProcessStandardOutputDataHandler);
                    }
                    result = process.ExitCode;
                }
            }
            catch (Exception)
            {
                // The exception details are discarded; a child that itself exits with -1 looks the
                // same to the caller.
                result = -1;
            }
            return result;
        }

        static void ChildProcessStandardOutputDataHandler(object sendingProcess, DataReceivedEventArgs outLine)
        {
            // The last event for each stream carries null Data at end of stream; this check skips
            // it along with blank lines.
            if (!String.IsNullOrEmpty(outLine.Data))
            {
                Console.WriteLine(outLine.Data);
            }
        }

        static void ChildProcessStandardErrorDataHandler(object sendingProcess, DataReceivedEventArgs outLine)
        {
            if (!String.IsNullOrEmpty(outLine.Data))
            {
                Console.WriteLine(outLine.Data);
            }
        }
    }
}
