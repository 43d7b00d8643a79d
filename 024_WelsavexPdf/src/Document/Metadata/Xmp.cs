/*
 * XMP metadata kept as an XmlDocument, which it extends without adding members.
 */
using System.Xml;

namespace Welsavex.Pdf.Document.Metadata
{
    public class Xmp : XmlDocument
    {
         public Xmp()
        {
        }
    }
}
