namespace iTextSharpPdfHandler
{
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using System;
    using System.IO;
    using System.Text.RegularExpressions;
    using Definitions.Interfaces;

    /// <summary>
    /// Writes one PDF with a page per scanned image; CreateDocument must run before any AddPage,
    /// and CloseDocument ends the file.
    /// </summary>
    public class iTextSharpPageWriter : IPdfWriter
    {
        #region Private Member Variables

        /// <summary>
        /// PDF user space has 72 points per inch, so an image at D dpi has D / 72 pixels per point.
        /// </summary>
        private static float _pointsPerInch = 72;

        private iTextSharp.text.Image _pageImage;
        private Document _multiPageDocument;
        private PdfWriter _pdfMultiPageMergerWriter;

        [System.Runtime.InteropServices.DllImport("welsaveximage.dll")]
        private static extern float getFontSize(String s, int stringWidth);

        [System.Runtime.InteropServices.DllImport("welsaveximage.dll")]
        private static extern void createFont();
        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a PDF document given a folder path and filename.
        /// </summary>
        /// <param name="outputFilePath">The output file path.</param>
        public void CreateDocument(string outputFilePath)
        {
            // The native font setup runs before any page is written, since getFontSize is called
            // for every word later.
            createFont();
            // Create a PDF document.
            _multiPageDocument = new Document();

            // Create a PDF writer.
            _pdfMultiPageMergerWriter = CreatePdfWriter(_multiPageDocument, outputFilePath);

            // Open the PDF writer.
            _multiPageDocument.Open();
        }

