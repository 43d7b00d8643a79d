using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;

namespace PdfDocument.Metadata
{
	/// <summary>
	/// Representation of XML Metadata (XMP)
	/// </summary>
	public class Xmp : XmlDocument
	{
	}
}
