/*
 * Ordered word collection with index and cursor access (GetFirst, GetNext), plus per-word and
 * overall sizes. Because GetEnumerator is present, foreach works on it even though IEnumerable is
 * not declared.
 */
using System.Collections.Generic;
using System.Collections;

namespace Welsavex.Shared.Definitions.Interfaces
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
