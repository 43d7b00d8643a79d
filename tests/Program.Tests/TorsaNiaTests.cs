using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Program.Tests
{
    /// <summary>dist/ocr/TorsaNia.exe (manager, worker TorsaNiaProcess.exe) on pages rendered with known words.
    /// Without a licence it runs in trial mode: text outputs start with the notice and stop after 3 pages.</summary>
    public class TorsaNiaTests
    {
        /// <summary>
        /// The tests pick texts by index and expect them in this order. Tiff without texts can
        /// build at most five pages.
        /// </summary>
        static readonly string[] Words = { "Mountain River", "Garden Window", "Orange Pencil", "Silver Castle", "Yellow Basket" };

        static Bitmap Page(string text, bool upsideDown = false)
        {
            // At 200 dpi this is an 8 by 2.5 inch page, with 60-pixel text.
            Bitmap b = new Bitmap(1600, 500, PixelFormat.Format24bppRgb);
            b.SetResolution(200, 200);
            using (Graphics g = Graphics.FromImage(b))
            using (Font f = new Font(FontFamily.GenericSansSerif, 60, GraphicsUnit.Pixel))
            {
                g.Clear(Color.White);
                // Translating first keeps the 180 degree turn inside the canvas: a point (x, y)
                // lands at (1600 - x, 500 - y). Without the translation the text would be drawn
                // off the page.
                if (upsideDown) { g.TranslateTransform(1600, 500); g.RotateTransform(180); }
                g.DrawString(text, f, Brushes.Black, 60, 80);
            }
            return b;
        }

        /// <summary>Multi-page 200 dpi TIFF of the first n texts (joined by ImageMagick).</summary>
        static string Tiff(string dir, int n, bool upsideDown = false, string[] texts = null)
        {
            string[] pages = new string[n];
            for (int i = 0; i < n; i++)
            {
                pages[i] = Path.Combine(dir, "p" + i + ".tif");
                using (Bitmap b = Page((texts ?? Words)[i], upsideDown)) b.Save(pages[i], ImageFormat.Tiff);
            }
            string tif = Path.Combine(dir, "in.tif");
            // The density options store 200 dpi in the joined file, so the OCR engine gets the
            // same resolution as the single pages.
            Tool("convert", string.Join(" ", pages) + " -density 200 -units PixelsPerInch -compress lzw " + tif);
            return tif;
        }

        static string Tool(string exe, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(exe, args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(psi))
            {
                // Standard output is read to the end before waiting. Otherwise a full pipe could
                // block the child and WaitForExit would never return.
                string o = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return o;
            }
        }

        static string Ocr(int exitCode, string args)
        {
            string output;
            // Allows up to 300000 ms (5 minutes) per run, and shows the output when the exit code
            // is not the expected one.
            Assert.True(Dist.Run(Dist.PathOf("ocr", "TorsaNia.exe"), args, out output, 300000) == exitCode, output);
            return output;
        }

        static int PdfPages(string pdf)
        {
            // "Pages:" is 6 characters, so Substring(6) leaves only the count. For example,
            // "Pages:    2" gives 2.
            return int.Parse(Tool("pdfinfo", pdf).Split('\n').First(l => l.StartsWith("Pages:")).Substring(6).Trim());
        }

        [Fact]
        public void TwoPageTiffToPdfTextRtfAndHtml()
        {
            string d = Dist.NewTempDir(), o;
            string tif = Tiff(d, 2);
            o = Ocr(0, "/sourcefile=" + tif + " /pdf=" + d + "/o.pdf /txt=" + d + "/o.txt /rtf=" + d + "/o.rtf /htm=" + d + "/o.htm");
            Assert.Equal(2, PdfPages(d + "/o.pdf"));
            // pdfimages lists one " image " line per picture, so two lines mean each page kept its
            // scan.
            Assert.Equal(2, Tool("pdfimages", "-list " + d + "/o.pdf").Split('\n').Count(l => l.Contains(" image ")));
            string pdfText = Tool("pdftotext", d + "/o.pdf -");
            Assert.Contains("Mountain", pdfText);
            Assert.Contains("Window", pdfText);
            Assert.Contains("Garden", File.ReadAllText(d + "/o.txt"));
            Assert.StartsWith("{\\rtf1", Encoding.ASCII.GetString(File.ReadAllBytes(d + "/o.rtf")));
            Assert.Contains("River", File.ReadAllText(d + "/o.rtf"));
            Assert.Contains("Window", File.ReadAllText(d + "/o.htm"));
        }

        [Fact]
        public void BitmapFolderPages()
        {
            string d = Dist.NewTempDir(), src = Path.Combine(d, "bmp"), o;
            Directory.CreateDirectory(src);
            // The files are written out of order, so page order must come from the names page0,
            // page1, page2. That maps to Words[0], Words[1], Words[2].
            foreach (int i in new[] { 1, 2, 0 })
                using (Bitmap b = Page(Words[i])) b.Save(Path.Combine(src, "page" + i + ".bmp"), ImageFormat.Bmp);
            o = Ocr(0, "/bitmapfolder=" + src + " /pdf=" + d + "/o.pdf /txt=" + d + "/o.txt");
            Assert.Equal(3, PdfPages(d + "/o.pdf"));
            // in name order, page by page
            for (int i = 0; i < 3; i++)
                Assert.Contains(Words[i], Tool("pdftotext", "-f " + (i + 1) + " -l " + (i + 1) + " " + d + "/o.pdf -").Replace('\n', ' '));
            string text = File.ReadAllText(d + "/o.txt");
            // Index 0 is excluded because the trial notice comes before the first recognised text.
            Assert.True(0 < text.IndexOf("Mountain") && text.IndexOf("Mountain") < text.IndexOf("Garden") && text.IndexOf("Garden") < text.IndexOf("Orange"), text);

            // one 24-bit BMP as the source file
            o = Ocr(0, "/sourcefile=" + src + "/page1.bmp /pdf=" + d + "/b.pdf /txt=" + d + "/b.txt /tempfolder=" + d + "/tmp/");
            Assert.Contains("Garden", Tool("pdftotext", d + "/b.pdf -"));
            text = File.ReadAllText(d + "/b.txt");
            Assert.StartsWith(File.ReadAllText(Dist.PathOf("ocr", "Trial.txt")), text);
            Assert.Contains("Garden", text);
        }

        [Fact]
        public void StartAndEndPageChooseTheRange()
        {
            string d = Dist.NewTempDir(), o;
            // Pages 2 and 3 hold Words[1] and Words[2], so the first and fourth texts must be
            // absent.
            o = Ocr(0, "/sourcefile=" + Tiff(d, 4) + " /startpage=2 /endpage=3 /pdf=" + d + "/o.pdf /txt=" + d + "/o.txt");
            Assert.Equal(2, PdfPages(d + "/o.pdf"));
            string text = File.ReadAllText(d + "/o.txt");
            Assert.Contains("Garden", text);
            Assert.Contains("Orange", text);
            Assert.DoesNotContain("Mountain", text);
            Assert.DoesNotContain("Silver", text);
        }

        [Fact]
        public void CleanupAutorotateAndGermanOnUpsideDownPage()
        {
            string d = Dist.NewTempDir(), o;
            // The page is drawn upside down, so the German words and the umlaut are only found if
            // autorotate turns the page first.
            string tif = Tiff(d, 1, true, new[] { "Die kleine Katze schlief\nauf dem warmen Fenster\nbei Herrn Müller" });
            o = Ocr(0, "/sourcefile=" + tif + " /deskew /despeckle=2 /autorotate /language=ger /txt=" + d + "/o.txt");
            string text = File.ReadAllText(d + "/o.txt");
            Assert.Contains("Fenster", text);
            Assert.Contains("Müller", text);
        }

        [Fact]
        public void TrialModeStopsTextAfterThreePages()
        {
            string d = Dist.NewTempDir(), o;
            o = Ocr(0, "/sourcefile=" + Tiff(d, 5) + " /pdf=" + d + "/o.pdf /txt=" + d + "/o.txt");
            // The PDF keeps all five pages and their text. Only the .txt output stops after the
            // third page.
            Assert.Equal(5, PdfPages(d + "/o.pdf"));
            Assert.Contains("Basket", Tool("pdftotext", d + "/o.pdf -"));
            string text = File.ReadAllText(d + "/o.txt");
            Assert.StartsWith(File.ReadAllText(Dist.PathOf("ocr", "Trial.txt")), text);
            Assert.Contains("Orange", text);
            Assert.DoesNotContain("Silver", text);
            Assert.DoesNotContain("Yellow", text);
        }

        [Fact]
        public void MissingSourceOutputLanguageOrWorkerExitsOne()
        {
            string d = Dist.NewTempDir(), o;
            o = Ocr(1, "/pdf=" + d + "/o.pdf");
            Assert.Contains("No bitmap source folder provided", o);
            o = Ocr(1, "/sourcefile=" + Tiff(d, 1));
            Assert.Contains("No filename provided for any of the supported outputs.", o);
            // An unknown language fails before any PDF is written.
            Ocr(1, "/sourcefile=" + Tiff(d, 1) + " /language=klingon /pdf=" + d + "/l.pdf");
            Assert.False(File.Exists(d + "/l.pdf"));

            string copy = Path.Combine(d, "noworker");
            Directory.CreateDirectory(copy);
            // Copies everything except libpuma.so, so the manager starts but its worker cannot
            // run.
            foreach (string f in Directory.GetFiles(Dist.PathOf("ocr")))
                if (Path.GetFileName(f) != "libpuma.so") File.Copy(f, Path.Combine(copy, Path.GetFileName(f)));
            Assert.Equal(1, Dist.Run(Path.Combine(copy, "TorsaNia.exe"), "/sourcefile=" + Tiff(d, 1) + " /pdf=" + d + "/w.pdf", out o, 60000));
        }

        /// <summary>Turkish language data is not installed, so the engine fails the page: it is retried on
        /// a new worker, then written to the PDF as its image alone.</summary>
        [Fact]
        public void FailedPageIsRetriedThenWrittenAsImageOnly()
        {
            string d = Dist.NewTempDir(), o;
            // With no Turkish data installed, the page keeps only its image, so the PDF has one
            // page and no text.
            o = Ocr(0, "/sourcefile=" + Tiff(d, 1) + " /language=tur /pdf=" + d + "/o.pdf");
            Assert.Contains("Could not recognise text on page 1", o);
            Assert.Equal(1, PdfPages(d + "/o.pdf"));
            Assert.Equal("", Tool("pdftotext", d + "/o.pdf -").Trim());
        }

        [Fact]
        public void FrontEndDeletesThePdfOfAFailedRun()
        {
            string d = Dist.NewTempDir(), src = Path.Combine(d, "bmp"), o;
            Directory.CreateDirectory(src);
            File.WriteAllText(Path.Combine(src, "bad.bmp"), "not an image");
            o = Ocr(1, "/bitmapfolder=" + src + " /pdf=" + d + "/o.pdf");
            // The failed run must not leave a partial PDF behind.
            Assert.False(File.Exists(d + "/o.pdf"));
        }
    }
}
