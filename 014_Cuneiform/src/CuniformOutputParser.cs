using System;
using System.Collections.Generic;
using System.IO;
using OcrDefinitions = Welsavex.Shared.Definitions.Interfaces;
using OcrStructs = Welsavex.Shared.Definitions.Structs;
using Welsavex.PdfHandler;

namespace Cuneiform
{
    /// <summary>
    /// Parser for the hocr output file produced by Cuniform ocr engine.
    /// Extracts the words and bounding boxes from the xml file
    /// </summary>
    public class CuniformOutputParser : OcrDefinitions.IOcrOutputParser
    {
        #region Members
        /// <summary>
        /// Whole hOCR text, kept so every search below works on absolute offsets into one string.
        /// </summary>
        private string _rawFileContents;
        private OcrDefinitions.IWords _words = null;
        /// <summary>
        /// Substrings whose presence between two character boxes ends the current word; filled once
        /// by the constructor.
        /// </summary>
        private List<string> _terminators;
        #endregion

        #region Constructor
        public CuniformOutputParser()
        {
            InitialiseTerminatorsList();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the hocr file words and word data that was previously loaded into the data structure
        /// by the LoadFile method.
        /// </summary>
        public OcrDefinitions.IWords Words
        {
            get { return _words; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Load and parse the specified file. The hocr file output of the Cuneiform Ocr Engine.
        /// </summary>
        /// <param name="filePath">Path of the hocr file</param>
        public void LoadFile(string filePath)
        {
            // Reads the entire file into memory; the parse that follows needs all of it as one
            // string.
            TextReader reader = new StreamReader(filePath);
            _rawFileContents = reader.ReadToEnd();
            reader.Close();

            // Each load replaces the previous Words with a new collection, so results from an
            // earlier file are not kept.
            ParseFile();
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Parse the hocr file. Extract the bounding boxes and words from this file.
        /// Call the InitialiseTerminatorList method to decide when a character is the end of a word.
        /// Load each character with a word and its bounding box to the Words iTextSharpPdfHandler object.
        /// </summary>
        private void ParseFile()
        {
            try
            {
                // Offset just past the first "<span title=\"bbox " marker, i.e. where its first
                // coordinate starts. A value of 0 or -1 means no character box, and Words stays
                // empty.
                int index = GetIndexBbox(0);
                _words = new Words();
                if(index > 0)
                {
                    ExtractAllWordData(index);
                }
            }
            catch (Exception exc) { throw exc; }
        }
        /// <summary>
        /// Extract all words and word data in the hocr file.
        /// </summary>
        /// <param name="bBoxIndex">Current index of the file</param>
        private void ExtractAllWordData(int bBoxIndex)
        {
            try
            {
                // Each pass builds one word and returns the offset of the next box; -1 after the
                // last box ends the loop.
                do
                {
                    bBoxIndex = ExtractCharacterDataForWord(bBoxIndex);
                } while (bBoxIndex > 0);
            }
            catch (Exception exc)
            {
                throw exc;
            }

        }
        /// <summary>
        /// Extracts all character data to build a word until IsLastCharacterInWord returns true.
        /// Once a complete word has been extracted this method adds the word to the Words iTextSharpPdfHandler object.
        /// </summary>
        /// <param name="bBoxIndex">Current position in the file</param>
        /// <returns>New index position</returns>
        private int ExtractCharacterDataForWord(int bBoxIndex)
        {
            WordData word = new WordData();
            bool lastCharacter = false;

            // Adds characters until a terminator follows or no further box exists. The break keeps
            // -1 from being used as a search start.
            while (!lastCharacter)
            {
                AddCharacterDataToWord(bBoxIndex, word);
                lastCharacter = IsLastCharacterInWord(bBoxIndex);

                // Advances to the next box before the loop test, so the returned offset already
                // points at the first character of the next word.
                if ((bBoxIndex = GetIndexBbox(bBoxIndex)) == -1)
                    break;
            }
            // A word is added even when it holds a single character.
            Words.Add(word);
            return bBoxIndex;
        }
        /// <summary>
        /// Extract the bounding box data and character at the specified bBoxIndex.
        /// The bBoxIndex should be the position of a bounding box tag in the hocr file.
        /// </summary>
        /// <param name="bBoxIndex">Position as extracted from the hocr file</param>
        /// <param name="wordData">Word data to load the character to</param>
        private void AddCharacterDataToWord(int bBoxIndex, WordData wordData)
        {
            try
            {
                char character;
                // bBoxIndex points at the coordinates, and the character follows the closing "\">"
                // of the same tag, so both reads share one start offset.
                OcrStructs.BBoxData bBoxData = GetOcrBBoxData(bBoxIndex);
                character = GetOcrCharacter(bBoxIndex);
                wordData.Add(new OcrStructs.CharacterData(character, bBoxData));
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        /// <summary>
        /// A character is the end of a word if the next character is a terminating tag i.e. space, fullstop or otherwise.
        /// See the InitialiseTerminatorsList for more info on terminating tags
        /// </summary>
        /// <param name="currentCharIndex"></param>
        /// <returns></returns>
        private bool IsLastCharacterInWord(int currentCharIndex)
        {
            bool result = false;
            // The next box bounds the search, so only the markup and text between this character
            // and the next one are examined.
            int nextCharIndex = GetIndexBbox(currentCharIndex);

            // With no next box the current character is always the last of its word.
            if (nextCharIndex > 0)
            {
                foreach (string terminator in _terminators)
                {
                    // Searches only the span between the two boxes. For example, with the current
                    // box at 100 and the next at 160, 60 characters are scanned.
                    if (_rawFileContents.IndexOf(terminator, currentCharIndex, nextCharIndex - currentCharIndex) > 0)
                    {
                        result = true;
                        break;
                    }
                }
            }
            else
                result = true;

            return result;
        }
        /// <summary>
        /// Initialise a list of the tags that would indicate the end of a word.
        /// </summary>
        private void InitialiseTerminatorsList()
        {
            _terminators = new List<string>();
            _terminators.Add("<br>");
            _terminators.Add("</p>");
            _terminators.Add("</html>");
            _terminators.Add("</body>");
            // Two adjacent spans separated by a space character in the text, i.e. a space between
            // words.
            _terminators.Add("> <");
            // Punctuation also ends a word, so the period or comma stays attached to the word
            // before it.
            _terminators.Add(".");
            _terminators.Add(",");
        }
        /// <summary>
        /// Extract the character at the passed in index.
        /// </summary>
        /// <param name="index">Position to extract the character</param>
        /// <returns>Extracted Character</returns>
        private char GetOcrCharacter(int index)
        {
            int currentPos = GetIndexOfOcrCharacter(index);
            // The character directly after "\">" is taken; only one char per box is read.
            return _rawFileContents[currentPos];
        }
        /// <summary>
        /// Get's the bounding box data at the passed in start Index. The index should
        /// be the start of the bounding box data and the bounding box data is extracted from here
        /// up to the closing of the tag attribute, e.g. "123 124 125 126".
        /// </summary>
        /// <param name="startIndex">Start index of the bounding box data</param>
        /// <returns>Bounding Box data structure</returns>
        private OcrStructs.BBoxData GetOcrBBoxData(int startIndex)
        {
            try
            {
                // End of the coordinate list is the first "\">" after startIndex, which closes the
                // title attribute.
                int length = _rawFileContents.IndexOf("\">", startIndex);
                string bounds = _rawFileContents.Substring(startIndex, length - startIndex);

                // Expects single spaces and at least four integers in the order given, e.g. "123
                // 124 125 126" gives 123, 124, 125, 126. Fewer values or non-numeric text throws.
                string[] bBoxItems = bounds.Split(' ');

                return new OcrStructs.BBoxData(Convert.ToInt32(bBoxItems[0]), Convert.ToInt32(bBoxItems[1]),
                    Convert.ToInt32(bBoxItems[2]), Convert.ToInt32(bBoxItems[3]));
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        /// <summary>
        /// Get's the index of the passed block in the file from the hocr output file.
        /// </summary>
        /// <param name="startIndex">File position to start the search at</param>
        /// <returns>File Position the bounding box data is found at</returns>
        private int GetIndexBbox(int startIndex)
        {
            string blockHeader = "<span title=\"bbox ";
            return GetStartOfItem(blockHeader, startIndex);
        }
        /// <summary>
        /// Gets the start index of the item that is contained in the searchValue parameter.
        /// </summary>
        /// <param name="searchValue">The value we are looking for</param>
        /// <param name="startIndex">Position to start looking for the searchValue</param>
        /// <returns>Index of the searchValue</returns>

        private int GetStartOfItem(string searchValue, int startIndex)
        {
            try
            {
                // IndexOf returns -1 when the value is absent; that -1 is passed through
                // unchanged.
                int indexValue = _rawFileContents.IndexOf(searchValue, startIndex);

                // Only a match after position 0 is advanced past the search value; a match at 0
                // comes back as 0, which callers treat as not found.
                if (indexValue > 0)
                {
                    // Callers get the offset of the data following the marker, not the marker
                    // itself.
                    indexValue += searchValue.Length;
                }

                return indexValue;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        /// <summary>
        /// From the start of the block that defines the character find the first occurence of "\">",
        /// the character follows directly after it.
        /// </summary>
        /// <param name="startIndex">The start of the block that defines this character</param>
        /// <returns>Index of the character</returns>
        private int GetIndexOfOcrCharacter(int startIndex)
        {
            try
            {
                string characterTerminator = "\">";
                return GetStartOfItem(characterTerminator, startIndex);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        #endregion
    }
}
