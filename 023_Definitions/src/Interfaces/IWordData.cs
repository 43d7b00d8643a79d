/*
 * One recognized word built from characters added one at a time, reporting its text, size and
 * position.
 */
using Definitions.Structs;

namespace Definitions.Interfaces
{
    public interface IWordData
    {
        void Add(CharacterData characterData);
        string GetWord();
        int GetWidth();
        int GetHeight();
        int Left();
        int Bottom();
        float AverageCharacterWidth { get; }
        float AverageCharacterHeight { get; }
    }
}
