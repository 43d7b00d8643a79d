namespace Welsavex.Pdf.Document
{
    /// <summary>
    /// Stamp type; it declares no fields and only an empty constructor.
    /// </summary>
    public class Stamp
    {
        public Stamp()
        {
        }
    }
}
