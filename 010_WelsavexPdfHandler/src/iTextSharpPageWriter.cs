/*
 * Builds a multi-page PDF in which each page is a scanned image with the recognized words laid
 * over it as invisible text. CreateDocument must come first: it opens the output file, prepares a
 * bitmap and Graphics for measuring text, and reads whether font sizing goes through the native
 * welsaveximage.dll. Each AddPage then loads or reuses _pageImage and derives pixels-per-point
 * from its DPI. It sizes a new page to the image, draws the image and writes each word at its
 * pixel box converted to points, with a font size scaled so the text spans the word's width.
 * CloseDocument finishes the file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Welsavex.Shared.Definitions.Interfaces;
using Welsavex.Shared.ConfigurationData;

using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Welsavex.PdfHandler
{
    public class iTextSharpPageWriter : IPdfWriter
    {
        private iTextSharp.text.Font _defaultFont = iTextSharp.text.FontFactory.GetFont("Times-Roman", 10);
        private const float _defaultFontSize = 10;
        /// <summary>
        /// Turns image DPI into pixels per PDF point; at 300 dpi that is 300/72 ≈ 4.17.
        /// </summary>
        private static float _pointsPerInch = 72;
        private iTextSharp.text.Image _pageImage;
        private Document _multiPageDocument;
        private PdfWriter _pdfMultiPageMergerWriter;
        private float _dotsPerPointX;
        private float _dotsPerPointY;
        private PdfContentByte _pdfContentByte;
        /// <summary>
        /// Pixel height of the current image, needed to flip image Y, which grows downward, into
        /// PDF Y, which grows upward.
        /// </summary>
        private float _pageImagePixelHeight;
        private float _averageCharacterBottom;
        private List<WordDetails> _lineWordDetails;
        private Graphics _graphics;
        private Bitmap _bitmap;
        private System.Drawing.Font _sizingFont;
        private bool _unmanagedFontSizing;
        private bool _debug = false;

        /// <summary>
        /// Native sizing entry points, used only when the UseWelsavexImagingFontSizing property is
        /// true; createFont is called in CreateDocument before any getFontSize call.
        /// </summary>
        [DllImport("welsaveximage.dll")]
        private static extern float getFontSize( string s, int stringWidth);
        [DllImport("welsaveximage.dll")]
        private static extern void createFont();

        public void CreateDocument(string outputFilePath)
        {
            // A fixed off-screen surface whose Graphics exists so TextRenderer can measure words
            // in GetFontSize.
            _bitmap = new Bitmap( 1000, 1000);
            _graphics = Graphics.FromImage( (System.Drawing.Image) _bitmap);
            _sizingFont = new System.Drawing.Font( "Times-Roman" , _defaultFontSize);

            _multiPageDocument = new Document();

            _pdfMultiPageMergerWriter = CreatePdfWriter(_multiPageDocument, outputFilePath);

            _multiPageDocument.Open();

            PropertiesXml properties = new PropertiesXml();
            bool? unmamagedFontSizing = properties.GetBoolean("UseWelsavexImagingFontSizing");
            // A missing property leaves _unmanagedFontSizing at its default false, so the managed
            // GetFontSize is used.
            if ( unmamagedFontSizing != null)
            {
                _unmanagedFontSizing = unmamagedFontSizing.Value;
            }

            if ( _unmanagedFontSizing)
            {
                createFont();
                // Debug must be set before this call for the message to appear.
                if (Debug)
                {
                    Console.WriteLine("Using welsaveximage.dll getFontSize");
                }
            }
        }
        public void AddPage(string imageFile)
        {
            // MissingFieldException signals that CreateDocument has not been called.
            if (_multiPageDocument == null)
            {
                throw new MissingFieldException();
            }

            try
            {
                LoadImage(imageFile);
                GetImageDpiRelativeToPdf();

                // Page size in points is image pixels divided by pixels per point; a 2550 px wide
                // image at 300 dpi gives 2550/4.17 ≈ 612 points, 8.5 inches.
                _multiPageDocument.SetPageSize(new iTextSharp.text.Rectangle(_pageImage.Width / _dotsPerPointX, _pageImage.Height / _dotsPerPointY));
                _multiPageDocument.NewPage();

                PlaceImageInPdf();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void AddPage(IWords words)
        {
            if (_multiPageDocument == null)
            {
                throw new MissingFieldException();
            }

            try
            {
                // No image is loaded here, so this overload reuses the _pageImage from the last
                // page that loaded one and fails if none has been loaded yet.
                GetImageDpiRelativeToPdf();

                _multiPageDocument.SetPageSize(new iTextSharp.text.Rectangle(_pageImage.Width / _dotsPerPointX, _pageImage.Height / _dotsPerPointY));
                _multiPageDocument.NewPage();

                _pdfContentByte = PlaceImageInPdf();
                AddTextToPdf(words);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void AddPage(string imageFile, IWords words)
        {
            if (_multiPageDocument == null)
            {
                throw new MissingFieldException();
            }

            try
            {
                LoadImage(imageFile);
                GetImageDpiRelativeToPdf();

                _multiPageDocument.SetPageSize(new iTextSharp.text.Rectangle(_pageImage.Width / _dotsPerPointX, _pageImage.Height / _dotsPerPointY));
                _multiPageDocument.NewPage();

                _pdfContentByte = PlaceImageInPdf();
                AddTextToPdf(words);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void CloseDocument()
        {
            try
            {
                // Any exception from Close is discarded, so the caller gets no signal if finishing
                // the file fails.
                _multiPageDocument.Close();
            }
            catch (Exception)
            {

            }

        }

        #region ADD TEXT METHODS

        private void AddTextToPdf(IWords words)
        {
            if (words.Count > 0)
            {
                // Each entry is cast to WordData, so other IWordData implementations throw here.
                foreach (WordData wData in words)
                {
                    AddSingleWordToPdf(wData);
                }
            }
        }

        private void StartNewLine(IWordData wordData)
        {
            _averageCharacterBottom = wordData.Bottom();
            // Starts a fresh line buffer; AddWordToLine needs this to have run first because it
            // reads and appends to _lineWordDetails.
            _lineWordDetails = new List<WordDetails>();

            string wordString = wordData.GetWord();
            float fontSize = GetFontSize(wordData.GetWidth(), wordString);

            _lineWordDetails.Add(new WordDetails(wordString, fontSize, wordData.Left()));
        }
        private void OutputCurrentLine()
        {
            _pdfContentByte.SetTextRenderingMode(PdfContentByte.TEXT_RENDER_MODE_INVISIBLE);

            foreach (WordDetails wd in _lineWordDetails)
            {
                _pdfContentByte.BeginText();
                // All words of the line share the line's bottom, flipped into PDF Y, while each
                // keeps its own left position.
                _pdfContentByte.MoveText(wd._left / _dotsPerPointX, (_pageImagePixelHeight - _averageCharacterBottom) / _dotsPerPointY);

                _pdfContentByte.SetFontAndSize(_defaultFont.BaseFont, wd._fontSize);
                _pdfContentByte.ShowText(wd._word + " ");
                _pdfContentByte.EndText();
            }
        }
        private void AddWordToLine(IWordData wordData)
        {
            _averageCharacterBottom += (wordData.Bottom() - _averageCharacterBottom) / _lineWordDetails.Count;

            string wordString = wordData.GetWord();
            float fontSize = GetFontSize(wordData.GetWidth(), wordString);

            _lineWordDetails.Add(new WordDetails(wordString, fontSize, wordData.Left()));
        }

        private float GetFontSize(int wordWidth, string currentWord)
        {
            string sizingWord = currentWord;
            int wordWidthPixels = wordWidth;

            TextFormatFlags flags = TextFormatFlags.NoPadding;
            Size proposedSize = new System.Drawing.Size(int.MaxValue, int.MaxValue);
            var size = TextRenderer.MeasureText(_graphics, sizingWord, _sizingFont, proposedSize, flags);

            // The measured width at 10 points scales linearly to the target width: a 200 px word
            // measuring 50 px gives 200/50*10 = 40, then 40/3 ≈ 13.3.
            float calculatedFontSize = (float)wordWidthPixels / (float)size.Width * _defaultFontSize;
            calculatedFontSize = calculatedFontSize / 3;

            return calculatedFontSize;
        }

        private void AddSingleWordToPdf(IWordData wordData)
        {
            try
            {
                string currentWord = wordData.GetWord();
                // Accented letters are replaced only in the string given to the native sizing
                // call; the text written to the PDF below is the unchanged word.
                if ( _unmanagedFontSizing)
                {
                    currentWord = substituteSpecial( currentWord);
                }
                float wordWidth = wordData.GetWidth() / _dotsPerPointX;        // measure in points rather than pixels
                float wordHeight = wordData.GetHeight() / _dotsPerPointY;
                if ( wordHeight < 1)
                {
                    wordHeight = 1;
                }


                float fontSize;
                if ( _unmanagedFontSizing)
                {
                    fontSize = getFontSize( currentWord, wordData.GetWidth());
                }
                else
                {
                    fontSize = GetFontSize(wordData.GetWidth(), currentWord);
                }
                // With _dotsPerPointX = 300/72 the factor is 1; a 150 dpi image gives
                // 300/(2.083*72) = 2, doubling the size.
                fontSize = fontSize * (300 / (_dotsPerPointX * _pointsPerInch)); //Adjust font size, since getFontSize seems to be dependant on the pdf image, which has a x,y 300 dpi value.
                // Very narrow words can compute below 1 point; they are raised to 1 so the text
                // still gets a usable size.
                if ( fontSize < 1)
                {
                    fontSize = 1;
                }

                _pdfContentByte.BeginText();
                _pdfContentByte.SetTextRenderingMode(PdfContentByte.TEXT_RENDER_MODE_INVISIBLE);

                _pdfContentByte.SetFontAndSize(_defaultFont.BaseFont, fontSize);
                // Left edge and bottom are converted from pixels to points, and the bottom is
                // measured from the image's top, so it is subtracted from the pixel height first;
                // bottom 3000 on a 3300 px page at 300 dpi lands 300/4.17 = 72 points, one inch,
                // above the page bottom.
                _pdfContentByte.MoveText(wordData.Left() / _dotsPerPointX, (_pageImagePixelHeight - wordData.Bottom()) / _dotsPerPointY);

                // Invisible rendering keeps the words in the page content without painting them; a
                // space follows each word so consecutive words do not run together in the page
                // text.
                _pdfContentByte.ShowText(wordData.GetWord() + " ");
                _pdfContentByte.EndText();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region GENERAL METHODS

        private PdfContentByte PlaceImageInPdf()
        {
            // The returned content byte is the layer beneath the page content, while the image
            // goes on the layer above, so words are written under the image.
            PdfContentByte pdfContentByte = _pdfMultiPageMergerWriter.DirectContentUnder;
            // Scaling to the page's point size and placing at 0,0 makes the image cover the whole
            // page exactly.
            _pageImage.ScaleToFit(_pageImage.Width / _dotsPerPointX, _pageImage.Height / _dotsPerPointY);
            _pageImage.SetAbsolutePosition(0, 0);
            _pdfMultiPageMergerWriter.DirectContent.AddImage(_pageImage);

            return pdfContentByte;
        }
        private PdfWriter CreatePdfWriter(Document pdfDocument, string outputFilePath)
        {
            return PdfWriter.GetInstance(pdfDocument, new FileStream(outputFilePath, FileMode.Create));
        }

        private Document CreatePdfDocument(float dotsPerPointX, float dotsPerPointY)
        {
            return new Document(new iTextSharp.text.Rectangle(_pageImage.Width / dotsPerPointX, _pageImage.Height / dotsPerPointY));
        }
        private void GetImageDpiRelativeToPdf()
        {
            // Only DpiX is checked; an image without resolution data is treated as one pixel per
            // point, that is 72 dpi.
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

            _pageImagePixelHeight = _pageImage.Height;
        }

        private void LoadImage(string filePath)
        {
            try
            {
                _pageImage = iTextSharp.text.Image.GetInstance( filePath);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// Folds accented Latin letters to their base ASCII letters, guillemets to '&lt;' and the
        /// em dash to '_' before the string reaches the native sizing call.
        /// </summary>
        private static string substituteSpecial( string s)
        {
            s = Regex.Replace(s, "[àáâãäåāăą]", "a");
            s = Regex.Replace(s, "[ÀÂÃÄÅĀÁĂĄ]", "A");
            s = Regex.Replace(s, "[ćčç]", "c");
            s = Regex.Replace(s, "[ĆČÇ]", "C");
            s = Regex.Replace(s, "[ēêéèëĕėęě]", "e");
            s = Regex.Replace(s, "[ÈÉÊËĒĖĘĚ]", "E");
            s = Regex.Replace(s, "[ìíîîĩīĭįıï]", "i");
            s = Regex.Replace(s, "[ÌÍÎÏĨĪĬl]", "I");
            s = Regex.Replace(s, "[ðòóôõöøōŏő]", "o");
            s = Regex.Replace(s, "[ÒÓÔÕÖØŌŎŐ]", "O");
            s = Regex.Replace(s, "[ùúûüũūŭůű]", "u");
            s = Regex.Replace(s, "[ÙÚÛÜŨŪŬŮŰŲ]", "U");
            s = Regex.Replace(s, "[«»]", "<");
            s = Regex.Replace(s, "—", "_");
            return s;
        }

        public bool Debug
        {
            get
            {
                return _debug;
            }
            set
            {
                _debug = value;
            }
        }
    }
}
