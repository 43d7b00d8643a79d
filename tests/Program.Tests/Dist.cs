using System;
using System.Diagnostics;
using System.IO;

namespace Program.Tests
{
    /// <summary>Where the build put the suite (dist/), and how a test starts one of its programs.</summary>
    public static class Dist
    {
        public static readonly string Root = FindRoot();

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries to the folder holding Program.sln. If none is found,
            // dir becomes null and Path.Combine throws.
            while (dir != null && !File.Exists(Path.Combine(dir, "Program.sln")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "dist");
        }

        public static string PathOf(params string[] parts)
        {
            return Path.Combine(Root, Path.Combine(parts));
        }

        public static string NewTempDir()
        {
            // "N" gives 32 hex digits without dashes. Nothing here deletes these folders.
            string dir = Path.Combine(Path.GetTempPath(), "pt_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Runs a program (not under mono) in dir, or here when dir is null; returns exit code, output then errors.</summary>
        public static int Tool(string exe, string args, string dir, out string output)
        {
            ProcessStartInfo psi = new ProcessStartInfo(exe, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            if (dir != null) psi.WorkingDirectory = dir;
            using (Process p = Process.Start(psi))
            {
                // Errors are read asynchronously while output is read to the end, so neither pipe
                // can fill and stall the child.
                var err = p.StandardError.ReadToEndAsync();
                output = p.StandardOutput.ReadToEnd() + err.Result;
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        /// <summary>Runs a .exe of dist/ under mono (MONO_IOMAP=all), returns exit code and output.</summary>
        public static int Run(string exe, string args, out string output, int timeoutMs = 120000, string stdin = null)
        {
            // --debug gives file and line numbers in mono stack traces. The working directory is
            // the exe's folder, so files beside it resolve.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "--debug \"" + exe + "\" " + args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.RedirectStandardInput = stdin != null;
            psi.WorkingDirectory = Path.GetDirectoryName(exe);
            // MONO_IOMAP=all lets mono ignore case and backslashes in paths.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(psi))
            {
                // Input is closed after writing so the program sees end of input.
                if (stdin != null) { p.StandardInput.Write(stdin); p.StandardInput.Close(); }
                var err = p.StandardError.ReadToEndAsync();
                var o = p.StandardOutput.ReadToEndAsync();
                // On timeout the process is killed and the failure of Kill is ignored, since it
                // may already have exited. The exception names the command.
                if (!p.WaitForExit(timeoutMs)) { try { p.Kill(); } catch { } throw new TimeoutException(exe + " " + args); }
                output = o.Result + err.Result;
                return p.ExitCode;
            }
        }
    }
}
