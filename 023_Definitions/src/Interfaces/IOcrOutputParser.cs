/*
 * Loads an OCR output file and exposes the words parsed from it.
 */
namespace Definitions.Interfaces
{
    public interface IOcrOutputParser
    {
        IWords Words { get; }
        void LoadFile(string filePath);
    }
}
