// Stand-in for the PDF4NET library (O2S.Components.PDF4NET, commercial, can't be had): opens a PDF, lets text be
// drawn on its pages, pages be turned or removed, and saves it, through iTextSharp.LGPLv2.Core.
using System;
using System.Collections.Generic;
using System.IO;
using iTextSharp.text.pdf;
using O2S.Components.PDF4NET.Graphics;
using O2S.Components.PDF4NET.Graphics.Fonts;
using O2S.Components.PDF4NET.Graphics.Text;

namespace O2S.Components.PDF4NET
{
    public enum PDFVersion { V14, V15, V16, V17 }
    public enum PDFRotationMode { Rotate0 = 0, Rotate90 = 90, Rotate180 = 180, Rotate270 = 270 }

    public class PDFVersionExtension
    {
        public PDFVersion PDFVersion { get; set; }
    }

    public class PDFPage
    {
        internal int Number;
        public PDFRotationMode Rotation { get; set; }
        public double Width { get; internal set; }
        public double Height { get; internal set; }
        public PDFGraphics Canvas { get; private set; }
        public PDFGraphics UnderCanvas { get; private set; }

        internal PDFPage()
        {
            Canvas = new PDFGraphics();
            UnderCanvas = new PDFGraphics();
        }
    }

    public class PDFImportedPage : PDFPage { }

    public class PDFDocument
    {
        byte[] source;
        public List<PDFPage> Pages { get; private set; }
        public PDFVersionExtension VersionExtension { get; set; }

        public PDFDocument(string fileName)
        {
            source = File.ReadAllBytes(fileName);
            PdfReader reader = new PdfReader(source);
            Pages = new List<PDFPage>();
            for (int i = 1; i <= reader.NumberOfPages; i++)
                Pages.Add(new PDFImportedPage { Number = i, Rotation = (PDFRotationMode)reader.GetPageRotation(i), Width = reader.GetPageSize(i).Width, Height = reader.GetPageSize(i).Height });
            reader.Close();
        }

        public void Save(string fileName)
        {
            PdfReader reader = new PdfReader(source);
            List<int> numbers = Pages.ConvertAll(p => p.Number);
            reader.SelectPages(numbers);
            char version = VersionExtension == null ? '\0' : (char)('4' + (int)VersionExtension.PDFVersion);
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                PdfStamper stamper = new PdfStamper(reader, fs, version);
                for (int i = 1; i <= Pages.Count; i++)
                {
                    reader.GetPageN(i).Put(PdfName.Rotate, new PdfNumber((int)Pages[i - 1].Rotation));
                    Pages[i - 1].UnderCanvas.Draw(stamper.GetUnderContent(i), (float)Pages[i - 1].Height);
                    Pages[i - 1].Canvas.Draw(stamper.GetOverContent(i), (float)Pages[i - 1].Height);
                }
                stamper.Close();
            }
        }
    }
}

namespace O2S.Components.PDF4NET.PDFFile
{
    public static class PDFFile
    {
        public static string SerialNumber;
    }
}

namespace O2S.Components.PDF4NET.Graphics
{
    public class PDFRgbColor
    {
        internal bool Visible;
        /// <summary>
        /// Only the alpha is kept, so any visible colour draws in the content's default fill colour
        /// rather than the colour given, and a fully transparent one gives invisible text.
        /// </summary>
        public PDFRgbColor(System.Drawing.Color color) { Visible = color.A > 0; }
    }

    public class PDFBrush
    {
        internal PDFRgbColor Color;
        public PDFBrush(PDFRgbColor color) { Color = color; }
    }

    public class PDFLogicalUnitBase
    {
        internal float PointsPerUnit = 1;
    }

    public class PDFInchLogicalUnit : PDFLogicalUnitBase
    {
        public PDFInchLogicalUnit() { PointsPerUnit = 72; }
    }

    /// <summary>Collects the text drawn on a page (x, y from the top left, in the logical unit) until the document is saved.</summary>
    public class PDFGraphics
    {
        float unit = 1;
        List<Action<PdfContentByte, float>> drawn = new List<Action<PdfContentByte, float>>();

        public void SetLogicalUnit(PDFLogicalUnitBase logicalUnit) { unit = logicalUnit.PointsPerUnit; }

        public void DrawText(string text, PDFFontBase font, PDFBrush brush, double x, double y)
        {
            DrawText(text, font, brush, x, y, 0, PDFTextAlign.Left);
        }

        public void DrawText(string text, PDFFontBase font, PDFBrush brush, double x, double y, double angle, PDFTextAlign align)
        {
            float u = unit, size = (float)font.Size * u;
            drawn.Add((cb, height) =>
            {
                cb.BeginText();
                cb.SetTextRenderingMode(brush.Color.Visible ? PdfContentByte.TEXT_RENDER_MODE_FILL : PdfContentByte.TEXT_RENDER_MODE_INVISIBLE);
                // Every font draws as Helvetica in WinAnsi, so the face, Bold and embedding
                // settings change nothing but the size, and CJK or other non-WinAnsi characters
                // cannot show.
                cb.SetFontAndSize(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.WINANSI, false), size);
                cb.ShowTextAligned((int)align, text, (float)x * u, height - (float)y * u - size, (float)angle);
                cb.EndText();
            });
        }

        internal void Draw(PdfContentByte cb, float height)
        {
            foreach (Action<PdfContentByte, float> d in drawn) d(cb, height);
        }
    }
}

namespace O2S.Components.PDF4NET.Graphics.Text
{
    public enum PDFTextAlign { Left = 0, Center = 1, Right = 2 }
}

namespace O2S.Components.PDF4NET.Graphics.Fonts
{
    public class PDFFontBase
    {
        public double Size { get; set; }
    }

    public enum PDFFontFace { Helvetica }
    public enum CJKFontFace { Chinese, Japanese, Korean, Taiwanese }

    public class PDFFont : PDFFontBase
    {
        public bool Bold { get; set; }
        public PDFFont(PDFFontFace face, double size) { Size = size; }
    }

    public class TrueTypeFont : PDFFontBase
    {
        public TrueTypeFont(System.Drawing.Font font, bool embed, bool subset) { Size = font.Size; }
    }

    public class CJKFont : PDFFontBase
    {
        public CJKFont(CJKFontFace face, double size) { Size = size; }
    }
}

// Namespaces extendedocr imports without using a member of them.
namespace O2S.Components.PDF4NET.Graphics.Shapes { internal class Unused { } }
namespace O2S.Components.PDF4NET.Graphics.Pens { internal class Unused { } }
namespace O2S.Components.PDF4NET.PDFFormFilling { internal class Unused { } }
