/*
 * Contract for building a PDF file page by page from images, word collections, or both.
 */
namespace Welsavex.Shared.Definitions.Interfaces
{
    public interface IPdfWriter
    {
        void CreateDocument(string outputFilePath);
        void AddPage(string imageFile);
        void AddPage(IWords words);
        void AddPage(string imageFile, IWords words);
        void CloseDocument();
        bool Debug { get; set; }
    }
}
