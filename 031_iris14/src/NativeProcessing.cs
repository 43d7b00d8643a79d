/*
 * Reads an XML layout file into memory when constructed, and Process parses that text into a
 * NativePage. Each L element becomes a LineInfo whose box comes from the x, y, w and h attributes
 * of its first child. Each W element inside a line becomes a WordInfo with the same kind of box,
 * and its text is joined from its S elements. Resolution, width and height come from attributes on
 * the root element. Process parses the stored text again on every call, so repeated calls return
 * new but equal pages.
 */
using System.Xml;

using System.Collections.Generic;
using System.IO;

namespace iris14
{
    /// <summary>
    /// Holds the raw file text, read once, and the document built from it by Process; both stay
    /// with the instance between calls.
    /// </summary>
    internal class NativeProcessing
    {
        //Constructor
        public NativeProcessing(string fullXMLFilePath)
        {
            //Helper function to initialise some old collections
            //used for substituting xhtml sequences with characters
            this.InitialiseSpecialWordCollections();
         	// The file is read here, eagerly, so a missing or unreadable path makes the
         	// constructor throw and no instance is produced.
         	rawFullXmlFileContents = LoadFile(fullXMLFilePath);
        }
        
        #region Globals
    
        private List<LineInfo> allTexts = new List<LineInfo>();
        private string word = string.Empty;
        /// <summary>
        /// Set only by the constructor and read by Process, which parses this same text each time
        /// it runs.
        /// </summary>
        string rawFullXmlFileContents;
        /// <summary>
        /// Null until the first Process call, then replaced by a newly parsed document on each
        /// call.
        /// </summary>
        XmlDocument xFullXmlDoc = null;
        /// <summary>
        /// Maps entity and tag strings to their replacement text; filled once, in the constructor.
        /// </summary>
        Dictionary<string, string> wordsToReplace;
    
        #endregion

        /// <summary>
        /// Returns the whole file as one string; StreamReader picks the encoding from a byte-order
        /// mark if there is one, and otherwise reads the file as UTF-8.
        /// </summary>
        public string LoadFile(string filePath)
        {
        	string fileText = string.Empty;
        	
            using (TextReader tReader = new StreamReader(filePath))
            {
            	fileText = tReader.ReadToEnd();
            	tReader.Close();
            }
            return fileText;
        }

