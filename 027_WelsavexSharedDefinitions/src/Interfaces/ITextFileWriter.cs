/*
 * Contract for building one text document from per-page files.
 */
namespace Welsavex.Shared.Definitions.Interfaces
{
    public interface ITextFileWriter
    {
        void CreateDocument(string outputFilePath);
        void AddPage(string pageFilePath);
        void CloseDocument();
        bool Debug { get; set; }
    }
}
