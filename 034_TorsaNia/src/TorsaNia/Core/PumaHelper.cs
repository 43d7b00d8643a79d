/*
 * Binds the native puma.dll recognition engine through P/Invoke and supplies fixed lists of the
 * languages and output formats offered. The extern methods are thin entry points with no checks or
 * call ordering added here, so callers must sequence initialization, opening, recognition, saving
 * and shutdown themselves. The two list builders touch no native code and return fresh lists on
 * each call.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Cuneiform.Enum;
using Welsavex.Shared.Definitions.Structs;
using Welsavex.Shared.Definitions.Enums;

namespace TorsaNia.Core
{
    public class PumaHelper
    {
        /// <summary>
        /// With DllImport, a bool return is marshalled as a 4-byte Win32 BOOL by default, so any
        /// nonzero native value reads as true.
        /// </summary>
        [DllImport("puma.dll")]
        public static extern bool PUMA_Init(int wHeightCode, IntPtr hStorage);

        /// <summary>
        /// The int is passed by reference, meaning the native side receives a pointer to the
        /// caller's variable and can both read and write it.
        /// </summary>
        [DllImport("puma.dll")]
        public static extern bool PUMA_SetImportData(int pumaExportEntriesValue, ref int pData);

        /// <summary>
        /// The byte array is passed as a pointer to its data, and the path is converted to a
        /// null-terminated ANSI string because of LPStr.
        /// </summary>
        [DllImport("puma.dll")]
        public static extern bool PUMA_XOpen(byte[] dib, [MarshalAs(UnmanagedType.LPStr)] string path);

        [DllImport("puma.dll")]
        public static extern bool PUMA_XFinalRecognition();

        /// <summary>
        /// The file name is marshalled as ANSI, so characters outside the current code page may not
        /// survive conversion. Format and code are passed as plain integers.
        /// </summary>
        [DllImport("puma.dll")]
        public static extern bool PUMA_XSave([MarshalAs(UnmanagedType.LPStr)] string fileName, int format, int code);

        [DllImport("puma.dll")]
        public static extern bool PUMA_XClose();

        [DllImport("puma.dll")]
        public static extern bool PUMA_Done();

        [DllImport("puma.dll")]
        public static extern void PUMA_SetModePicture(long n);

        [DllImport("puma.dll")]
        public static extern void PUMA_SetModeTable(long n);

        /// <summary>
        /// Builds a new 24-entry list on every call, so a caller may modify its copy without
        /// affecting others. Each entry pairs a LanguageEnum value with its short code string, for
        /// example Russian with "rus" and RussianWithEnglish with "ruseng".
        /// </summary>
        public static List<LanguageStruct> GetLanguages()
        {
            List<LanguageStruct> languages = new List<LanguageStruct>();
            languages.Add(new LanguageStruct(LanguageEnum.English, "eng"));
            languages.Add(new LanguageStruct(LanguageEnum.German, "ger"));
            languages.Add(new LanguageStruct(LanguageEnum.French, "fra"));
            languages.Add(new LanguageStruct(LanguageEnum.Russian, "rus"));
            languages.Add(new LanguageStruct(LanguageEnum.Swedish, "swe"));
            languages.Add(new LanguageStruct(LanguageEnum.Spanish, "spa"));
            languages.Add(new LanguageStruct(LanguageEnum.Italian, "ita"));
            languages.Add(new LanguageStruct(LanguageEnum.RussianWithEnglish, "ruseng"));
            languages.Add(new LanguageStruct(LanguageEnum.Ukrainian, "ukr"));
            languages.Add(new LanguageStruct(LanguageEnum.Serbian, "srp"));
            languages.Add(new LanguageStruct(LanguageEnum.Croatian, "hrv"));
            languages.Add(new LanguageStruct(LanguageEnum.Polish, "pol"));
            languages.Add(new LanguageStruct(LanguageEnum.Danish, "dan"));
            languages.Add(new LanguageStruct(LanguageEnum.Portuguese, "por"));
            languages.Add(new LanguageStruct(LanguageEnum.Dutch, "dut"));
            languages.Add(new LanguageStruct(LanguageEnum.Czech, "cze"));
            languages.Add(new LanguageStruct(LanguageEnum.Romanian, "rum"));
            languages.Add(new LanguageStruct(LanguageEnum.Hungarian, "hun"));
            languages.Add(new LanguageStruct(LanguageEnum.Bulgarian, "bul"));
            languages.Add(new LanguageStruct(LanguageEnum.Slovak, "slo"));
            languages.Add(new LanguageStruct(LanguageEnum.Latvian, "lav"));
            languages.Add(new LanguageStruct(LanguageEnum.Lithuanian, "lit"));
            languages.Add(new LanguageStruct(LanguageEnum.Estonian, "est"));
            languages.Add(new LanguageStruct(LanguageEnum.Turkish, "tur"));
            return languages;
        }

        /// <summary>
        /// Builds a new six-entry list on every call. Each entry pairs an OutputFormatEnum value
        /// with a short name such as "hocr" and a human-readable description.
        /// </summary>
        public static List<FormatStruct> GetFormats()
        {
            List<FormatStruct> formats = new List<FormatStruct>();
            formats.Add(new FormatStruct(OutputFormatEnum.HTML, "html", "HTML format"));
            formats.Add(new FormatStruct(OutputFormatEnum.HOCR, "hocr", "hOCR HTML format"));
            formats.Add(new FormatStruct(OutputFormatEnum.Native, "native", "Cuneiform 2000 format"));
            formats.Add(new FormatStruct(OutputFormatEnum.RTF, "rtf", "RTF format"));
            formats.Add(new FormatStruct(OutputFormatEnum.SmartText, "smarttext", "plain text with TeX paragraphs"));
            formats.Add(new FormatStruct(OutputFormatEnum.Text, "text", "plain text"));
            return formats;
        }
    }
}
