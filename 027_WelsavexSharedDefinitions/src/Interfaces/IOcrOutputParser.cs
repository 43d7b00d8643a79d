/*
 * Contract for loading a file into a word collection exposed as Words.
 */
namespace Welsavex.Shared.Definitions.Interfaces
{
    public interface IOcrOutputParser
    {
        void LoadFile(string filePath);
        IWords Words { get; }
    }
}
