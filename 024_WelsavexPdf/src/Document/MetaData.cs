/*
 * Groups a document's custom name/value pairs, Info and XMP metadata in one object. The
 * constructor sets nothing, so each part stays null until it is assigned.
 */
using Welsavex.Pdf.Document.Metadata;
namespace Welsavex.Pdf.Document
{
	public class MetaData
	{
		private Custom custom;
		private Info info;
		private Xmp _xmp;

		public MetaData() { }

		public Custom Custom
		{
			get { return custom; }
			set { custom = value; }
		}

		public Info Info
		{
			get { return info; }
			set { info = value; }
		}

		public Xmp Xmp
		{
			get { return _xmp; }
			set { _xmp = value; }
		}
	}
}
