using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Common.ShareObjects;
using Welsavex.Autobahn.JobDefinition;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The built service (dist/bin/Autobahn.Service.exe) run by mono-service on its own install root (a copy of dist's bin,
    /// config, step types and licence state), with a step type "copyfiles" whose program copies its source to its target,
    /// and "sleepstep" that only waits.
    /// </summary>
    public class ServiceHost : IDisposable
    {
        public readonly string Root = Dist.NewTempDir();
        public readonly int Port = FreePort();
        public readonly StringBuilder Output = new StringBuilder();
        public Process Service;
        public readonly List<JobExecutionStatusEventArgs> Events = new List<JobExecutionStatusEventArgs>();
        public readonly SmtpListener Smtp = new SmtpListener();

        public ServiceHost()
        {
            foreach (string dir in new[] { "bin", "steptype", "license", "config", "tj", "pj" })
                Copy(Dist.PathOf(dir), Path.Combine(Root, dir));
            foreach (string dir in new[] { "jobdef", "jobstatus", "temp", "work", "logs" })
                Directory.CreateDirectory(Path.Combine(Root, dir));
            string config = Path.Combine(Root, "config", "Autobahn.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace(Dist.Root, Root)
                .Replace("\"remote.port\" value=\"51234\"", "\"remote.port\" value=\"" + Port + "\"")
                .Replace("\"smtpport\" value=\"25\"", "\"smtpport\" value=\"" + Smtp.Port + "\""));
            File.WriteAllText(Path.Combine(Root, "copystep.sh"), "f=\"$1\"; src=$(sed -n 's:.*<source>\\(.*\\)</source>.*:\\1:p' \"$f\"); "
                + "tgt=$(sed -n 's:.*<target>\\(.*\\)</target>.*:\\1:p' \"$f\"); echo copying; cp -r \"$src\"/. \"$tgt\"/\n");
            StepType("copyfiles", "/bin/sh " + Root + "/copystep.sh %AUTOBAHNTEMP%/%TEMPJOBFILE%");
            StepType("sleepstep", "/bin/sh -c \"" + Sleep + "\"");
            StepType("failstep", "/bin/sh -c \"exit 3\"");
            // single-thread: a second run while one is busy leaves an overlap mark
            File.WriteAllText(Path.Combine(Root, "single.sh"), "mkdir " + Root + "/busy || touch " + Root + "/overlap; sleep 4; rmdir " + Root + "/busy\n");
            StepType("singlestep", "/bin/sh " + Root + "/single.sh", "no");
            StepType("badsingle", "nospace", "no");
            Service = Start(Root, Output);
            RemoteJobExecutiveAgent.ConfigureAgent("127.0.0.1", Port, "AutobahnRemoteObject");
            new RemoteJobExecutiveAgent().RegisterEventHandler((s, e) => { lock (Events) Events.Add(e); });
        }

        /// <summary>The sleepstep's command, one of this host's own, so that sleeps left by another host's stopped service are not counted.</summary>
        public string Sleep { get { return "sleep 120." + Port; } }

        void StepType(string id, string command, string multithread = "yes")
        {
            File.WriteAllText(Path.Combine(Root, "steptype", id + ".xml"), "<steptypedefinition><steptype>" + id + "</steptype><stepname>" + id
                + "</stepname><command>" + command + "</command><operation>" + id + "</operation><wrapper>autobahnjob</wrapper>"
                + "<multithread>" + multithread + "</multithread><validinputtype>*</validinputtype><outputtype>*</outputtype><attributes/></steptypedefinition>");
        }

        public static Process Start(string root, StringBuilder output)
        {
            int from;
            lock (output) from = output.Length;
            ProcessStartInfo psi = new ProcessStartInfo("mono-service", "--no-daemon -l:" + root + "/service.lock Autobahn.Service.exe");
            psi.WorkingDirectory = Path.Combine(root, "bin");
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = psi.RedirectStandardError = true;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process p = Process.Start(psi);
            p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            p.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            Wait(() => { lock (output) return output.ToString(from, output.Length - from).Contains("Service started."); }, 60);
            return p;
        }

        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static bool Wait(Func<bool> done, int seconds)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(250))
                if (done()) return true;
            return done();
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
        }

        /// <summary>A job of one step as the administration program writes it, with its status file.</summary>
        public string JobXml(string id, string stepType, string extra = "", string source = null)
        {
            string w = Root + "/work/" + id;
            return "<autobahnjob><jobid>" + id + "</jobid><jobname>Job " + id + "</jobname>" + (extra.Contains("<scheduletype>") ? "" : "<scheduletype>ad-hoc</scheduletype>")
                + "<stopprocessingonerror>true</stopprocessingonerror>" + extra + "<jobsteps>1</jobsteps><jobsourcetype>folder</jobsourcetype>"
                + "<jobsource>" + (source ?? Root + "/in" + id) + "</jobsource><jobtarget>" + Root + "/out" + id + "</jobtarget><jobwork>" + w
                + "</jobwork><jobarchive>" + Root + "/work/Archive/" + id + "</jobarchive><inputfilesrename>%FILENAME%.%EXT%</inputfilesrename>"
                + "<joberrors>" + w + "/errors</joberrors><joblogfile>" + Root + "/logs/" + id + "/%TIMESTAMP%.txt</joblogfile><jobCSVlogfile>"
                + Root + "/logs/" + id + "/%TIMESTAMP%.csv</jobCSVlogfile><jobtemp>" + w + "/temp</jobtemp><JobUseWorkFolder>true</JobUseWorkFolder>"
                + "<inputfileprocessing>archive</inputfileprocessing><jobstep><stepsequence>1</stepsequence><steptype>" + stepType
                + "</steptype><stepdetails><operation>" + stepType + "</operation><sourcetype>folder</sourcetype><source>" + w + "/work1</source><target>"
                + w + "/work2</target><errors>" + w + "/errors</errors></stepdetails><attributevalues></attributevalues></jobstep></autobahnjob>";
        }

        public void CreateJob(string id, string stepType, string extra = "", string source = null, Func<string, string> edit = null)
        {
            Directory.CreateDirectory(Root + "/in" + id);
            File.WriteAllText(Root + "/in" + id + "/doc.txt", "hello " + id);
            string xml = JobXml(id, stepType, extra, source);
            Assert.True(new JobDefinitionCreator().CreateJobDefinition(Root + "/jobdef", edit == null ? xml : edit(xml), Root + "/jobstatus"));
            Thread.Sleep(3000);
        }

        public JobStatus Status(string id)
        {
            JobStatus status = new JobStatus();
            status.Load(Path.Combine(Root, "jobstatus", "job_status_" + id + ".xml"));
            return status;
        }

        public string Log(string id) { return Log(Root, id); }

        /// <summary>The text logs of a job of the install root.</summary>
        public static string Log(string root, string id)
        {
            string dir = Path.Combine(root, "logs", id);
            StringBuilder all = new StringBuilder();
            if (Directory.Exists(dir)) foreach (string f in Directory.GetFiles(dir, "*.txt")) all.Append(File.ReadAllText(f));
            return all.ToString();
        }

        public bool Finished(string id, int seconds)
        {
            return Wait(() => { lock (Events) return Events.Exists(e => e.JobID == id && e.JobFinished); }, seconds);
        }

        public void Dispose()
        {
            try { Process.Start("kill", Service.Id.ToString()).WaitForExit(); Service.WaitForExit(20000); } catch { }
            try { if (!Service.HasExited) Service.Kill(); } catch { }
            Smtp.Dispose();
            lock (Output) File.WriteAllText(Path.Combine(Root, "service-output.txt"), Output.ToString());
        }
    }

    public class ServiceTests : IClassFixture<ServiceHost>
    {
        const string Continuous = "<scheduletype>continuous</scheduletype><scheduleevery>2</scheduleevery><scheduleeveryunits>seconds</scheduleeveryunits>"
            + "<schedulefrom>00:00:00</schedulefrom><scheduleto>23:59:59</scheduleto>";
        readonly ServiceHost host;
        readonly RemoteJobExecutiveAgent agent = new RemoteJobExecutiveAgent();

        public ServiceTests(ServiceHost host) { this.host = host; }

        bool Exists(string path, int seconds) { return ServiceHost.Wait(() => File.Exists(path), seconds); }

        [Fact]
        public void StartsWithItsSettingsAnswersAndStopsCleanly()
        {
            string output;
            lock (host.Output) output = host.Output.ToString();
            Assert.Contains("remote.port:" + host.Port, output);
            Assert.Contains("\tRead Mailbox", output);
            using (TcpClient client = new TcpClient("127.0.0.1", host.Port)) Assert.True(client.Connected);

            Process.Start("kill", host.Service.Id.ToString()).WaitForExit();
            Assert.True(host.Service.WaitForExit(30000));
            lock (host.Output) Assert.Contains("[OnStop]", host.Output.ToString());
            // a malformed step type file leaves the others loaded
            File.WriteAllText(Path.Combine(host.Root, "steptype", "broken.xml"), "<steptypedefinition>");
            int restart;
            lock (host.Output) restart = host.Output.Length;
            host.Service = ServiceHost.Start(host.Root, host.Output);
            lock (host.Output) output = host.Output.ToString().Substring(restart);
            foreach (string name in new[] { "copyfiles", "sleepstep", "failstep", "singlestep", "Read Mailbox" })
                Assert.Contains("\t" + name + "\n", output.Replace("\r", ""));
        }

        [Fact]
        public void RunsAJobNow()
        {
            host.CreateJob("10", "copyfiles");
            Assert.True(agent.ExecuteJob("10", ""));
            Assert.True(host.Finished("10", 60));
            Assert.Equal("hello 10", File.ReadAllText(host.Root + "/out10/doc.txt"));
            Assert.Single(Directory.GetFiles(host.Root + "/logs/10", "*.csv"));
            Assert.Contains("doc.txt", host.Log("10"));
            Assert.Equal(JobStateValue.Stopped, host.Status("10").JobState);
            lock (host.Events) Assert.Contains(host.Events, e => e.JobID == "10" && e.ExitCode == JobStatus.Jobstatus.FinishedOK.ToString());
        }

        [Fact]
        public void ScheduledJobsStartByThemselves()
        {
            host.CreateJob("11", "copyfiles", Continuous);
            host.CreateJob("12", "copyfiles", "<scheduletype>onceperday</scheduletype><scheduleat>00:00:00</scheduleat>");
            Assert.True(Exists(host.Root + "/out11/doc.txt", 90));
            Assert.True(Exists(host.Root + "/out12/doc.txt", 90));
            // a window that crosses midnight and holds now
            host.CreateJob("18", "copyfiles", Continuous.Replace("00:00:00", DateTime.Now.AddSeconds(-30).ToString("HH:mm:ss"))
                .Replace("23:59:59", DateTime.Now.AddSeconds(-31).ToString("HH:mm:ss")));
            Assert.True(Exists(host.Root + "/out18/doc.txt", 90));
        }

        [Fact]
        public void SingleThreadStepTypeRunsOneJobAtATime()
        {
            host.CreateJob("24", "singlestep");
            host.CreateJob("25", "singlestep");
            Assert.True(agent.ExecuteJob("24", "") && agent.ExecuteJob("25", ""));
            Assert.True(host.Finished("24", 60) && host.Finished("25", 60));
            Assert.False(File.Exists(host.Root + "/overlap"));
        }

        [Fact]
        public void TwoStepJobWithoutWorkFolderDeliversToTheTarget()
        {
            host.CreateJob("26", "copyfiles", "", null, xml =>
            {
                string step = xml.Substring(xml.IndexOf("<jobstep>"));
                return xml.Replace("<JobUseWorkFolder>true", "<JobUseWorkFolder>false").Replace("<jobsteps>1", "<jobsteps>2")
                    .Replace("</autobahnjob>", step.Replace("<stepsequence>1", "<stepsequence>2").Replace("/work2<", "/work3<").Replace("/work1<", "/work2<"));
            });
            Assert.True(agent.ExecuteJob("26", ""));
            Assert.True(host.Finished("26", 60));
            Assert.Equal("hello 26", File.ReadAllText(host.Root + "/out26/doc.txt"));
        }

        [Fact]
        public void ChangedAndRemovedDefinitionsAreTakenUp()
        {
            host.CreateJob("13", "copyfiles");
            Thread.Sleep(3000);
            File.WriteAllText(host.Root + "/jobdef/13.xml", host.JobXml("13", "copyfiles").Replace("/out13<", "/changed13<"));
            Thread.Sleep(3000);
            Assert.True(agent.ExecuteJob("13", ""));
            Assert.True(Exists(host.Root + "/changed13/doc.txt", 60));

            File.Delete(host.Root + "/jobdef/13.xml");
            Assert.True(ServiceHost.Wait(() => !agent.ExecuteJob("13", ""), 20));
        }

        [Fact]
        public void RunsATemporaryJob()
        {
            Directory.CreateDirectory(host.Root + "/in20");
            File.WriteAllText(host.Root + "/in20/doc.txt", "temp");
            Assert.True(agent.ExecuteTemporaryJob(host.JobXml("20", "copyfiles"), ""));
            Assert.True(Exists(host.Root + "/out20/doc.txt", 60));
        }

        [Fact]
        public void StopJobEndsTheStepProgram()
        {
            host.CreateJob("14", "sleepstep");
            Assert.True(agent.ExecuteJob("14", ""));
            Assert.True(ServiceHost.Wait(() => Sleepers(host.Sleep) > 0, 30));
            Assert.True(agent.StopJob("14"));
            Assert.True(ServiceHost.Wait(() => Sleepers(host.Sleep) == 0, 30));
            Assert.True(ServiceHost.Wait(() => host.Status("14").JobState == JobStateValue.Stopped, 30));
        }

        internal static int Sleepers(string command = "sleep 120")
        {
            Process p = Process.Start(new ProcessStartInfo("pgrep", "-f \"" + command + "$\"") { UseShellExecute = false, RedirectStandardOutput = true });
            string o = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return o.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length;
        }

        [Fact]
        public void FailingStepSendsTheErrorMail()
        {
            host.CreateJob("15", "failstep", "<sendemailonerror>true</sendemailonerror><sendemailonerrorfromaddress>adx@example.org</sendemailonerrorfromaddress>"
                + "<sendemailonerrortoaddress>ops@example.org;lead@example.org</sendemailonerrortoaddress><sendemailonerrortitle>Job %JOBID% failed</sendemailonerrortitle>"
                + "<sendemailonerrormessage>See %LOGFILE%</sendemailonerrormessage>");
            Assert.True(agent.ExecuteJob("15", ""));
            Assert.True(ServiceHost.Wait(() => { lock (host.Smtp.Mails) return host.Smtp.Mails.Count > 0; }, 60));
            lock (host.Smtp.Mails) Assert.Contains("Job 15 failed", host.Smtp.Mails[0]);
            Assert.True(ServiceHost.Wait(() => host.Status("15").JobState == JobStateValue.Error, 30));
        }

        [Fact]
        public void MissingSourceOrUnknownStepTypeEndsInError()
        {
            host.CreateJob("16", "copyfiles", "", host.Root + "/nosuchfolder");
            host.CreateJob("17", "nosuchtype");
            Assert.True(agent.ExecuteJob("16", ""));
            Assert.True(agent.ExecuteJob("17", ""));
            Assert.True(ServiceHost.Wait(() => host.Status("16").JobState == JobStateValue.Error && host.Status("17").JobState == JobStateValue.Error, 60));
            Assert.Contains("nosuchfolder", host.Log("16"));
            Assert.Contains("Missing StepType", host.Log("17"));
        }

        [Fact]
        public void AStepFailingBeforeItsProgramReleasesItsSingleThreadSlot()
        {
            host.CreateJob("34", "badsingle");
            host.CreateJob("35", "badsingle");
            Assert.True(agent.ExecuteJob("34", ""));
            Assert.True(ServiceHost.Wait(() => host.Log("34").Contains("Invalid StepType"), 60));
            Assert.True(agent.ExecuteJob("35", ""));
            Assert.True(ServiceHost.Wait(() => host.Log("35").Contains("Invalid StepType"), 60));
        }

        [Fact]
        public void ATreeSourceIsArchivedUnderItsNewNamesAfterAFailedJob()
        {
            host.CreateJob("28", "failstep");
            Directory.CreateDirectory(host.Root + "/in29/sub");
            File.WriteAllText(host.Root + "/in29/sub/deep.txt", "deep");
            host.CreateJob("29", "copyfiles", "", null, x => x.Replace(">folder</jobsourcetype>", ">tree</jobsourcetype>").Replace(">%FILENAME%.%EXT%<", ">old_%FILENAME%.%EXT%<"));
            Assert.True(agent.ExecuteJob("28", ""));
            Assert.True(ServiceHost.Wait(() => host.Status("28").JobState == JobStateValue.Error, 60));
            Assert.True(agent.ExecuteJob("29", ""));
            Assert.True(host.Finished("29", 60));
            Assert.True(Exists(host.Root + "/work/Archive/29/old_doc.txt", 10), host.Log("29"));
            Assert.True(File.Exists(host.Root + "/work/Archive/29/sub/old_deep.txt"), host.Log("29"));
        }

        [Fact]
        public void ADefinitionThatNoLongerLoadsLeavesTheServiceRunning()
        {
            host.CreateJob("27", "copyfiles");
            File.WriteAllText(host.Root + "/jobdef/27.xml", "<autobahnjob>");
            agent.ExecuteJob("27", "");
            Thread.Sleep(3000);
            Assert.False(host.Service.HasExited);
        }
    }
}

