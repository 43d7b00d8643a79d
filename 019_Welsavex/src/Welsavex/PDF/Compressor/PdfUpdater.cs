/*
 * Wraps an iTextSharp reader and stamper that copy a source PDF to a destination while letting
 * pages have their images replaced. KillExistingImages must run on a page before new images are
 * placed. It deletes the page's image XObjects in the reader and blanks the Do operators that draw
 * them, using the names it records. PlaceSingleImageInPdf and PlaceMrcImagesInPdf then draw new
 * images over the page at media-box size, and Close writes the destination.
 */
using System;
using System.Collections.Generic;
using System.Text;

using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Collections;
using System.IO;

namespace Welsavex.PDF.Compressor
{
    class PdfUpdater
    {
        PdfReader _sourcePdf = null;
        bool _debug = false;
        PdfStamper _stamper = null;

        /// <summary>
        /// Rebuilt on each KillExistingImages call, so these hold only the most recently processed
        /// page.
        /// </summary>
        List<PdfObject> _images = null;
        List<String> _imageNames = null;

        internal int NumberPages { get; set; }

        internal PdfUpdater(String source, String destination)
        {
            _sourcePdf = new PdfReader(source);
            // Full compression is left off when Program._pdfa is set.
            _stamper = new PdfStamper(_sourcePdf, new FileStream(destination, FileMode.Create), '2');
            if (!Program._pdfa)
            {
                _stamper.SetFullCompression();
            }
            NumberPages = _sourcePdf.NumberOfPages;
        }

        internal void KillExistingImages(int pageNumber)
        {
            PdfObject o = null;

            _images = new List<PdfObject>();
            _imageNames = new List<String>();

            try
            {
                //keep a list of PdfObjects that are hooked to each page
                PdfDictionary page = _sourcePdf.GetPageN(pageNumber);
                // Resources and XObject dictionaries are resolved through indirect references; a
                // failure here is caught below and leaves the page content unstripped.
                PdfDictionary res = (PdfDictionary)PdfReader.GetPdfObject(page.Get(PdfName.Resources));
                PdfDictionary xobj = (PdfDictionary)PdfReader.GetPdfObject(res.Get(PdfName.Xobject));

                // A page without an XObject dictionary keeps its content stream untouched.
                if (xobj != null)
                {
                    foreach (PdfName name in xobj.Keys)
                    {
                        o = xobj.Get(name);

                        // Only indirect XObjects are examined, and among them only images; forms
                        // are left in place.
                        if (o.IsIndirect())
                        {
                            PdfDictionary pdfDict = (PdfDictionary)PdfReader.GetPdfObject(o);
                            PdfName subtype = (PdfName)PdfReader.GetPdfObject(pdfDict.Get(PdfName.Subtype));

                            if (PdfName.Image.Equals(subtype))
                            {
                                _images.Add(o);
                                // The stored name keeps its leading slash (such as "/Im0"), which
                                // is the form matched in the content stream.
                                _imageNames.Add(name.ToString());
                                //kill each PdfObject that's in our list of items attached to this page.
                                PdfReader.KillIndirect(o);
                            }
                        }
                    }

                    //here we strip all image references from the content stream to which this page is hooked
                    _sourcePdf.SetPageContent(pageNumber, StripImageReferencesFromPageContentStream(pageNumber));
                }
            }
            catch (Exception e)
            {
                if (_debug)
                    Console.WriteLine(e.Message);
            }
        }

        internal bool PlaceSingleImageInPdf(string source, int pageNumber)
        {
            PdfContentByte cb = _stamper.GetOverContent(pageNumber);
            Boolean ret = true;

            try
            {

                // For rotation 90 or 270 the sides are swapped. For example, a 612 x 792 media box
                // is filled by an image scaled to 792 x 612.
                Rectangle oldMediaBox = _sourcePdf.GetBoxSize(pageNumber, "media");
                int rotation = _sourcePdf.GetPageRotation(pageNumber);

                float mediaBoxWidth = oldMediaBox.Width;
                float mediaBoxHeight = oldMediaBox.Height;

                if (rotation == 90 || rotation == 270)
                {
                    mediaBoxWidth = oldMediaBox.Height;
                    mediaBoxHeight = oldMediaBox.Width;
                }

                iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(source);
                image.ScaleAbsolute(mediaBoxWidth, mediaBoxHeight);
                image.SetAbsolutePosition(0.0f, 0.0f);
                cb.AddImage(image);
            }
            catch (Exception e)
            {
                if (_debug)
                    Console.WriteLine(e.Message);

                ret = false;
            }

            return ret;
        }