        public NativePage Process()
        {
        	this.xFullXmlDoc = new XmlDocument();
            // With no resolver, external resources such as a referenced DTD are not fetched while
            // loading.
            this.xFullXmlDoc.XmlResolver = null;
            // LoadXml throws XmlException on malformed text, and that exception propagates out of
            // Process.
            this.xFullXmlDoc.LoadXml(this.rawFullXmlFileContents);
                                    
            // Matches every L element anywhere in the document, in document order, whatever its
            // nesting depth.
            XmlNodeList lineNodes = this.xFullXmlDoc.GetElementsByTagName("L");

            List<LineInfo> redLines = new List<LineInfo>();

            // Declared outside the loops but assigned a new object on each pass, so every line and
            // word in the result is a distinct instance.
            LineInfo l = null;
            WordInfo w = null;

            List<WordInfo> redWords;

            int iterationNumber = 0;

            foreach (XmlNode nodeLine in lineNodes)
            {
                #region LINE NODES

                // The first child must be an element that carries x, y, w and h; if it is a text
                // node or lacks one of them, reading Value dereferences null and Process throws.
                XmlNode nodeLineBlock = nodeLine.FirstChild;

                l = new LineInfo();

                // Attribute values that are not plain integers become 0 through ConvertToInt
                // instead of failing; for example, x="12.5" gives X = 0.
                l.X = this.ConvertToInt(nodeLineBlock.Attributes["x"].Value);
                l.Y = this.ConvertToInt(nodeLineBlock.Attributes["y"].Value);
                l.Width = this.ConvertToInt(nodeLineBlock.Attributes["w"].Value);
                l.Height = this.ConvertToInt(nodeLineBlock.Attributes["h"].Value);

                // A new list for each line, so words never carry over from one line to the next.
                redWords = new List<WordInfo>();

                // The line is parsed again as its own document so that the W search below sees
                // only this line's words; searching the full document would return every word on
                // the page.
                XmlDocument wordsInLineDocFragment = new XmlDocument();
                wordsInLineDocFragment.LoadXml(nodeLine.OuterXml);

                XmlNodeList wordNodes = wordsInLineDocFragment.GetElementsByTagName("W");

                bool oneOrMoreWordsInLine = false;

                // True only when there are two or more words. For example, a line with W elements
                // "a", "b" and "c" yields "a ", "b " and "c ", with the last word included; a line
                // with a single W yields its text with no added space.
                if (wordNodes.Count > 1)
                    oneOrMoreWordsInLine = true;

                foreach (XmlNode nodeWord in wordNodes)
                {
                    // Same attribute rule as the line box: the word's first child must be an
                    // element with x, y, h and w.
                    XmlNode nodeWordBlock = nodeWord.FirstChild;

                    w = new WordInfo();

                    w.X = this.ConvertToInt(nodeWordBlock.Attributes["x"].Value);
                    w.Y = this.ConvertToInt(nodeWordBlock.Attributes["y"].Value);
                    w.Height = this.ConvertToInt(nodeWordBlock.Attributes["h"].Value);
                    w.Width = this.ConvertToInt(nodeWordBlock.Attributes["w"].Value);

                    // Parsed again on its own for the same reason as the line: to limit the S
                    // search to this word.
                    XmlDocument wordDocFragment = new XmlDocument();
                    wordDocFragment.LoadXml(nodeWord.OuterXml);

                    XmlNodeList symbolNodes = wordDocFragment.GetElementsByTagName("S");

                    string s = string.Empty;

                    // Joins the text of every S element in order; InnerText also includes the text
                    // of any nested children. A W with no S elements gets an empty string, or a
                    // single space on a multi-word line.
                    foreach (XmlNode node in symbolNodes)
                    {
                        s += node.InnerText;
                    }

                    if (oneOrMoreWordsInLine)
                    {
                        s += " ";
                    }

                    w.Text = s;
                    redWords.Add(w);
                }

                // A line with no W elements keeps an empty, non-null Words list.
                l.Words = redWords;

                redLines.Add(l);

                #endregion

                iterationNumber += 1;
            }
            
            {
                //Finally we package up all of the XML data we have discovered
                    
                NativePage page = new NativePage();
                    
                // Read from the root element. A missing attribute makes the lookup return null and
                // Process throws, while a non-integer value becomes 0. A document with no L
                // elements still yields a page whose PageLines is an empty list.
                page.Resolution = ConvertToInt(this.xFullXmlDoc.DocumentElement.Attributes["resolution"].Value);
                page.Width = ConvertToInt(this.xFullXmlDoc.DocumentElement.GetAttributeNode("width").Value);
                page.Height = ConvertToInt(this.xFullXmlDoc.DocumentElement.GetAttributeNode("height").Value);
                // Lines appear in the order in which their L elements occur in the file.
                page.PageLines = redLines;
                return page;
            }
        }

        /// <summary>
        /// Wraps int.Parse so that any failure returns 0: null input, text that is not an integer
        /// in the current culture, or a value beyond the int range. For example, " 42 " gives 42
        /// because surrounding whitespace is allowed, "4.2" gives 0, and "3000000000" gives 0. A
        /// genuine 0 and a failed parse therefore look the same.
        /// </summary>
        private int ConvertToInt(string s)
        {
            int i = 0;

            try
            {
                i = int.Parse(s);
            }
            catch
            {
                i = 0;
            }
            return i;
        }

