using System.IO;
using System.Threading.Tasks;
using Welsavex.Autobahn.API;
using Welsavex.Autobahn.Common;
using Xunit;

namespace Program.Tests
{
    /// <summary>The job API and its example program against the service of a root set up by the installer.</summary>
    [Collection("Installed")]
    public class ApiTests
    {
        readonly Installed inst;

        public ApiTests(Installed inst) { this.inst = inst; }

        /// <summary>
        /// The path must match where the service writes status. For example, id "34" gives
        /// &lt;root&gt;/jobstatus/job_status_34.xml.
        /// </summary>
        string StatusFile(string id) { return Path.Combine(inst.Root, "jobstatus", "job_status_" + id + ".xml"); }

        string JobFile(string id, string stepType)
        {
            // The definition goes into the root's temp folder, for example def32.xml for id "32".
            string file = Path.Combine(inst.Root, "temp", "def" + id + ".xml");
            File.WriteAllText(file, inst.JobXml(id, stepType));
            return file;
        }

        internal static void WaitForExit(IJob job)
        {
            // The wait runs on a pool thread so that a job that never ends fails the test after
            // 180000 ms (three minutes) instead of blocking the whole run.
            Assert.True(Task.Run(() => job.WaitForExit()).Wait(180000), "job did not end");
        }

        [Fact]
        public void ExampleRunsAJobAndPrintsItsState()
        {
            inst.CreateJob("30", "okstep");
            string output;
            Assert.True(inst.Example("30", "0", out output) == 0, output);
            Assert.Contains("Job execution finished:True", output);
            Assert.Contains("Exit code is:Stopped", output);
        }

        [Fact]
        public void ExampleReturnsMinusOneForAFailingJob()
        {
            inst.CreateJob("31", "failstep");
            string output;
            // Exit codes come back modulo 256 on Unix, so the example program's -1 shows as 255.
            Assert.True(inst.Example("31", "1", out output) == 255, output);
        }

        [Fact]
        public void ExampleKeepsTheErrorOfAnUnknownJobWithoutAWait()
        {
            string output;
            // Job 998 is never created, so the example must report Error and exit with 255.
            Assert.True(inst.Example("998", "0", out output) == 255, output);
            Assert.Contains("Exit code is:Error", output);
        }

        [Fact]
        public void JobFromADefinitionFileRunsAsTemporaryJob()
        {
            IJob job = new Job(JobFile("32", "okstep"));
            job.Start();
            WaitForExit(job);
            Assert.Equal(JobStateValue.Stopped, job.Jobstatus());
            Assert.Equal("True", job.JobFinished());
        }

        [Fact]
        public void StopEndsARunningJob()
        {
            inst.CreateJob("33", "sleepstep");
            IJob job = new Job(33);
            job.Start();
            JobStatus status = new JobStatus();
            // stopped only once its step runs, so that the kill finds the step's own child process
            Assert.True(ServiceHost.Wait(() => status.Load(StatusFile("33")) && status.JobState == JobStateValue.Running && ServiceTests.Sleepers() > 0, 60));
            // Stop gets the same kind of bound as WaitForExit, 60 s here, so a stop that never
            // returns fails the test.
            Assert.True(Task.Run(() => job.Stop()).Wait(60000));
            Assert.Equal(JobStateValue.Stopped, job.Jobstatus());
        }

        [Fact]
        public void ClearErrorLetsAFailedJobRunAgain()
        {
            IJob job = new Job(JobFile("34", "failstep"));
            job.Start();
            WaitForExit(job);
            Assert.Equal(JobStateValue.Error, job.Jobstatus());

            // ClearError must rewrite the Error state to Stopped in the status file before another
            // Start. The step still fails, so the second run ends in Error again.
            job.ClearError(StatusFile("34"));
            JobStatus status = new JobStatus();
            status.Load(StatusFile("34"));
            Assert.Equal(JobStateValue.Stopped, status.JobState);

            job.Start();
            WaitForExit(job);
            Assert.Equal(JobStateValue.Error, job.Jobstatus());
        }
    }
}
