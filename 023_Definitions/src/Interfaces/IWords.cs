/*
 * An ordered collection of word data with indexed access, cursor-style access through GetFirst and
 * GetNext, per-word and overall sizes, removal, clearing and capacity.
 */
using System.Collections;

namespace Definitions.Interfaces
{
    public interface IWords
    {
        void Add(IWordData wordData);
        IWordData GetFirst();
        IWordData GetNext();
        IWordData this[int index] { get; }
        int GetHeight(int index);
        int GetWidth(int index);
        int GetHeight();
        int GetWidth();
        void Clear();
        void RemoveAt(int index);
        IEnumerator GetEnumerator();

        int Capacity { get; set; }

        int Count { get; }
    }
}
