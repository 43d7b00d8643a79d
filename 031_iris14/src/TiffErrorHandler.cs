using BitMiracle.LibTiff.Classic;

namespace iris14
{
    /// <summary>
    /// Switches LibTiff's error and warning messages on or off. The handler is installed the
    /// first time either switch is set.
    /// </summary>
    class TiffErrorHandler : BitMiracle.LibTiff.Classic.TiffErrorHandler
    {
        static TiffErrorHandler()
        {
            Tiff.SetErrorHandler(new TiffErrorHandler());
        }

        public static bool EnableErrorOutput { get; set; }

        public static bool EnableWarningOutput { get; set; }

        public override void ErrorHandler(Tiff tif, string method, string format, params object[] args)
        {
            if (EnableErrorOutput) base.ErrorHandler(tif, method, format, args);
        }

        public override void WarningHandler(Tiff tif, string method, string format, params object[] args)
        {
            if (EnableWarningOutput) base.WarningHandler(tif, method, format, args);
        }
    }
}
