using System.Collections.Generic;

namespace iris14
{
    /// <summary>
    /// One "L" element of the layout XML: its box in pixels and its words.
    /// </summary>
    class LineInfo
    {
        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public List<WordInfo> Words { get; set; }
    }
}
