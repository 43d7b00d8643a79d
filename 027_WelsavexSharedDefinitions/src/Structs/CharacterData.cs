/*
 * Read-only pair of one recognized character and its bounding box, set only through the
 * constructor. A default-constructed value holds '\0' and a default BBoxData.
 */
namespace Welsavex.Shared.Definitions.Structs
{
    public struct CharacterData
    {
        private char _character;
        public char Character
        {
            get
            {
                return _character;
            }
        }

        private BBoxData _bBox;
        public BBoxData Bbox
        {
            get
            {
                return _bBox;
            }
        }

        public CharacterData(char character, BBoxData bBoxData)
        {
            _character = character;
            _bBox = bBoxData;
        }
    }
}
