/*
 * Builds the text of an indented XML job description from a large set of public static fields that
 * callers fill in beforehand. GetJobDetails wraps each value in a child element under a root whose
 * name the caller passes, using WriteElement for every tag, so the output reflects whatever the
 * fields hold at the moment of the call. Because the fields are static, all callers in the process
 * share one set of settings, and a value set for one job stays until something overwrites it.
 * Three integer index fields are not written themselves; they pick which tag name carries the page
 * layout, page mode and screen values.
 */
using System.Text;
using System.IO;
using System.Xml;

namespace Welsavex.Autobahn.Common
{
    public class FilesGet
    {
        /// <summary>
        /// Writes one element whose only content is the given text; for example, tag Operation with
        /// text Convert gives &lt;Operation&gt;Convert&lt;/Operation&gt;. WriteString escapes
        /// characters such as &lt; and &amp;, so a field value cannot break the surrounding markup.
        /// </summary>
        private static void WriteElement(XmlWriter xw, string tagName, string text)
        {
            xw.WriteStartElement(tagName);
            xw.WriteString(text);
            xw.WriteEndElement();
        }

        /// <summary>
        /// Returns the settings as an XML fragment rooted at startElement, with no XML declaration
        /// because WriteStartDocument is never called. Element order follows the order of the calls
        /// below, so a reader that depends on position needs this sequence kept.
        /// </summary>
        public static string GetJobDetails(string startElement)
        {
            // The writer sends its output through the StringWriter into this builder, which is why
            // the result is read from sb and not from the writer.
            StringBuilder sb = new StringBuilder();
            TextWriter tw = new StringWriter(sb);

            XmlTextWriter xw = new XmlTextWriter(tw);
            // Indented formatting puts each child element on its own line under the root, so the
            // stored job stays readable by hand.
            xw.Formatting = Formatting.Indented;

            // Every element written below is nested inside this root until the final
            // WriteEndElement.
            xw.WriteStartElement(startElement);
                // Each value is written exactly as its field holds it; flag fields such as
                // RetainMetadata are strings like "false" rather than booleans, so that text is
                // what appears in the element.
                WriteElement(xw, "Operation", operation);
                WriteElement(xw, "SourceType", sourceType);
                WriteElement(xw, "SplitBy", splitBy);
                WriteElement(xw, "TextFile", textFile);
                WriteElement(xw, "AutoRotate", autoRotate);
                WriteElement(xw, "Despeckle", despeckle);
                WriteElement(xw, "ExtractImages", extractImages);
                WriteElement(xw, "CreateFolders", createFolders);
                WriteElement(xw, "PDFA", pdfa);
                WriteElement(xw, "JBIG2", jbig2);
                WriteElement(xw, "MRC", mrc);
                WriteElement(xw, "Deskew", deskew);
                WriteElement(xw, "OnErrorContinue", onErrorContinue);
                WriteElement(xw, "Target", target);
                WriteElement(xw, "Output", output);
                WriteElement(xw, "Language", language);
                WriteElement(xw, "AdvancedFlags", advancedFlags);
                WriteElement(xw, "SplitRange", splitRange);
                WriteElement(xw, "SplitRepeatingRange", splitRepeatingRange);
                WriteElement(xw, "Source", source);
                WriteElement(xw, "OCR", ocr);
                // The GraphicsProc tag is filled from the engine field; the XML carries the tag
                // name, so renaming the field leaves the output unchanged while renaming the tag
                // does not.
                WriteElement(xw, "GraphicsProc", engine);
                WriteElement(xw, "TempFolder", tempFolder);
                WriteElement(xw, "TIFFCompression", TIFFCompression);
                WriteElement(xw, "PDFDPI", PDFDPI);
                WriteElement(xw, "TIFFResolution", TIFFResolution);
                WriteElement(xw, "PageSep", pageSep);
                WriteElement(xw, "FromPage", fromPage);
                WriteElement(xw, "ToPage", topage);
                WriteElement(xw, "Errors", errors);
                WriteElement(xw, "RetainMetadata", retainMetadata);
                WriteElement(xw, "RetainBookmarks", retainBookmarks);
                WriteElement(xw, "NonImagePDF", nonImagePDF);
                WriteElement(xw, "OCRTextFile", OCRTextFile);

                #region Secruity
                // These five values go into the output as plain element text, in the same way as
                // every other field.
                WriteElement(xw, "Password", password);
                WriteElement(xw, "Strength", strength);
                WriteElement(xw, "UserPassword", usersPassword);
                WriteElement(xw, "OwnerPassword", ownerPassword);
                WriteElement(xw, "Permissions", permissions);
                #endregion

                #region Data
                WriteElement(xw, "Author", author);
                WriteElement(xw, "Title", title);
                WriteElement(xw, "Subject", subject);
                WriteElement(xw, "Keywords", keyword);
                WriteElement(xw, "Creator", creator);
                #endregion

                #region Windows Settings
                // pageLayoutIndex chooses which tag name carries pageLayout; for example, an index
                // of 2 writes a PageLayoutContinuousFacingLeft element holding the pageLayout
                // text. An index outside 0 to 3 matches no case, and no page layout element is
                // written at all. With the default index of 0, PageLayoutSinglePage is written
                // even while pageLayout is still empty.
                switch (pageLayoutIndex)
                {
                    case 0:
                       WriteElement(xw, "PageLayoutSinglePage", pageLayout);
                        break;
                    case 1:
                        WriteElement(xw, "PageLayoutContinuous", pageLayout);
                        break;
                    case 2:
                        WriteElement(xw, "PageLayoutContinuousFacingLeft", pageLayout);
                        break;
                    case 3:
                        WriteElement(xw, "PageLayoutContinuousFacingRight", pageLayout);
                        break;
                }
                // pageModeIndex works the same way for pageMode with cases 0 to 4; any other index
                // writes no page mode element.
                switch (pageModeIndex)
                {
                    case 0:
                        WriteElement(xw, "PageModeUseNone", pageMode);
                        break;

                    case 1:
                        WriteElement(xw, "PageModeUseOutlines", pageMode);
                        break;

                    case 2:
                        WriteElement(xw, "PageModeUseThumbs", pageMode);
                        break;

                    // Case 3 writes two elements, outlines and thumbnails, both holding the same
                    // pageMode text, so a PageModeUseOutlines element can come from either index 1
                    // or index 3.
                    case 3:
                        WriteElement(xw, "PageModeUseOutlines", pageMode);
                        WriteElement(xw, "PageModeUseThumbs", pageMode);
                        break;

                    case 4:
                        WriteElement(xw, "PageModeFullScreen", pageMode);
                        break;

                }
                // screeIndex selects the tag for the screen value among cases 0 to 2; any other
                // index leaves the element out.
                switch (screeIndex)
                {
                    case 0:
                        WriteElement(xw, "NonFullScreenPageModeUseNone", screen);
                        break;

                    case 1:
                        WriteElement(xw, "NonFullScreenPageModeUseOutline", screen);
                        break;

                    case 2:
                        WriteElement(xw, "NonFullScreenPageModeUseThumbs", screen);
                        break;
                }

                WriteElement(xw, "HideToolBar", hideToolBar);
                WriteElement(xw, "HideMenuBar", hidMenuBar);
                WriteElement(xw, "HideWindowUI", hideWindowUI);
                WriteElement(xw, "FitWindow", fitWindow);
                WriteElement(xw, "CenterWindow", centerWindow);
                #endregion

                #region General
                // FileConversionTimeout takes its text from the timeout field, and errorFolder is
                // written with a lowercase first letter, unlike most other tags.
                WriteElement(xw, "FileConversionTimeout", timeout);
                WriteElement(xw, "errorFolder", errorFolder);
                #endregion

                #region Conversions
                // These three tags capitalise only their first letter, so a reader that matches
                // tag names exactly must use this spelling.
                WriteElement(xw, "Convertbookmarks", convertBookmarks);
                WriteElement(xw, "Bookmarkdepth", bookmarkDepth);
                WriteElement(xw, "Converthyperlinks", convertthyperlinks);
                #endregion

                #region Print Options
                WriteElement(xw, "PrintAllSheets", printallSheets);
                WriteElement(xw, "PrintbgColor", printbgcolor);
                WriteElement(xw, "PrintScale", printSacle);
                WriteElement(xw, "IEHeader", ieHeader);
                WriteElement(xw, "IEFooter", ieFooter);

                #endregion

                #region Image Settings
                WriteElement(xw, "ImageCompression", imageCompression);
                WriteElement(xw, "ImageDownsizing", imageDownsizing);
                WriteElement(xw, "ImageJPEGQuality", imagejpegQuality);
                WriteElement(xw, "ImageDownsizeResolution", imageResolution);
                #endregion

                #region Fonts
                WriteElement(xw, "FontSubstitution", fontSubstitution);
                WriteElement(xw, "FontEmbedding", fontemBedding);
                WriteElement(xw, "FontEmbedAsType0", fontemBedastype);
                #endregion

                #region Document Layout
                WriteElement(xw, "MarginTop", marginTop);
                WriteElement(xw, "MarginBottom", marginButtom);
                WriteElement(xw, "MarginLeft", marginLeft);
                WriteElement(xw, "MarginRight", marginRight);
                WriteElement(xw, "PageWidth", pageWidth);
                WriteElement(xw, "PageHeight", pageHeight);
                WriteElement(xw, "PaperOrientation", paperorientation);

                WriteElement(xw, "FontEmbeddingIsSet", fontEmbeddingIsSet);
                WriteElement(xw, "FontSubstitutionIsSet", fontSubstitutionIsSet);
                WriteElement(xw, "PaperOrientationIsSet", paperOrientationIsSet);
                WriteElement(xw, "OCRGraphicZones", ocrgraphiczones);
                WriteElement(xw, "keepimages", keepimages);
                #endregion
               
                // These trailing tags are written with empty text regardless of any field, so
                // every output contains them, but never with a value.
                WriteElement(xw, "MessageLevel", "");
                WriteElement(xw, "LogFile", "");
                WriteElement(xw, "LogLevel", "");
                WriteElement(xw, "ProcessFilesMatching", "");
                WriteElement(xw, "IgnoreFilesMatching", "");
                WriteElement(xw, "StampName", "");
                WriteElement(xw, "StampValue", "");
                WriteElement(xw, "Resolution", "");
                WriteElement(xw, "ImageConversion", "");
                WriteElement(xw, "AutoExtension", "");
                WriteElement(xw, "GenericExtension", "");
                WriteElement(xw, "WordExtension", "");
                WriteElement(xw, "ExcelExtension", "");
                WriteElement(xw, "PowerPointExtension", "");
                WriteElement(xw, "IEExtension", "");
                WriteElement(xw, "VisioExtension", "");
                WriteElement(xw, "ExcludedExtensions", "");
                WriteElement(xw, "DefaultOnly", "");
                WriteElement(xw, "PrintColorType", "");
                WriteElement(xw, "PrintColorTypeIsSet", "");
                WriteElement(xw, "QueueWaitTimeOut", "");
                WriteElement(xw, "DisableScriptDebugger", "");
                WriteElement(xw, "DisplayErrorDialogOnEveryError", "");
                WriteElement(xw, "ImageCompressionIsSet", "");
                WriteElement(xw, "PaperSize", "");
                WriteElement(xw, "PaperSizeIsSet", "");
                
                // Closes the root; each child was already closed inside WriteElement, so this is
                // the only element still open.
                xw.WriteEndElement();

            return sb.ToString();
        }


