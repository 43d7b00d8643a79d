using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace Program.Tests
{
    /// <summary>dist/pj/bin/topdf.exe, pdfo.exe (pdf2txt.exe), and autobahndx's operations that start them.</summary>
    public class ToPdfTests
    {
        static string Tool(string file, string args)
        {
            return Adx.Tool(file, args);
        }

        static int Run(string exe, string args, out string o)
        {
            return Dist.Run(Dist.PathOf(exe.Split('/')), args, out o, 600000);
        }

        /// <summary>A .docx or .xlsx made by LibreOffice from a text or CSV file.</summary>
        static void Office(string dir, string name, string ext, string text)
        {
            string src = Path.Combine(Path.GetDirectoryName(dir), name + (ext == "xlsx" ? ".csv" : ".txt"));
            File.WriteAllText(src, text);
            Tool("soffice", "-env:UserInstallation=file://" + Path.GetDirectoryName(dir) + "/lo --headless --convert-to " + ext + " --outdir \"" + dir + "\" \"" + src + "\"");
        }

        static string TwoPagePdf(string dir)
        {
            Directory.CreateDirectory(dir);
            string pdf = Path.Combine(dir, "two.pdf");
            Tool("gs", "-q -dSAFER -sDEVICE=pdfwrite -o \"" + pdf + "\" -c \"/Helvetica findfont 24 scalefont setfont 72 700 moveto (First page) show showpage 72 700 moveto (Second page) show showpage\"");
            return pdf;
        }

        static string PdfText(string pdf)
        {
            return Tool("pdftotext", "\"" + pdf + "\" -");
        }

        [Fact]
        public void Topdf_ConvertsDocxXlsxHtml_MarkedAsEvaluation()
        {
            string d = Dist.NewTempDir(), src = Path.Combine(d, "in"), o;
            Directory.CreateDirectory(src);
            Office(src, "a", "docx", "Alpha words");
            Office(src, "b", "xlsx", "Beta,cell");
            File.WriteAllText(Path.Combine(src, "c.html"), "<html><body><p>Gamma html</p></body></html>");
            Assert.True(0 == Run("pj/bin/topdf.exe", "/Source=" + src + "/*.* /TargetFolder=" + d + "/out", out o), o);
            Assert.Contains("Alpha words", PdfText(d + "/out/a.pdf"));
            Assert.Contains("Beta", PdfText(d + "/out/b.pdf"));
            string c = PdfText(d + "/out/c.pdf");
            Assert.Contains("Gamma html", c);
            Assert.Contains("WelsavexEvaluation", c.Replace("\n", ""));
        }

        [Fact]
        public void Topdf_PdfaAndWebOptimize()
        {
            string d = Dist.NewTempDir(), o;
            File.WriteAllText(Path.Combine(d, "c.html"), "<p>Delta</p>");
            Assert.True(0 == Run("pj/bin/topdf.exe", "/Source=" + d + "/c.html /TargetFolder=" + d + "/out /pdfa /weboptimize", out o), o);
            Assert.Contains("pdfaid:part", Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(d + "/out/c.pdf")));
            Assert.Contains("no linearization errors", Tool("qpdf", "--check-linearization " + d + "/out/c.pdf"));
        }

        [Fact]
        public void Topdf_MaskMatchingNothing_ExitsZero()
        {
            string d = Dist.NewTempDir(), o;
            Assert.Equal(0, Run("pj/bin/topdf.exe", "/Source=" + d + "/*.docx /TargetFolder=" + d + "/out", out o));
        }

        [Fact]
        public void Topdf_BrokenFile_HaltsOrGoesToErrorFolder()
        {
            string d = Dist.NewTempDir(), src = Path.Combine(d, "in"), o;
            Directory.CreateDirectory(src);
            File.WriteAllText(Path.Combine(src, "bad.docx"), "PK\u0003\u0004 not a document");
            File.WriteAllText(Path.Combine(src, "good.html"), "<p>Epsilon</p>");
            Assert.Equal(1, Run("pj/bin/topdf.exe", "/Source=" + src + "/bad.docx /TargetFolder=" + d + "/out /ErrorFolder=" + d + "/err", out o));
            Assert.True(File.Exists(src + "/bad.docx"), o);
            Assert.True(0 == Run("pj/bin/topdf.exe", "/Source=" + src + "/*.* /TargetFolder=" + d + "/out /ErrorFolder=" + d + "/err /ContinueOnError=true", out o), o);
            Assert.True(File.Exists(d + "/err/bad.docx"), o);
            Assert.False(File.Exists(d + "/out/bad.pdf"));
            Assert.Contains("Epsilon", PdfText(d + "/out/good.pdf"));
        }

        [Fact]
        public void Topdf_PdfToTiffAndExtractText()
        {
            string d = Dist.NewTempDir(), pdf = TwoPagePdf(d + "/in"), o;
            Assert.True(0 == Run("pj/bin/topdf.exe", "/Source=" + pdf + " /TargetFolder=" + d + "/out /Operation=pdftotiff /Output=%FILENAME.tif", out o), o);
            Assert.Equal(3, Tool("tiffinfo", d + "/out/two.tif").Split(new[] { "TIFF Directory" }, System.StringSplitOptions.None).Length);
            Assert.True(0 == Run("pj/bin/topdf.exe", "/Source=" + pdf + " /TargetFolder=" + d + "/out /Operation=extracttext /Output=%FILENAME.txt", out o), o);
            string t = File.ReadAllText(d + "/out/two.txt");
            Assert.Contains("First page", t);
            Assert.Contains("Second page", t);
        }

        /// <summary>Without a target folder or output pattern the outputs go next to the source PDF, under its name.</summary>
        [Fact]
        public void Topdf_PdfSourceWithoutTarget_KeepsTheSource()
        {
            string d = Dist.NewTempDir(), pdf = TwoPagePdf(d + "/in"), o;
            Assert.True(0 == Run("pj/bin/topdf.exe", "/Source=" + pdf, out o), o);
            Assert.True(0 == Run("pj/bin/topdf.exe", "/Source=" + pdf + " /Operation=pdftotiff", out o), o);
            Assert.Equal(3, Tool("tiffinfo", d + "/in/two.tif").Split(new[] { "TIFF Directory" }, System.StringSplitOptions.None).Length);
            Assert.True(0 == Run("pj/bin/topdf.exe", "/Source=" + pdf + " /Operation=extracttext", out o), o);
            Assert.Contains("Second page", File.ReadAllText(d + "/in/two.txt"));
            Assert.Contains("First page", PdfText(pdf));
        }

        [Fact]
        public void Pdfo_TextOfPagesWithSeparator()
        {
            string d = Dist.NewTempDir(), pdf = TwoPagePdf(d + "/in"), o;
            Assert.True(0 == Run("pj/bin/pdfo.exe", "/Source=" + pdf + " /Target=" + d + "/out /PageSep=@@", out o), o);
            Assert.Matches("First page\\s*@@Second page", File.ReadAllText(d + "/out/two.txt"));
            Assert.True(0 == Run("pj/bin/pdf2txt.exe", "/Source=" + pdf + " /Target=" + d + "/out /FromPage=2 /ToPage=2 /Output=%FILENAME-2.txt", out o), o);
            string t = File.ReadAllText(d + "/out/two-2.txt");
            Assert.Contains("Second page", t);
            Assert.DoesNotContain("First", t);
        }

        [Fact]
        public void Autobahndx_TopdfOptimizepdfExtracttext()
        {
            string d = Dist.NewTempDir(), html = Path.Combine(d, "doc"), o;
            Directory.CreateDirectory(html);
            File.WriteAllText(Path.Combine(html, "c.html"), "<p>Zeta</p>");
            TwoPagePdf(d + "/in");
            Assert.True(0 == Run("bin/autobahndx.exe", "/Operation=topdf /SourceType=folder /Source=" + html + " /Target=" + d + "/pdf", out o), o);
            Assert.Contains("Zeta", PdfText(d + "/pdf/c.pdf"));
            Assert.True(0 == Run("bin/autobahndx.exe", "/Operation=optimizepdf /SourceType=folder /Source=" + d + "/in /Target=" + d + "/opt", out o), o);
            Assert.Contains("Second page", File.ReadAllText(d + "/opt/two.txt"));
            Assert.True(0 == Run("bin/autobahndx.exe", "/Operation=extracttext /SourceType=folder /Source=" + d + "/in /Target=" + d + "/txt /FromPage=2", out o), o);
            Assert.DoesNotContain("First", File.ReadAllText(d + "/txt/two.txt"));
            // an image at JPEG quality 5 takes less room than at the default quality
            Directory.CreateDirectory(d + "/img");
            Tool("convert", "-size 300x300 xc: +noise Random " + d + "/img/n.png");
            Assert.True(0 == Run("bin/autobahndx.exe", "/Operation=topdf /SourceType=folder /Source=" + d + "/img /Target=" + d + "/q5 /ImageJPEGQuality=5", out o), o);
            Assert.True(0 == Run("bin/autobahndx.exe", "/Operation=topdf /SourceType=folder /Source=" + d + "/img /Target=" + d + "/q", out o), o);
            Assert.True(new FileInfo(d + "/q5/n.pdf").Length * 2 < new FileInfo(d + "/q/n.pdf").Length);
        }
    }
}
