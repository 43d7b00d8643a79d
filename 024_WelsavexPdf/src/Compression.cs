namespace Welsavex.Pdf
{
	 /// <summary>
	 /// Placeholder with no state; it sits in Welsavex.Pdf rather than Welsavex.Pdf.Document.
	 /// </summary>
	 public class Compression
    {

        public Compression()
        {
        }

    }
}