        /// <summary>
        /// Adds a PDF page from an image file.
        /// </summary>
        /// <param name="imageFile">The source image file</param>
        public void AddPage(string imageFile)
        {
            // CreateDocument has not been called, so there is no document or writer to add a page
            // to.
            if (_multiPageDocument == null)
            {
                throw new MissingFieldException();
            }

            try
            {
                this.LoadImage(imageFile);

                float dotsPerPointX;
                float dotsPerPointY;                
                float pageImagePixelHeight;
                GetImageDpiRelativeToPdf(out dotsPerPointX, out dotsPerPointY, out pageImagePixelHeight);

                // Page size is the image size in points: a 2550 x 3300 pixel image at 300 dpi
                // gives 612 x 792 points.
                _multiPageDocument.SetPageSize(new Rectangle(_pageImage.Width / dotsPerPointX, _pageImage.Height / dotsPerPointY));

                // The page size is set before NewPage because it applies to the page that NewPage
                // starts.
                _multiPageDocument.NewPage();
                PlaceImageInPdf(dotsPerPointX, dotsPerPointY, _pdfMultiPageMergerWriter);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Adds a new page with the current image and the given text.
        /// </summary>
        /// <param name="words">The character data</param>
        public void AddPage(IWords words)
        {
            if (_multiPageDocument == null)
            {
                throw new MissingFieldException();
            }

            try
            {
                // This overload loads no image and reuses the one from the previous AddPage call,
                // so one of the image-loading overloads must run first.
                float dotsPerPointX;
                float dotsPerPointY;
                float pageImagePixelHeight;
                GetImageDpiRelativeToPdf(out dotsPerPointX, out dotsPerPointY, out pageImagePixelHeight);

                _multiPageDocument.SetPageSize(new Rectangle(_pageImage.Width / dotsPerPointX, _pageImage.Height / dotsPerPointY));

                _multiPageDocument.NewPage();
                PdfContentByte pdfContentByte = PlaceImageInPdf(dotsPerPointX, dotsPerPointY, _pdfMultiPageMergerWriter);
                AddTextToPdf(dotsPerPointX, dotsPerPointY, words, pdfContentByte, pageImagePixelHeight);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Adds a new page to an existing PDF document
        /// </summary>
        /// <param name="imageFile">The source image</param>
        /// <param name="words">The character data</param>
        public void AddPage(string imageFile, IWords words)
        {
            if (_multiPageDocument == null)
            {
                throw new MissingFieldException();
            }

            try
            {
                this.LoadImage(imageFile);

                float dotsPerPointX;
                float dotsPerPointY;
                float pageImagePixelHeight;
                GetImageDpiRelativeToPdf(out dotsPerPointX, out dotsPerPointY, out pageImagePixelHeight);

                _multiPageDocument.SetPageSize(new Rectangle(_pageImage.Width / dotsPerPointX, _pageImage.Height / dotsPerPointY));

                _multiPageDocument.NewPage();
                PdfContentByte pdfContentByte = PlaceImageInPdf(dotsPerPointX, dotsPerPointY, _pdfMultiPageMergerWriter);
                AddTextToPdf(dotsPerPointX, dotsPerPointY, words, pdfContentByte, pageImagePixelHeight);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        ///  Closes the PDF document
        /// </summary>
        public void CloseDocument()
        {
            _multiPageDocument.Close();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Adds text to an existing PDF page.
        /// </summary>
        /// <param name="dotsPerPointX">The x resolution ratio.</param>
        /// <param name="dotsPerPointY">The y resolution ratio.</param>
        /// <param name="words">The image characters.</param>
        /// <param name="pdfContentByte">The PDF to add the text to.</param>
        /// <param name="pageImagePixelHeight">The height, in image pixels, of the image.</param>
        private void AddTextToPdf(float dotsPerPointX, float dotsPerPointY, IWords words, PdfContentByte pdfContentByte, float pageImagePixelHeight)
        {
            // No words means only the image is on the page and the font lookup is skipped.
            if (words.Count > 0)
            {
                Font defaultFont = FontFactory.GetFont("Helvetica", 8, Font.BOLD, Color.BLACK);
                foreach (WordData wordData in words)
                {
                    AddSingleWordToPdf(wordData, dotsPerPointX, dotsPerPointY, pdfContentByte, defaultFont, pageImagePixelHeight);
                }
            }
        }

        /// <summary>
        /// Adds a single word to an existing PDF page.
        /// </summary>
        /// <param name="wordData">The word data to add.</param>
        /// <param name="dotsPerPointX">The x resolution ratio.</param>
        /// <param name="dotsPerPointY">The y resolution ratio.</param>
        /// <param name="pdfContentByte">The PDF content to add the text to.</param>
        /// <param name="defaultFont">The font to use in the text.</param>
        /// <param name="pageImagePixelHeight">The height, in image pixels, of the image.</param>
        private void AddSingleWordToPdf(IWordData wordData, float dotsPerPointX, float dotsPerPointY, PdfContentByte pdfContentByte, Font defaultFont, float pageImagePixelHeight)
        {
            try
            {
                String nr = wordData.GetWord();
                String r = substituteSpecial(nr);
                float pdfWordWidth = wordData.GetWidth() / dotsPerPointX;
                // The size is measured on the substituted text, but the original text is drawn, so
                // accented letters are sized as their plain forms.
                float fontSize = getFontSize(r, wordData.GetWidth());
                // Scales the font size to a 300 dpi basis; at 150 dpi the size doubles. A DpiX of
                // zero is taken as 72 dpi, as in GetImageDpiRelativeToPdf.
                fontSize *= 300 / (dotsPerPointX * _pointsPerInch);
                // A size below 1 point is raised to 1 so the text still has a usable size.
                if (fontSize < 1) fontSize = 1;

                pdfContentByte.BeginText();

                // Invisible rendering keeps the text selectable and searchable without covering
                // the scanned image.
                pdfContentByte.SetTextRenderingMode(PdfContentByte.TEXT_RENDER_MODE_INVISIBLE);
                pdfContentByte.SetFontAndSize(defaultFont.BaseFont, fontSize);
                // Image rows count down from the top and PDF y counts up from the bottom, so the
                // word's bottom edge is flipped with the image height before converting to points.
                pdfContentByte.MoveText(wordData.Left() / dotsPerPointX, (pageImagePixelHeight - wordData.Bottom()) / dotsPerPointY);
                // The trailing space keeps consecutive words apart when the text is extracted.
                pdfContentByte.ShowText(nr + " ");

                pdfContentByte.EndText();
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Places an image into the Pdf file
        /// </summary>
        /// <param name="dotsPerPointX">The x resolution ratio.</param>
        /// <param name="dotsPerPointY">The y resolution ratio.</param>
        /// <param name="pdfWriter">The Pdf destination.</param>
        /// <returns>A PdfContentByte containing the image.</returns>
        private PdfContentByte PlaceImageInPdf(float dotsPerPointX, float dotsPerPointY, PdfWriter pdfWriter)
        {
            // Text goes on the under-content layer, but the image is drawn on the over-content
            // layer, so the image sits above the invisible text.
            PdfContentByte pdfContentByte = pdfWriter.DirectContentUnder;

            // Scaling to the page size in points makes the image fill the whole page set in
            // AddPage.
            _pageImage.ScaleToFit(_pageImage.Width / dotsPerPointX, _pageImage.Height / dotsPerPointY);
            // Origin is the lower-left corner of the page in PDF coordinates.
            _pageImage.SetAbsolutePosition(0, 0);
            pdfWriter.DirectContent.AddImage(_pageImage);

            return pdfContentByte;
        }

        /// <summary>
        /// Creates a PDF writer
        /// </summary>
        /// <param name="pdfDocument">The PDF Document</param>
        /// <param name="outputFilePath">The output file path</param>
        /// <returns>A PDF writer.</returns>
        private PdfWriter CreatePdfWriter(Document pdfDocument, string outputFilePath)
        {
            // FileMode.Create replaces any file already at the path; the stream stays open for the
            // writer until the document closes.
            return PdfWriter.GetInstance(pdfDocument, new FileStream(outputFilePath, FileMode.Create));
        }

        /// <summary>
        /// Creates the PDF Document
        /// </summary>
        /// <param name="dotsPerPointX">The x ratio.</param>
        /// <param name="dotsPerPointY">The y ratio.</param>
        /// <returns></returns>
        private Document CreatePdfDocument(float dotsPerPointX, float dotsPerPointY)
        {
            return new Document(new Rectangle(_pageImage.Width / dotsPerPointX, _pageImage.Height / dotsPerPointY));
        }

        /// <summary>
        /// Retrieves the image DPI resolution in relation to the Pdf resolution
        /// </summary>
        /// <param name="dotsPerPointX">The x resolution ratio.</param>
        /// <param name="dotsPerPointY">The y resolution ratio.</param>
        /// <param name="pageImagePixelHeight">The height, in image pixels, of the image.</param>
        private void GetImageDpiRelativeToPdf(out float dotsPerPointX, out float dotsPerPointY, out float pageImagePixelHeight)
        {
            // Images with no resolution are treated as one pixel per point, i.e. 72 dpi.
            if (_pageImage.DpiX != 0)
            {
                dotsPerPointX = _pageImage.DpiX / _pointsPerInch;
                dotsPerPointY = _pageImage.DpiY / _pointsPerInch;
            }
            else
            {
                dotsPerPointX = 1;
                dotsPerPointY = 1;
            }

            pageImagePixelHeight = _pageImage.Height;
        }

        /// <summary>
        /// Loads an image into iTextSharp.
        /// </summary>
        /// <param name="filePath">The image file to load.</param>
        private void LoadImage(string filePath)
        {
            try
            {
                _pageImage = iTextSharp.text.Image.GetInstance(filePath);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        private static String substituteSpecial(String s)
        {
            s = Regex.Replace(s, @"[àáâãäåāăą]", @"a");
            s = Regex.Replace(s, @"[ÀÂÃÄÅĀÁĂĄ]", @"A");
            s = Regex.Replace(s, @"[ćčç]", "c");
            s = Regex.Replace(s, @"[ĆČÇ]", @"C");
            s = Regex.Replace(s, @"[ēêéèëĕėęě]", @"e");
            s = Regex.Replace(s, @"[ÈÉÊËĒĖĘĚ]", @"E");
            s = Regex.Replace(s, @"[ìíîîĩīĭįıï]", @"i");
            s = Regex.Replace(s, @"[ÌÍÎÏĨĪĬl]", @"I");
            s = Regex.Replace(s, @"[ðòóôõöøōŏő]", @"o");
            s = Regex.Replace(s, @"[ÒÓÔÕÖØŌŎŐ]", @"O");
            s = Regex.Replace(s, @"[ùúûüũūŭůű]", @"u");
            s = Regex.Replace(s, @"[ÙÚÛÜŨŪŬŮŰŲ]", @"U");
            s = Regex.Replace(s, @"[«»]", @"<");
            s = Regex.Replace(s, @"—", @"_");
            return s;
        }

        #endregion
    }
}
