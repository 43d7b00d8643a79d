/*
 * Builds a text document by appending page files between create and close.
 */
namespace Definitions.Interfaces
{
    public interface ITextFileWriter
    {
        void CreateDocument(string outputFilePath);
        void AddPage(string pageFilePath);
        void CloseDocument();
    }
}
