using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Xml;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// A fresh install root (dist's bin, step types and licence state, a config holding only the service's object name)
    /// set up by the suite's installer: installutil on bin/InstallClassLibrary.dll, which writes the settings and Root and
    /// starts the service. Mono's registry of the whole test run lives in a temporary folder (MONO_REGISTRY_PATH).
    /// </summary>
    public class Installed : IDisposable
    {
        public static readonly string Registry;
        public const string LockFile = "/tmp/Autobahn.Service.exe.lock";
        public readonly string Root = Dist.NewTempDir();
        public readonly string InstallOutput;
        public string Bin { get { return Path.Combine(Root, "bin"); } }

        static Installed()
        {
            Registry = Dist.NewTempDir();
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Registry);
        }

        public Installed()
        {
            Run("cp", "-r bin steptype license tj pj \"" + Root + "\"", Dist.Root);
            foreach (string dir in new[] { "config", "jobdef", "jobstatus", "temp", "work", "logs" })
                Directory.CreateDirectory(Path.Combine(Root, dir));
            File.WriteAllText(Path.Combine(Root, "config", "Autobahn.config"),
                "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"remote.objectName\" value=\"AutobahnRemoteObject\" /></appSettings></configuration>");
            StepType("okstep", "exit 0");
            StepType("failstep", "exit 3");
            StepType("sleepstep", "sleep 120");
            Assert.Equal(0, Dist.Tool("mono", "/usr/lib/mono/4.5/installutil.exe InstallClassLibrary.dll", Bin, out InstallOutput));
            int port = int.Parse(Setting("remote.port"));
            Assert.True(ServiceHost.Wait(() => { try { using (new TcpClient("127.0.0.1", port)) return true; } catch (Exception) { return false; } }, 60), "service on " + port);
        }

        void StepType(string id, string script)
        {
            File.WriteAllText(Path.Combine(Root, "steptype", id + ".xml"), "<steptypedefinition><steptype>" + id + "</steptype><stepname>" + id
                + "</stepname><command>/bin/sh -c \"" + script + "\"</command><operation>" + id + "</operation><wrapper>autobahnjob</wrapper>"
                + "<multithread>yes</multithread><validinputtype>*</validinputtype><outputtype>*</outputtype><attributes/></steptypedefinition>");
        }

        public string Setting(string key)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Root, "config", "Autobahn.config"));
            XmlNode node = doc.SelectSingleNode("/configuration/appSettings/add[@key='" + key + "']/@value");
            return node == null ? null : node.Value;
        }

        /// <summary>A job of one step, as the administration program writes it.</summary>
        public string JobXml(string id, string stepType, string details = "")
        {
            string w = Root + "/work/" + id;
            Directory.CreateDirectory(Root + "/in" + id);
            File.WriteAllText(Root + "/in" + id + "/doc.txt", id);
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><autobahnjob><jobid>" + id + "</jobid><jobname>Job " + id + "</jobname><scheduletype>ad-hoc</scheduletype>"
                + "<stopprocessingonerror>true</stopprocessingonerror><jobsteps>1</jobsteps><jobsourcetype>folder</jobsourcetype><jobsource>" + Root + "/in" + id
                + "</jobsource><jobtarget>" + Root + "/out" + id + "</jobtarget><jobwork>" + w + "</jobwork><jobarchive>" + w + "/archive</jobarchive>"
                + "<inputfilesrename>%FILENAME%.%EXT%</inputfilesrename><joberrors>" + w + "/errors</joberrors><joblogfile>" + Root + "/logs/" + id
                + "/%TIMESTAMP%.txt</joblogfile><jobCSVlogfile>" + Root + "/logs/" + id + "/%TIMESTAMP%.csv</jobCSVlogfile><jobtemp>" + w + "/temp</jobtemp>"
                + "<JobUseWorkFolder>true</JobUseWorkFolder><inputfileprocessing>archive</inputfileprocessing><jobstep><stepsequence>1</stepsequence><steptype>"
                + stepType + "</steptype><stepdetails><operation>" + stepType + "</operation><sourcetype>folder</sourcetype><source>" + w + "/work1</source><target>"
                + w + "/work2</target><errors>" + w + "/errors</errors>" + details + "</stepdetails><attributevalues></attributevalues></jobstep></autobahnjob>";
        }

        public void CreateJob(string id, string stepType, string details = "")
        {
            Assert.True(new Welsavex.Autobahn.JobDefinition.JobDefinitionCreator().CreateJobDefinition(Root + "/jobdef", JobXml(id, stepType, details), Root + "/jobstatus"));
            System.Threading.Thread.Sleep(5000); // the service's definition watcher takes the new job up
        }

        /// <summary>Runs the example program of this root, with the job id and the wait in minutes on its input.</summary>
        public int Example(string id, string minutes, out string output)
        {
            return Dist.Run(Path.Combine(Bin, "AutobahnAPIExample.exe"), "", out output, 300000, id + "\n" + minutes + "\n\n");
        }

        /// <summary>The setup's uninstall step, as the Windows installer calls it (Mono's installutil calls Install in its place).</summary>
        public void Uninstall()
        {
            object installer = Assembly.LoadFrom(Path.Combine(Bin, "InstallClassLibrary.dll")).CreateInstance("InstallClassLibrary.AutobahnInstallClass");
            installer.GetType().GetMethod("Uninstall").Invoke(installer, new object[] { new Hashtable() });
        }

        public static int ServicePid()
        {
            try
            {
                int pid = int.Parse(File.ReadAllText(LockFile).Trim());
                return Directory.Exists("/proc/" + pid) ? pid : 0;
            }
            catch (Exception) { return 0; }
        }

        static void Run(string exe, string args, string dir)
        {
            string output;
            Assert.True(Dist.Tool(exe, args, dir, out output) == 0, output);
        }

        public void Dispose()
        {
            int pid = ServicePid();
            try { Uninstall(); } catch (Exception) { }
            if (pid > 0 && !ServiceHost.Wait(() => !Directory.Exists("/proc/" + pid), 30))
                try { Process.GetProcessById(pid).Kill(); } catch (Exception) { }
        }
    }

    [CollectionDefinition("Installed")]
    public class InstalledCollection : ICollectionFixture<Installed> { }

    public class InstallerTests
    {
        [Fact]
        public void InstallWritesSettingsAndRootAndStartsTheServiceUninstallStopsIt()
        {
            TcpListener busy = new TcpListener(System.Net.IPAddress.Loopback, 51234);
            try { busy.Start(); } catch (SocketException) { }
            using (Installed inst = new Installed())
            {
                busy.Stop();
                Assert.Equal(inst.Root, inst.Setting("autobahnroot"));
                Assert.Equal(Path.Combine(inst.Root, "jobdef"), inst.Setting("jobdefdir"));
                Assert.Equal(Path.Combine(inst.Root, "license/LicenseConfig.xml"), inst.Setting("licensexmlfile"));
                Assert.NotEqual("51234", inst.Setting("remote.port"));
                Assert.Contains(inst.Root, File.ReadAllText(Path.Combine(Installed.Registry, "LocalMachine/software/welsavex/autobahn/values.xml")));

                // the example finds the root and the service, which does not know job 999
                string output;
                Assert.Equal(255, inst.Example("999", "1", out output));
                Assert.Contains("Cannot start the job", output);

                int pid = Installed.ServicePid();
                Assert.True(pid > 0);
                inst.Uninstall();
                Assert.True(ServiceHost.Wait(() => !Directory.Exists("/proc/" + pid), 30));
            }
        }

        [Fact]
        public void InstallUtilRunsTheServiceInstaller()
        {
            string output;
            Assert.True(Dist.Tool("mono", "/usr/lib/mono/4.5/installutil.exe Autobahn.Service.exe", Dist.PathOf("bin"), out output) == 0, output);
            Assert.Contains("OnAfterInstall", output);
        }
    }
}
