namespace Welsavex.Shared.Definitions.Enums
{
    public enum OutputFormatEnum
    {
        /// <summary>
        /// The codes other than zero are distinct powers of two. There is no [Flags] attribute, so
        /// combinations are not named members.
        /// </summary>
        TOEDNATIVE = 0,
        TOTEXT = 2,
        TOSMARTTEXT = 4,
        TORTF = 8,
        TOTABLETXT = 256,
        TOTABLECSV = 512,
        TOTABLEDBF = 1024,
        TOTABLEODBC = 2048,
        TOTABLEWKS = 4096,
        TOHTML = 8192,
        TOHOCR = 16384,
        /// <summary>
        /// Aliases reuse existing values, so HOCR, HYCR and PdfImageText are all the same value,
        /// 16384.
        /// </summary>
        Native = TOEDNATIVE, Text = TOTEXT, TEXT = TOTEXT, Txt = TOTEXT, SmartText = TOSMARTTEXT, RTF = TORTF, Rtf = TORTF,
        HTML = TOHTML, Html = TOHTML, HOCR = TOHOCR, HYCR = TOHOCR, PdfImageText = TOHOCR,
        /// <summary>
        /// These four fill the unused powers of two between TORTF (8) and TOTABLETXT (256).
        /// </summary>
        Docx = 16, Docx1phase = 32, Searchable_CLEAN = 64, Searchable_PDF = 128
    }
}