namespace Program.Tests
{
    /// <summary>Conversion steps (dist/steptype, autobahndx and the tool stand-ins) in jobs that the service of an installed root runs.</summary>
    [Collection("Installed")]
    public class ConversionJobTests
    {
        readonly Installed inst;

        public ConversionJobTests(Installed inst) { this.inst = inst; }

        /// <summary>A tifftopdf job as the Designer makes it: the step type's default output, the input left in place.</summary>
        void CreateJob(string id, string details)
        {
            System.Xml.XmlDocument type = new System.Xml.XmlDocument();
            type.Load(Path.Combine(inst.Root, "steptype", "tifftopdf.xml"));
            string output = type.SelectSingleNode("//attribute[attributejoboptionstag='output']/attributedefault_value").InnerText;
            string xml = inst.JobXml(id, "tifftopdf", "<output>" + output + "</output>" + details).Replace(">archive<", ">leave<");
            File.Delete(Path.Combine(inst.Root, "in" + id, "doc.txt"));
            Assert.True(new JobDefinitionCreator().CreateJobDefinition(inst.Root + "/jobdef", xml, inst.Root + "/jobstatus"));
            Thread.Sleep(5000);
        }

        string Log(string id) { return ServiceHost.Log(inst.Root, id); }

        [Fact]
        public void DefaultOutputNameAndTheFailedOriginalMovedFromTheJobSource()
        {
            string src = inst.Root + "/in50";
            Directory.CreateDirectory(src);
            Adx.Tiff(src + "/scan.tif", "SCAN");
            File.WriteAllText(src + "/bad.tif", "not a tiff");
            CreateJob("50", "<onerrorcontinue>true</onerrorcontinue><inerror>Move to Error Folder</inerror><returnstructure>false</returnstructure>");
            Welsavex.Autobahn.API.IJob job = new Welsavex.Autobahn.API.Job(50);
            job.Start();
            ApiTests.WaitForExit(job);
            Assert.True(File.Exists(inst.Root + "/out50/scan.pdf"), Log("50"));
            Assert.True(File.Exists(inst.Root + "/work/50/errors/bad.tif"), Log("50"));
            Assert.False(File.Exists(src + "/bad.tif"));
        }

        [Fact]
        public void StoppingAConversionLogsNoKillFailure()
        {
            Directory.CreateDirectory(inst.Root + "/in51");
            string page = Adx.Tiff(inst.Root + "/page.tif", "PAGE");
            Adx.Tool("tiffcp", string.Join(" ", Enumerable.Repeat(page, 200)) + " " + inst.Root + "/in51/long.tif");
            CreateJob("51", "<ocr>true</ocr>");
            Welsavex.Autobahn.API.IJob job = new Welsavex.Autobahn.API.Job(51);
            job.Start();
            Assert.True(ServiceHost.Wait(() => Log("51").Contains("Page 2"), 60), Log("51"));
            Assert.True(System.Threading.Tasks.Task.Run(() => job.Stop()).Wait(60000));
            Assert.Equal(JobStateValue.Stopped, job.Jobstatus());
            Assert.DoesNotContain("Failed to kill", Log("51"));
        }
    }
}
