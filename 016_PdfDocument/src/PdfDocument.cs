/*
 * Holds a PDF document's settings as stored values, with no behaviour of its own. PdfDocument
 * keeps a file path, a page count, an image-only flag and references to setting objects, and each
 * is read and written through a property with no checks. MetaData bundles the custom, info and XMP
 * parts in the same way. Stamp, Options and Compression carry no data of their own. Nothing
 * validates or copies values, so a caller and this document share any object the caller passes in.
 */
namespace PdfDocument
{
   /// <summary>
   /// This class is used to opertate on a PDF document
   /// </summary>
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

      /// <summary>
      /// Initilize the class with the pdf file name.
      /// </summary>
      /// <param name="filePath">string PDF file name and path</param>
      public PdfDocument( string filePath )
      {
         // Only the path is set here. Every setting reference stays null and the page count stays
         // zero until assigned, so a caller must set MetaData, Security and the rest before
         // reading through them.
         SourceFilePath = filePath;
      }

      /// <summary>
      /// Initilize the class with all settings
      /// </summary>
      /// <param name="filePath">filePath</param>
      /// <param name="metadata">Pdf docuement metadata</param>
      /// <param name="security">Pdf document security</param>
      /// <param name="options">Pdf display options</param>
      /// <param name="standardsCompliance">Standards compliance settings for the output pdf</param>
      /// <param name="compression">Where compression for content and images are turned on/off</param>
      /// <param name="stamp">Settings for stamping a pdf document</param>
      public PdfDocument( string filePath, MetaData metadata, Security security, Options options, StandardsCompliance standardsCompliance, Compression compression, Stamp stamp )
      {
         // Arguments are stored exactly as given, null included. The caller's objects are shared
         // rather than copied, so later changes to them show through this document.
         StandardsCompliance = standardsCompliance;
         Compression = compression;
         Stamp = stamp;
         Options = options;
         Security = security;
         MetaData = metadata;
         SourceFilePath = filePath;
      }

      /// <summary>
      /// The stored value is returned as is. Nothing here derives it from the file at
      /// SourceFilePath, and it is zero until assigned.
      /// </summary>
      public int PageCount
      {
         get
         {
            return _pageCount;
         }

         set
         {
            _pageCount = value;
         }
      }

      public bool IsImageOnly
      {
         get
         {
            return _isImageOnly;
         }

         set
         {
            _isImageOnly = value;
         }
      }

      /// <summary>
      /// Only the path string is kept. Nothing checks that the path is non-null or that the file
      /// exists.
      /// </summary>
      public string SourceFilePath
      {
         get
         {
            return _sourceFilePath;
         }

         set
         {
            _sourceFilePath = value;
         }
      }

      public MetaData MetaData
      {
         get
         {
            return _metaData;
         }

         set
         {
            _metaData = value;
         }
      }

      public Security Security
      {
         get
         {
            return _security;
         }

         set
         {
            _security = value;
         }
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

   /// <summary>
   /// All three parts start null because the constructor creates none of them. Callers must assign
   /// Custom, Info and Xmp before reading their contents.
   /// </summary>
   public class MetaData
   {
      private global::PdfDocument.Metadata.Custom custom;
      private global::PdfDocument.Metadata.Info info;
      private global::PdfDocument.Metadata.Xmp _xmp;

      public MetaData()
      {
      }

      public global::PdfDocument.Metadata.Custom Custom
      {
         get
         {
            return custom;
         }

         set
         {
            custom = value;
         }
      }

      public global::PdfDocument.Metadata.Info Info
      {
         get
         {
            return info;
         }

         set
         {
            info = value;
         }
      }

      public global::PdfDocument.Metadata.Xmp Xmp
      {
         get
         {
            return _xmp;
         }

         set
         {
            _xmp = value;
         }
      }
   }

   /// <summary>
   /// Stamp, Options and Compression hold no state. An instance only serves as the value of the
   /// matching PdfDocument property.
   /// </summary>
   public class Stamp
   {
      public Stamp()
      {
      }
   }

   public class Options
   {
      public Options()
      {
      }
   }

   public class Compression
   {
      public Compression()
      {
      }
   }
}
