namespace Welsavex.Pdf.Document.Metadata
{
    /// <summary>
    /// The standard Info dictionary fields of a document, as text.
    /// </summary>
    public class Info
    {
        public string Author { get; set; }
        public string CreationDate { get; set; }
        public string Creator { get; set; }
        public string Keywords { get; set; }
        public string ModDate { get; set; }
        public string Producer { get; set; }
        public string Subject { get; set; }
        public string Title { get; set; }
        public string Trapped { get; set; }
    }
}
