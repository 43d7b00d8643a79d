// Stand-in for the iDRS SDK's PDF output (IDRSNET.Format.PDF): each page is its image with an invisible text
// layer of the recognised words at their places, written with iTextSharp.LGPLv2.Core.
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace IDRSNET.Format.PDF
{
    public class ImageCompressionParameters
    {
        public void SetQualityFactor(byte quality) { }
    }

    public class IHQCParameters
    {
        public enum eCompressionLevel { ciFastest, ciFaster, ciFast, ciSlow }
        public enum eQualityFactor { ciUltraLow, ciLow, ciMedium, ciMidHigh, ciHigh, ciVeryHigh, ciUltraHigh, ciExtraHigh, ciHyperHigh }
        public void SetCompressionParameters(eCompressionLevel level, eQualityFactor quality) { }
    }

    public class PDFOutputParameters : OutputParameters
    {
        public enum ePDFType { ciPDFIAS, ciPDFIHQC }
        public enum ePDFVersion { ciPDFVersion14, ciPDFVersion15, ciPDFVersion16, ciPDFVersion17, ciPDFAVersion1b }
        ePDFVersion version;

        public PDFOutputParameters(ePDFType type, ePDFVersion pdfVersion) { version = pdfVersion; }
        public void SetImageCompressionParameters(ImageCompressionParameters parameters) { }
        public void SetIHQCParameters(IHQCParameters parameters) { }

        internal override void Write(string file, List<FormatPage> pages)
        {
            Document doc = new Document();
            PdfWriter writer = PdfWriter.GetInstance(doc, new FileStream(file, FileMode.Create));
            writer.SetPdfVersion(version == ePDFVersion.ciPDFVersion15 ? PdfWriter.PdfVersion15 : version == ePDFVersion.ciPDFVersion16 ? PdfWriter.PdfVersion16 : version == ePDFVersion.ciPDFVersion17 ? PdfWriter.PdfVersion17 : PdfWriter.PdfVersion14);
            BaseFont font = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.WINANSI, false);
            foreach (FormatPage p in pages)
            {
                float k = 72f / p.Resolution;
                doc.SetPageSize(new Rectangle(p.Width * k, p.Height * k));
                if (p == pages[0]) doc.Open(); else doc.NewPage();
                PdfContentByte cb = writer.DirectContent;
                iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(p.Image);
                image.ScaleAbsolute(p.Width * k, p.Height * k);
                image.SetAbsolutePosition(0, 0);
                cb.AddImage(image);
                cb.BeginText();
                cb.SetTextRenderingMode(PdfContentByte.TEXT_RENDER_MODE_INVISIBLE);
                foreach (Box line in p.Lines)
                    foreach (Box w in line.Words)
                    {
                        float size = w.H * k, width = font.GetWidthPoint(w.Text, size);
                        cb.SetFontAndSize(font, size);
                        cb.SetHorizontalScaling(width > 0 ? 100 * w.W * k / width : 100);
                        cb.SetTextMatrix(w.X * k, (p.Height - w.Y - w.H) * k);
                        cb.ShowText(w.Text + " ");
                    }
                cb.EndText();
            }
            doc.Close();
        }
    }
}
