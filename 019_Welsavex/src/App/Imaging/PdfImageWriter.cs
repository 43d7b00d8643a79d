/*
 * Builds a PDF in which each page is sized from a base image and then drawn with either one
 * overlay image or a masked foreground over a background. The constructor opens the document and
 * its writer on the output file. AppendImage and AppendImages each load the base image into
 * pageImage, compute the scale, start a page of matching size, and draw onto the writer's direct
 * content. After a successful Close the append methods throw, and if no page was ever appended,
 * Close leaves no file behind.
 */
using System;
using System.IO;
using Welsavex.PDF.Compressor;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace App.Imaging
{
    internal sealed class PdfImageWriter
    {
        private static float PointsPerInch = 72f;
        /// <summary>
        /// Base image of the current page; it sets the page size and the drawn image sizes, so it
        /// must be loaded before StartImagePage runs.
        /// </summary>
        private Image pageImage;
        private Document document;
        /// <summary>
        /// Image units per point, set by CalculateScale for each page and used to convert image
        /// dimensions into page points.
        /// </summary>
        private float scaleX;
        private float scaleY;
        private string outputPath;
        /// <summary>
        /// Set only after a page has been fully drawn, so a failed append does not count.
        /// </summary>
        private bool hasPages;
        private CompressionHelper.WriterContext context;

        internal PdfImageWriter(string path)
        {
            outputPath = path;
            document = new Document();
            // FileMode.Create overwrites any existing file at the path.
            context.Writer = (PdfWriter)CompressionHelper.CreatePdfWriter<Stream, Document>(document, new FileStream(path, FileMode.Create), '\u0361', '\u0308');
            FileComparer.Utilities.SetPdfVersion2<PdfName, PdfWriter>(context.Writer, PdfWriter.PDF_VERSION_1_4, 332, 284);
            // Opened here so pages can be appended straight after construction.
            document.Open();
        }

        private void StartImagePage()
        {
            CalculateScale();
            float width = CompressionHelper.GetRectangleDimension<Rectangle>(pageImage, 'Ɓ', 505) / scaleX;
            float height = CompressionHelper.GetRectangleDimension<Rectangle>(pageImage, '˨', 657) / scaleY;
            FileComparer.Utilities.SetDocumentPageSize<Document, Rectangle>(document, new Rectangle(width, height), 'ˌ', 'ʜ');
            document.NewPage();
        }

        private void CalculateScale()
        {
            // A value of 0 would make the divisions below produce infinite sizes, so both scales
            // fall back to 1 and image units are used as points unchanged.
            if (FileCompareHelper.GetImageDpi<Image>(pageImage, 125, 24) == 0)
            {
                scaleX = 1f;
                scaleY = 1f;
                return;
            }
            // For example, a value of 300 gives 300 / 72 ≈ 4.167, so a 2550-unit-wide image
            // becomes a 612-point (8.5-inch) page width.
            scaleX = FileCompareHelper.GetImageDpi<Image>(pageImage, 728, 701) / PointsPerInch;
            scaleY = FileCompareHelper.GetImageDpi<Image>(pageImage, 469, 435) / PointsPerInch;
        }

        public void Close()
        {
            if (document != null)
            {
                try
                {
                    // A document with no pages cannot be closed normally, so the other branch adds
                    // a single text page first, closes, and then deletes the file.
                    if (hasPages)
                    {
                        CompressionHelper.CloseDocument<Document>(document, 698, 646);
                    }
                    else
                    {
                        FileComparer.SetPageEmpty<PdfWriter>(context.Writer, false, 628, 579);
                        FileComparer.Utilities.StartNewPage<Document>(document, '˥', 660);
                        FileCompareHelper.AddElement<IElement, Document>(document, new Paragraph(FileComparer.Utilities.DecodeString(null, 0, 1950337511)), 359, 319);
                        CompressionHelper.CloseDocument<Document>(document, 74, 118);
                        if (File.Exists(outputPath))
                        {
                            File.Delete(outputPath);
                        }
                    }
                    // Cleared only when closing succeeds; after an exception, document stays set
                    // and Close can be called again.
                    document = null;
                }
                catch (Exception)
                {
                }
            }
        }

        public void AppendImage(string n, string o)
        {
            if (document == null)
            {
                // Raised when the writer has already been closed.
                throw new MissingFieldException();
            }
            try
            {
                // Order matters: the base image must be loaded before StartImagePage computes the
                // scale, and AddOverlayImage divides by that scale.
                LoadBaseImage(n);
                StartImagePage();
                AddOverlayImage(o);
                hasPages = true;
                FileComparer.Utilities.FlushWriter<DocWriter>(context.Writer, '\u000E', 17);
                // Counts completed pages; it is not incremented when any step throws.
                context.Index = context.Index + 1;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void LoadBaseImage(string path)
        {
            try
            {
                pageImage = FileComparer.Utilities.LoadImage<string>(path, 'ɮ', 'ɴ');
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void AddOverlayImage(string path)
        {
            Image image = FileComparer.Utilities.LoadImage<string>(path, 'ɵ', 'ɯ');
            PageImageConverter.GetContentUnder<PdfWriter>(context.Writer, 683, 732);
            // The overlay is sized to the page in points, derived from the base image divided by
            // the current scale, and then anchored at the bottom-left corner.
            FileCompareHelper.ConfigureImagePosition<Image>(image, CompressionHelper.GetRectangleDimension<Rectangle>(pageImage, 'Ǡ', 408) / scaleX, CompressionHelper.GetRectangleDimension<Rectangle>(pageImage, 'ė', 366) / scaleY, '΅', 986);
            image.SetAbsolutePosition(0f, 0f);
            context.Writer.DirectContent.AddImage(image);
        }

        public void AppendImages(string n, string o, string p, string q)
        {
            if (document == null)
            {
                throw new MissingFieldException();
            }
            try
            {
                LoadBaseImage(n);
                StartImagePage();
                AddMaskedImages(o, p, q);
                hasPages = true;
                FileComparer.Utilities.FlushWriter<DocWriter>(context.Writer, 'φ', 985);
                context.Index = context.Index + 1;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private PdfContentByte AddMaskedImages(string maskPath, string foregroundPath, string backgroundPath)
        {
            Image foreground = FileComparer.Utilities.LoadImage<string>(foregroundPath, 'Ͷ', '\u036C');
            Image background = FileComparer.Utilities.LoadImage<string>(backgroundPath, 'ȴ', 'Ȯ');
            Image mask = FileComparer.Utilities.LoadImage<string>(maskPath, '\u034F', '\u0355');
            // The mask image is prepared here and later attached to the foreground, so the
            // foreground is drawn only where the mask allows.
            FileComparer.MakeImageMask<Image>(mask, 170, 136);
            PdfContentByte under = PageImageConverter.GetContentUnder<PdfWriter>(context.Writer, 78, 57);
            FileCompareHelper.ConfigureImagePosition<Image>(background, CompressionHelper.GetRectangleDimension<Rectangle>(pageImage, 'ȥ', 605) / scaleX, CompressionHelper.GetRectangleDimension<Rectangle>(pageImage, 'ˣ', 666) / scaleY, 'Ŕ', 267);
            FileCompareHelper.ConfigureImagePosition<Image>(background, 0f, 0f, 'ġ', 321);
            foreground.ScaleToFit(CompressionHelper.GetRectangleDimension<Rectangle>(pageImage, 'Ɵ', 487) / scaleX, pageImage.Height / scaleY);
            foreground.SetAbsolutePosition(0f, 0f);
            foreground.ImageMask = mask;
            // The background is added first so that the masked foreground is drawn on top of it.
            context.Writer.DirectContent.AddImage(background);
            context.Writer.DirectContent.AddImage(foreground);
            // The returned content byte is not used by either append method.
            return under;
        }
    }
}
