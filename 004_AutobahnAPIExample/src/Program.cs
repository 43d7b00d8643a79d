/*
 * Reads a project id and a wait limit in minutes from standard input, runs the job for that
 * project, and turns its final status strings into the process exit code. Once created, the job is
 * disposed in the finally block whether or not an exception occurred.
 */
using System;
using Welsavex.Autobahn.API;

namespace AutobahnAPIExample
{
    class Program
    {
        static int Main(string[] args)
        {
            IJob oJob = null;
            int nProjectId = ParseInt(Console.ReadLine());
            // A zero or unparsable value selects the unbounded wait below.
            int nMaxWaitTimeInMins = ParseInt(Console.ReadLine());
            int nReturnValue = 0;

            try
            {
                oJob = new Job(nProjectId);

                //Start the Job execution asynchronously
                oJob.Start();
                // The limit is converted to milliseconds, so 5 minutes becomes 300000.
                if (nMaxWaitTimeInMins > 0)
                    oJob.WaitForExit(nMaxWaitTimeInMins * 60000);
                else
                {
                    oJob.WaitForExit();
                    Console.WriteLine("Job execution finished:" + oJob.JobFinished());
                    Console.WriteLine("Exit code is:" + oJob.Jobstatus());
                }

                // Statuses other than ERROR or STOPPED leave the return value at 0.
                if (oJob.Jobstatus().ToUpper().Equals("ERROR"))
                {
                    nReturnValue = -1;
                }
                else if (oJob.Jobstatus().ToUpper().Equals("STOPPED"))
                {
                    if (oJob.JobFinished().ToUpper().Equals("TRUE")) //Job completed successfully
                        nReturnValue = 0;
                    else
                        nReturnValue = -1;
                }
            }
            catch (Exception ex)
            {
                // Any exception from creating, starting, waiting on or querying the job yields -1.
                nReturnValue = -1;
                Console.WriteLine(ex.Message);
            }
            finally
            {
                if (oJob != null)
                    oJob.Dispose();
            }

            Console.WriteLine(nReturnValue.ToString());
            // Read a character to allow the user to view the result before continuing (and closing)
            Console.ReadLine();

            return nReturnValue;
        }

        /// <summary>
        /// Returns 0 for any input int.Parse rejects, including null at end of input.
        /// </summary>
        static int ParseInt(string psValue)
        {
            int ParsedInt;
            try
            {
                ParsedInt = int.Parse(psValue);
            }
            catch
            {
                return 0;
            }
            return ParsedInt;
        }
    }
}
