using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

namespace Program.Tests
{
    /// <summary>The native stand-ins (stubs/welsaveximage, stubs/kernel32), called through the callers' own
    /// DllImport declarations in the assemblies the build put into dist/.</summary>
    public class NativeStubTests
    {
        /// <summary>
        /// Loads the assembly from dist and invokes a static member, public or not. A
        /// TargetInvocationException is unwrapped so callers see the callee's own exception type,
        /// as the FileNotFoundException assertion in AutoRotateRotatesAndConvertsPageImages
        /// expects.
        /// </summary>
        static object Call(string asm, string type, string method, params object[] args)
        {
            Type t = Assembly.LoadFrom(Dist.PathOf(asm)).GetType(type, true);
            try { return t.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>
        /// A non-zero exit fails the test here, before a later step trips over a missing output
        /// file.
        /// </summary>
        static void Tool(string exe, string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false }))
            {
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        /// <summary>Page 0: 300x200 RGB, page 1: 200x300 bilevel Group 4.</summary>
        static string TwoPageTiff(string dir)
        {
            string c = Path.Combine(dir, "c.tif"), m = Path.Combine(dir, "m.tif"), two = Path.Combine(dir, "two.tif");
            Tool("convert", "-size 300x200 xc:white -fill red -draw \"rectangle 10,10 80,60\" -type TrueColor -depth 8 \"" + c + "\"");
            Tool("convert", "-size 200x300 xc:white -fill black -draw \"rectangle 20,20 60,90\" -monochrome -compress group4 \"" + m + "\"");
            // tiffcp keeps the argument order, so c.tif becomes page 0 (RGB) and m.tif page 1
            // (bilevel).
            Tool("tiffcp", "\"" + c + "\" \"" + m + "\" \"" + two + "\"");
            return two;
        }

        static Size SizeOf(string file)
        {
            using (Bitmap b = new Bitmap(file)) return b.Size;
        }

        /// <summary>
        /// Paths are relative to dist, resolved by Dist.PathOf inside Call.
        /// </summary>
        const string Pc = "pc/Welsavex.PDF.Compressor.exe", Ocr = "ocr/TorsaNiaProcess.exe";

        [Fact]
        public void CompressorReadsPagesDepthsAndExtractsAPage()
        {
            string dir = Dist.NewTempDir(), two = TwoPageTiff(dir), jpg = Path.Combine(dir, "p0.jpg");
            Assert.Equal(2, Call(Pc, "Welsavex.PDF.Compressor.ImageToPdf", "TIFFPages", two));
            Assert.Equal(24, Call(Pc, "Welsavex.PDF.Compressor.ImageToPdf", "TIFFPageBPP", two, 0));
            Assert.Equal(1, Call(Pc, "Welsavex.PDF.Compressor.ImageToPdf", "TIFFPageBPP", two, 1));
            // Index 2 is past the last of the two pages, and the answer is -1 rather than an
            // exception.
            Assert.Equal(-1, Call(Pc, "Welsavex.PDF.Compressor.ImageToPdf", "TIFFPageBPP", two, 2));
            Assert.Equal(0, Call(Pc, "Welsavex.PDF.Compressor.PdfImageExtractor", "ExtractTiffPage", two, 0, jpg, jpg, 0, 0));
            Assert.Equal(new Size(300, 200), SizeOf(jpg));
            Assert.Equal(24, Call(Pc, "Welsavex.PDF.Compressor.ImageCompressor", "GetBpp", jpg));
            // A missing file also gives -1.
            Assert.Equal(-1, Call(Pc, "Welsavex.PDF.Compressor.ImageCompressor", "GetBpp", Path.Combine(dir, "none.jpg")));
        }

        [Fact]
        public void CompressorShortPathIsThePathItself()
        {
            string path = Path.Combine(Dist.NewTempDir(), "a b.tif");
            StringBuilder sb = new StringBuilder(256);
            Assert.Equal(path.Length, Call(Pc, "Welsavex.PDF.Compressor.ImageCompressor", "GetShortPathName", path, sb, 256));
            Assert.Equal(path, sb.ToString());
        }

        [Fact]
        public void OcrWorkerPreprocessesPagesInTrialMode()
        {
            // The first call sets mode 2. The second returns that previous mode and puts 0 back,
            // so later tests start from 0.
            Call(Ocr, "TorsaNia.Core.OcrProcess", "SetErrorMode", (uint)2);
            Assert.Equal((uint)2, Call(Ocr, "TorsaNia.Core.OcrProcess", "SetErrorMode", (uint)0));
            Assert.False((bool)Call(Ocr, "TorsaNia.Core.OcrProcess", "isLicensed"));
            string dir = Dist.NewTempDir(), two = TwoPageTiff(dir), bmp = Path.Combine(dir, "2.bmp"), tif = Path.Combine(dir, "2.tif");
            // Page index 1 is the 200x300 bilevel page, so both outputs keep that size.
            Assert.Equal(0, Call(Ocr, "TorsaNia.Core.OcrProcess", "welsavexPreProcess", two, 1, bmp, true, 2, 200, tif, "GROUP4", true, 0, "P", false, false));
            Assert.Equal(new Size(200, 300), SizeOf(bmp));
            Assert.Equal(new Size(200, 300), SizeOf(tif));
            string bmp1 = Path.Combine(dir, "1.bmp"), jpg = Path.Combine(dir, "1.jpg");
            Assert.Equal(0, Call(Ocr, "TorsaNia.Core.OcrProcess", "welsavexPreProcess", two, 0, bmp1, false, 0, 0, jpg, "JPEG", true, 1, "", false, false));
            using (Bitmap b = new Bitmap(jpg))
                Assert.True(b.GetPixel(40, 30).R < 64); // the red box is black on the binarized page
            // Page index 2 does not exist, so a non-zero result is expected.
            Assert.NotEqual(0, Call(Ocr, "TorsaNia.Core.OcrProcess", "welsavexPreProcess", two, 2, bmp1, false, 0, 0, jpg, "JPEG", true, 0, "", false, false));
        }

        [Fact]
        public void AutoRotateRotatesAndConvertsPageImages()
        {
            string dir = Dist.NewTempDir(), two = TwoPageTiff(dir), m = Path.Combine(dir, "m.tif"), r = Path.Combine(dir, "r.tif");
            string bmp = Path.Combine(dir, "r.bmp"), jpg = Path.Combine(dir, "r.jpg");
            // A 90 degree turn swaps 200x300 to 300x200, and the 270 degree turn below swaps it
            // back.
            Call(Ocr, "TorsaNia.Core.AutoRotate", "RotateGroup4", m, r, 90, false);
            Assert.Equal(new Size(300, 200), SizeOf(r));
            Call(Ocr, "TorsaNia.Core.AutoRotate", "RotateBmp", r, bmp, 270, false);
            Assert.Equal(new Size(200, 300), SizeOf(bmp));
            Call(Ocr, "TorsaNia.Core.AutoRotate", "SaveBmpToFinalFormat", bmp, jpg, "JPEG", false);
            Assert.Equal(new Size(200, 300), SizeOf(jpg));
            // Passes only because Call unwraps the reflection exception.
            Assert.Throws<FileNotFoundException>(() => Call(Ocr, "TorsaNia.Core.AutoRotate", "RotateJpg", Path.Combine(dir, "none.jpg"), jpg + "2", 180, false));
        }

        [Fact]
        public void PdfWriterFontSizeMakesAWordAsWideAsItsBox()
        {
            Call("ocr/Welsavex.PdfHandler.dll", "Welsavex.PdfHandler.iTextSharpPageWriter", "createFont");
            // "Hello" is 2222/1000 em wide in Times-Roman; 300 px at 300 dpi are 72 points.
            float size = (float)Call("ocr/Welsavex.PdfHandler.dll", "Welsavex.PdfHandler.iTextSharpPageWriter", "getFontSize", "Hello", 300);
            // 72 pt / 2.222 em = 32.40 pt, so the range allows about 0.1 pt either way.
            Assert.InRange(size, 32.3f, 32.5f);
        }
    }
}
