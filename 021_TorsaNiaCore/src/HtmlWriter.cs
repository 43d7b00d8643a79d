/*
 * Merges several HTML page files into one HTML output file. CreateDocument sets the output path,
 * AddPage appends each page in call order to a shared buffer, and CloseDocument writes the buffer
 * to that path. Each page loses its last closing body and html tags. CloseDocument appends one
 * closing pair for the whole document.
 */
using System;
using System.IO;
using System.Text;
using Welsavex.Shared.Definitions.Interfaces;

namespace TorsaNia.Core
{
	public class HtmlWriter : ITextFileWriter
	{
		string _outputFilePath = string.Empty;
		StringBuilder _contents = new StringBuilder();
		bool _debug = false;

		public bool Debug
		{
			get	{ return _debug; }
			set	{ _debug = value; }
		}

		public void CreateDocument( string outputFilePath )
		{
			_outputFilePath = outputFilePath;
		}
		
		public void AddPage( string pageFilePath )
		{
			TextReader tr = new StreamReader(pageFilePath);
			string pageContents = tr.ReadToEnd();
			tr.Close();
			
			// An empty buffer marks the first page, so only that page keeps its head and opening
			// body tag.
			if ( _contents.Length == 0 )
			{
				RemoveDocumentEndMarkers(ref pageContents);
				_contents.Append(pageContents);
			}
			else
			{
				RemoveDocumentHeader(ref pageContents);
				RemoveDocumentEndMarkers(ref pageContents);
				// Later pages lose everything up to their opening body tag and are preceded by a
				// horizontal rule and an empty paragraph that forces a page break when printed.
				_contents.Append("</div></div><hr/><p style=\"page-break-after:always\"></p>");
				_contents.Append(pageContents);
			}
		}
		
		void RemoveDocumentHeader(ref string fileContents)
		{
			const string bodyTag = "<body";
			// The body tag is found in any letter case and cut after its closing '>', so a tag
			// with attributes goes as a whole.
			int startIndex = fileContents.IndexOf(bodyTag, StringComparison.OrdinalIgnoreCase);
			fileContents = fileContents.Substring(fileContents.IndexOf('>', startIndex) + 1);
		}
		
		void RemoveDocumentEndMarkers(ref string fileContents)
		{
			const string bodyTag = "</body>";
			int startIndex = fileContents.LastIndexOf(bodyTag, StringComparison.OrdinalIgnoreCase);
			fileContents = fileContents.Remove(startIndex, bodyTag.Length);
		
			const string htmlTag = "</html>";
			int startHndex = fileContents.LastIndexOf(htmlTag, StringComparison.OrdinalIgnoreCase);
			fileContents = fileContents.Remove(startHndex, htmlTag.Length);
		}
		
		public void CloseDocument()
		{
			_contents.Append("</body></html>");
			TextWriter tw;
				tw = new StreamWriter(_outputFilePath);
				tw.Write(_contents.ToString());
				tw.Flush();
				tw.Close();
		}
	}
}