        /// <summary>
        /// Dictionary.Add throws on a key that is already present, so every key added here must be
        /// unique or the constructor fails. Keys are case-sensitive, which is why pairs such as
        /// &amp;Agrave; and &amp;agrave; can both be added.
        /// </summary>
        private void InitialiseSpecialWordCollections()
        {
            this.wordsToReplace = new Dictionary<string, string>();
            // Entries are grouped: Latin-1 entities first, then mathematical symbols, Greek
            // letters, and finally other punctuation, arrows and card suits.
            this.wordsToReplace.Add("&amp;", "&");
            this.wordsToReplace.Add("&gt;", ">");
            this.wordsToReplace.Add("&lt;", "<");
            this.wordsToReplace.Add("&nbsp;", " ");
            this.wordsToReplace.Add("&iexcl;", "¡");
            this.wordsToReplace.Add("&cent;", "¢");
            this.wordsToReplace.Add("&pound;", "£");
            this.wordsToReplace.Add("&curren;", "¤");
            this.wordsToReplace.Add("&yen;", "¥");
            this.wordsToReplace.Add("&brvbar;", "¦");
            this.wordsToReplace.Add("&sect;", "§");
            this.wordsToReplace.Add("&uml;", "¨");
            this.wordsToReplace.Add("&copy;", "©");
            this.wordsToReplace.Add("&ordf;", "ª");
            this.wordsToReplace.Add("&laquo;", "«");
            this.wordsToReplace.Add("&not;", "¬");
            this.wordsToReplace.Add("&shy;", "\u00AD");   // soft hyphen (discretionary hyphen)
            this.wordsToReplace.Add("&reg;", "®");
            this.wordsToReplace.Add("&macr;", "¯");
            this.wordsToReplace.Add("&deg;", "°");
            this.wordsToReplace.Add("&plusmn;", "±");
            this.wordsToReplace.Add("&sup2;", "²");
            this.wordsToReplace.Add("&sup3;", "³");
            this.wordsToReplace.Add("&acute;", "´");
            this.wordsToReplace.Add("&micro;", "µ");
            this.wordsToReplace.Add("&para;", "¶");
            this.wordsToReplace.Add("&middot;", "·");
            this.wordsToReplace.Add("&cedil;", "¸");
            this.wordsToReplace.Add("&sup1;", "¹");
            this.wordsToReplace.Add("&ordm;", "º");
            this.wordsToReplace.Add("&raquo;", "»");
            this.wordsToReplace.Add("&frac14;", "¼");
            this.wordsToReplace.Add("&frac12;", "½");
            this.wordsToReplace.Add("&frac34;", "¾");
            this.wordsToReplace.Add("&iquest;", "¿");
            this.wordsToReplace.Add("&times;", "×");
            this.wordsToReplace.Add("&divide;", "÷");
            this.wordsToReplace.Add("&Agrave;", "À");
            this.wordsToReplace.Add("&Aacute;", "Á");
            this.wordsToReplace.Add("&Acirc;", "Â");
            this.wordsToReplace.Add("&Atilde;", "Ã");
            this.wordsToReplace.Add("&Auml;", "Ä");
            this.wordsToReplace.Add("&Aring;", "Å");
            this.wordsToReplace.Add("&AElig;", "Æ");
            this.wordsToReplace.Add("&Ccedil;", "");
            this.wordsToReplace.Add("&Egrave;", "È");
            this.wordsToReplace.Add("&Eacute;", "É");
            this.wordsToReplace.Add("&Ecirc;", "Ê");
            this.wordsToReplace.Add("&Euml;", "Ë");
            this.wordsToReplace.Add("&Igrave;", "Ì");
            this.wordsToReplace.Add("&Iacute;", "Í");
            this.wordsToReplace.Add("&Icirc;", "Î");
            this.wordsToReplace.Add("&Iuml;", "Ï");
            this.wordsToReplace.Add("&ETH;", "Ð");
            this.wordsToReplace.Add("&Ntilde;", "Ñ");
            this.wordsToReplace.Add("&Ograve;", "Ò");
            this.wordsToReplace.Add("&Oacute;", "Ó");
            this.wordsToReplace.Add("&Ocirc;", "Ô");
            this.wordsToReplace.Add("&Otilde;", "Õ");
            this.wordsToReplace.Add("&Ouml;", "Ö");
            this.wordsToReplace.Add("&Oslash;", "Ø");
            this.wordsToReplace.Add("&Ugrave;", "Ù");
            this.wordsToReplace.Add("&Uacute;", "Ú");
            this.wordsToReplace.Add("&Ucirc;", "Û");
            this.wordsToReplace.Add("&Uuml;", "Ü");
            this.wordsToReplace.Add("&Yacute;", "Ý");
            this.wordsToReplace.Add("&THORN;", "Þ");
            this.wordsToReplace.Add("&szlig;", "ß");
            this.wordsToReplace.Add("&agrave;", "à");
            this.wordsToReplace.Add("&aacute;", "á");
            this.wordsToReplace.Add("&acirc;", "â");
            this.wordsToReplace.Add("&atilde;", "ã");
            this.wordsToReplace.Add("&auml;", "ä");
            this.wordsToReplace.Add("&aring;", "å");
            this.wordsToReplace.Add("&aelig;", "æ");
            this.wordsToReplace.Add("&ccedil;", "ç");
            this.wordsToReplace.Add("&egrave;", "è");
            this.wordsToReplace.Add("&eacute;", "é");
            this.wordsToReplace.Add("&ecirc;", "ê");
            this.wordsToReplace.Add("&euml;", "ë");
            this.wordsToReplace.Add("&igrave;", "ì");
            this.wordsToReplace.Add("&iacute;", "í");
            this.wordsToReplace.Add("&icirc;", "î");
            this.wordsToReplace.Add("&iuml;", "ï");
            this.wordsToReplace.Add("&eth;", "ð");
            this.wordsToReplace.Add("&ntilde;", "ñ");
            this.wordsToReplace.Add("&ograve;", "ò");
            this.wordsToReplace.Add("&oacute;", "ó");
            this.wordsToReplace.Add("&ocirc;", "ô");
            this.wordsToReplace.Add("&otilde;", "õ");
            this.wordsToReplace.Add("&ouml;", "ö");
            this.wordsToReplace.Add("&oslash;", "ø");
            this.wordsToReplace.Add("&ugrave;", "ù");
            this.wordsToReplace.Add("&uacute;", "ú");
            this.wordsToReplace.Add("&ucirc;", "û");
            this.wordsToReplace.Add("&uuml;", "ü");
            this.wordsToReplace.Add("&yacute;", "ý");
            this.wordsToReplace.Add("&thorn;", "þ");
            this.wordsToReplace.Add("&yuml;", "ÿ");
            this.wordsToReplace.Add("&forall;", "∀");
            this.wordsToReplace.Add("&part;", "∂");
            this.wordsToReplace.Add("&exist;", "∃");
            this.wordsToReplace.Add("&empty;", "∅");
            this.wordsToReplace.Add("&nabla;", "∇");
            this.wordsToReplace.Add("&isin;", "∈");
            this.wordsToReplace.Add("&notin;", "∉");
            this.wordsToReplace.Add("&ni;", "∋");
            this.wordsToReplace.Add("&prod;", "∏");
            this.wordsToReplace.Add("&sum;", "∑");
            this.wordsToReplace.Add("&minus;", "−");
            this.wordsToReplace.Add("&lowast;", "∗");
            this.wordsToReplace.Add("&radic;", "√");
            this.wordsToReplace.Add("&prop;", "∝");
            this.wordsToReplace.Add("&infin;", "∞");
            this.wordsToReplace.Add("&ang;", "∠");
            this.wordsToReplace.Add("&and;", "∧");
            this.wordsToReplace.Add("&or;", "∨");
            this.wordsToReplace.Add("&cap;", "∩");
            this.wordsToReplace.Add("&cup;", "∪");
            this.wordsToReplace.Add("&int;", "∫");
            this.wordsToReplace.Add("&there4;", "∴");
            this.wordsToReplace.Add("&sim;", "∼");
            this.wordsToReplace.Add("&cong;", "≅");
            this.wordsToReplace.Add("&asymp;", "≈");
            this.wordsToReplace.Add("&ne;", "≠");
            this.wordsToReplace.Add("&equiv;", "≡");
            this.wordsToReplace.Add("&le;", "≤");
            this.wordsToReplace.Add("&ge;", "≥");
            this.wordsToReplace.Add("&sub;", "⊂");
            this.wordsToReplace.Add("&sup;", "⊃");
            this.wordsToReplace.Add("&nsub;", "⊄");
            this.wordsToReplace.Add("&sube;", "⊆");
            this.wordsToReplace.Add("&supe;", "⊇");
            this.wordsToReplace.Add("&oplus;", "⊕");
            this.wordsToReplace.Add("&otimes;", "⊗");
            this.wordsToReplace.Add("&perp;", "⊥");
            this.wordsToReplace.Add("&sdot;", "⋅");
            this.wordsToReplace.Add("&Alpha;", "Α");
            this.wordsToReplace.Add("&Beta;", "Β");
            this.wordsToReplace.Add("&Gamma;", "Γ");
            this.wordsToReplace.Add("&Delta;", "Δ");
            this.wordsToReplace.Add("&Epsilon;", "Ε");
            this.wordsToReplace.Add("&Zeta;", "Ζ");
            this.wordsToReplace.Add("&Eta;", "Η");
            this.wordsToReplace.Add("&Theta;", "Θ");
            this.wordsToReplace.Add("&Iota;", "Ι");
            this.wordsToReplace.Add("&Kappa;", "Κ");
            this.wordsToReplace.Add("&Lambda;", "Λ");
            this.wordsToReplace.Add("&Mu;", "Μ");
            this.wordsToReplace.Add("&Nu;", "Ν");
            this.wordsToReplace.Add("&Xi;", "Ξ");
            this.wordsToReplace.Add("&Omicron;", "Ο");
            this.wordsToReplace.Add("&Pi;", "Π");
            this.wordsToReplace.Add("&Rho;", "Ρ");
            this.wordsToReplace.Add("&Sigma;", "Σ");
            this.wordsToReplace.Add("&Tau;", "Τ");
            this.wordsToReplace.Add("&Upsilon;", "Υ");
            this.wordsToReplace.Add("&Phi;", "Φ");
            this.wordsToReplace.Add("&Chi;", "Χ");
            this.wordsToReplace.Add("&Psi;", "Ψ");
            this.wordsToReplace.Add("&Omega;", "Ω");
            this.wordsToReplace.Add("&alpha;", "α");
            this.wordsToReplace.Add("&beta;", "β");
            this.wordsToReplace.Add("&gamma;", "γ");
            this.wordsToReplace.Add("&delta;", "δ");
            this.wordsToReplace.Add("&epsilon;", "ε");
            this.wordsToReplace.Add("&zeta;", "ζ");
            this.wordsToReplace.Add("&eta;", "η");
            this.wordsToReplace.Add("&theta;", "θ");
            this.wordsToReplace.Add("&iota;", "ι");
            this.wordsToReplace.Add("&kappa;", "κ");
            this.wordsToReplace.Add("&lambda;", "λ");
            this.wordsToReplace.Add("&mu;", "μ");
            this.wordsToReplace.Add("&nu;", "ν");
            this.wordsToReplace.Add("&xi;", "ξ");
            this.wordsToReplace.Add("&omicron;", "ο");
            this.wordsToReplace.Add("&pi;", "π");
            this.wordsToReplace.Add("&rho;", "ρ");
            // &sigmaf; and &sigma; are different keys, so both can be added; the order in which
            // entries are added has no effect on lookups.
            this.wordsToReplace.Add("&sigmaf;", "ς");
            this.wordsToReplace.Add("&sigma;", "σ");
            this.wordsToReplace.Add("&tau;", "τ");
            this.wordsToReplace.Add("&upsilon;", "υ");
            this.wordsToReplace.Add("&phi;", "φ");
            this.wordsToReplace.Add("&chi;", "χ");
            this.wordsToReplace.Add("&psi;", "ψ");
            this.wordsToReplace.Add("&omega;", "ω");
            this.wordsToReplace.Add("&thetasym;", "ϑ");
            this.wordsToReplace.Add("&upsih;", "ϒ");
            this.wordsToReplace.Add("&piv;", "ϖ");
            this.wordsToReplace.Add("&OElig;", "Œ");
            this.wordsToReplace.Add("&oelig;", "œ");
            this.wordsToReplace.Add("&Scaron;", "Š");
            this.wordsToReplace.Add("&scaron;", "š");
            this.wordsToReplace.Add("&Yuml;", "Ÿ");
            this.wordsToReplace.Add("&fnof;", "ƒ");
            this.wordsToReplace.Add("&circ;", "ˆ");
            this.wordsToReplace.Add("&tilde;", "˜˜˜˜˜˜~");
            this.wordsToReplace.Add("&ndash;", "–");
            this.wordsToReplace.Add("&mdash;", "—");
            this.wordsToReplace.Add("&lsquo;", "‘");
            this.wordsToReplace.Add("&rsquo;", "’");
            this.wordsToReplace.Add("&sbquo;", "‚");
            this.wordsToReplace.Add("&ldquo;", "“");
            this.wordsToReplace.Add("&rdquo;", "”");
            this.wordsToReplace.Add("&bdquo;", "„");
            this.wordsToReplace.Add("&dagger;", "†");
            this.wordsToReplace.Add("&Dagger;", "‡");
            this.wordsToReplace.Add("&bull;", "•");
            this.wordsToReplace.Add("&hellip;", "…");
            this.wordsToReplace.Add("&permil;", "‰");
            this.wordsToReplace.Add("&prime;", "′");
            this.wordsToReplace.Add("&Prime;", "″");
            this.wordsToReplace.Add("&lsaquo;", "‹");
            this.wordsToReplace.Add("&rsaquo;", "›");
            this.wordsToReplace.Add("&oline;", "‾");
            this.wordsToReplace.Add("&euro;", "€");
            this.wordsToReplace.Add("&trade;", "™");
            this.wordsToReplace.Add("&larr;", "←");
            this.wordsToReplace.Add("&uarr;", "↑");
            this.wordsToReplace.Add("&rarr;", "→");
            this.wordsToReplace.Add("&darr;", "↓");
            this.wordsToReplace.Add("&harr;", "↔");
            this.wordsToReplace.Add("&crarr;", "↵");
            this.wordsToReplace.Add("&lceil;", "⌈");
            this.wordsToReplace.Add("&rceil;", "⌉");
            this.wordsToReplace.Add("&lfloor;", "⌊");
            this.wordsToReplace.Add("&rfloor;", "⌋");
            this.wordsToReplace.Add("&loz;", "◊");
            this.wordsToReplace.Add("&spades;", "♠");
            this.wordsToReplace.Add("&clubs;", "♣");
            this.wordsToReplace.Add("&hearts;", "♥");
            this.wordsToReplace.Add("&diams;", "♦");
            //SPECIAL ONES INSERTED BY IRIS
            this.wordsToReplace.Add("<i>", "");
            this.wordsToReplace.Add("</i>", "");
            // The tag keys map to an empty string, so replacing them removes the italic and bold
            // markup while keeping the text between the tags.
            this.wordsToReplace.Add("<b>", "");
            this.wordsToReplace.Add("</b>", "");
    }
}
}
