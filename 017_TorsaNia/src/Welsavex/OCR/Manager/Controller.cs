using System;

namespace Welsavex.OCR.Manager
{
    /// <summary>
    /// What the command front end runs: one TorsaNia run per call of Run.
    /// </summary>
    public class Controller : IDisposable
    {
        public bool autobahnDX;
        public int DebugOutput;

        public int Run(string[] args)
        {
            return new global::TorsaNia.Core.TorsaNia().Run(args);
        }

        public void Dispose()
        {
        }
    }
}
