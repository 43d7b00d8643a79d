namespace iris14
{
    /// <summary>
    /// One "W" element of the layout XML: its box in pixels and its text.
    /// </summary>
    class WordInfo
    {
        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public string Text { get; set; }
    }
}
