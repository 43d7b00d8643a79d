/*
 * Merges text files into one output file. CreateDocument sets the target path, each AddPage
 * appends a file's whole text to an in-memory buffer in call order, and CloseDocument writes the
 * buffer out in one go, so the path must be set before closing.
 */
using Welsavex.Shared.Definitions.Interfaces;
using System.IO;
using System.Text;

namespace Welsavex
{
    public class TxtWriter : ITextFileWriter
    {
        private string _outputFilePath = string.Empty;
        private StringBuilder _contents = new StringBuilder();     
        private bool _debug = false;

        #region ITextFileWriter Members

        public bool Debug
        {
            get
            {
                return _debug;
            }
            set
            {
                _debug = value;
            }
        }

        public void CreateDocument(string outputFilePath)
        {
            _outputFilePath = outputFilePath;
        }

        public void AddPage(string pageFilePath)
        {
            TextReader sr = new StreamReader(pageFilePath);
            string buffer = sr.ReadToEnd();
            sr.Close();
            // Pages are joined with no separator, so a page not ending in a newline runs into the
            // next.
            _contents.Append(buffer);
        }

        public void CloseDocument()
        {
            TextWriter tw = new StreamWriter(_outputFilePath);
            tw.Write(_contents.ToString());
            tw.Flush();
            tw.Close();
        }

        #endregion
    }
}
