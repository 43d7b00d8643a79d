using System.Collections.Generic;
using Definitions.Interfaces;
using Definitions.Structs;

namespace iTextSharpPdfHandler
{
    /// <summary>
    /// Class that describes the data of a single word.
    /// </summary>
    public class WordData : IWordData
    {
        #region Private Member Variables

        /// <summary>
        /// Characters are kept in the order added; GetWidth, Left and Bottom assume the first and
        /// last entries are the word's ends.
        /// </summary>
        private List<CharacterData> _characterList;
        /// <summary>
        /// Height is the tallest character box, not the span from the highest top to the lowest
        /// bottom.
        /// </summary>
        private int _wordHeight;

        private float _averageCharacterWidth;
        private float _averageCharacterHeight;

        #endregion

        #region Constructors

        public WordData()
        {
            // By default assume the word a very small height: 0 pixels.
            _wordHeight = 0;

            // Set average character width and height to zero.
            _averageCharacterWidth = 0;
            _averageCharacterHeight = 0;

            // Create a list to store word characters.
            _characterList = new List<CharacterData>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Contains the list of characters that describe a word.
        /// </summary>
        public List<CharacterData> CharacterList
        {
            get
            {
                return _characterList;
            }
        }

        /// <summary>
        /// Average character width in pixels.
        /// </summary>
        public float AverageCharacterWidth
        {
            get
            {
                return _averageCharacterWidth;
            }
        }

        /// <summary>
        /// Average character height in pixels.
        /// </summary>
        public float AverageCharacterHeight
        {
            get
            {
                return _averageCharacterHeight;
            }
        }

        /// <summary>
        /// Adds a single character data to the word structure.
        /// </summary>
        /// <param name="characterData">Character data to add.</param>
        public void Add(CharacterData characterData)
        {
            _characterList.Add(characterData);
            // Adding to the list first matters: the moving average divides by the count that
            // already includes this character.
            CalculateCharacterDimensionMovingAverages(characterData);
            UpdateWordHeight(characterData);
        }

        private void UpdateWordHeight(CharacterData characterData)
        {
            // Only a taller character raises the height, so the value never shrinks.
            if (characterData.Bbox.Y1 - characterData.Bbox.Y0 > _wordHeight)
            {
                _wordHeight = characterData.Bbox.Y1 - characterData.Bbox.Y0;
            }
        }

        /// <summary>
        /// Calculates a moving average for character width and height.
        /// </summary>
        /// <param name="characterData">The character bounding box coordinates.</param>
        private void CalculateCharacterDimensionMovingAverages(CharacterData characterData)
        {
            int characterWidth = characterData.Bbox.X1 - characterData.Bbox.X0;
            int characterHeight = characterData.Bbox.Y1 - characterData.Bbox.Y0;

            // Running mean: with widths 10 then 20, the average goes 0 -> 10 -> 10 + (20 - 10) / 2
            // = 15.
            _averageCharacterWidth += (characterWidth - _averageCharacterWidth) / _characterList.Count;
            _averageCharacterHeight += (characterHeight - _averageCharacterHeight) / _characterList.Count;
        }

        /// <summary>
        /// Gets the word contained in this object.
        /// </summary>
        /// <returns></returns>
        public string GetWord()
        {
            string word = string.Empty;

            foreach (var characterData in _characterList)
            {
                // Repeated string concatenation costs time proportional to the square of the word
                // length, which stays small for single words.
                word += characterData.Character;
            }

            return word;
        }

        /// <summary>
        /// Gets the pixel width of the word.
        /// </summary>
        /// <returns></returns>
        public int GetWidth()
        {
            // Spans from the first character's left edge to the last character's right edge; an
            // empty word throws ArgumentOutOfRangeException.
            return _characterList[_characterList.Count - 1].Bbox.X1 - _characterList[0].Bbox.X0;
        }

        /// <summary>
        /// Gets the word height in pixels.
        /// </summary>
        /// <returns></returns>
        public int GetHeight()
        {
            return _wordHeight;
        }

        /// <summary>
        /// Gets the left-hand coordinate of a character in pixels. 
        /// </summary>
        /// <returns></returns>
        public int Left()
        {
            return _characterList[0].Bbox.X0;
        }

        /// <summary>
        /// Gets the bottom-hand coordinate of a character in pixels.
        /// </summary>
        /// <returns></returns>
        public int Bottom()
        {
            // Uses the first character's bottom edge only, which is the baseline used when placing
            // text.
            return _characterList[0].Bbox.Y1;
        }

        #endregion
    }
}
