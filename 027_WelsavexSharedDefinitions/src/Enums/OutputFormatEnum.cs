namespace Welsavex.Shared.Definitions.Enums
{
    /// <summary>
    /// Values are powers of two (except zero), so they stay distinct as engine codes; keep new
    /// entries unique.
    /// </summary>
    public enum OutputFormatEnum
    {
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
        TOHOCR = 16384
    }
}
