// Stand-in for the commercial PDF rasteriser library (ceTe.DynamicPDF.Rasterizer), which can't be had here.
// Only the members its callers use; pages are measured with poppler-utils' pdfinfo and rendered with ghostscript.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ceTe.DynamicPDF.Rasterizer
{
    public enum TiffMonochromeCompressionType { Group4 }
    public enum DitheringAlgorithm { FloydSteinberg }
    public enum UnitType { Point }

    public class PdfRasterizerException : Exception { public PdfRasterizerException(string m) : base(m) { } }
    public class DocumentLoadException : PdfRasterizerException { public DocumentLoadException(string m) : base(m) { } }
    public class InvalidPasswordException : DocumentLoadException { public InvalidPasswordException(string m) : base(m) { } }

    public abstract class ImageFormat { internal abstract string Device { get; } }

    public class TiffMonochromeColorFormat
    {
        /// <summary>
        /// Compression, dithering and percent are ignored; output is always Group 4 through
        /// ghostscript's tiffg4 device, with no dithering applied.
        /// </summary>
        public TiffMonochromeColorFormat(TiffMonochromeCompressionType compression, DitheringAlgorithm dithering, int ditheringPercent) { }
    }

    public class TiffImageFormat : ImageFormat
    {
        private readonly string _device;
        private TiffImageFormat(string device) { _device = device; }
        public TiffImageFormat(TiffMonochromeColorFormat colorFormat) : this("-sDEVICE=tiffg4 -dAdjustWidth=0") { }
        public static TiffImageFormat TiffLzwRgb { get { return new TiffImageFormat("-sDEVICE=tiff24nc -sCompression=lzw"); } }
        internal override string Device { get { return _device; } }
    }

    public class ImageSize
    {
        internal float DpiX, DpiY;
        internal ImageSize(float dpiX, float dpiY) { DpiX = dpiX; DpiY = dpiY; }
        public static ImageSize Dpi72 { get { return new ImageSize(72, 72); } }
        public static ImageSize Dpi96 { get { return new ImageSize(96, 96); } }
        public static ImageSize Dpi150 { get { return new ImageSize(150, 150); } }
        public static ImageSize Dpi300 { get { return new ImageSize(300, 300); } }
        public static ImageSize Dpi600 { get { return new ImageSize(600, 600); } }
    }

    /// <summary>Width and height are the page's in points; the image gets the page at the given resolution.</summary>
    public class FixedImageSize : ImageSize
    {
        public FixedImageSize(float width, float height, float dpiX, float dpiY, UnitType unit) : base(dpiX, dpiY) { }
    }

    public class InputPdfPage
    {
        public double Width { get; internal set; }
        public double Height { get; internal set; }
    }

    public class InputPdf
    {
        internal string Path, Password;
        public List<InputPdfPage> Pages { get; private set; }

        public InputPdf(string filePath, string ownerPassword)
        {
            Path = filePath;
            Password = ownerPassword ?? "";
            string output = Tool.Run("pdfinfo", (Password.Length > 0 ? "-opw " + Tool.Quote(Password) : "") + " -f 1 -l 1000000 " + Tool.Quote(filePath));
            Pages = new List<InputPdfPage>();
            foreach (Match m in Regex.Matches(output, @"Page\s+\d+ size:\s+([\d.]+) x ([\d.]+)"))
                Pages.Add(new InputPdfPage { Width = double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), Height = double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) });
            if (Pages.Count == 0)
                throw output.Contains("assword") ? new InvalidPasswordException(output) : new DocumentLoadException(output);
        }
    }

    public class PdfRasterizer
    {
        private readonly InputPdf _input;
        private readonly int _first, _last;

        public PdfRasterizer(InputPdf inputPdf) : this(inputPdf, 1, inputPdf.Pages.Count) { }

        public PdfRasterizer(InputPdf inputPdf, int startPage, int pageCount)
        {
            _input = inputPdf;
            _first = startPage;
            _last = startPage + pageCount - 1;
        }

        /// <summary>No key is checked or needed by the stand-in.</summary>
        public static bool AddLicense(string licenseKey) { return false; }

        [Obsolete]
        public void DrawToImage(string filePath, ImageFormat imageFormat, ImageSize imageSize) { Render(filePath, imageFormat, imageSize, _first); }

        public void Draw(string filePath, ImageFormat imageFormat, ImageSize imageSize) { Render(filePath, imageFormat, imageSize, _first); }

        public void DrawToMultiPageTiff(string filePath, TiffImageFormat imageFormat, ImageSize imageSize) { Render(filePath, imageFormat, imageSize, _last); }

        private void Render(string filePath, ImageFormat imageFormat, ImageSize imageSize, int last)
        {
            if (imageFormat == null || imageSize == null)
                throw new PdfRasterizerException("No image format or size.");
            string args = string.Format(CultureInfo.InvariantCulture, "-q -dNOPAUSE -dBATCH -dSAFER {0} -r{1}x{2} -dFirstPage={3} -dLastPage={4} -sPDFPassword={5} -o {6} {7}",
                imageFormat.Device, imageSize.DpiX, imageSize.DpiY, _first, last, Tool.Quote(_input.Password), Tool.Quote(filePath), Tool.Quote(_input.Path));
            if (Tool.Exit(Tool.Run("gs", args)) != 0)
                throw new PdfRasterizerException("Rendering failed: " + _input.Path);
        }
    }

    internal static class Tool
    {
        internal static string Quote(string s) { return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }

        internal static int Exit(string output) { return output.EndsWith("\n0") ? 0 : 1; }

        /// <summary>Runs a tool; returns its output and error text followed by a line with its exit code.</summary>
        internal static string Run(string file, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output + err.Result + "\n" + p.ExitCode;
            }
        }
    }
}
