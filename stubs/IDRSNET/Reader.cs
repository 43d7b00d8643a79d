// Stand-in for the iDRS SDK's recognition (OCRContext, Reader, Export): the page is handed to Debian's
// tesseract (tsv output: lines and words with their boxes), and exported as the layout XML extendedocr reads.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace IDRSNET
{
    public class OCRContext
    {
        // Language numbers as the suite lists them (0 English, 1 German, ...; 47-50 the Asian ones).
        static readonly string[] Codes = { "eng", "deu", "fra", "rus", "swe", "spa", "ita" };
        static readonly Dictionary<int, string> Asian = new Dictionary<int, string> { { 47, "chi_sim" }, { 48, "jpn" }, { 49, "kor" }, { 50, "chi_tra" } };
        internal string Languages;

        public OCRContext(Int32Collection languages)
        {
            string[] installed = Reader.Run("--list-langs").Split('\n').Select(s => s.Trim()).ToArray();
            List<string> l = new List<string>();
            foreach (int n in languages)
            {
                string c = n >= 0 && n < Codes.Length ? Codes[n] : Asian.ContainsKey(n) ? Asian[n] : null;
                if (c != null && installed.Contains(c) && !l.Contains(c)) l.Add(c);
            }
            Languages = l.Count > 0 ? string.Join("+", l) : "eng";
        }
    }

    public class Reader
    {
        OCRContext context;
        bool orientation;

        public void SetOCRParameters(OCRContext ocrContext) { context = ocrContext; }
        public void SetBinarizationParameters(bool a, bool b, bool c) { }
        public void SetOrientationDetectionParameters(bool detect, bool rotate) { orientation = detect; }

        /// <summary>Recognises the page (turned upright first when orientation detection is on); returns the angle turned.</summary>
        public int ReadFmt(Page page)
        {
            int angle = orientation ? Analyze(page) : 0;
            if (angle != 0) ImgProcessor.Turn(page.Src, angle);
            Recognize(page, true);
            return angle;
        }

        /// <summary>Layout only: lines and words with their boxes, no text.</summary>
        public void RecognizeFmt(Page page) { Recognize(page, false); }

        /// <summary>The clockwise angle (0, 90, 180, 270) that turns the page upright.</summary>
        public int Analyze(Page page)
        {
            try
            {
                Match m = Regex.Match(Tesseract(page.Src, "--psm 0"), @"Rotate: (\d+)");
                return m.Success ? int.Parse(m.Groups[1].Value) : 0;
            }
            catch (IDRSException) { return 0; }
        }

        void Recognize(Page page, bool text)
        {
            page.Lines.Clear();
            Box line = null;
            foreach (string row in Tesseract(page.Src, "-l " + (context != null ? context.Languages : "eng") + " --psm 3 tsv").Split('\n').Skip(1))
            {
                string[] f = row.TrimEnd('\r').Split('\t');
                if (f.Length < 12) continue;
                Box b = new Box { X = int.Parse(f[6]), Y = int.Parse(f[7]), W = int.Parse(f[8]), H = int.Parse(f[9]), Text = text ? f[11].Trim() : "" };
                if (f[0] == "4") page.Lines.Add(line = b);
                else if (f[0] == "5" && line != null && f[11].Trim().Length > 0) line.Words.Add(b);
            }
            page.Lines.RemoveAll(l => l.Words.Count == 0);
        }

        static string Tesseract(Image image, string args)
        {
            if (image.Bmp == null) throw new IDRSException(1, "No page image");
            string png = Path.GetTempFileName();
            try
            {
                image.Bmp.SetResolution(image.Resolution, image.Resolution);
                image.Bmp.Save(png, ImageFormat.Png);
                return Run("\"" + png + "\" stdout --dpi " + image.Resolution + " " + args);
            }
            finally { File.Delete(png); }
        }

        internal static string Run(string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("tesseract", args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.EnvironmentVariables["OMP_THREAD_LIMIT"] = "1";
            using (Process p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                string o = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new IDRSException(1, "tesseract: " + err.Result);
                return o;
            }
        }
    }

    public class Export
    {
        public Export(int exportFormat) { }

        /// <summary>Writes the page layout: root with resolution, width, height; L (line) and W (word) elements whose first child holds x, y, w, h; S the characters.</summary>
        public void DoExport(Page page, string file)
        {
            using (XmlWriter x = XmlWriter.Create(file))
            {
                x.WriteStartElement("page");
                x.WriteAttributeString("resolution", page.Resolution.ToString());
                x.WriteAttributeString("width", page.Src.W.ToString());
                x.WriteAttributeString("height", page.Src.H.ToString());
                foreach (Box l in page.Lines)
                {
                    x.WriteStartElement("L");
                    WriteBox(x, l);
                    foreach (Box w in l.Words)
                    {
                        x.WriteStartElement("W");
                        WriteBox(x, w);
                        foreach (char c in w.Text) x.WriteElementString("S", c.ToString());
                        x.WriteEndElement();
                    }
                    x.WriteEndElement();
                }
                x.WriteEndElement();
            }
        }

        static void WriteBox(XmlWriter x, Box b)
        {
            x.WriteStartElement("B");
            x.WriteAttributeString("x", b.X.ToString());
            x.WriteAttributeString("y", b.Y.ToString());
            x.WriteAttributeString("w", b.W.ToString());
            x.WriteAttributeString("h", b.H.ToString());
            x.WriteEndElement();
        }
    }
}