        internal bool PlaceMrcImagesInPdf(string source, string textSuffix, string foregroundSuffix, string backgroundSuffix, int pageNumber)
        {
            Boolean ret = true;

            try
            {
                PdfContentByte cb = _stamper.GetOverContent(pageNumber);
                Rectangle oldMediaBox = _sourcePdf.GetBoxSize(pageNumber, "media");
                int rotation = _sourcePdf.GetPageRotation(pageNumber);

                float mediaBoxWidth = oldMediaBox.Width;
                float mediaBoxHeight = oldMediaBox.Height;

                if (rotation == 90 || rotation == 270)
                {
                    mediaBoxWidth = oldMediaBox.Height;
                    mediaBoxHeight = oldMediaBox.Width;
                }

                iTextSharp.text.Image fg = iTextSharp.text.Image.GetInstance(source + foregroundSuffix);
                iTextSharp.text.Image bg = iTextSharp.text.Image.GetInstance(source + backgroundSuffix);
                iTextSharp.text.Image txt = iTextSharp.text.Image.GetInstance(source + textSuffix);

                // MakeMask turns the text layer into a stencil, so the foreground shows only where
                // text pixels are set, drawn over the background.
                txt.MakeMask();
                fg.ScaleAbsolute(mediaBoxWidth, mediaBoxHeight);
                bg.ScaleAbsolute(mediaBoxWidth, mediaBoxHeight);
                fg.SetAbsolutePosition(0.0f, 0.0f);
                bg.SetAbsolutePosition(0.0f, 0.0f);
                fg.ImageMask = txt;

                // The background must be added first so the masked foreground lands on top of it.
                cb.AddImage(bg);
                cb.AddImage(fg);

            }
            catch (Exception e)
            {
                if (_debug)
                    Console.WriteLine(e.Message);

                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Walks the content stream one operator at a time. For each Do, if the bytes since the
        /// previous operator contain a recorded image name, they are overwritten with newlines. For
        /// example, in "cm /Im0 Do" the segment " /Im0 Do" is blanked, which keeps the stream
        /// length and every other offset unchanged. newContent is the same array as oldContent.
        /// </summary>
        byte[] StripImageReferencesFromPageContentStream(int pageNumber)
        {
            byte[] oldContent = _sourcePdf.GetPageContent(pageNumber);

            byte[] newContent = oldContent;

            int currPos = 0;
            String sToken;

            PdfContentParser pdfContentParser = new PdfContentParser(new PrTokeniser(oldContent));

            List<PdfObject> ps = new List<PdfObject>();
            pdfContentParser.Parse(ps);

            int prevPos = 0;
            // Parse yields an empty list at the end of the stream, which ends the loop.
            while (ps.Count > 0)
            {
                currPos = pdfContentParser.Tokeniser.FilePointer;
                sToken = ps[ps.Count - 1].ToString();

                if ("Do".Equals(sToken))
                {
                    byte[] curBlock = new byte[currPos - prevPos];

                    System.Buffer.BlockCopy(oldContent, prevPos, curBlock, 0, currPos - prevPos);

                    String curStr = Encoding.ASCII.GetString(curBlock);

                    foreach (string imgName in _imageNames)
                    {
                        if (curStr.Contains(imgName))
                        {
                            for (int x = prevPos; x < currPos; x++)
                                newContent[x] = 0x0a;
                        }
                    }
                }

                prevPos = currPos;
                pdfContentParser.Parse(ps);
            }
            return newContent;
        }

        internal void Close()
        {
            // Writes all placed images and stripped content to the destination stream opened in
            // the constructor.
            _stamper.Close();
        }
    }
}
