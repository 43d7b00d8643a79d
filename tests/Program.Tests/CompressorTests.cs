using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text.pdf;
using Welsavex.Pdf.Document;
using Welsavex.PdfToImageDynamicRasterizer;
using Xunit;

namespace Program.Tests
{
    /// <summary>Welsavex.PDF.Compressor.exe (dist/pc) on files the test makes, and 024/020 as their callers use them.</summary>
    public class CompressorTests
    {
        const string Exe = "pc/Welsavex.PDF.Compressor.exe";

        static string Tool(string exe, string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string s = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
                return s;
            }
        }

        static string Q(string dir, string name) { return "\"" + Path.Combine(dir, name) + "\""; }

        /// <summary>A PDF of one letter page with these XObjects and content, and the objects they name (no xref: the reader rebuilds it).</summary>
        static string OnePage(string path, string xObjects, string content, string objects)
        {
            File.WriteAllText(path, "%PDF-1.4\n1 0 obj <</Type/Catalog/Pages 2 0 R>> endobj\n2 0 obj <</Type/Pages/Kids[3 0 R]/Count 1>> endobj\n"
                + "3 0 obj <</Type/Page/Parent 2 0 R/MediaBox[0 0 612 792]/Resources<</XObject<<" + xObjects + ">>>>/Contents 9 0 R>> endobj\n" + objects
                + "9 0 obj <</Length " + content.Length + ">> stream\n" + content + "\nendstream endobj\ntrailer <</Root 1 0 R>>\n%%EOF\n");
            return path;
        }

        static int Compress(string dir, string args, out string output)
        {
            return Dist.Run(Dist.PathOf(Exe), args + " /tempfolder=" + Q(dir, "tmp/"), out output, 300000);
        }

        /// <summary>Per page, the distinct filters of its image XObjects, sorted, e.g. "/DCTDecode /JBIG2Decode".</summary>
        static string[] Images(string pdf)
        {
            PdfReader r = new PdfReader(pdf);
            var pages = new string[r.NumberOfPages];
            for (int i = 1; i <= r.NumberOfPages; i++)
            {
                var filters = new SortedSet<string>();
                PdfDictionary res = (PdfDictionary)PdfReader.GetPdfObject(r.GetPageN(i).Get(PdfName.Resources));
                PdfDictionary xo = (PdfDictionary)PdfReader.GetPdfObject(res.Get(PdfName.Xobject));
                if (xo != null)
                    foreach (PdfName n in xo.Keys)
                    {
                        PdfDictionary d = (PdfDictionary)PdfReader.GetPdfObject(xo.Get(n));
                        if (PdfName.Image.Equals(d.Get(PdfName.Subtype)))
                            filters.Add("" + d.Get(PdfName.Filter));
                    }
                pages[i - 1] = string.Join(" ", filters);
            }
            r.Close();
            return pages;
        }

        static bool Stamped(string pdf, int page)
        {
            PdfReader r = new PdfReader(pdf);
            bool stamped = Encoding.ASCII.GetString(r.GetPageContent(page)).Contains("(Welsavex Evaluation)Tj");
            r.Close();
            return stamped;
        }

        /// <summary>A colour JPEG at 100 dpi.</summary>
        static void Colour(string dir, string name, string size)
        {
            Tool("convert", "-size " + size + " xc:white -fill red -draw \"rectangle 10,10 80,60\" -fill black -draw \"rectangle 10,90 200,110\" -density 100 -units PixelsPerInch " + Q(dir, name));
        }

