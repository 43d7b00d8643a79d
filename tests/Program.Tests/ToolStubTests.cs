using System.IO;
using Xunit;

namespace Program.Tests
{
    /// <summary>The stand-ins of the outside tools, each run through dist/bin/autobahndx.exe.</summary>
    public class ToolStubTests
    {
        static string Run(string args)
        {
            string o;
            Assert.True(Adx.Run(args, out o) == 0, o);
            return o;
        }

        [Fact]
        public void TiffToPdf_WithAndWithoutOcr()
        {
            string d = Dist.NewTempDir(), tif = Adx.Tiff(Path.Combine(d, "two.tif"), "HELLO WORLD", "SECOND PAGE");
            Run("/Operation=tifftopdf /SourceType=file /Source=" + tif + " /Target=" + d + "/plain /Output=%FILENAME.pdf");
            Assert.Equal(2, Adx.Pages(d + "/plain/two.pdf"));
            Run("/Operation=tifftopdf /SourceType=file /Source=" + tif + " /Target=" + d + "/ocr /Output=%FILENAME.pdf /OCR=true /Language=0");
            Assert.Equal(2, Adx.Pages(d + "/ocr/two.pdf"));
            Assert.Contains("HELLO", Adx.Tool("pdftotext", d + "/ocr/two.pdf -"));
        }

        [Fact]
        public void MergeTiffToPdf_OfAFolder()
        {
            string d = Dist.NewTempDir(), src = Directory.CreateDirectory(Path.Combine(d, "scans")).FullName;
            Adx.Tiff(src + "/a.tif", "A1", "A2");
            Adx.Tiff(src + "/b.tif", "B1");
            Run("/Operation=mergetifftopdf /SourceType=folder /Source=" + src + " /Target=" + d + "/out /Output=%FILENAME.pdf");
            Assert.Equal(3, Adx.Pages(d + "/out/scans.pdf"));
        }

        [Fact]
        public void MergeTiff_SplitTiff_TiffInfo()
        {
            string d = Dist.NewTempDir(), src = Directory.CreateDirectory(Path.Combine(d, "in")).FullName;
            Adx.Tiff(src + "/a.tif", "A1", "A2");
            Adx.Tiff(src + "/b.tif", "B1");
            Run("/Operation=mergetiff /SourceType=folder /Source=" + src + " /Target=" + d + "/m /Output=all.tif");
            Assert.Equal(3, Adx.TiffPages(d + "/m/all.tif"));
            Run("/Operation=splittiff /SourceType=file /Source=" + d + "/m/all.tif /Target=" + d + "/s");
            Assert.Equal(3, Directory.GetFiles(d + "/s", "all_*.tif").Length);
            Run("/Operation=splittiff /SourceType=file /Source=" + d + "/m/all.tif /Target=" + d + "/r /SplitRange=\"1-2,3\"");
            Run("/Operation=splittiff /SourceType=file /Source=" + d + "/m/all.tif /Target=" + d + "/g /SplitRepeatingRange=2");
            foreach (string part in new[] { "/r/all_", "/g/all_" })
            {
                Assert.Equal(2, Adx.TiffPages(d + part + "1.tif"));
                Assert.Equal(1, Adx.TiffPages(d + part + "2.tif"));
                Assert.False(File.Exists(d + part + "3.tif"));
            }
            Assert.Contains("Image Width", Run("/Operation=tiffinfo /SourceType=file /Source=" + src + "/b.tif"));
        }

        [Fact]
        public void OcrImagePdf_AddsATextLayer()
        {
            string d = Dist.NewTempDir(), tif = Adx.Tiff(Path.Combine(d, "scan.tif"), "INVOICE NUMBER");
            Adx.Tool("tiff2pdf", "-o " + d + "/scan.pdf " + tif);
            Assert.DoesNotContain("INVOICE", Adx.Tool("pdftotext", d + "/scan.pdf -"));
            Run("/Operation=ocrimagepdf /SourceType=file /Source=" + d + "/scan.pdf /Target=" + d + "/out /Output=%FILENAME.pdf /OCR=true");
            Assert.Contains("INVOICE", Adx.Tool("pdftotext", d + "/out/scan.pdf -"));
            // MRC and threads without an image method
            Run("/Operation=ocrimagepdf /SourceType=file /Source=" + d + "/scan.pdf /Target=" + d + "/mrc /Output=%FILENAME.pdf /OCR=true /MRC=true /Threads=2");
            Assert.Contains("INVOICE", Adx.Tool("pdftotext", d + "/mrc/scan.pdf -"));
        }

