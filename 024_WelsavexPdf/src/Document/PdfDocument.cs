/*
 * Implements IPdfDocument as a plain container: a source file path plus the metadata, security,
 * options, standards-compliance, compression and stamp objects, each behind a get/set property
 * with no checks. The one-argument constructor sets only the path, leaving every other object
 * null, PageCount 0 and IsImageOnly false. The long constructor assigns each object through its
 * setter. Nothing here opens the file or derives any value from it.
 */
using System;

namespace Welsavex.Pdf.Document
{
    public class PdfDocument : IPdfDocument
    {
        private bool _isImageOnly;
        private int _pageCount;
        private string _sourceFilePath;
        private MetaData _metaData;
        private Security _security;
        private Options _options;
        private Stamp _stamp;
        private Compression _compression;
        private StandardsCompliance _standardsCompliance;

        public PdfDocument(String filePath)
        {
            SourceFilePath = filePath;
        }

        /// <summary>
        /// Arguments are stored as given, so any of them may be null. The order of assignment has
        /// no effect, since every setter only stores its value.
        /// </summary>
        public PdfDocument(String filePath, MetaData metadata, Security security, Options options,
            StandardsCompliance standardsCompliance, Compression compression, Stamp stamp)
        {
            StandardsCompliance = standardsCompliance;
            Compression = compression;
            Stamp = stamp;
            Options = options;
            Security = security;
            MetaData = metadata;
            SourceFilePath = filePath;
        }

        /// <summary>
        /// Starts at 0 and is not counted from the file; it holds only what a caller sets.
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set { _pageCount = value; }
        }

        /// <summary>
        /// Starts false and is never computed here.
        /// </summary>
        public bool IsImageOnly
        {
            get { return _isImageOnly; }
            set { _isImageOnly = value; }
        }

        public string SourceFilePath
        {
            get { return _sourceFilePath; }
            set { _sourceFilePath = value; }
        }

        public MetaData MetaData
        {
            get { return _metaData; }
            set { _metaData = value; }
        }

        public Security Security
        {
            get { return _security; }
            set { _security = value; }
        }

        public StandardsCompliance StandardsCompliance
        {
            get { return _standardsCompliance; }
            set { _standardsCompliance = value; }
        }

        public Compression Compression
        {
            get { return _compression; }
            set { _compression = value; }
        }

        public Stamp Stamp
        {
            get { return _stamp; }
            set { _stamp = value; }
        }

        public Options Options
        {
            get { return _options; }
            set { _options = value; }
        }
    }
}
