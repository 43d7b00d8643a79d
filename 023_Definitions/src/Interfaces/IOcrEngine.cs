/*
 * Describes an OCR engine without tying callers to one implementation: its members expose
 * supported languages and output formats, take the language, output format, file names and image
 * settings, and run recognition, save results and release the engine.
 */
using System.Collections.Generic;
using Definitions.Enums;
using Definitions.Structs;

namespace Definitions.Interfaces
{
    /// <summary>
    /// Ocr Engine agnostic interface
    /// </summary>

    public interface IOcrEngine
    {
        List<LanguageStruct> SupportedLangages{get;}
        List<FormatStruct> OutputFormats{get;}
        LanguageEnum LanguageCode{get; set;}
        OutputFormatEnum Outputformat{get; set;}
        string Outfilename{get;set;}
        string ImageFilePath {get; set;}
        string ImageFormat {get; set;}

        int Pictures {get; set;}
        int Tables {get; set;}
        int Autorotate {get;set;}
        /// <summary>
        /// Write-only, so callers can switch debug output but cannot read its state back.
        /// </summary>
        bool DebugOutput{ set;}

        void OcrImageFile();
        void OcrImageFile(string sourceFilePath);
        void SaveOcrTextToFiles();
        void ReleaseOcrEngine();
        void AddOutputFileFormatAndName(OutputFormatEnum outputFormat, string filePath);
        void Initialize();
    }
}
