namespace iTextSharpPdfHandler
{
    using Definitions.Interfaces;
    using System;
    
    /// <summary>
    /// A collection of word data.
    /// </summary>
    [Serializable]
    public class Words : System.Collections.CollectionBase, IWords
    {
        #region Private Member Variables

        /// <summary>
        /// Cursor shared by GetFirst, GetNext, the indexer and the no-argument GetHeight and
        /// GetWidth.
        /// </summary>
        private int _currentWordIndex;

        #endregion

        #region Constructors
        public Words()
        {
            _currentWordIndex = 0;
        }
        #endregion

        #region Public Methods
        public virtual void Add(IWordData wordData)
        {
            this.List.Add(wordData);
        }

        public IWordData GetFirst()
        {
            _currentWordIndex = 0;
            // Throws on an empty collection, and the cast fails for IWordData items that are not
            // WordData.
            return (WordData)this.List[_currentWordIndex];
        }

        public IWordData GetNext()
        {
            // Moving past the last word throws ArgumentOutOfRangeException, so callers must check
            // Count.
            _currentWordIndex++;
            return (WordData)this.List[_currentWordIndex];
        }

        public virtual IWordData this[int index]
        {
            get
            {
                WordData wordData = null;

                // The cursor moves even when the index is out of range, and a later GetHeight() or
                // GetWidth() then throws.
                _currentWordIndex = index;
                if (_currentWordIndex < List.Count)
                {
                    wordData = (WordData)List[_currentWordIndex];
                }

                return wordData;
            }
        }

        public int GetHeight(int index)
        {
            // Out-of-range indexes return 0 instead of throwing.
            if (index > -1 && index < List.Count)
            {
                return ((WordData)this.List[index]).GetHeight();
            }
            else
            {
                return 0;
            }
        }

        public int GetWidth(int index)
        {
            if (index > -1 && index < List.Count)
            {
                return ((WordData)this.List[index]).GetWidth();
            }
            else
            {
                return 0;
            }
        }

        public int GetHeight()
        {
            return ((WordData)this.List[_currentWordIndex]).GetHeight();
        }

        public int GetWidth()
        {
            return ((WordData)this.List[_currentWordIndex]).GetWidth();
        }

        int IWords.Capacity { get => this.Capacity; set => this.Capacity = value; }
        #endregion
    }
}
