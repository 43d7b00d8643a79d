/*
 * Builds a PDF from pages given as an image, recognized words, or both.
 */
namespace Definitions.Interfaces
{
    public interface IPdfWriter
    {
        void CreateDocument(string outputFilePath);
        void AddPage(string imageFile);
        void AddPage(IWords words);
        void AddPage(string imageFile, IWords words);

        void CloseDocument();

    }
}
