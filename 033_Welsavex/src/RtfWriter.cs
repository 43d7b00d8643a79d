/*
 * Merges several RTF files into one RTF file by keeping the first file's header and body and
 * appending each later file's body after a page and section break. CreateDocument must run first
 * to reset the shared state, AddPage is then called once per file in order, and CloseDocument
 * writes the result. Brace-counting helpers cut the header, the font table and other groups out of
 * each page. Fonts from all pages are gathered into one dictionary keyed by font number. Font
 * references in later pages are renumbered to match that combined table, which CloseDocument
 * rebuilds in front of the body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Welsavex.Shared.Definitions.Interfaces;
using System.Text;
using System.Text.RegularExpressions;

namespace Welsavex
{
    /// <summary>
    /// Merges RTF pages into a single RTF document
    /// </summary>
    public class RtfWriter : ITextFileWriter
    {
        bool _debug = false;

        /// <summary>
        /// Tag prefixes searched by GetTagString; each starts with the group's opening brace, so a
        /// match is the start of a whole group.
        /// </summary>
        private const string _fontTable = "{\\fonttbl";
        private const string _colorTable = "{\\colortbl";
        private const string _styleSheet = "{\\stylesheet";
        private const string _dataStore = "{\\*\\datastore";
        private const string _latentStyles = "{\\*\\latentstyles";
        private const string _generator = "{\\*\\generator";
        /// <summary>
        /// Put between \f and the digits of each rewritten reference so that later mappings in the
        /// same page skip it; MergeFontTables removes it before the page is appended.
        /// </summary>
        private const string _renumberMark = "\uFFFF";

        /// <summary>
        /// Combined font table, mapping each font number to its entry text starting with {\fN,
        /// without the table's closing brace; filled from the first page and extended by later
        /// ones.
        /// </summary>
        private Dictionary<int, string> _fontTableValues;
        /// <summary>
        /// Document body built so far, without header or font table, and with each page's final
        /// closing brace removed; CloseDocument adds one closing brace back.
        /// </summary>
        private string _mergedRtf;
        /// <summary>
        /// Page currently being merged; StripTags, MergeFontTables and UpdateFontReferences all
        /// rewrite this field in place.
        /// </summary>
        private string _newRtf;
        private string _destination;
        /// <summary>
        /// Taken from the first page only and written once at the start of the output.
        /// </summary>
        private string _header; 

        #region ITextFileWriter Members
        public bool Debug
        {
            get { return _debug; }
            set { _debug = value; }
        }

        /// <summary>
        /// Prepare document
        /// </summary>
        /// <param name="destination"></param>
        public void CreateDocument(string destination)
        {
            _destination = destination;
            _fontTableValues = new Dictionary<int, string>();
            // An empty body marks the next AddPage call as the first page, so calling this again
            // starts a new document; AddPage needs this field to be non-null.
            _mergedRtf = "";
        }


        /// <summary>
        /// Add page (RTF file) to document
        /// </summary>
        /// <param name="source"></param>
        public void AddPage(string source)
        {
            // A missing file is skipped without error.
            if (File.Exists(source))
            {
                string _currentRtf = File.ReadAllText(source, Encoding.Default);

                if (_mergedRtf.Length == 0)
                {
                    // Example: for '{\rtf1\ansi\deff0{\fonttbl...' the header is
                    // '{\rtf1\ansi\deff0'.
                    _header = Header(_currentRtf);
                    if (_header != string.Empty)
                    {
                        // Replace removes every occurrence of the header text, not only the
                        // leading one.
                        _currentRtf = _currentRtf.Replace(_header, "");
                    }

                    // Fonts are read before the font table is cut out below, because ExtractFonts
                    // searches the page text for that table.
                    ExtractFonts(_currentRtf, _fontTableValues);

                    string __fontTable = FontTable(_currentRtf);
                    if (__fontTable != string.Empty)
                    {
                        _currentRtf = _currentRtf.Replace(__fontTable, "");
                    }

                    string __generator = Generator(_currentRtf);
                    if (__generator != string.Empty)
                    {
                        _currentRtf = _currentRtf.Replace(__generator, "");
                    }

                    // Drops the page's final closing brace so later pages stay inside the same
                    // outer group; a page with no '}' makes LastIndexOf return -1 and Remove
                    // throw.
                    _currentRtf = _currentRtf.Remove(_currentRtf.LastIndexOf('}'), 1);

                    _mergedRtf = _currentRtf;
                }
                else
                {
                    // Page and section break placed between the previous body and this page.
                    _mergedRtf += @"\page\sect";

                    string header = Header(_currentRtf);
                    if (header != string.Empty)
                    {
                        _currentRtf = _currentRtf.Replace(header, "");
                    }

                    // This page's fonts are kept separate so they can be compared with the
                    // combined table and renumbered.
                    Dictionary<int, string> _newPageFontTableValues = new Dictionary<int, string>();
                    ExtractFonts(_currentRtf, _newPageFontTableValues);

                    string __fontTable = FontTable(_currentRtf);
                    if (__fontTable != string.Empty)
                    {
                        _currentRtf = _currentRtf.Replace(__fontTable, "");
                    }

                    _currentRtf = _currentRtf.Remove(_currentRtf.LastIndexOf('}'), 1);

                    _newRtf = _currentRtf;

                    // Removes the remaining document-level groups before font numbers in the body
                    // are rewritten.
                    StripTags();

                    MergeFontTables(_newPageFontTableValues);

                    _mergedRtf += _newRtf;
                }
            }
        }

        /// <summary>
        /// Output document
        /// </summary>
        public void CloseDocument()
        {
            string _output;
            // Output order: the first page's header, the rebuilt font table left open, then a
            // string whose leading '}' closes that table and adds a generator group, then the
            // merged body and one final brace. With no page added, _header is null, which
            // concatenation treats as empty.
            _output = _header;
            _output += GetFontTable();
            _output += @"}{\*\generator TorsaNia RTF Writer;}";
            _output += _mergedRtf;
            _output += "}";

            // new UTF8Encoding() writes no byte order mark, while pages were read with
            // Encoding.Default.
            File.WriteAllText(_destination, _output, new UTF8Encoding());
        }

        /// <summary>
        /// Remove tables already held by the merged document from the new page
        /// </summary>
        void StripTags()
        {
            // Each helper finds only the first group carrying its tag, so at most one of each is
            // removed here.
            string _tagValue = ColorTable(_newRtf.ToString());
            if (_tagValue != string.Empty)
            {
                _newRtf = _newRtf.Replace(_tagValue, "");
            }

            // AddPage already removed the page's first font table, so this removes a further one
            // if present.
            _tagValue = FontTable(_newRtf.ToString());
            if (_tagValue != string.Empty)
            {
                _newRtf = _newRtf.Replace(_tagValue, "");
            }

            _tagValue = StyleSheet(_newRtf.ToString());
            if (_tagValue != string.Empty)
            {
                _newRtf = _newRtf.Replace(_tagValue, "");
            }

            _tagValue = DataStore(_newRtf.ToString());
            if (_tagValue != string.Empty)
            {
                _newRtf = _newRtf.Replace(_tagValue, "");
            }

            _tagValue = LatentStyles(_newRtf.ToString());
            if (_tagValue != string.Empty)
            {
                _newRtf = _newRtf.Replace(_tagValue, "");
            }
        }

        /// <summary>
        /// Merge the new page's fonts into the document font table
        /// </summary>
        /// <param name="_newPageFontTableValues"></param>
        void MergeFontTables(Dictionary<int, string> _newPageFontTableValues)
        {
            string _newFontTableValue;
            
            foreach (KeyValuePair<int, string> newFont in _newPageFontTableValues)
            {
                // Same number and identical entry text: the page's references already point to the
                // right font and stay unchanged.
                if (_fontTableValues.ContainsKey(newFont.Key) && _fontTableValues[newFont.Key] == newFont.Value)
                {
                    // SAME FONT
                }
                else
                {
                    // Example: the table holds {0: Times, 1: Arial} and the page's font 1 is
                    // Courier. Key 1 holds other text, so index 2 (the count) is used, the entry
                    // becomes {\f2..., and the page's \f1 references become \f2.
                    if (!_fontTableValues.ContainsValue(newFont.Value))
                    {
                        // The new index is the first free number from the current count upward.
                        int _updatedFontIndex = _fontTableValues.Count;
                        // Gaps in the numbering can make the count equal an existing key, so the
                        // loop steps past used numbers.
                        while (_fontTableValues.ContainsKey(_updatedFontIndex))
                            _updatedFontIndex++;

                        //  Map existing font to next label while updating name
                        _newFontTableValue = newFont.Value.Replace("{\\f" + newFont.Key, "{\\f" + _updatedFontIndex);
                        _fontTableValues.Add(_updatedFontIndex, _newFontTableValue);

                        //  Replace _fontTable references
                        UpdateFontReferences(newFont.Key, _updatedFontIndex);
                    }
                    else
                    {
                        // FONT ALREADY EXISTS, UPDATE REFERENCES
                        foreach (KeyValuePair<int, string> existingFont in _fontTableValues)
                            if (existingFont.Value == newFont.Value)
                            {
                                //  Replace _fontTable references using existing font index
                                UpdateFontReferences(newFont.Key, existingFont.Key);
                                break;
                            }
                    }
                }
            }

            // Marks are removed only after every mapping has run; removing them earlier would let
            // a later mapping, such as 2 to 3 after 1 to 2, rewrite references that were already
            // mapped.
            _newRtf = _newRtf.Replace("\\f" + _renumberMark, "\\f");
        }

        /// <summary>
        /// Build the font table from the collected fonts
        /// </summary>
        /// <returns></returns>
        string GetFontTable()
        {
            string _table = string.Empty;

            // Opens the group with '{\fonttbl' but leaves it unclosed; CloseDocument supplies the
            // closing brace. Entries follow the dictionary's enumeration order.
            _table = _fontTable;
            foreach (KeyValuePair<int, string> font in _fontTableValues)
            {
                _table += font.Value;
            }

            return _table;
        }

        /// <summary>
        /// Replace font references in the new page
        /// </summary>
        /// <param name="existingFontNumber"></param>
        /// <param name="newFontNumber"></param>
        void UpdateFontReferences(int existingFontNumber, int newFontNumber)
        {
            // Example: mapping 1 to 2 turns \f1 into \f, the mark, then 2, and the lookahead
            // leaves \f12 untouched.
            string _existingValue = "\\f" + existingFontNumber;
            string _newValue = "\\f" + _renumberMark + newFontNumber;

            // Only whole font numbers are replaced; rewritten references carry a mark until
            // MergeFontTables finishes, so a later mapping cannot rewrite them again.
            _newRtf = Regex.Replace(_newRtf, Regex.Escape(_existingValue) + "(?![0-9])", _newValue);
        }

        /// <summary>
        /// Read the fonts of the font table into the dictionary
        /// </summary>
        /// <param name="rtf"></param>
        /// <param name="dictionary"></param>
        void ExtractFonts(string rtf, Dictionary<int, string> dictionary)
        {
            // Empty when the page has no font table, so the loop below does not run.
            string _fontTableString = FontTable(rtf);

            int _fontNumber = 0;
            // Searching starts just after '{\fonttbl'.
            int _fromIndex = _fontTable.Length;
            int _startIndex = 0;
            int _endIndex = 0;
            // Matches an entry start such as {\f3 and captures its number.
            Regex _fontEntry = new Regex(@"\{\\f(\d+)");

            while (_fromIndex < _fontTableString.Length)
            {
                // Each font entry is collected under the number written in the table, so gaps in
                // the numbering are allowed.
                Match _fontMatch = _fontEntry.Match(_fontTableString, _fromIndex);
                _startIndex = _fontMatch.Success ? _fontMatch.Index : -1;
                if (_startIndex == -1)
                {
                    return;
                }
                // int.Parse throws OverflowException for a number too large for int.
                _fontNumber = int.Parse(_fontMatch.Groups[1].Value);

                // An entry runs up to the next entry's start, so nested groups inside it stay with
                // that entry.
                Match _nextMatch = _fontEntry.Match(_fontTableString, _startIndex + 1);
                _endIndex = _nextMatch.Success ? _nextMatch.Index : -1;
                if (_endIndex == -1)
                {
                    // The last entry stops before the table's final character, its closing brace,
                    // which CloseDocument adds back once.
                    _endIndex = _fontTableString.Length - 1;
                }

                // Dictionary.Add throws ArgumentException if a table lists the same number twice.
                dictionary.Add(_fontNumber, _fontTableString.Substring(_startIndex, _endIndex - _startIndex));

                _fromIndex = _endIndex;
                _fontNumber++;
            }
        }
        #endregion

        #region "private tag methods"
        /// <summary>
        /// Thin wrappers, each returning the first group that starts with one tag constant, or
        /// empty.
        /// </summary>
        static string Generator(string pRtf)
        {
            return GetTagString(pRtf, _generator);
        }

        static string FontTable(string pRtf)
        {
            return GetTagString(pRtf, _fontTable);
        }

        static string ColorTable(string pRtf)
        {
            return GetTagString(pRtf, _colorTable);
        }

        static string StyleSheet(string pRtf)
        {
            return GetTagString(pRtf, _styleSheet);
        }

        static string DataStore(string pRtf)
        {
            return GetTagString(pRtf, _dataStore);
        }

        static string LatentStyles(string pRtf)
        {
            return GetTagString(pRtf, _latentStyles);
        }

        /// <summary>
        /// Copies characters until the brace depth first reaches 2, which happens at the first
        /// nested group's opening brace; that brace is not included. Text without any nested group
        /// is returned whole.
        /// </summary>
        static string Header(string pRtf)
        {
            string _header = string.Empty;
            int _start = 0;
            char[] cArray = pRtf.ToCharArray();
            int _open = 0;

            for (int x = _start; x < pRtf.Length; x++)
            {
                if (cArray[x] == char.Parse("{"))
                {
                    _open++;
                }
                if (cArray[x] == char.Parse("}"))
                {
                    _open--;
                }

                if (_open == 2)
                {
                    // Function complete
                    return _header;
                }
                else
                {
                    // Continue current tag
                    _header += cArray[x].ToString();
                }
            }

            return _header;
        }


        /// <summary>
        /// Finds the first occurrence of pTag, then copies characters while counting every '{' and
        /// '}' until the depth returns to zero. Example: '{\fonttbl' in '{\fonttbl{\f0
        /// A;}}{\colortbl' gives '{\fonttbl{\f0 A;}}'. Returns empty if the tag is absent, and the
        /// rest of the text if the group never closes.
        /// </summary>
        static string GetTagString(string pRtf, string pTag)
        {
            string _tag = string.Empty;

            int _start = pRtf.IndexOf(pTag);
            char[] cArray = pRtf.ToCharArray();

            try
            {
                if (_start < 0)
                {
                    return "";
                }

                int _open = 0;
                for (int x = _start; x < cArray.Length; x++)
                {
                    _tag += cArray[x].ToString();

                    if (cArray[x] == char.Parse("{"))
                    {
                        _open++;
                    }
                    if (cArray[x] == char.Parse("}"))
                    {
                        _open--;
                    }

                    if (_open == 0)
                    {
                        // Function complete
                        return _tag;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }


            return _tag;   
        }
        #endregion "private tag methods"
    }
}
