/*
 * Pairs a log text builder with a process exit code, both read and written through plain
 * properties with no checks.
 */
namespace autobahndx
{
    using System.Text;

    public class ParallelJobOutput
    {
        /// <summary>
        /// Null until assigned; the getter returns this same builder, so text appended by a caller
        /// shows up here.
        /// </summary>
        private StringBuilder logOutput;
        private int processExitCode;

        public StringBuilder LogOutput
        {
            get { return logOutput; }
            set { logOutput = value; }
        }

        public int ProcessExitCode
        {
            get { return processExitCode; }
            set { processExitCode = value; }
        }
    }
}
