/*
 * Document options type; it declares no fields and only an empty constructor.
 */
namespace Welsavex.Pdf.Document
{
    public class Options
    {
        public Options()
        {
        }
    }
}
