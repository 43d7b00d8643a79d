// Stand-in for the iDRS OCR SDK (IDRSNET), a commercial product that can't be had here: only the members
// extendedocr calls. The SDK's module keys are never accepted (IsModuleReady is always false).
using System;
using System.Collections.Generic;

namespace IDRSNET
{
    public class IDRSException : Exception
    {
        public IDRSException(int code, string message) : base(message) { IDRSErrorCode = code; }
        public int IDRSErrorCode { get; private set; }
        public string IDRSSourceFile { get { return "IDRSNET"; } }
        public int IDRSSourceLine { get { return 0; } }
    }

    public class Int32Collection : List<int> { }

    public class PageCollection { }

    public class Stopwatch
    {
        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
        public void Start(bool reset) { if (reset) sw.Reset(); sw.Start(); }
        public void Stop() { sw.Stop(); }
        public void GetElapsedTime(ref int hour, ref int min, ref int sec, ref int milli)
        {
            TimeSpan t = sw.Elapsed;
            hour = t.Hours; min = t.Minutes; sec = t.Seconds; milli = t.Milliseconds;
        }
    }

    public class LicenseModule
    {
        public string ResourcesPath;
        public int LicenseType;
        public string SoftwareKey;
        public bool[] ExtensionsToLoad = new bool[4];
        public string[] ExtensionsSoftwareKeys = new string[4];
    }
    public class LicenseDRS : LicenseModule { }
    public class LicensePreprocessing : LicenseModule { }
    public class LicenseFormatting : LicenseModule { }
    public class LicenseImageFile : LicenseModule { }

    public static class IDRSManager
    {
        public static void SetupModule(int module, LicenseModule license) { }
        public static bool IsModuleReady(int module) { return false; }
    }
}
