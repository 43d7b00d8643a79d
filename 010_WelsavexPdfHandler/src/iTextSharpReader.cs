/*
 * Opens a PDF with iTextSharp and copies its page count, permission flags and document-information
 * entries into the program's own document model. LoadFile is the entry point. GetInfo walks the
 * reader's info dictionary and hands each entry to SetInfoFieldFromDictionaryEntry, which fills
 * the matching Info field.
 */
using System.Collections.Generic;

using iTextSharp.text.pdf;
using Welsavex.Pdf;
using Welsavex.Pdf.Document;
using Welsavex.Pdf.Document.Metadata;

namespace Welsavex.PdfHandler
{
    public static class iTextSharpReader
    {
        public static IPdfDocument LoadFile(string sourceFilePath)
        {
            IPdfDocument document = new Welsavex.Pdf.Document.PdfDocument(sourceFilePath);

            // The reader does the parsing; the model built above only receives the path and the
            // values copied below.
            PdfReader pdfReader = new PdfReader(sourceFilePath);

            document.PageCount = pdfReader.NumberOfPages;
            document.Security = new Security(pdfReader.Permissions);
            document.MetaData = new MetaData();
            document.MetaData.Info = GetInfo(pdfReader);

            return document;
        }

        private static Info GetInfo(PdfReader pdfReader)
        {
            Info info = new Info();

            foreach (KeyValuePair<string, string> dictionaryEntry in pdfReader.Info)
            {
                // Info is passed by ref so each assignment lands on this local even if Info is a
                // value type.
                SetInfoFieldFromDictionaryEntry(ref info, dictionaryEntry);
            }

            return info;
        }

        private static void SetInfoFieldFromDictionaryEntry(ref Info info, KeyValuePair<string, string> dictionaryEntry)
        {
            // Keys are matched exactly and case-sensitively; any other key is ignored, and a field
            // whose key is absent keeps Info's default.
            if (dictionaryEntry.Key.Equals("Author"))
            {
                info.Author = dictionaryEntry.Value.ToString();
            }
            else if (dictionaryEntry.Key.Equals("CreationDate"))
            {
                info.CreationDate = dictionaryEntry.Value.ToString();
            }
            else if (dictionaryEntry.Key.Equals("Creator"))
            {
                info.Creator = dictionaryEntry.Value.ToString();
            }
            else if (dictionaryEntry.Key.Equals("Keywords"))
            {
                info.Keywords = dictionaryEntry.Value.ToString();
            }
            else if (dictionaryEntry.Key.Equals("ModDate"))
            {
                info.ModDate = dictionaryEntry.Value.ToString();
            }
            else if (dictionaryEntry.Key.Equals("Producer"))
            {
                info.Producer = dictionaryEntry.Value.ToString();
            }
            else if (dictionaryEntry.Key.Equals("Subject"))
            {
                info.Subject = dictionaryEntry.Value.ToString();
            }
            else if (dictionaryEntry.Key.Equals("Title"))
            {
                info.Title = dictionaryEntry.Value.ToString();
            }
            else if (dictionaryEntry.Key.Equals("Trapped"))
            {
                info.Trapped = dictionaryEntry.Value.ToString();
            }
        }

    }
}
