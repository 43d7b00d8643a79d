/*
 * Holds one word's text, its computed font size and its left pixel position for a buffered output
 * line.
 */
namespace Welsavex.PdfHandler
{
    public struct WordDetails
    {
        public string _word;
        public float _fontSize;
        public int _left;

        public WordDetails(string word, float fontSize, int left)
        {
            _word = word;
            _fontSize = fontSize;
            _left = left;
        }
    }
}
