/*
 * Keeps a page's words in order on top of CollectionBase, with one shared cursor. GetFirst,
 * GetNext, the indexer and the index-less GetHeight and GetWidth all move or read that cursor.
 * Call GetFirst before GetNext, since GetNext only increments the cursor and a step past the end
 * throws. Entries are cast to WordData, so other IWordData types fail on read.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Welsavex.Shared.Definitions.Interfaces;

namespace Welsavex.PdfHandler
{
    [Serializable()]
    public class Words : CollectionBase, IWords
    {
        int _currentWordIndex;

        public Words()
        {
            _currentWordIndex = 0;

        }
        public virtual void Add(IWordData wordData)
        {
            List.Add(wordData);
        }

        public IWordData GetFirst()
        {
            _currentWordIndex = 0;
            return (WordData)List[_currentWordIndex];
        }
        public IWordData GetNext()
        {
            _currentWordIndex++;
            return (WordData)List[_currentWordIndex];
        }

        public virtual IWordData this[int index]
        {
            get
            {
                WordData rtnWord = null;
                // The cursor moves even when the index is out of range; the indexer then returns
                // null, and a later index-less GetHeight or GetWidth throws.
                _currentWordIndex = index;
                if (_currentWordIndex < List.Count)
                {
                    rtnWord = (WordData)List[_currentWordIndex];
                }
                return rtnWord;
            }
        }

        public int GetHeight(int index)
        {
            // Out-of-range indexes, negatives included, give 0 instead of throwing.
            if ( (index > -1) && (index < List.Count) )
            {
                return ((WordData)List[index]).GetHeight();
            }
            else
            {
                return 0;
            }
        }
        public int GetWidth(int index)
        {
            if ((index > -1) && (index < List.Count))
            {
                return ((WordData)List[index]).GetWidth();
            }
            else
            {
                return 0;
            }
        }
        public int GetHeight()
        {
            return ((WordData)List[_currentWordIndex]).GetHeight();
        }
        public int GetWidth()
        {
            return ((WordData)List[_currentWordIndex]).GetWidth();
        }
        int IWords.Capacity { get => Capacity; set => Capacity = value; }
    }
}
