/*
 * Declares the contracts for a PDF document and, in the nested Document namespace, for its
 * metadata and security parts. IPdfDocument is a set of read/write properties that PdfDocument
 * implements. ISecurity adds AllowAll and SetPermissions, which Security implements. Compression
 * is taken from the outer Welsavex.Pdf namespace, while the other part types come from
 * Welsavex.Pdf.Document.
 */
using System;

namespace Welsavex.Pdf
{
    public interface IPdfDocument
    {
        int PageCount { get; set; }
        bool IsImageOnly { get; set; }
        String SourceFilePath { get; set; }
        Document.MetaData MetaData { get; set; }
        Document.Security Security { get; set; }
        Document.StandardsCompliance StandardsCompliance { get; set; }
        Compression Compression { get; set; }
        Document.Stamp Stamp { get; set; }
        Document.Options Options { get; set; }
    }

    namespace Document
    {
        /// <summary>
        /// Lists the same three properties that MetaData exposes, but MetaData does not declare
        /// this interface, so a MetaData cannot be used where an IMetaData is expected.
        /// </summary>
        public interface IMetaData
        {
            Metadata.Custom Custom { get; set; }
            Metadata.Info Info { get; set; }
            Metadata.Xmp Xmp { get; set; }
        }

        public interface ISecurity
        {
            int EncryptionStrength { get; set; }
            String UserPassword { get; set; }
            String OwnerPassword { get; set; }
            bool ModifyContents { get; set; }
            bool Printing { get; set; }
            bool Copy { get; set; }
            bool ModifyAnnotations { get; set; }
            bool FillIn { get; set; }
            bool ScreenReaders { get; set; }
            bool Assembly { get; set; }
            bool DegradedPrinting { get; set; }

            void AllowAll();
            /// <summary>
            /// In Security, this resets every flag before applying the mask.
            /// </summary>
            void SetPermissions(int value);
        }
    }
}
