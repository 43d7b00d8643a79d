using System;
using System.Collections.Generic;
using System.IO;
using Cuneiform.Enum;
using Core.Exceptions;
using Exceptions;
using Welsavex.Shared.Definitions.Enums;
using Welsavex.Shared.Definitions.Interfaces;
using Welsavex.Shared.Definitions.Structs;

namespace TorsaNia.Core
{
    /// <summary>
    /// Drives the Cuneiform engine through PumaHelper: one image per OcrImageFile call, saved to every
    /// registered output. Language -1 means English.
    /// </summary>
    public class CuneiformWrapper : IOcrEngine
    {
        /// <summary>
        /// Keyed by format: each format is saved once per OcrImageFile, to the last name registered
        /// for it.
        /// </summary>
        private Dictionary<OutputFormatEnum, string> _outputs = new Dictionary<OutputFormatEnum, string>();
        private bool _debug;

        public CuneiformWrapper()
        {
            // Pictures starts at 1 and goes unchanged to PUMA_SetModePicture; Tables and
            // Autorotate start at 0, so no table mode and no rotation.
            LanguageCode = LanguageEnum.English;
            Pictures = 1;
        }

        public List<LanguageStruct> SupportedLangages { get { return PumaHelper.GetLanguages(); } }
        public List<FormatStruct> OutputFormats { get { return PumaHelper.GetFormats(); } }
        public LanguageEnum LanguageCode { get; set; }
        public OutputFormatEnum Outputformat { get; set; }
        public string Outfilename { get; set; }
        public string ImageFilePath { get; set; }
        public string ImageFormat { get; set; }
        public int Pictures { get; set; }
        public int Tables { get; set; }
        public int Autorotate { get; set; }
        public bool DebugOutput { set { _debug = value; } }

        public void Initialize()
        {
            // Call this before OcrImageFile; the engine stays initialised until ReleaseOcrEngine
            // calls PUMA_Done.
            if (!PumaHelper.PUMA_Init(0, IntPtr.Zero))
            {
                throw new OcrEngineInitializationException("PUMA_Init failed");
            }
        }

        /// <summary>
        /// One output file per format: a later call for the same format replaces the earlier name.
        /// </summary>
        public void AddOutputFileFormatAndName(OutputFormatEnum outputFormat, string filePath)
        {
            _outputs[outputFormat] = filePath;
        }

        public void OcrImageFile(string sourceFilePath)
        {
            // The path is kept, so a later parameterless OcrImageFile reads the same image.
            ImageFilePath = sourceFilePath;
            OcrImageFile();
        }

        /// <summary>
        /// Recognises ImageFilePath and saves the registered outputs. With Autorotate set the text is scored
        /// first, and the page (recognition bitmap and page image) is turned and read again while its text
        /// reads wrongly, up to 3 times.
        /// </summary>
        public void OcrImageFile()
        {
            // The scratch folder sits beside the image and is only created once a score is needed.
            string folder = Path.Combine(Path.GetDirectoryName(ImageFilePath), "autorotate");
            string text = Path.Combine(folder, "orientation.txt");
            // turn counts the rotations done: at most 3 turns and 4 recognitions before the
            // outputs are saved.
            for (int turn = 0; ; turn++)
            {
                Recognise();
                // After the third turn the page is read once more and saved as it is, whatever it
                // would score.
                if (Autorotate == 0 || turn == 3)
                {
                    break;
                }
                Directory.CreateDirectory(folder);
                // The text goes to a scratch file only for scoring; the registered outputs are
                // written after the loop.
                Save(OutputFormatEnum.TOTEXT, text);
                int sc1 = 0, sc2 = 0, sc3 = 0, sc4 = 0, sc5 = 0;
                AutoRotate.score(File.ReadAllText(text), ref sc1, ref sc2, ref sc3, ref sc4, ref sc5, _debug);
                int angle = AutoRotate.GetRotationAngleFromResult(AutoRotate.rotateDecision(sc1, sc2, sc3, sc4, sc5, _debug));
                // An angle of 0 means the text reads right, so the result still open is the one
                // that gets saved.
                if (angle == 0)
                {
                    break;
                }
                // The image is closed before its files are overwritten; the next Recognise opens
                // the turned copy.
                PumaHelper.PUMA_XClose();
                // Both files are turned by the same angle, so the recognition bitmap and the page
                // image stay aligned.
                Rotate(ImageFilePath, folder, angle, "BMP");
                // The page image shares the base name: .jpg for JPEG, .tif for any other format.
                Rotate(Path.ChangeExtension(ImageFilePath, ImageFormat == "JPEG" ? ".jpg" : ".tif"), folder, angle, ImageFormat);
            }
            // The image is closed even when a save throws; the engine itself stays initialised.
            try
            {
                SaveOcrTextToFiles();
            }
            finally
            {
                PumaHelper.PUMA_XClose();
            }
        }

        /// <summary>
        /// Turns one image file in place; the page image of a bitmap source is the bitmap itself.
        /// </summary>
        private void Rotate(string image, string folder, int angle, string format)
        {
            // The turned copy goes to the scratch folder under the same file name.
            string rotated = Path.Combine(folder, Path.GetFileName(image));
            if (format == "BMP")
            {
                AutoRotate.RotateBmp(image, rotated, angle, _debug);
            }
            else if (format == "JPEG")
            {
                AutoRotate.RotateJpg(image, rotated, angle, _debug);
            }
            else if (format == "GROUP4")
            {
                AutoRotate.RotateGroup4(image, rotated, angle, _debug);
            }
            else
            {
                // With any other format the file is left as it is.
                return;
            }
            // Copied back over the source, so the next pass and the saved outputs use the turned
            // image.
            File.Copy(rotated, image, true);
        }

        private void Recognise()
        {
            // -1 is never passed to the engine; it is sent as English.
            int language = (int)LanguageCode == -1 ? (int)LanguageEnum.English : (int)LanguageCode;
            PumaHelper.PUMA_SetImportData((int)PumaExportEntriesEnum.PUMA_Word32_Language, ref language);
            // Language and modes are set before every open, so each pass of the rotation loop uses
            // the same settings.
            PumaHelper.PUMA_SetModePicture(Pictures);
            PumaHelper.PUMA_SetModeTable(Tables);
            if (!PumaHelper.PUMA_XOpen(null, ImageFilePath))
            {
                throw new ImageProcessingException("PUMA_XOpen failed on " + ImageFilePath);
            }
            if (!PumaHelper.PUMA_XFinalRecognition())
            {
                // Closed here because the caller's finally is not reached from inside the loop.
                PumaHelper.PUMA_XClose();
                throw new OcrRecognitionException("PUMA_XFinalRecognition failed on " + ImageFilePath);
            }
        }

        private void Save(OutputFormatEnum format, string filePath)
        {
            // Every output is written as UTF-8, whatever its format.
            if (!PumaHelper.PUMA_XSave(filePath, (int)format, (int)CodeEnum.PUMA_CODE_UTF8))
            {
                throw new OcrFileSaveException("PUMA_XSave failed on " + filePath);
            }
        }

        public void SaveOcrTextToFiles()
        {
            // With no registered outputs nothing is written; the first failing save throws and
            // leaves the remaining formats unwritten.
            foreach (KeyValuePair<OutputFormatEnum, string> output in _outputs)
            {
                Save(output.Key, output.Value);
            }
        }

        public void ReleaseOcrEngine()
        {
            PumaHelper.PUMA_Done();
        }
    }
}
