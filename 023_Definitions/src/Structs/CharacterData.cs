/*
 * Pairs one recognized character with its bounding box; both are set only by the constructor and
 * exposed through read-only properties, so a value cannot change afterwards, and a default
 * instance holds '\0' and a default box.
 */
namespace Definitions.Structs
{
    public struct CharacterData
    {
#region Private member variables
        private char _character;
	private BBoxData _bBox;
#endregion

#region Public member properties
        public char Character
        {
            get { return this._character; }
        }

        public BBoxData Bbox
        {
            get { return _bBox; }
        }
#endregion

        public CharacterData(char character, BBoxData bBoxData)
        {
            _character = character;
            _bBox = bBoxData;
        }


    }
}
