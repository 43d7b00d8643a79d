// Stand-in for the iDRS SDK's formatting module (IDRSNET.Format, IDRSNET.Format.PDF): Format2 collects the
// recognised pages (layout XML + page image) and writes PDF (page image with an invisible text layer, through
// iTextSharp.LGPLv2.Core), docx, rtf, csv, SpreadsheetML, htm and txt from the layout.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

namespace IDRSNET.Format
{
    internal class FormatPage
    {
        public int Resolution, Width, Height;
        public List<Box> Lines = new List<Box>();
        public byte[] Image;

        public IEnumerable<string> LineTexts { get { return Lines.Select(l => string.Join(" ", l.Words.Select(w => w.Text))); } }
    }

    public class Format2 : IDisposable
    {
        List<FormatPage> pages = new List<FormatPage>();

        /// <summary>Adds a page from the layout XML that Export wrote and the page image saved with it.</summary>
        public void AddPage(string layoutFile, string imageFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(layoutFile);
            XmlElement root = doc.DocumentElement;
            FormatPage p = new FormatPage { Resolution = int.Parse(root.GetAttribute("resolution")), Width = int.Parse(root.GetAttribute("width")), Height = int.Parse(root.GetAttribute("height")), Image = File.ReadAllBytes(imageFile) };
            foreach (XmlElement l in root.GetElementsByTagName("L"))
            {
                Box line = ReadBox(l);
                foreach (XmlElement w in l.GetElementsByTagName("W"))
                {
                    Box word = ReadBox(w);
                    foreach (XmlElement s in w.GetElementsByTagName("S")) word.Text += s.InnerText;
                    line.Words.Add(word);
                }
                p.Lines.Add(line);
            }
            pages.Add(p);
        }

        static Box ReadBox(XmlElement e)
        {
            XmlElement b = (XmlElement)e.FirstChild;
            return new Box { X = int.Parse(b.GetAttribute("x")), Y = int.Parse(b.GetAttribute("y")), W = int.Parse(b.GetAttribute("w")), H = int.Parse(b.GetAttribute("h")) };
        }

        public int GetPageCount() { return pages.Count; }

        /// <summary>Writes the pages in the format the parameters name; with no pages nothing is written.</summary>
        public void Format(string file, OutputParameters parameters, PageCollection pageCollection)
        {
            if (pages.Count > 0) parameters.Write(file, pages);
        }

        public void Dispose() { pages.Clear(); }
    }

    public abstract class OutputParameters
    {
        public enum eLayoutType { rtMatrix, rtLinearCopy }
        public enum eColumnMode { cmBasic }

        protected bool mergeLines;
        public void SetColumnMode(eColumnMode mode) { }
        public void SetMergeLinesIntoParagraphs(bool merge) { mergeLines = merge; }
        public void SetAddImageAsPageBackground(bool add) { }
        public void SetIncludeGraphics(bool include) { }

        internal abstract void Write(string file, List<FormatPage> pages);

        /// <summary>The paragraphs of a page: one per line, or the page's lines merged into one.</summary>
        internal IEnumerable<string> Paragraphs(FormatPage p)
        {
            return mergeLines ? new[] { string.Join(" ", p.LineTexts) } : p.LineTexts;
        }
    }

    public class TextOutputParameters : OutputParameters
    {
        public enum eTextFormat { tfLinearCopy }
        public TextOutputParameters(eTextFormat format) { }

        internal override void Write(string file, List<FormatPage> pages)
        {
            File.WriteAllText(file, string.Join("\f", pages.Select(p => string.Join(Environment.NewLine, p.LineTexts) + Environment.NewLine)));
        }
    }

    public class RTFOutputParameters : OutputParameters
    {
        public RTFOutputParameters(eLayoutType layout) { }

        internal override void Write(string file, List<FormatPage> pages)
        {
            StringBuilder sb = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs22 ");
            foreach (FormatPage p in pages)
            {
                if (p != pages[0]) sb.Append(@"\page ");
                foreach (string para in Paragraphs(p))
                {
                    foreach (char c in para)
                        sb.Append(c == '\\' || c == '{' || c == '}' ? "\\" + c : c > 127 ? @"\u" + (short)c + "?" : c.ToString());
                    sb.Append("\\par\r\n");
                }
            }
            File.WriteAllText(file, sb.Append("}").ToString(), Encoding.ASCII);
        }
    }

    public class DocXOutputParameters : OutputParameters
    {
        public DocXOutputParameters(eLayoutType layout) { }

        internal override void Write(string file, List<FormatPage> pages)
        {
            const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
            using (ZipArchive zip = new ZipArchive(new FileStream(file, FileMode.Create), ZipArchiveMode.Create))
            {
                Entry(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                Entry(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                using (XmlWriter x = XmlWriter.Create(zip.CreateEntry("word/document.xml").Open()))
                {
                    x.WriteStartElement("w", "document", W);
                    x.WriteStartElement("w", "body", W);
                    foreach (FormatPage p in pages)
                    {
                        if (p != pages[0]) x.WriteRaw("<w:p><w:r><w:br w:type=\"page\"/></w:r></w:p>");
                        foreach (string para in Paragraphs(p))
                        {
                            x.WriteStartElement("w", "p", W); x.WriteStartElement("w", "r", W);
                            x.WriteElementString("w", "t", W, para);
                            x.WriteEndElement(); x.WriteEndElement();
                        }
                    }
                }
            }
        }

        static void Entry(ZipArchive zip, string name, string text)
        {
            using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open())) w.Write(text);
        }
    }

    public class CSVOutputParameters : OutputParameters
    {
        internal override void Write(string file, List<FormatPage> pages)
        {
            File.WriteAllLines(file, pages.SelectMany(p => p.Lines).Select(l => string.Join(",", l.Words.Select(w => "\"" + w.Text.Replace("\"", "\"\"") + "\""))));
        }
    }

    public class SpreadsheetMLOutputParameters : OutputParameters
    {
        public SpreadsheetMLOutputParameters(eLayoutType layout) { }

        internal override void Write(string file, List<FormatPage> pages)
        {
            const string S = "urn:schemas-microsoft-com:office:spreadsheet";
            using (XmlWriter x = XmlWriter.Create(file))
            {
                x.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                x.WriteStartElement("Workbook", S);
                for (int i = 0; i < pages.Count; i++)
                {
                    x.WriteStartElement("Worksheet", S);
                    x.WriteAttributeString("ss", "Name", S, "Page " + (i + 1));
                    x.WriteStartElement("Table", S);
                    foreach (Box l in pages[i].Lines)
                    {
                        x.WriteStartElement("Row", S);
                        foreach (Box w in l.Words)
                        {
                            x.WriteStartElement("Cell", S); x.WriteStartElement("Data", S);
                            x.WriteAttributeString("ss", "Type", S, "String");
                            x.WriteString(w.Text);
                            x.WriteEndElement(); x.WriteEndElement();
                        }
                        x.WriteEndElement();
                    }
                    x.WriteEndElement(); x.WriteEndElement();
                }
            }
        }
    }

    public class HTMLOutputParameters : OutputParameters
    {
        public HTMLOutputParameters(eLayoutType layout) { }

        internal override void Write(string file, List<FormatPage> pages)
        {
            File.WriteAllText(file, "<html><head><meta charset=\"utf-8\"></head><body>" + string.Join("<hr>", pages.Select(p => string.Concat(Paragraphs(p).Select(t => "<p>" + WebUtility.HtmlEncode(t) + "</p>")))) + "</body></html>");
        }
    }
}
