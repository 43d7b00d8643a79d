/*
 * Output format codes that an OCR engine can be told to write its results in.
 */
namespace Definitions.Enums
{
    public enum OutputFormatEnum :int
    {
        /// <summary>
        /// Each nonzero code is a single distinct bit, for example TOHTML is 0x2000, or 8192; only
        /// TOEDNATIVE is zero.
        /// </summary>
        TOEDNATIVE     =0x0000,
        TOTEXT      =0x0002,
        TOSMARTTEXT =0x0004,
        TORTF       =0x0008,
        TOTABLETXT        =0x0100,
        TOTABLECSV        =0x0200,
        TOTABLEDBF        =0x0400,
        TOTABLEODBC       =0x0800,
        TOTABLEWKS        =0x1000,
        TOHTML      =0x2000,
        TOHOCR      =0x4000
       };
}
