/*
 * Contract for an OCR engine that recognizes an image file and saves the result. Callers set a
 * language, output formats and file names, along with options for pictures, tables and
 * autorotation. The engine lists its supported languages and output formats as LanguageStruct and
 * FormatStruct lists, and has Initialize and ReleaseOcrEngine calls.
 */
using System.Collections.Generic;
using Welsavex.Shared.Definitions.Enums;
using Welsavex.Shared.Definitions.Structs;

namespace Welsavex.Shared.Definitions.Interfaces
{
    public interface IOcrEngine
    {
        void OcrImageFile();

        void OcrImageFile(string sourceFilePath);

        void SaveOcrTextToFiles();

        void ReleaseOcrEngine();

        void AddOutputFileFormatAndName(OutputFormatEnum outputFormat, string filePath);

        List<LanguageStruct> SupportedLangages { get; }

        List<FormatStruct> OutputFormats { get; }

        LanguageEnum LanguageCode { get; set; }

        OutputFormatEnum Outputformat { get; set; }

        string Outfilename { get; set; }

        string ImageFilePath { get; set; }

        string ImageFormat { get; set; }

        int Pictures { get; set; }

        int Tables { get; set; }

        int Autorotate { get; set; }

        void Initialize();

        /// <summary>
        /// Write-only, so callers can turn debug output on or off but cannot read the current
        /// setting.
        /// </summary>
        bool DebugOutput { set; }
        }
}
