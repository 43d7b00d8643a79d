using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// extendedocr.exe (031). From dist/ it refuses for want of a licence. The code behind the licence check runs in
    /// a small harness process that sets the licensed state itself (reflection on the program's fields), then runs
    /// GetParameters, Main's reader and format set-up and ProcessSource, as Main does after CheckIRIS.
    /// </summary>
    public class ExtendedOcrTests
    {
        static readonly string Exe = Dist.PathOf("extendedocr", "extendedocr.exe");
        static readonly Lazy<string> Harness = new Lazy<string>(BuildHarness);

        const string HarnessSource = @"using System; using System.Linq; using System.Reflection; using IDRSNET; using IDRSNET.Format;
static class H
{
    static void Main(string[] a)
    {
        Type p = Assembly.LoadFrom(a[0]).GetType(""iris14.Program"");
        BindingFlags s = BindingFlags.NonPublic | BindingFlags.Static;
        Func<string, object> get = n => p.GetField(n, s).GetValue(null);
        Action<string, object> set = (n, v) => p.GetField(n, s).SetValue(null, v);
        set(""IRISEnabled"", true);
        set(""CommandLine"", Activator.CreateInstance(p.GetField(""CommandLine"", s).FieldType, new object[] { a.Skip(1).ToArray() }));
        p.GetMethod(""GetParameters"", s).Invoke(null, null);
        Reader r = new Reader();
        r.SetOCRParameters(new OCRContext((Int32Collection)get(""langs"")));
        r.SetBinarizationParameters(true, false, true);
        if ((bool)get(""AutoRotate"")) r.SetOrientationDetectionParameters(true, true);
        set(""_myReader"", r); set(""_myImgProcessor"", new ImgProcessor()); set(""objFormat"", new Format2());
        set(""aPage"", new Page()); set(""colPages"", new PageCollection()); set(""anExport"", new Export(2));
        string t = ((string)get(""OutputType"")).ToLower();
        set(""HasMoreOutputFormats"", new[] { ""docx"", ""rtf"", ""csv"", ""sml"", ""htm"", ""txt"" }.Any(t.Contains));
        if ((bool)get(""isNative"")) set(""nativePagesList"", Activator.CreateInstance(p.GetField(""nativePagesList"", s).FieldType));
        p.GetMethod(""ProcessSource"", s).Invoke(null, null);
    }
}";

        static string BuildHarness()
        {
            string dir = Dist.NewTempDir(), exe = Path.Combine(dir, "h.exe");
            File.WriteAllText(Path.Combine(dir, "h.cs"), HarnessSource);
            string o;
            Run("mcs", "-out:" + exe + " -r:" + Dist.PathOf("extendedocr", "IDRSNET.dll") + " " + Path.Combine(dir, "h.cs"), out o);
            Assert.True(File.Exists(exe), o);
            return exe;
        }

        static int Run(string file, string args, out string output, string monoPath = null)
        {
            ProcessStartInfo psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            if (monoPath != null) psi.EnvironmentVariables["MONO_PATH"] = monoPath;
            using (Process p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                output = p.StandardOutput.ReadToEnd();
                if (!p.WaitForExit(300000)) { p.Kill(); throw new TimeoutException(file + " " + args); }
                output += err.Result;
                return p.ExitCode;
            }
        }

        /// <summary>Runs the code behind the licence check with the licensed state set by the harness.</summary>
        static int Licensed(string args, out string output)
        {
            return Run("mono", "--debug " + Harness.Value + " " + Exe + " " + args, out output, Dist.PathOf("extendedocr"));
        }

        /// <summary>A bitonal 200 dpi TIFF, one page per entry, lines of a page split by '|'; extra goes before the bitonal conversion.</summary>
        static string Tiff(string file, string extra, params string[] pages)
        {
            string args = string.Join(" ", pages.Select(p => "( -size 1400x300 xc:white -font DejaVu-Sans -pointsize 40 -fill black "
                + string.Join(" ", p.Split('|').Select((l, i) => "-annotate +50+" + (100 + 100 * i) + " \"" + l + "\"")) + " )"));
            string o;
            Assert.True(Run("convert", args + " " + extra + " -threshold 50% -type bilevel -compress Group4 -density 200 -units PixelsPerInch " + file, out o) == 0, o);
            return file;
        }

        static string PdfText(string pdf, string options = "")
        {
            string o;
            Run("pdftotext", options + " " + pdf + " -", out o);
            return o;
        }

        /// <summary>Dark pixels below row y of an image.</summary>
        static double DarkBelow(string image, int y)
        {
            string o;
            Run("convert", image + " -crop 100%x100%+0+" + y + " +repage -format %[fx:(1-mean)*w*h] info:", out o);
            return double.Parse(o.Trim(), CultureInfo.InvariantCulture);
        }

        [Fact]
        public void Refuses_without_licence()
        {
            string dir = Dist.NewTempDir(), o;
            int rc = Dist.Run(Exe, "/operation=tifftopdf /source=" + Tiff(Path.Combine(dir, "a.tif"), "", "Hello") + " /target=" + dir + " /output=a", out o);
            Assert.Equal(1, rc);
            Assert.Contains("Error - No Extended OCR License.", o);
            Assert.False(File.Exists(Path.Combine(dir, "a.pdf")));
        }

        [Fact]
        public void Without_source_prints_usage_error()
        {
            string dir = Dist.NewTempDir(), o;
            Assert.Equal(1, Licensed("/operation=tifftopdf /target=" + dir + " /output=a", out o));
            Assert.Contains("Missing Parameter : Source", o);
        }

        [Fact]
        public void Two_page_tiff_to_pdf_txt_rtf_htm_csv_docx()
        {
            string dir = Dist.NewTempDir(), o;
            string tif = Tiff(Path.Combine(dir, "in.tif"), "", "Quarterly Report|Second line here", "Page two text");
            Assert.True(Licensed("/operation=tifftopdf /source=" + tif + " /target=" + dir + " /output=out \"/outputtype=pdf,txt,rtf,htm,csv,docx\"", out o) == 0, o);
            string docx;
            using (ZipArchive zip = ZipFile.OpenRead(Path.Combine(dir, "out.docx")))
            using (StreamReader r = new StreamReader(zip.GetEntry("word/document.xml").Open()))
                docx = r.ReadToEnd();
            foreach (string text in new[] { PdfText(Path.Combine(dir, "out.pdf")), docx }.Concat(new[] { "txt", "rtf", "htm", "csv" }.Select(e => File.ReadAllText(Path.Combine(dir, "out." + e)))))
            {
                Assert.Contains("Quarterly", text);
                Assert.Contains("Page", text);
            }
            Assert.Contains("Quarterly Report" + Environment.NewLine + "Second line here", File.ReadAllText(Path.Combine(dir, "out.txt")));
            Run("pdfinfo", Path.Combine(dir, "out.pdf"), out o);
            Assert.Matches(@"Pages:\s+2\s", o);
        }

        [Fact]
        public void Image_only_pdf_to_searchable_pdf()
        {
            string dir = Dist.NewTempDir(), o, pdf = Path.Combine(dir, "scan.pdf");
            Run("tiff2pdf", "-o " + pdf + " " + Tiff(Path.Combine(dir, "in.tif"), "", "Searchable Document"), out o);
            Assert.DoesNotContain("Searchable", PdfText(pdf));
            Assert.True(Licensed("/operation=ocrimagepdf /source=" + pdf + " /target=" + dir + " /output=out.pdf /outputtype=pdf", out o) == 0, o);
            Assert.Contains("Searchable Document", PdfText(Path.Combine(dir, "out.pdf")));
        }

        [Fact]
        public void NoOcr_gives_layout_without_text()
        {
            string dir = Dist.NewTempDir(), o;
            string tif = Tiff(Path.Combine(dir, "in.tif"), "", "Layout only here|Two lines");
            Assert.True(Licensed("/operation=tifftopdf /source=" + tif + " /target=" + dir + " /output=out /outputtype=pdf,csv /noocr=true", out o) == 0, o);
            Assert.Equal(new[] { "\"\",\"\",\"\"", "\"\",\"\"" }, File.ReadAllLines(Path.Combine(dir, "out.csv")));
            Assert.Equal("", PdfText(Path.Combine(dir, "out.pdf")).Trim());
        }

        [Fact]
        public void Deskew_and_despeckle_a_skewed_noisy_page()
        {
            string dir = Dist.NewTempDir(), o;
            string tif = Tiff(Path.Combine(dir, "in.tif"), "-seed 1 -background white -rotate 4 +repage -attenuate 0.3 +noise impulse", "alpha bravo charlie delta echo foxtrot golf");
            Assert.True(Licensed("/operation=tifftopdf /source=" + tif + " /target=" + dir + " /output=out /outputtype=pdf /deskew=true /despeckle=3", out o) == 0, o);
            // Deskewed: the words of the line lie level (the skew alone moves them about 20 points apart).
            double[] tops = Regex.Matches(PdfText(Path.Combine(dir, "out.pdf"), "-bbox"), "yMin=\"([0-9.]+)\"[^>]*>(bravo|charlie|foxtrot|golf)<")
                .Cast<Match>().Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
            Assert.True(tops.Length >= 3, string.Join(",", tops));
            Assert.True(tops.Max() - tops.Min() < 8, string.Join(",", tops));
            // Despeckled: the page image below the text keeps few of the specks.
            Run("pdfimages", "-png " + Path.Combine(dir, "out.pdf") + " " + Path.Combine(dir, "img"), out o);
            Assert.True(DarkBelow(Path.Combine(dir, "img-000.png"), 300) < DarkBelow(tif, 300) / 4);
        }

        [Fact]
        public void Folder_source_gives_one_output_per_file()
        {
            string dir = Dist.NewTempDir(), src = Path.Combine(dir, "in"), o;
            Directory.CreateDirectory(src);
            Tiff(Path.Combine(src, "a.tif"), "", "First file");
            Tiff(Path.Combine(src, "b.tif"), "", "Other file");
            Assert.True(Licensed("/operation=tifftopdf /source=" + src + " /sourcetype=folder /target=" + dir + " /output=out /outputtype=txt", out o) == 0, o);
            Assert.Equal(2, Regex.Matches(o, "Creating txt").Count);
            Assert.Contains("First", File.ReadAllText(Path.Combine(dir, "a_out.txt")));
            Assert.Contains("Other", File.ReadAllText(Path.Combine(dir, "b_out.txt")));
        }

        [Fact]
        public void Damaged_tiff_is_reported_and_the_run_goes_on()
        {
            string dir = Dist.NewTempDir(), src = Path.Combine(dir, "in"), o;
            Directory.CreateDirectory(src);
            Tiff(Path.Combine(src, "good.tif"), "", "Good page");
            File.WriteAllBytes(Path.Combine(src, "bad.tif"), File.ReadAllBytes(Path.Combine(src, "good.tif")).Take(100).ToArray());
            Assert.True(Licensed("/operation=tifftopdf /source=" + src + " /sourcetype=folder /target=" + dir + " /output=out /outputtype=txt /onerrorcontinue=true", out o) == 0, o);
            Assert.Contains("bad.tif is not a valid image file", o);
            Assert.Contains("Good page", File.ReadAllText(Path.Combine(dir, "good_out.txt")));
        }
    }
}
