/*
 * Wraps an iTextSharp Document that is opened on construction and written to outputFilePath as PDF
 * 1.4. Each AddPage loads the "original" image to learn its pixel size and DPI, sizes a new page
 * to match, then draws either one image or a background plus a masked foreground. CloseDocument
 * must be the last call: it sets the document to null, after which AddPage throws. If no page was
 * ever added, it writes a placeholder page so the document can close, then deletes the file.
 */
using Welsavex.OCR.Definitions;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.IO;

namespace Welsavex.PDF.Compressor
{
    internal class PdfCreator
    {
        /// <summary>
        /// PDF points per inch, used to turn image DPI into pixels per point.
        /// </summary>
        private static float _pointsPerInch = 72;
        /// <summary>
        /// Set by LoadImage and read by SetupNewPage and the placement methods, so LoadImage must
        /// run first on every page.
        /// </summary>
        private Image _pageImage;
        private Document _multiPageDocument;
        private PdfWriter _pdfMultiPageMergerWriter;
        private float _dotsPerPointX;
        private float _dotsPerPointY;
        private string _destinationFile;
        /// <summary>
        /// Decides in CloseDocument whether the real document is kept or the placeholder-and-delete
        /// path runs.
        /// </summary>
        private bool _contentAddedToDocument = false;
        private int pageCount = 0;

        internal PdfCreator(string outputFilePath)
        {
            _destinationFile = outputFilePath;
            _multiPageDocument = new Document();
            // FileMode.Create overwrites any existing file at the path.
            _pdfMultiPageMergerWriter = PdfWriter.GetInstance(_multiPageDocument, new FileStream(outputFilePath, FileMode.Create));
            _pdfMultiPageMergerWriter.SetPdfVersion(PdfWriter.PdfVersion14);
            _multiPageDocument.Open();
        }

        private void SetupNewPage()
        {
            GetImageDpiRelativeToPdf();
            // Example: a 2480×3508 pixel image at 300 DPI gives 300/72 ≈ 4.167 pixels per point,
            // so the page is about 595×842 points.
            float pageWidth = _pageImage.Width / _dotsPerPointX;
            float pageheight = _pageImage.Height / _dotsPerPointY;
            _multiPageDocument.SetPageSize(new Rectangle(pageWidth, pageheight));
            _multiPageDocument.NewPage();
        }

        private void GetImageDpiRelativeToPdf()
        {
            // A DpiX of 0 means no resolution is stored, so one pixel maps to one point on both
            // axes; DpiY is not checked separately.
            if (_pageImage.DpiX != 0)
            {
                _dotsPerPointX = _pageImage.DpiX / _pointsPerInch;
                _dotsPerPointY = _pageImage.DpiY / _pointsPerInch;
            }
            else
            {
                _dotsPerPointX = 1;
                _dotsPerPointY = 1;
            }
        }

        /// <summary>
        /// Any exception during close is swallowed, so the caller gets no sign of it.
        /// </summary>
        public void CloseDocument()
        {
            if (_multiPageDocument != null)
            {
                try
                {
                    if (_contentAddedToDocument)
                    {
                        _multiPageDocument.Close();
                    }
                    else
                    {
                        // A document with no pages cannot be closed normally in iText, so a page
                        // carrying a message is forced in before closing.
                        _pdfMultiPageMergerWriter.PageEmpty = false;
                        _multiPageDocument.NewPage();
                        _multiPageDocument.Add(new Paragraph("PDF Creation Failed."));
                        _multiPageDocument.Close();
                        if (File.Exists(_destinationFile))
                            File.Delete(_destinationFile);
                    }

                    _multiPageDocument = null;
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Single-image page: original sets the page size and imageFile is drawn to fill it; throws
        /// once CloseDocument has run.
        /// </summary>
        public void AddPage(string original, string imageFile)
        {
            if (_multiPageDocument == null)
            {
                throw new System.MissingFieldException();
            }
            try
            {
                LoadImage(original);
                SetupNewPage();
                PlaceImageInPdf(imageFile);
                _contentAddedToDocument = true;
                // Flushing after each page pushes its content to the output stream as pages are
                // added.
                _pdfMultiPageMergerWriter.Flush();
                pageCount++;
            }
            catch (Exception error)
            {
                throw error;
            }
        }
        private void LoadImage(string filePath)
        {
            try
            {
                _pageImage = Image.GetInstance(filePath);
            }
            catch (Exception error)
            {
                throw error;
            }
        }

        private void PlaceImageInPdf(string imageFile)
        {
            Image compressedImage = Image.GetInstance(imageFile);

            PdfContentByte cb = _pdfMultiPageMergerWriter.DirectContentUnder;

            // ScaleToFit keeps the aspect ratio within the page bounds, and the image is anchored
            // at the bottom-left origin.
            compressedImage.ScaleToFit(_pageImage.Width / _dotsPerPointX, _pageImage.Height / _dotsPerPointY);

            compressedImage.SetAbsolutePosition(0, 0);

            _pdfMultiPageMergerWriter.DirectContent.AddImage(compressedImage);
        }

        /// <summary>
        /// MRC page: original sets the page size, and text, foreground and background are combined
        /// by PlaceMrcImagesInPdf.
        /// </summary>
        public void AddPage(string original, string text, string foreground, string background)
        {
            if (_multiPageDocument == null)
            {
                throw new System.MissingFieldException();
            }
            try
            {

                LoadImage(original);
                SetupNewPage();

                PlaceMrcImagesInPdf(text, foreground, background);

                _contentAddedToDocument = true;
                _pdfMultiPageMergerWriter.Flush();
                pageCount++;
            }
            catch (Exception error)
            {
                throw error;
            }
        }
        /// <summary>
        /// Turns the text image into a stencil mask on the foreground, so foreground colour shows
        /// only where the mask allows, over a full-page background. Returns the under-content
        /// object, which callers here ignore.
        /// </summary>
        private PdfContentByte PlaceMrcImagesInPdf(string text, string foreground, string background)
        {
            Image foreImage = Image.GetInstance(foreground);
            Image backImage = Image.GetInstance(background);
            Image textImage = Image.GetInstance(text);

            // MakeMask throws when the image cannot serve as a mask, and the exception propagates
            // out of AddPage.
            textImage.MakeMask();

            PdfContentByte cb = _pdfMultiPageMergerWriter.DirectContentUnder;

            backImage.ScaleToFit(_pageImage.Width / _dotsPerPointX, _pageImage.Height / _dotsPerPointY);
            backImage.SetAbsolutePosition(0, 0);

            foreImage.ScaleToFit(_pageImage.Width / _dotsPerPointX, _pageImage.Height / _dotsPerPointY);
            foreImage.SetAbsolutePosition(0, 0);
            foreImage.ImageMask = textImage;

            // The background is added first so the masked foreground paints on top of it.
            _pdfMultiPageMergerWriter.DirectContent.AddImage(backImage);
            _pdfMultiPageMergerWriter.DirectContent.AddImage(foreImage);

            return cb;
        }
    }
}
