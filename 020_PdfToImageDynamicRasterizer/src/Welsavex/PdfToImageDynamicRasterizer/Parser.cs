/*
 * Inspects the pages of a PDF held by a PdfReader and works out what a rasterizer needs: the
 * media-box size, a resolution and bit depth based on the embedded images, and whether the content
 * stream has hidden or plain drawing sections. GetPageDetails must run for a page first. It resets
 * PageDpi and BitsPerComponent, records the page size that the DPI arithmetic divides by, and
 * registers the page in the two flag dictionaries. StripPdfText then splits that page's content
 * stream around its Do operators. It may write a trimmed stream back into PdfReader, and it saves
 * a one-page PDF built from the reader copy made in the constructor. The flag queries read the
 * dictionaries that this splitting fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using iTextSharp.text.pdf;
using iTextSharp.text;

namespace Welsavex.PdfToImageDynamicRasterizer
{ 
    public class Parser
    {
        private string sourceFilePath = string.Empty;

        /// <summary>
        /// PDF user space has 72 units per inch, so an image's pixel count times this, divided by
        /// the page size in points, gives pixels per inch.
        /// </summary>
        private const float outputDpi = (float)72;
        /// <summary>
        /// Set from the media box by GetPageDetails; CountImages divides by these sizes.
        /// </summary>
        private float _pageHeight = 0;
        private float _pageWidth = 0;
        /// <summary>
        /// Second reader built from PdfReader in Init. StripPdfText builds each output document
        /// from this one rather than from PdfReader, whose page contents it may overwrite.
        /// </summary>
        private PdfReader PDFreader = null;

        public int PageCount
        {
            get { return PdfReader.NumberOfPages; }
        }

        public string SourceFilePath
        {
            get { return this.sourceFilePath; }
            set { this.sourceFilePath = value; }
        }
        public PdfReader PdfReader { get; set; }
        public int BitsPerComponent { get; private set; }
        /// <summary>
        /// Reset to a floor of 150 on every GetPageDetails call, and only raised after that, by
        /// CountImages.
        /// </summary>
        public int PageDpi { get; private set; }
        /// <summary>
        /// When true, StripPdfText writes the trimmed stream from GetPdfContents back into
        /// PdfReader's page.
        /// </summary>
        public bool RemoveExistingText { get; set; }

        public bool PageContainsVisibleText(int pageNumber)
        {
            // A page that was never registered leaves the out value at false, so unknown pages
            // read as not containing it.
            bool returnValue = false;
            TextContains.TryGetValue(pageNumber, out returnValue);
            return returnValue;
        }

        public bool PageContainsHiddenText(int pageNumber)
        {
            bool returnValue = false;
            HiddenTextContains.TryGetValue(pageNumber, out returnValue); ;
            return returnValue;
        }

        public float PageWidth
        {
            get { return _pageWidth; }
        }

        public float PageHeight
        {
            get { return _pageHeight; }
        }

        public Parser(string filePath, PdfReader r)
        {
            SourceFilePath = filePath;
            PdfReader = r;
            PDFreader = null;
            // Init reads the PdfReader property, so the property has to be assigned before this
            // call.
            Init();
        }

        private void Init()
        {
            PDFreader = new PdfReader(PdfReader);
            NumOfPages = PdfReader.NumberOfPages;
        }

        public bool GetPageDetails(int pageNumber)
        {
            bool check = true;
            PdfObject pageObject = null;
            object mbox = null;

            // Reset on each call, so these values describe only the page inspected most recently.
            PageDpi = 150;
            BitsPerComponent = 1;
            // Dictionary.Add throws on a key that is already present; swallowing that keeps flags
            // found by an earlier pass over the same page.
            try
            {
                TextContains.Add(pageNumber, false);
                HiddenTextContains.Add(pageNumber, false);
            }
            catch (Exception ex)
            {
            };

            pageObject = PdfReader.GetPageN(pageNumber);
            // For an A4 media box of 595 by 842 points, PageWidth becomes 595 and PageHeight 842.
            mbox = new Rectangle(PdfReader.GetBoxSize(pageNumber, "media"));

            _pageWidth = ((Rectangle)mbox).Width;
            _pageHeight = ((Rectangle)mbox).Height;

            // A page whose images sit only inside forms also returns false here, although they
            // still shape PageDpi and BitsPerComponent.
            bool hasImages = ParseResources((PdfDictionary)pageObject) > 0;
            if (!hasImages)
            {
                check = false;
            }

            return check;

        }


        private int ParseResources(PdfDictionary page)
        {
            int count = 0;

            PdfObject resources = PdfReader.GetPdfObjectRelease(page.Get(PdfName.Resources));
            // The null-conditional lookup covers a Resources entry that is not a dictionary; count
            // stays zero unless the XObject entry resolves to a dictionary.
            PdfObject xObject = PdfReader.GetPdfObjectRelease((resources as PdfDictionary)?.Get(PdfName.Xobject));

            if (xObject is PdfDictionary)
            {
                count = CountImages(xObject as PdfDictionary);
            }

            return count;

        }

        /// <summary>
        /// Only indirectly referenced entries are examined. The XObjects in the resources of nested
        /// Form and Group objects are walked for their effect on PageDpi and BitsPerComponent, but
        /// their image count is not added to this level's total.
        /// </summary>
        private int CountImages(PdfDictionary resources)
        {
            PdfObject obj = null;
            int count = 0;

            foreach (PdfName name in ((PdfDictionary)resources).Keys)
            {
                obj = ((PdfDictionary)resources).Get(name);
                if (obj.IsIndirect())
                {
                    obj = PdfReader.GetPdfObject(obj);
                    PdfName subtype = PdfReader.GetPdfObjectRelease(((PdfDictionary)obj).Get(PdfName.Subtype)) as PdfName;
                    if (PdfName.Image.Equals(subtype))
                    {

                        count = count + 1;

                        int value = ((PdfNumber)(((PdfDictionary)obj).Get(PdfName.Width))).IntValue;
                        // A 2480-pixel-wide image on a 595-point page gives 2480 * 72 / 595 =
                        // 300.1, truncated to 300, which replaces the floor of 150.
                        int width = (int)((float)value * outputDpi / _pageWidth);
                        if (PageDpi < width)
                            PageDpi = width;

                        value = ((PdfNumber)((PdfDictionary)obj).Get(PdfName.Height)).IntValue;
                        int height = (int)((float)value * outputDpi / _pageHeight);
                        if (PageDpi < height)
                        {
                            PageDpi = height;
                        }

                        // Keeps the largest declared bit depth seen across the page's images.
                        if (((PdfDictionary)obj).Contains(PdfName.Bitspercomponent))
                        {

                            value = ((PdfNumber)((PdfDictionary)obj).Get(PdfName.Bitspercomponent)).IntValue;
                            if (value > BitsPerComponent)
                            {
                                BitsPerComponent = value;
                            }
                        }

                        if (((PdfDictionary)obj).Contains(PdfName.Filter))
                        {
                            object filter = ((PdfDictionary)obj).Get(PdfName.Filter);
                            string filterString = filter.ToString();
                            // A DCT (JPEG) filter forces 24 bits whatever depth is declared. The
                            // string check covers a single filter name, and the loop below covers
                            // each entry of a filter array.
                            if (filterString.Contains("DCT"))
                            {
                                BitsPerComponent = 24;
                            }


                            if (filter is PdfArray)
                            {
                                var filters = ((PdfArray)filter).ArrayList;
                                for (int i = 0; i < filters.Count; i++)
                                {
                                    if (((PdfObject)filters[i]).ToString().Contains("DCT"))
                                    {
                                        BitsPerComponent = 24;
                                    }

                                }
                            }

                        }


                    }
                    else if (PdfName.Form.Equals((PdfName)subtype))
                    {
                        ParseResources((PdfDictionary)obj);
                    }
                    else if (PdfName.Group.Equals((PdfName)subtype))
                    {
                        ParseResources((PdfDictionary)obj);
                    }



                }
            }
            return count;
        }

        /// <summary>
        /// Writes page startPage + page - 1 of the reader copy as a one-page PDF at outputFilePath,
        /// with its content replaced by the stream derived from page of PdfReader. With startPage 5
        /// and page 2, the stream of PdfReader page 2 lands on page 6, which SelectPages keeps
        /// alone. Any exception returns false.
        /// </summary>
        public bool StripPdfText(string outputFilePath, int page, int startPage)
        {
            bool returnBool = false;

            byte[] page_content = null;
            byte[] remove_text_content = null;

            PdfReader reader = null;
            PdfStamper stamper = null;
            FileStream timed_file = null;
            string startPageStr = (startPage + page - 1).ToString();

            try
            {

                timed_file = new FileStream(outputFilePath, FileMode.Create);

                // This also sets the page's flags, whether or not anything is written back.
                GetPdfContents(page, out page_content, out remove_text_content);

                if (RemoveExistingText)
                {
                    PdfReader.SetPageContent(page, page_content);
                }

                reader = new PdfReader(PDFreader);
                reader.SetPageContent(startPage + page - 1, remove_text_content);

                stamper = new PdfStamper(reader, timed_file);

                reader.SelectPages(startPageStr);

                stamper.Close();
                returnBool = true;


            }catch (Exception ex) {
                return returnBool;
            }

            return returnBool;
        }

        /// <summary>
        /// Walks the content stream one operator at a time and cuts it at each Do, the operator
        /// that paints an XObject. TextlessPdf gets every segment, each ending two bytes before the
        /// tokeniser position at its Do, so those bytes are left out. OriginalPdf gets only the
        /// segments closed inside a hidden section, or the stream as read when no hidden section
        /// was seen.
        /// </summary>
        private void GetPdfContents(int pageNumber, out byte[] OriginalPdf, out byte[] TextlessPdf)
        {
            TextlessPdf = null;
            OriginalPdf = null;
            var pdf_content = PdfReader.GetPageContent(pageNumber);

            // Both buffers are sized to the source length and trimmed to the copied count at the
            // end.
            var page_content = new byte[pdf_content.Length];
            var remove_text_content = new byte[pdf_content.Length];

            PdfContentParser ps;
            List<PdfObject> tokens;

            bool hiddenBlock = false;
            bool hiddenTextFound = false;
            bool visibleTextFound = false;

            ps = new PdfContentParser(new PrTokeniser(pdf_content));

            tokens = new List<PdfObject>();
            // Parse fills tokens with one operator's operands followed by the operator itself, so
            // the last token names the operator; an empty list ends the loop.
            ps.Parse(tokens);

            int segmentEnd = 0;
            int nextStart = 0;
            int tokenEnd = 0;
            int segmentStart = 0;
            int bytesCopied_PC = 0;
            int bytesCopied_noTEXT = 0;
            bool untouched = false;
            bool invisibleMode = false;

            while (tokens.Count > 0)
            {
                tokenEnd = ps.Tokeniser.FilePointer;
                string operatorName = tokens[tokens.Count - 1].ToString();

                // Q ends any hidden block and arms the check below. A q therefore opens a hidden
                // section only when no Do has come since the last Q.
                if (operatorName.Equals("Q"))
                {
                    untouched = true;
                    hiddenBlock = false;
                }

                segmentEnd = tokenEnd - 2;

                // untouched starts false, so a q before the first Q never opens a hidden section.
                // Unlike hiddenBlock, invisibleMode is never cleared once set.
                if (operatorName.Equals("q") && tokens[0].ToString().Equals("3") && untouched)
                {
                    invisibleMode = true;
                    hiddenBlock = true;
                    if (!hiddenTextFound)
                    {
                        SetPageFlag(HiddenTextContains, pageNumber);
                        hiddenTextFound = true;
                    }
                }

                if (operatorName.Equals("Do"))
                {
                    untouched = false;
                    // The next segment starts one byte past the position reached after Do.
                    nextStart = ps.Tokeniser.FilePointer + 1;

                    ps.Tokeniser.File.Seek(segmentStart);
                    ps.Tokeniser.File.Read(remove_text_content, bytesCopied_noTEXT, segmentEnd - segmentStart);
                    bytesCopied_noTEXT += segmentEnd - segmentStart;

                    // A Do outside any hidden section flags the page in TextContains, and its
                    // segment is left out of page_content.
                    if (!hiddenBlock && !invisibleMode)
                    {
                        if (!visibleTextFound)
                        {
                            SetPageFlag(TextContains, pageNumber);
                            visibleTextFound = true;
                        }
                    }
                    else
                    {
                        ps.Tokeniser.File.Seek(segmentStart);
                        ps.Tokeniser.File.Read(page_content, bytesCopied_PC, segmentEnd - segmentStart);
                        bytesCopied_PC += segmentEnd - segmentStart;
                    }

                    ps.Tokeniser.File.Seek(nextStart);
                    segmentStart = ps.Tokeniser.FilePointer;
                }

                ps.Parse(tokens);
            }

            // The bytes after the last Do always go to the textless stream. They go to
            // page_content only if the stream ended inside a hidden section.
            ps.Tokeniser.File.Seek(segmentStart);
            ps.Tokeniser.File.Read(remove_text_content, bytesCopied_noTEXT, ps.Tokeniser.File.Length - segmentStart);
            ps.Tokeniser.File.Seek(nextStart);
            bytesCopied_noTEXT += ps.Tokeniser.File.Length - segmentStart;

            var b2 = new byte[bytesCopied_noTEXT];

            Array.Copy(remove_text_content, b2, bytesCopied_noTEXT);


            TextlessPdf = b2;

            if (hiddenBlock || invisibleMode)
            {
                ps.Tokeniser.File.Seek(segmentStart);
                ps.Tokeniser.File.Read(page_content, bytesCopied_PC, ps.Tokeniser.File.Length - segmentStart);
                ps.Tokeniser.File.Seek(nextStart);
                bytesCopied_PC += ps.Tokeniser.File.Length - segmentStart;
            }

            // hiddenTextFound is set together with invisibleMode, so whenever page_content was
            // filled, the trimmed copy is the one returned.
            if (hiddenTextFound)
            {
                var b = new byte[bytesCopied_PC];
                Array.Copy(page_content as byte[], b, bytesCopied_PC);

                OriginalPdf = b;
            }
            else
            {
                // With no hidden section, OriginalPdf is the same array read from the reader, so
                // writing it back leaves the page as it was.
                OriginalPdf = pdf_content;
            }
        }

        /// <summary>
        /// Sets the flag only for a page already registered by GetPageDetails; other pages stay
        /// absent. The loop breaks right after the write, so the enumerator is never advanced over
        /// the changed dictionary.
        /// </summary>
        private void SetPageFlag(Dictionary<int, bool> pages, int pageNumber)
        {
            foreach (KeyValuePair<int, bool> entry in pages)
            {
                if (entry.Key == pageNumber)
                {
                    pages[pageNumber] = true;
                    break;
                }
            }
        }



        /// <summary>
        /// Per-page flags keyed by page number, registered as false by GetPageDetails and set to
        /// true by GetPdfContents.
        /// </summary>
        private Dictionary<int, bool> TextContains = new Dictionary<int, bool>();
        private Dictionary<int, bool> HiddenTextContains = new Dictionary<int, bool>();

        private int NumOfPages;
    }
}
