/*
 * Contract for one recognized word, built by adding characters, that reports its text, size,
 * average character size and position.
 */
using Welsavex.Shared.Definitions.Structs;

namespace Welsavex.Shared.Definitions.Interfaces
{
    public interface IWordData
    {
        void Add(CharacterData characterData);

        string GetWord();

        int GetWidth();

        int GetHeight();

        float AverageCharacterWidth { get; }

        float AverageCharacterHeight { get; }

        int Left();

        int Bottom();
    }
}