        [Fact]
        public void SplitPdf_MergePdf_PdfToTiff()
        {
            string d = Dist.NewTempDir(), tif = Adx.Tiff(Path.Combine(d, "doc.tif"), "P1", "P2", "P3");
            Adx.Tool("tiff2pdf", "-o " + d + "/doc.pdf " + tif);
            Run("/Operation=splitpdf /SourceType=file /Source=" + d + "/doc.pdf /Target=" + d + "/split /SplitBy=Single");
            Assert.Equal(3, Directory.GetFiles(d + "/split", "*.pdf").Length);
            Run("/Operation=mergepdf /SourceType=folder /Source=" + d + "/split /Target=" + d + "/merged /Output=all.pdf");
            Assert.Equal(3, Adx.Pages(d + "/merged/all.pdf"));
            Run("/Operation=pdftotiff /SourceType=file /Source=" + d + "/doc.pdf /Target=" + d + "/tif /Output=%FILENAME.tif /TIFFResolution=100");
            Assert.Equal(3, Adx.TiffPages(d + "/tif/doc.tif"));
        }

        [Fact]
        public void PdfProps_SetsInfoPermissionsAndLayout()
        {
            string d = Dist.NewTempDir(), tif = Adx.Tiff(Path.Combine(d, "doc.tif"), "P1");
            Adx.Tool("tiff2pdf", "-o " + d + "/doc.pdf " + tif);
            Run("/Operation=pdfprops /SourceType=file /Source=" + d + "/doc.pdf /Target=" + d + "/out /Output=%FILENAME_p%EXT /Title=\"Test Title\" /Author=Tester"
                + " /OwnerPassword=owner /Permissions=allowprinting /Strength=\"128 Bit\" /PageLayoutContinuous=true");
            string info = Adx.Tool("pdfinfo", d + "/out/doc_p.pdf");
            Assert.Contains("Test Title", info);
            Assert.Contains("Tester", info);
            Assert.Contains("print:yes copy:no", info);
            Assert.Contains("/PageLayout /OneColumn", Adx.Tool("qpdf", "--decrypt --qdf " + d + "/out/doc_p.pdf -"));
            // without /Output the file keeps its name
            Run("/Operation=pdfprops /SourceType=file /Source=" + d + "/doc.pdf /Target=" + d + "/def /Title=Plain");
            Assert.Contains("Plain", Adx.Tool("pdfinfo", d + "/def/doc.pdf"));
        }

        [Fact]
        public void SharepointUploadThenDownload_RoundTrip()
        {
            string d = Dist.NewTempDir(), up = Directory.CreateDirectory(Path.Combine(d, "up")).FullName;
            File.WriteAllText(up + "/a.pdf", "x");
            string site = " /SharepointURL=file://" + d + "/site /SharepointLib=Docs";
            Run("/Operation=sharepointupload /SourceType=folder /Source=" + up + site);
            Assert.True(File.Exists(d + "/site/Docs/a.pdf"));
            Run("/Operation=sharepointdownload /SourceType=folder /Source=" + up + " /Target=" + d + "/down" + site);
            Assert.Equal("x", File.ReadAllText(d + "/down/a.pdf"));
        }

        [Fact]
        public void DamagedInput_WithoutOnErrorContinue_StopsTheRun()
        {
            string d = Dist.NewTempDir(), src = Directory.CreateDirectory(Path.Combine(d, "in")).FullName;
            File.WriteAllText(src + "/bad.tif", "not a tiff");
            string o;
            Assert.Equal(1, Adx.Run("/Operation=tifftopdf /SourceType=folder /Source=" + src + " /Target=" + d + "/out /Errors=" + d + "/err", out o));
            Assert.Contains("Halting", o);
            Assert.True(File.Exists(src + "/bad.tif"));
        }
    }
}
