using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Program.Tests
{
    /// <summary>Starts dist/bin/autobahndx.exe and the Debian tools the tests check its results with.</summary>
    internal static class Adx
    {
        public const string Marker = "\"{||A/?/?A?A??AA?A/A*||}\"";

        public static int Run(string args, out string output)
        {
            return Dist.Run(Dist.PathOf("bin", "autobahndx.exe"), args, out output, 300000);
        }

        public static string Tool(string file, string args)
        {
            string output;
            Dist.Tool(file, args, null, out output);
            return output;
        }

        /// <summary>A G4 TIFF with one page per text, drawn by ghostscript.</summary>
        public static string Tiff(string path, params string[] pages)
        {
            string ps = "/Helvetica findfont 36 scalefont setfont ";
            foreach (string t in pages) ps += "72 600 moveto (" + t + ") show showpage ";
            Tool("gs", "-q -dSAFER -sDEVICE=tiffg4 -r150 -o \"" + path + "\" -c \"" + ps + "\"");
            return path;
        }

        public static int Pages(string pdf)
        {
            foreach (string l in Tool("pdfinfo", "\"" + pdf + "\"").Split('\n'))
                if (l.StartsWith("Pages:")) return int.Parse(l.Substring(6).Trim());
            return -1;
        }

        public static int TiffPages(string tif)
        {
            return Tool("tiffinfo", "\"" + tif + "\"").Split(new[] { "TIFF Directory" }, StringSplitOptions.None).Length - 1;
        }
    }

    public class AutobahndxTests
    {
        [Fact]
        public void License_PrintsLicenceState()
        {
            string o;
            Adx.Run("/License", out o);
            Assert.Contains("Invalid license key", o);
        }

        [Fact]
        public void CommandWithoutOperationOrSource_IsRefused()
        {
            string o;
            Assert.NotEqual(0, Adx.Run("/Source=/tmp", out o));
            Assert.Contains("No Operation Specified.", o);
            Assert.NotEqual(0, Adx.Run("/Operation=tifftopdf", out o));
            Assert.Contains("No Source Specified.", o);
        }

        [Fact]
        public void FolderAndTreeSources_ConvertEachFile()
        {
            string d = Dist.NewTempDir(), src = Path.Combine(d, "in");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            Adx.Tiff(Path.Combine(src, "a.tif"), "A");
            Adx.Tiff(Path.Combine(src, "sub", "c.tif"), "C");
            string o;
            Assert.Equal(0, Adx.Run("/Operation=tifftopdf /SourceType=folder /Source=" + src + " /Target=" + d + "/f /Output=%FILENAME.pdf", out o));
            Assert.True(File.Exists(Path.Combine(d, "f", "a.pdf")), o);
            Assert.False(Directory.Exists(Path.Combine(d, "f", "sub")));
            Assert.Equal(0, Adx.Run("/Operation=tifftopdf /SourceType=tree /Source=" + src + " /Target=" + d + "/t /Output=%FILENAME.pdf", out o));
            Assert.True(File.Exists(Path.Combine(d, "t", "a.pdf")), o);
            Assert.True(File.Exists(Path.Combine(d, "t", "sub", "c.pdf")), o);
        }

        [Fact]
        public void JobFile_GivesSameResultAsCommandLine()
        {
            string d = Dist.NewTempDir(), tif = Adx.Tiff(Path.Combine(d, "doc.tif"), "ONE", "TWO");
            File.WriteAllText(Path.Combine(d, "job.xml"), "<step><operation>tifftopdf</operation><sourcetype>file</sourcetype><source>" + tif
                + "</source><target>" + d + "/job</target><output>%FILENAME_x.pdf</output></step>");
            string o;
            Assert.Equal(0, Adx.Run("/JobFile=" + d + "/job.xml", out o));
            Assert.Equal(0, Adx.Run("/Operation=tifftopdf /SourceType=file /Source=" + tif + " /Target=" + d + "/cmd /Output=%FILENAME_x.pdf", out o));
            Assert.Equal(2, Adx.Pages(Path.Combine(d, "job", "doc_x.pdf")));
            Assert.Equal(2, Adx.Pages(Path.Combine(d, "cmd", "doc_x.pdf")));
        }

        [Fact]
        public void FailedFile_IsMovedToErrorFolder_WhenContinuing()
        {
            string d = Dist.NewTempDir(), src = Path.Combine(d, "in");
            Directory.CreateDirectory(src);
            File.WriteAllText(Path.Combine(src, "bad.tif"), "not a tiff");
            Adx.Tiff(Path.Combine(src, "good.tif"), "GOOD");
            string o;
            int rc = Adx.Run("/Operation=tifftopdf /SourceType=folder /Source=" + src + " /Target=" + d + "/out /Errors=" + d
                + "/err /OnErrorContinue=true /InError=\"Move to Error Folder\" /ReturnStructure=false " + Adx.Marker + " " + src, out o);
            Assert.Equal(0, rc);
            Assert.True(File.Exists(Path.Combine(d, "err", "bad.tif")), o);
            Assert.False(File.Exists(Path.Combine(src, "bad.tif")));
            Assert.True(File.Exists(Path.Combine(d, "out", "good.pdf")), o);
        }

        [Fact]
        public void ToolWritingMuchToStandardError_DoesNotHang()
        {
            // an install root whose tiffjunction writes 300 KB to standard error
            string d = Dist.NewTempDir(), o;
            if (Dist.Tool("cp", "-al " + Dist.PathOf("bin") + " " + d + "/bin", null, out o) != 0)
                Dist.Tool("cp", "-a " + Dist.PathOf("bin") + " " + d + "/bin", null, out o);
            Directory.CreateDirectory(d + "/tj/bin");
            File.WriteAllText(d + "/tj/bin/tiffjunction.exe", "#!/bin/sh\nhead -c 300000 /dev/zero | tr '\\0' e >&2\n");
            Dist.Tool("chmod", "+x " + d + "/tj/bin/tiffjunction.exe", null, out o);
            Adx.Tiff(d + "/a.tif", "A");
            Dist.Run(d + "/bin/autobahndx.exe", "/Operation=tifftopdf /SourceType=file /Source=" + d + "/a.tif /Target=" + d + "/out", out o, 60000);
            Assert.Contains("Exit Code : 0", o);
        }

        [Fact]
        public void SampleProgram_RunsAutobahndxOnTheSampleTiff()
        {
            string o;
            Dist.Run(Dist.PathOf("bin", "RunCommandLineApp.exe"), "", out o, 300000);
            Assert.Contains("Exit Code : 0", o);
            Assert.Contains("autobahndx exit code: 0", o);
        }
    }
}
