using iTextSharp.text.pdf;
using Security = PdfDocument.Security;
using System;
using System.Collections;

namespace iTextSharpPdfHandler
{
    public static class iTextSharpReader
    {
        public static PdfDocument.IPdfDocument LoadFile(string sourceFilePath)
        {
            var pdfDocument = new PdfDocument.PdfDocument(sourceFilePath);
            // The reader opens the file itself and may throw on a missing or unreadable PDF; it is
            // not closed here.
            PdfReader pdfReader = new PdfReader(sourceFilePath);
            pdfDocument.PageCount = pdfReader.NumberOfPages;
            // Permissions is the permission bit field from the file's encryption settings.
            pdfDocument.Security = new Security(pdfReader.Permissions);
            pdfDocument.MetaData = new PdfDocument.MetaData();
            pdfDocument.MetaData.Info = GetInfo(pdfReader);
            return pdfDocument;
        }

        private static PdfDocument.Metadata.Info GetInfo(PdfReader pdfReader) {
            var meta = new PdfDocument.Metadata.Info();
            // Info holds only the entries present in the file; missing keys leave the matching
            // fields at their defaults.
            foreach (DictionaryEntry dictionaryEntry in pdfReader.Info) {
                SetInfoFieldFromDictionaryEntry(ref meta, dictionaryEntry);
            }
            return meta;
        }

        private static void SetInfoFieldFromDictionaryEntry(ref PdfDocument.Metadata.Info info, DictionaryEntry dictionaryEntry) {
            // Keys are compared exactly, case included; unrecognised keys are ignored.
            if (object.Equals(dictionaryEntry.Key, "Author")) {
                info.Author = dictionaryEntry.Value.ToString();
            } else if (object.Equals(dictionaryEntry.Key, "CreationDate")) {
                // Dates are copied as raw strings and are not parsed.
                info.CreationDate = dictionaryEntry.Value.ToString();
            } else if (object.Equals(dictionaryEntry.Key, "Creator")) {
                info.Creator = dictionaryEntry.Value.ToString();
            } else if (object.Equals(dictionaryEntry.Key, "Keywords")) {
                info.Keywords = dictionaryEntry.Value.ToString();
            } else if (object.Equals(dictionaryEntry.Key, "ModDate")) {
                info.ModDate = dictionaryEntry.Value.ToString();
            } else if (object.Equals(dictionaryEntry.Key, "Producer")) {
                info.Producer = dictionaryEntry.Value.ToString();
            } else if (object.Equals(dictionaryEntry.Key, "Subject")) {
                info.Subject = dictionaryEntry.Value.ToString();
            } else if (object.Equals(dictionaryEntry.Key, "Title")) {
                info.Title = dictionaryEntry.Value.ToString();
            } else if (object.Equals(dictionaryEntry.Key, "Trapped")) {
                info.Trapped = dictionaryEntry.Value.ToString();
            }
        }
    }
}
