using System.IO;
using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.JobDefinition;
using Xunit;

namespace Program.Tests
{
    /// <summary>The core libraries (007, 028, 032) as the service and the administration program use them.</summary>
    public class CommonTests
    {
        /// <summary>
        /// Builds a one-step job whose step source and target repeat the job's own. The step type
        /// doubles as the operation name.
        /// </summary>
        internal static string JobXml(string id, string source, string target, string stepType)
        {
            return "<autobahnjob><jobid>" + id + "</jobid><jobname>Job " + id + "</jobname><scheduletype>adhoc</scheduletype>"
                + "<jobsteps>1</jobsteps><jobsourcetype>folder</jobsourcetype><jobsource>" + source + "</jobsource>"
                + "<jobtarget>" + target + "</jobtarget><jobstep><stepsequence>1</stepsequence><steptype>" + stepType + "</steptype>"
                + "<stepdetails><operation>" + stepType + "</operation><source>" + source + "</source><target>" + target
                + "</target></stepdetails><attributevalues></attributevalues></jobstep></autobahnjob>";
        }

        [Fact]
        public void JobDefinitionIsCreatedLoadedUpdatedCopiedAndDeleted()
        {
            string defDir = Dist.NewTempDir(), statusDir = Dist.NewTempDir();
            Assert.True(new JobDefinitionCreator().CreateJobDefinition(defDir, JobXml("7", "/in", "/out", "mergepdf"), statusDir));
            // A second create with an id already present throws, even when the content differs.
            Assert.Throws<Welsavex.Autobahn.Common.Exceptions.CreateJobDefinitionException>(() => new JobDefinitionCreator().CreateJobDefinition(defDir, JobXml("7", "/x", "/out", "mergepdf"), statusDir));
            // Creation writes two files: <id>.xml in the definition folder and job_status_<id>.xml
            // in the status folder.
            Assert.True(File.Exists(Path.Combine(defDir, "7.xml")) && File.Exists(Path.Combine(statusDir, "job_status_7.xml")));

            Welsavex.Autobahn.Common.JobDefinition def = new Welsavex.Autobahn.Common.JobDefinition();
            Assert.True(def.Load(new JobDefinitionLoader().LoadJobDefinition(defDir, "7")));
            Assert.Equal("mergepdf", def.AllJobSteps[0].StepType);

            Assert.True(new JobDefinitionUpdater().UpdateJobDefinition(defDir, JobXml("7", "/in2", "/out", "mergepdf"), statusDir));
            Assert.Contains("/in2", new JobDefinitionLoader().LoadJobDefinition(defDir, "7"));

            // The copy gets its own status file under the new id, starting as NotStarted rather
            // than taking the source job's state.
            Assert.True(new JobDefinitionCopier().CopyJobDefinition(defDir, "7", statusDir, "8"));
            JobStatus copied = new JobStatus();
            Assert.True(copied.Load(Path.Combine(statusDir, "job_status_8.xml")));
            Assert.Equal(JobStateValue.NotStarted, copied.JobState);

            // Delete removes both the definition and its status file.
            Assert.True(new JobDefinitionDeleter().DeleteJobDefinition(defDir, statusDir, "7"));
            Assert.False(File.Exists(Path.Combine(defDir, "7.xml")));
            Assert.False(File.Exists(Path.Combine(statusDir, "job_status_7.xml")));
        }

        [Fact]
        public void JobStatusFileRoundTrips()
        {
            string path = Path.Combine(Dist.NewTempDir(), "job_status_3.xml");
            JobStatus status = JobStatus.Create(path);
            status.JobID = "3";
            status.JobState = JobStateValue.Error;
            // JobLastRun is stored and compared as plain text.
            status.JobLastRun = "2026-12-13 10:00:00";
            status.LogFilePath = "/logs/3.txt";
            Assert.True(status.Update(path));

            JobStatus read = new JobStatus();
            Assert.True(read.Load(path));
            Assert.Equal("3", read.JobID);
            Assert.Equal(JobStateValue.Error, read.JobState);
            Assert.Equal("2026-12-13 10:00:00", read.JobLastRun);
            Assert.Equal("/logs/3.txt", read.LogFilePath);
            // Load returns false for a missing file instead of throwing.
            Assert.False(read.Load(path + ".missing"));
        }

