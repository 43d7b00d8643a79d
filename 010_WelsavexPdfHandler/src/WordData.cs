/*
 * Collects the characters of one recognized word, with their bounding boxes, and keeps running
 * figures as each character is added. These figures are a moving average of character width,
 * height and bottom edge, plus the tallest character height. Add is the only way in, so these
 * figures always cover the whole list. GetWord, GetWidth, Left, GetHeight and Bottom then read the
 * word's text and box from that state. GetWidth and Left need at least one character.
 */
using System.Collections.Generic;
using Welsavex.Shared.Definitions.Structs;
using Welsavex.Shared.Definitions.Interfaces;

namespace Welsavex.PdfHandler
{
    public class WordData : IWordData
    {
        List<CharacterData> _characterList;
        int _wordHeight;
        float _averageCharacterWidth;
        float _averageCharacterHeight;
        float _averageCharacterBottom;

        public WordData()
        {
            _wordHeight = 0;
            _averageCharacterWidth = 0;
            _averageCharacterHeight = 0;
            _averageCharacterBottom = 0;

            _characterList = new List<CharacterData>();
        }

        public List<CharacterData> CharacterList
        {
            get
            {
                return _characterList;
            }
        }
        public float AverageCharacterWidth
        {
            get
            {
                return _averageCharacterWidth;
            }
        }
        public float AverageCharacterHeight
        {
            get
            {
                return _averageCharacterHeight;
            }
        }

        public void Add(CharacterData characterData)
        {
            _characterList.Add(characterData);
            CalculateCharacterDimensionMovingAverages(characterData);
            UpdateWordHeight(characterData);
        }

        private void UpdateWordHeight(CharacterData characterData)
        {
            if ((characterData.Bbox.Y1 - characterData.Bbox.Y0) > _wordHeight)
            {
                _wordHeight = (characterData.Bbox.Y1 - characterData.Bbox.Y0);
            }
        }
        private void CalculateCharacterDimensionMovingAverages(CharacterData characterData)
        {
            int charWidth = characterData.Bbox.X1 - characterData.Bbox.X0;
            int charHeight = characterData.Bbox.Y1 - characterData.Bbox.Y0;
            // Y1 is taken as the bottom edge, since heights are computed as Y1 - Y0, so Y grows
            // downward as in image coordinates.
            int charBottom = characterData.Bbox.Y1;

            // Incremental mean: the list count already includes the new character, so with heights
            // 10 then 14 the average goes 0+(10-0)/1=10, then 10+(14-10)/2=12.
            _averageCharacterWidth += (charWidth - _averageCharacterWidth) / _characterList.Count;
            _averageCharacterHeight += (charHeight - _averageCharacterHeight) / _characterList.Count;
            _averageCharacterBottom += (charBottom - _averageCharacterBottom) / _characterList.Count;
        }

        public string GetWord()
        {
            string rtnString = string.Empty;
            foreach (CharacterData cData in _characterList)
            {
                rtnString = rtnString + cData.Character;
            }
            return rtnString;
        }
        public int GetWidth()
        {
            // Spans from the first character's left edge to the last character's right edge, so it
            // assumes characters were added left to right; an empty word throws here.
            return _characterList[_characterList.Count - 1].Bbox.X1 - _characterList[0].Bbox.X0;
        }
        public int GetHeight()
        {
            return _wordHeight;
        }
        public int Left()
        {
            return _characterList[0].Bbox.X0;
        }
        public int Bottom()
        {
            return (int) _averageCharacterBottom;
        }
    }
}
