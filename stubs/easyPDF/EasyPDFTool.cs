// Part of the easyPDF SDK stand-in (a commercial SDK that can't be had): runs the Debian programs that do
// the work (LibreOffice, ghostscript, qpdf, poppler's pdftotext) and fails as a COM error, as the SDK does.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace BCL.easyPDF
{
    static class Tool
    {
        // The error code the callers test for a failed conversion.
        internal const int ConversionFailed = -2147155958;

        internal static string Unix(string path) { return path == null ? null : path.Replace('\\', '/'); }

        internal static string Q(string s) { return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }

        /// <summary>Runs a program; a start failure or an exit code other than 0 (and those in ok) throws.</summary>
        internal static string Run(string exe, string args, params int[] ok)
        {
            ProcessStartInfo psi = new ProcessStartInfo(exe, args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            try
            {
                using (Process p = Process.Start(psi))
                {
                    var o = p.StandardOutput.ReadToEndAsync();
                    string e = p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    e = (o.Result + e).Trim();
                    if (p.ExitCode != 0 && Array.IndexOf(ok, p.ExitCode) < 0) throw new COMException(exe + ": " + e, ConversionFailed);
                    return e;
                }
            }
            catch (Win32Exception x) { throw new COMException(exe + ": " + x.Message, ConversionFailed); }
        }

        /// <summary>LibreOffice headless: source document to PDF with the given PDF export options (JSON).</summary>
        internal static void ToPdf(string source, string target, string options)
        {
            source = Unix(source);
            string dir = Path.Combine(Path.GetTempPath(), "easypdf_" + Guid.NewGuid().ToString("N"));
            try
            {
                string html = source.ToLower().EndsWith(".htm") || source.ToLower().EndsWith(".html") ? " --infilter=\"HTML (StarWriter)\"" : "";
                string msg = Run("soffice", "-env:UserInstallation=" + new Uri(Path.Combine(dir, "profile")).AbsoluteUri + " --headless" + html
                    + " --convert-to " + Q("pdf:writer_pdf_Export:{" + options.TrimStart(',') + "}") + " --outdir " + Q(dir) + " " + Q(source));
                string pdf = Path.Combine(dir, Path.GetFileNameWithoutExtension(source) + ".pdf");
                if (!File.Exists(pdf)) throw new COMException(msg.Substring(Math.Max(0, msg.IndexOf("Error"))), ConversionFailed);
                File.Copy(pdf, Unix(target), true);
            }
            finally
            {
                try { Directory.Delete(dir, true); } catch { }
            }
        }

        /// <summary>One JSON filter option of LibreOffice's PDF export.</summary>
        internal static string Opt(string name, string type, object value)
        {
            return ",\"" + name + "\":{\"type\":\"" + type + "\",\"value\":\"" + (value is bool ? value.ToString().ToLower() : value.ToString().Replace("\"", "")) + "\"}";
        }

        /// <summary>qpdf: linearised copy; the same path for both rewrites the file in place.</summary>
        internal static void Linearize(string input, string output, string password)
        {
            input = Unix(input); output = Unix(output);
            Run("qpdf", "--linearize" + (string.IsNullOrEmpty(password) ? "" : " --password=" + Q(password)) + " " + Q(input)
                + (Path.GetFullPath(input) == Path.GetFullPath(output) ? " --replace-input" : " " + Q(output)), 3);
        }

        /// <summary>pdftotext: text of the pages first..last (counted from 0), pages joined by pageSep when given.</summary>
        internal static void ExtractText(string input, string output, string password, int first, int last, string pageSep, Encoding enc)
        {
            string tmp = Path.GetTempFileName();
            try
            {
                Run("pdftotext", "-enc UTF-8 -f " + Math.Max(first + 1, 1) + " -l " + Math.Max(last + 1, 1)
                    + (string.IsNullOrEmpty(password) ? "" : " -upw " + Q(password)) + " " + Q(Unix(input)) + " " + Q(tmp));
                string text = File.ReadAllText(tmp, Encoding.UTF8);
                if (pageSep != null) text = text.Replace("\f", pageSep);
                File.WriteAllText(Unix(output), text, enc);
            }
            finally { File.Delete(tmp); }
        }
    }
}