        [Fact]
        public void FilteredTreeSourceIsCopiedBelowTheDestination()
        {
            string src = Dist.NewTempDir(), dest = Dist.NewTempDir(), log = Path.Combine(Dist.NewTempDir(), "log.txt");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "a.pdf"), "a");
            File.WriteAllText(Path.Combine(src, "b.txt"), "b");
            File.WriteAllText(Path.Combine(src, "sub", "c.pdf"), "c");
            Welsavex.Autobahn.Common.JobDefinition def = new Welsavex.Autobahn.Common.JobDefinition();
            def.Load(JobXml("1", src, dest, "mergepdf"));
            def.JobLogFile = log;

            // With true the subfolder is followed, and sub/c.pdf keeps its relative path below
            // dest.
            new CopyFiles().GetFilterFile(log, 0, "include", "*.pdf", src, dest, true, def);
            Assert.True(File.Exists(Path.Combine(dest, "a.pdf")));
            Assert.True(File.Exists(Path.Combine(dest, "sub", "c.pdf")));
            Assert.False(File.Exists(Path.Combine(dest, "b.txt")));

            string dest2 = Dist.NewTempDir();
            new CopyFiles().GetFilterFile(log, 0, "exclude", "*.pdf", src, dest2, false, def);
            // Directory.GetFiles lists only the top level of dest2. This checks that with false
            // and "exclude" only b.txt arrives and no pdf is copied.
            Assert.Equal(new[] { "b.txt" }, System.Array.ConvertAll(Directory.GetFiles(dest2), Path.GetFileName));
        }

        [Fact]
        public void PasswordScramblingRoundTrips()
        {
            string scrambled = PasswordHelper.Encrypt("s3cret!");
            Assert.DoesNotContain("s3cret!", scrambled);
            // The scrambled text must not contain the plain password, yet must decode back to it
            // exactly.
            Assert.Equal("s3cret!", PasswordHelper.Dencrypt(scrambled));
        }

        [Fact]
        public void StepTypeDefinitionIsParsed()
        {
            StepType type = new StepType(File.ReadAllText(Dist.PathOf("steptype", "readmailbox.xml")));
            Assert.Equal("Read Mailbox", type[StepType.Name]);
            Assert.Contains("/jobfile=%AUTOBAHNTEMP%", (string)type[StepType.Command]);
            System.Collections.ArrayList attributes = (System.Collections.ArrayList)type[StepType.Attributes];
            // readmailbox.xml defines seven attributes, and the third (index 2) is of type
            // password.
            Assert.Equal(7, attributes.Count);
            Assert.Equal("password", ((StepTypeAttribute)attributes[2])[StepTypeAttribute.AttributeType]);
            Assert.Equal("Send Documents", StepType.GetStepTypeByOperation("senddocs")[StepType.Name]);
            // An unknown name gives null rather than throwing.
            Assert.Null(StepType.GetStepTypeByName("nosuchstep"));
        }

        [Fact]
        public void ModuleChangeRefusesALicenceKey()
        {
            ModuleChange modules = ModuleChange.CreateModuleChange();
            string state;
            // The sample key must fail both the server and the workstation check. Multicore stays
            // off.
            Assert.False(modules.ServerKeyValidate("ABCDE-FGHIJ-KLMNO-PQRST-UVWXY", out state));
            Assert.Equal("Invalid License", state);
            Assert.False(modules.WorkStationKeyValidate("ABCDE-FGHIJ-KLMNO-PQRST-UVWXY-12345-6789", out state));
            Assert.False(modules.MulticoreEnabled);
        }
    }
}