        /// <summary>The share of a page's pixels (rendered by ghostscript) that are dark or blue, that is not white and not the red stamp.</summary>
        static double Ink(string dir, string pdf, int page)
        {
            Tool("gs", "-q -dNOPAUSE -dBATCH -dSAFER -sDEVICE=png16m -r50 -dFirstPage=" + page + " -dLastPage=" + page + " -o " + Q(dir, "ink.png") + " " + Q(dir, pdf));
            return double.Parse(Tool("convert", Q(dir, "ink.png") + " -channel R -separate -threshold 50% -format %[fx:1-mean] info:"), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>A scanned PDF: page 1 a bilevel Group 4 image with large printed words, page 2 a colour image.</summary>
        static string Scanned(string dir)
        {
            Tool("convert", "-size 850x1100 xc:white -fill black -draw \"rectangle 100,100 400,300\" -pointsize 72 -annotate +100+500 INVOICE -density 100 -units PixelsPerInch -type bilevel -compress Group4 " + Q(dir, "s1.tif"));
            Colour(dir, "s2.jpg", "850x1100");
            Tool("convert", Q(dir, "s2.jpg") + " -compress lzw " + Q(dir, "s2.tif"));
            Tool("tiffcp", Q(dir, "s1.tif") + " " + Q(dir, "s2.tif") + " " + Q(dir, "s.tif"));
            Tool("tiff2pdf", "-o " + Q(dir, "s.pdf") + " " + Q(dir, "s.tif"));
            return Path.Combine(dir, "s.pdf");
        }

        [Fact]
        public void Mode1ColourJpegAndMultiPageBilevelTiff()
        {
            string dir = Dist.NewTempDir(), o;
            Colour(dir, "c.jpg", "850x1100");
            Tool("convert", "-size 300x200 xc:white -fill black -draw \"rectangle 10,10 50,50\" -size 200x300 xc:white -type bilevel -compress Group4 " + Q(dir, "m.tif"));
            Assert.True(0 == Compress(dir, "/compressiontype=1 /source=" + Q(dir, "c.jpg") + " /destination=" + Q(dir, "c.pdf"), out o), o);
            Assert.True(0 == Compress(dir, "/compressiontype=1 /source=" + Q(dir, "m.tif") + " /destination=" + Q(dir, "m.pdf"), out o), o);
            var c = Images(Path.Combine(dir, "c.pdf"));
            Assert.Single(c);
            Assert.Equal("/DCTDecode /JBIG2Decode", c[0]);
            var m = Images(Path.Combine(dir, "m.pdf"));
            Assert.Equal(2, m.Length);
            Assert.All(m, p => Assert.Equal("/JBIG2Decode", p));
        }

        [Fact]
        public void Mode2FolderOfImagesInNameOrder()
        {
            string dir = Dist.NewTempDir(), src = Path.Combine(dir, "in"), o;
            Directory.CreateDirectory(src);
            Colour(src, "b.jpg", "300x200");
            Colour(src, "a.png", "200x300");
            Colour(src, "c.jpg", "400x400");
            Assert.True(0 == Compress(dir, "/compressiontype=2 /source=" + Q(dir, "in") + " /destination=" + Q(dir, "d.pdf"), out o), o);
            PdfReader r = new PdfReader(Path.Combine(dir, "d.pdf"));
            Assert.Equal(3, r.NumberOfPages);
            Assert.Equal(new[] { 144f, 216f, 288f }, new[] { r.GetPageSize(1).Width, r.GetPageSize(2).Width, r.GetPageSize(3).Width });
            r.Close();
        }

        [Fact]
        public void Mode3ReplacesImagesAndStampsEachPage()
        {
            string dir = Dist.NewTempDir(), src = Scanned(dir), o;
            Assert.True(0 == Compress(dir, "/compressiontype=3 /allowtext /source=\"" + src + "\" /destination=" + Q(dir, "o.pdf"), out o), o);
            var pages = Images(Path.Combine(dir, "o.pdf"));
            Assert.Equal(2, pages.Length);
            Assert.Equal("/JBIG2Decode", pages[0]);
            Assert.Equal("/DCTDecode /JBIG2Decode", pages[1]);
            Assert.True(Stamped(Path.Combine(dir, "o.pdf"), 1) && Stamped(Path.Combine(dir, "o.pdf"), 2));
            // the scan itself is still there
            for (int p = 1; p <= 2; p++)
            {
                double scan = Ink(dir, "s.pdf", p);
                Assert.InRange(Ink(dir, "o.pdf", p), scan * 0.8, scan * 1.25);
            }
        }

        /// <summary>Engine 1 (PdfToImage 1 in Properties.xml) strips the text from the page it renders, and its parser counts
        /// each drawn image as visible text.</summary>
        [Fact]
        public void Mode3WithTheTextStrippingEngineSkipsPagesWithVisibleText()
        {
            string dir = Dist.NewTempDir(), src = Scanned(dir), o, pc = Path.Combine(dir, "pc");
            Tool("cp", "-r \"" + Dist.PathOf("pc") + "\" " + Q(dir, "pc"));
            File.WriteAllText(Path.Combine(pc, "Properties.xml"), File.ReadAllText(Path.Combine(pc, "Properties.xml")).Replace("<PdfToImage>0<", "<PdfToImage>1<"));
            Assert.True(0 == Dist.Run(Path.Combine(pc, "Welsavex.PDF.Compressor.exe"), "/compressiontype=3 /source=\"" + src + "\" /destination=" + Q(dir, "o.pdf") + " /tempfolder=" + Q(dir, "tmp/"), out o, 300000), o);
            Assert.Contains("Page 1 contains visible text, skipping", o);
            var pages = Images(Path.Combine(dir, "o.pdf"));
            Assert.Equal("/CCITTFaxDecode", pages[0]);
            Assert.True(Stamped(Path.Combine(dir, "o.pdf"), 1));
        }

        [Fact]
        public void Mode0PlacesTemplateBitmapsAndRemovesThem()
        {
            string dir = Dist.NewTempDir(), src = Scanned(dir), o;
            Tool("convert", "-size 850x1100 xc:white -fill black -draw \"rectangle 10,10 90,90\" -type bilevel BMP3:" + Q(dir, "pg0.bmp"));
            Tool("convert", Q(dir, "s2.jpg") + " -type truecolor BMP3:" + Q(dir, "pg1.bmp"));
            Assert.True(0 == Compress(dir, "/compressiontype=0 /source=\"" + src + "\" /destination=" + Q(dir, "o.pdf") + " /sourcetemplate=" + Q(dir, "pg"), out o), o);
            var pages = Images(Path.Combine(dir, "o.pdf"));
            Assert.Equal("/JBIG2Decode", pages[0]);
            Assert.Equal("/DCTDecode /JBIG2Decode", pages[1]);
            Assert.False(File.Exists(Path.Combine(dir, "pg0.bmp")));
        }

        [Fact]
        public void PdfaOutputAndMissingSource()
        {
            string dir = Dist.NewTempDir(), src = Scanned(dir), o;
            Assert.True(0 == Compress(dir, "/compressiontype=3 /allowtext /pdfa /source=\"" + src + "\" /destination=" + Q(dir, "a.pdf"), out o), o);
            Assert.Contains("Compressed PDF/A Compliance Succeeded", o);
            Assert.Contains("pdfaid:part='2'", File.ReadAllText(Path.Combine(dir, "a.pdf")));
            Assert.Equal(255, Compress(dir, "/compressiontype=3 /source=" + Q(dir, "none.pdf") + " /destination=" + Q(dir, "n.pdf"), out o));
            Directory.CreateDirectory(Path.Combine(dir, "own"));
            File.WriteAllText(Path.Combine(dir, "own", "keep.txt"), "k");
            Assert.Equal(255, Dist.Run(Dist.PathOf(Exe), "/tempfolder=" + Q(dir, "own/") + " /compressiontype=3 /mrcq=high /source=\"" + src + "\" /destination=" + Q(dir, "m.pdf"), out o));
            Assert.True(File.Exists(Path.Combine(dir, "own", "keep.txt")), o);
        }

        [Fact]
        public void AutobahndxCompressPdfAndPdfToPdfa()
        {
            string dir = Dist.NewTempDir(), src = Scanned(dir), o, adx = Dist.PathOf("bin", "autobahndx.exe");
            string args = " /SourceType=file /Source=\"" + src + "\" /Target=" + Q(dir, "out") + " /Output=%FILENAME_";
            Assert.True(0 == Dist.Run(adx, "/Operation=compresspdf" + args + "c.pdf \"/AdvancedFlags=/allowtext\"", out o, 300000), o);
            Assert.Equal("/JBIG2Decode", Images(Path.Combine(dir, "out", "s_c.pdf"))[0]);
            Assert.True(0 == Dist.Run(adx, "/Operation=pdftopdfa" + args + "a.pdf", out o, 300000), o);
            Assert.Contains("pdfaid:part='2'", File.ReadAllText(Path.Combine(dir, "out", "s_a.pdf")));
            Assert.True(0 == Dist.Run(adx, "/Operation=pdftopdfa /SourceType=file /Source=\"" + src + "\" /Target=" + Q(dir, "def"), out o, 300000), o);
            Assert.True(File.Exists(Path.Combine(dir, "def", "s.pdf")), o);
        }

        [Fact]
        public void SecurityFromReaderPermissions()
        {
            string dir = Dist.NewTempDir(), src = Scanned(dir), enc = Path.Combine(dir, "e.pdf");
            Tool("qpdf", "--encrypt \"\" owner 128 --use-aes=y --print=none --modify=none -- \"" + src + "\" \"" + enc + "\"");
            Security s = new Security(new PdfReader(enc).Permissions);
            Assert.False(s.Printing || s.DegradedPrinting || s.ModifyContents);
            Assert.True(s.Copy && s.ScreenReaders);
            Assert.Equal(128, s.EncryptionStrength);
        }

        [Fact]
        public void GeneratorRendersPagesAndConvertsToTiff()
        {
            string dir = Dist.NewTempDir(), src = Scanned(dir), tif = Path.Combine(dir, "p2.tif");
            Generator g = new Generator(src, 1, 2, 100, 100, false) { TempFolder = dir };
            Assert.True(g.CreatePageImage(2, tif));
            // a page whose content the text stripper cannot parse is rendered from the source
            string bad = OnePage(Path.Combine(dir, "bad.pdf"), "/I 4 0 R", "q 612 0 0 792 0 0 cm /I Do Q << 1 2 >>",
                "4 0 obj <</Type/XObject/Subtype/Image/Width 8/Height 8/BitsPerComponent 8/ColorSpace/DeviceGray/Length 64>> stream\n" + new string('x', 64) + "\nendstream endobj\n");
            Assert.True(new Generator(bad, 1, 1, 100, 100, false) { TempFolder = dir }.CreatePageImage(1, tif));
            Assert.True(g.ContainsVisibleText(2));
            Assert.Equal(2, g.PageCount);
            string multi = Generator.ConvertToTiff(src, "", "CCITT_Group4", 150);
            Assert.Equal(2, Regex.Matches(Tool("tiffinfo", "\"" + multi + "\""), "TIFF Directory").Count);
            File.Delete(multi);
            Assert.Equal("", Generator.ConvertToTiff(Path.Combine(dir, "none.pdf"), "", "lzw", 150));
        }

        [Fact]
        public void ParserTakesTheResolutionOfAnImageInsideAForm()
        {
            // a 2550x3300 image drawn by a form XObject whose /Length is an indirect object
            string pdf = OnePage(Path.Combine(Dist.NewTempDir(), "form.pdf"), "/F 4 0 R", "/F Do",
                "4 0 obj <</Type/XObject/Subtype/Form/BBox[0 0 612 792]/Resources<</XObject<</I 5 0 R>>>>/Length 6 0 R>> stream\n/I Do\nendstream endobj\n"
                + "6 0 obj 5 endobj\n5 0 obj <</Type/XObject/Subtype/Image/Width 2550/Height 3300/BitsPerComponent 1/ColorSpace/DeviceGray/Length 1>> stream\nx\nendstream endobj\n");
            Parser parser = new Parser(pdf, new PdfReader(pdf));
            parser.GetPageDetails(1);
            Assert.Equal(300, parser.PageDpi);
        }
    }
}