        /// <summary>
        /// Static state shared by all callers in the process: GetJobDetails reads these fields as
        /// they stand at call time, so values from an earlier job remain until they are reassigned.
        /// </summary>
        public static bool iscancle = true;
        public static string path = string.Empty;
        public static string loadPath = string.Empty;
        public static string IDNumber = "0000";
        public static string tempFolder = string.Empty;
        public static string operation = string.Empty;
        public static string sourceType = string.Empty;
        public static string source = string.Empty;
        public static string sourceFolder = string.Empty;
        public static string targFolder = string.Empty;
        public static string errors = string.Empty;
        public static string target = string.Empty;
        public static string output = string.Empty;
        public static string textFile = string.Empty;
        public static string deskew = string.Empty;
        public static string autotate = string.Empty;
        public static string ocr = string.Empty;
        public static string splitBy = string.Empty;
        public static string autoRotate = string.Empty;
        public static string despeckle = string.Empty;
        public static string extractImages = string.Empty;
        public static string createFolders = string.Empty;
        public static string pdfa = string.Empty;
        public static string jbig2 = string.Empty;
        public static string mrc = string.Empty;
        public static string onErrorContinue = string.Empty;
        public static string language = string.Empty;
        public static string advancedFlags = string.Empty;
        public static string splitRange = string.Empty;
        public static string  splitRepeatingRange = string.Empty;
        public static string engine = string.Empty;
        public static string TIFFCompression = string.Empty;
        public static string TIFFResolution = string.Empty;
        public static string fromPage = string.Empty;
        public static string topage = string.Empty;
        public static string pageSep = string.Empty;
        public static string nonImagePDF = string.Empty;
        public static string PDFDPI = string.Empty;
        /// <summary>
        /// Fields that start as the text "false" are written as that text if left unchanged, while
        /// fields that start as string.Empty produce elements with no text.
        /// </summary>
        public static string retainBookmarks = "false";
        public static string retainMetadata = "false";
        public static string OCRTextFile = "false";
        public static string password = string.Empty;
        public static string strength = string.Empty;
        public static string usersPassword = string.Empty;
        public static string ownerPassword = string.Empty;
        public static string permissions = string.Empty;
        public static string author = string.Empty;
        public static string title = string.Empty;
        public static string subject = string.Empty;
        public static string keyword = string.Empty;
        public static string creator = string.Empty;
        /// <summary>
        /// These three indexes are never written as elements; they only choose tag names in the
        /// switches of GetJobDetails, and their default of 0 selects the first case of each switch.
        /// </summary>
        public static int pageLayoutIndex = 0;
        public static int pageModeIndex = 0;
        public static int screeIndex = 0;
        /// <summary>
        /// Text placed inside whichever page layout, page mode or screen tag the matching index
        /// selects.
        /// </summary>
        public static string pageLayout = string.Empty;
        public static string pageMode = string.Empty;
        public static string screen = string.Empty;
        public static string right = string.Empty;
        public static string open = string.Empty;
        public static string bookmarks = string.Empty;
        public static string thumbnails = string.Empty;
        public static string fullScreen = string.Empty;
        public static string hidMenuBar = "false";
        public static string hideWindowUI = "false";
        public static string centerWindow = "false";
        public static string hideToolBar = "false";
        public static string fitWindow = "false";
        public static string timeout = string.Empty;
        public static string errorFolder = string.Empty;
        public static string convertBookmarks = "false";
        public static string bookmarkDepth = string.Empty;
        public static string convertthyperlinks = "false";
        public static string printallSheets = "false";
        public static string printbgcolor = "false";
        public static string printSacle = string.Empty;
        public static string ieHeader = string.Empty;
        public static string ieFooter = string.Empty;
        public static string imageCompression = string.Empty;
        public static string imagejpegQuality = string.Empty;
        public static string imageDownsizing = "false";
        public static string imageResolution = string.Empty;
        public static string fontemBedding = string.Empty;
        public static string fontSubstitution = string.Empty;
        public static string fontemBedastype = "false";
        public static string marginTop = string.Empty;
        public static string marginButtom = string.Empty;
        public static string marginLeft = string.Empty;
        public static string marginRight = string.Empty;
        public static string pageHeight = string.Empty;
        public static string pageWidth = string.Empty;
        public static string paperorientation = string.Empty;
        /// <summary>
        /// The IsSet fields are written as their own elements in the document layout group, apart
        /// from the FontEmbedding and FontSubstitution values written earlier in the fonts group.
        /// </summary>
        public static string fontEmbeddingIsSet = "false";
        public static string fontSubstitutionIsSet = "false";
        public static string paperOrientationIsSet = "false";
        public static string ocrgraphiczones = "false";
        public static string keepimages = "false";
    }
}
