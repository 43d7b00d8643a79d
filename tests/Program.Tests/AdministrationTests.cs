using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Welsavex.Autobahn.Administration;
using Welsavex.Autobahn.Administration.UserControls;
using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Common.ShareObjects;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The administration program (Autobahn.exe) opened in an AppDomain of its own on the install root of a running
    /// service (ServiceHost), its screens driven through their task menus; message boxes are answered Yes/OK and
    /// other dialogs closed, and what they said is kept in Admin.Said.
    /// </summary>
    public class AdministrationTests : IClassFixture<ServiceHost>
    {
        readonly ServiceHost host;
        static string Root { get { return Admin.Root; } }
        string path;

        public AdministrationTests(ServiceHost host)
        {
            this.host = host;
            foreach (string d in new[] { "img", "temp", "docs" })
            {
                Directory.CreateDirectory(Path.Combine(host.Root, d));
                foreach (string f in Directory.GetFiles(Dist.PathOf(d), "*.*"))
                    File.Copy(f, Path.Combine(host.Root, d, Path.GetFileName(f)), true);
            }
            foreach (string f in Directory.GetFiles(Path.Combine(host.Root, "steptype")))
                File.WriteAllText(f, File.ReadAllText(f).Replace("<attributes/>", "<iconfile>topdf.gif</iconfile><attributes/>"));
            RemoteJobExecutiveAgent.ConfigureAgent("127.0.0.1", host.Port, "AutobahnRemoteObject");
        }

        /// <summary>An xdg-open first on PATH that notes what it is asked to open.</summary>
        string Opener()
        {
            string dir = Dist.NewTempDir();
            File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$@\" >> " + dir + "/opened.txt\n");
            Process.Start("chmod", "+x " + dir + "/xdg-open").WaitForExit();
            path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            return Path.Combine(dir, "opened.txt");
        }

        /// <summary>Runs the static method body of this class in a new AppDomain based on the root's bin/ (also the working
        /// directory, as for the program) and config.</summary>
        void InAdmin(string body)
        {
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Path.Combine(host.Root, "bin");
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = Path.Combine(host.Root, "bin"), ConfigurationFile = Path.Combine(host.Root, "config", "Autobahn.config") };
            // these tests and xunit's asserts beside the program, so that both bind to the program's own files
            foreach (string dll in new[] { "Program.Tests.dll", "xunit.assert.dll", "xunit.core.dll", "xunit.abstractions.dll" })
                File.Copy(Path.Combine(Path.GetDirectoryName(typeof(AdminDriver).Assembly.Location), dll), Path.Combine(setup.ApplicationBase, dll), true);
            AppDomain domain = AppDomain.CreateDomain("admin", null, setup);
            try
            {
                AdminDriver driver = (AdminDriver)domain.CreateInstanceAndUnwrap(typeof(AdminDriver).Assembly.FullName, typeof(AdminDriver).FullName);
                string error = driver.Run(body, host.Root);
                Assert.True(null == error, error);
            }
            finally
            {
                AppDomain.Unload(domain);
                Environment.CurrentDirectory = cwd;
                if (null != path) Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void StartShowsSplashTabsAndJobs()
        {
            host.CreateJob("7100", "copyfiles");
            InAdmin("Start");
        }

        [Fact]
        public void JobManagerCreatesEditsCopiesDeletesAndOpens()
        {
            host.CreateJob("7200", "copyfiles");
            host.CreateJob("7300", "sleepstep");
            RemoteJobExecutiveAgent agent = new RemoteJobExecutiveAgent();
            Assert.True(agent.ExecuteJob("7300", "") && ServiceHost.Wait(() => JobStateValue.Running == host.Status("7300").JobState, 30));
            string[] before = Directory.GetFiles(host.Root + "/jobdef");
            string opened = Opener();
            try { InAdmin("JobManagerTasks"); }
            finally { agent.StopJob("7300"); }
            // the job made in the Designer, with its default log and error folders
            string made = Path.GetFileNameWithoutExtension(Directory.GetFiles(host.Root + "/jobdef").Except(before).Single());
            Assert.True(ServiceHost.Wait(() => File.Exists(opened) && File.ReadAllLines(opened).Length == 4, 30));
            string[] lines = File.ReadAllLines(opened);
            Assert.StartsWith(host.Root + "/logs/" + made + "/", lines[0]);
            Assert.True(File.Exists(lines[0]) && lines[0].EndsWith(".txt"), lines[0]);
            Assert.True(File.Exists(lines[1]) && lines[1].EndsWith(".csv"), lines[1]);
            Assert.Equal(new[] { host.Root + "/out7201", host.Root + "/work/" + made + "/errors" }, lines.Skip(2));
        }

        static void JobManagerTasks()
        {
            AdminTab tabs = Admin.Open();
            JobManager jobs = tabs.TabPages.OfType<JobManager>().First();
            JobProperties job = Admin.Find<JobProperties>(tabs.TabPages[1]).First();
            Admin.Click(jobs, "Create New");
            Assert.Same(tabs.TabPages[1], tabs.SelectedTab);
            Assert.Equal("Job " + job.JobID, job.JobName);
            string made = job.JobID;
            job.SourceFolder = Root + "/in7200";
            job.TargetFolder = Root + "/out7201";
            Designer designer = tabs.TabPages.OfType<Designer>().First();
            TreeView tree = Admin.Find<TreeView>(designer).First();
            tree.SelectedNode = tree.Nodes[0];
            Admin.Click(designer, "copyfiles");
            Admin.Click(designer, "Save");
            Assert.Contains("Job Definition saved.", Admin.Said);
            tabs.SelectedTab = jobs;
            Assert.True(Admin.Until(() => Admin.Find<ListView>(jobs).First().Items.Cast<ListViewItem>().Any(i => i.Text == made), 10));
            Admin.Pump(1500); // the service takes a new definition up on its next one-second tick
            jobs.SelectJobInJobList(made);
            Admin.Click(jobs, "Run Now");
            JobStatus status = new JobStatus();
            Assert.True(Admin.Until(() => status.Load(Root + "/jobstatus/job_status_" + made + ".xml") && JobStateValue.Stopped == status.JobState && File.Exists(Root + "/out7201/doc.txt"), 60));
            tabs.SelectedTab = jobs;
            jobs.SelectJobInJobList("7200");
            Admin.Click(jobs, "Edit");
            Assert.Equal("Job 7200", job.JobName);
            string[] before = Directory.GetFiles(Root + "/jobdef");
            Admin.Click(jobs, "Copy");
            string copy = Path.GetFileNameWithoutExtension(Directory.GetFiles(Root + "/jobdef").Except(before).Single());
            Assert.Contains("Job copied successfully.", Admin.Said);
            jobs.SelectJobInJobList("7300");
            Admin.Click(jobs, "Delete");
            Assert.Contains("Cannot delete the selected job because it is currently running.", Admin.Said);
            Assert.True(Admin.Until(() => Admin.Find<ListView>(jobs).First().Items.Cast<ListViewItem>().Any(i => i.Text == copy), 10));
            jobs.SelectJobInJobList(copy);
            Admin.Click(jobs, "Delete");
            Assert.Equal(before.OrderBy(f => f), Directory.GetFiles(Root + "/jobdef").OrderBy(f => f));
            jobs.SelectJobInJobList(made);
            foreach (string task in new[] { "View Log File", "View CSVLog File", "Explore Output", "Explore Errors" })
            {
                Admin.Click(jobs, task);
                Admin.Pump(1500);
            }
        }

        [Fact]
        public void DesignerAddsSetsDeletesMovesSavesAndRuns()
        {
            host.CreateJob("7400", "copyfiles");
            InAdmin("DesignerTasks");
            string saved = File.ReadAllText(host.Root + "/jobdef/7400.xml");
            Assert.Contains("%FILENAME_x.pdf", saved);
            Assert.True(saved.IndexOf("<steptype>copyfiles</steptype>") < saved.IndexOf("<steptype>topdf</steptype>"));
            Assert.DoesNotContain("pdfprops", saved);
            Assert.True(ServiceHost.Wait(() => host.Log("7400").Contains("JOB START"), 120));
        }

        static void DesignerTasks()
        {
            AdminTab tabs = Admin.Open();
            JobManager jobs = tabs.TabPages.OfType<JobManager>().First();
            Designer designer = tabs.TabPages.OfType<Designer>().First();
            jobs.SelectJobInJobList("7400");
            Admin.Click(jobs, "Edit");
            TreeView tree = Admin.Find<TreeView>(designer).First();
            tree.SelectedNode = tree.Nodes[0];
            Admin.Click(designer, "Convert Any File to PDF");
            tree.SelectedNode = tree.Nodes[0].Nodes[0];
            Admin.Click(designer, "Set PDF Properties");
            Assert.Equal(new[] { "Convert Any File to PDF", "Set PDF Properties", "copyfiles" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            tree.SelectedNode = tree.Nodes[0].Nodes[1];
            Admin.Click(designer, "Delete Step");
            tree.SelectedNode = tree.Nodes[0].Nodes[0];
            PropertyGrid grid = Admin.Find<PropertyGrid>(designer).First();
            System.ComponentModel.TypeDescriptor.GetProperties(grid.SelectedObject)["Output"].SetValue(grid.SelectedObject, "%FILENAME_x.pdf");
            // drag copyfiles onto the first step: ItemDrag notes the source, DragOver selects the target
            JobStepsTree steps = Admin.Find<JobStepsTree>(designer).First();
            typeof(JobStepsTree).GetField("mSourceIndex", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(steps, 1);
            tree.SelectedNode = tree.Nodes[0].Nodes[0];
            typeof(JobStepsTree).GetMethod("mStepsTree_DragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(steps, new object[] { tree, null });
            Assert.Equal(new[] { "copyfiles", "Convert Any File to PDF" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            Admin.Click(designer, "Save");
            Assert.Contains("Job Definition saved.", Admin.Said);
            Admin.Click(designer, "Run Now");
            Assert.Same(tabs.TabPages.OfType<Run>().First(), tabs.SelectedTab);
            Assert.DoesNotContain(Admin.Said, m => m.StartsWith("Not able to run job"));
        }

        [Fact]
        public void ScheduleSavesDailyAndContinuousAndRefusesInvalid()
        {
            host.CreateJob("7500", "copyfiles");
            InAdmin("ScheduleTasks");
            string saved = File.ReadAllText(host.Root + "/jobdef/7500.xml");
            Assert.Contains("<scheduletype>continuous</scheduletype>", saved);
            Assert.Contains("<schedulefrom>08:00:00</schedulefrom>", saved);
            Assert.Contains("<sendemailonerrortoaddress>ops@example.com</sendemailonerrortoaddress>", saved);
        }

        static void ScheduleTasks()
        {
            AdminTab tabs = Admin.Open();
            JobManager jobs = tabs.TabPages.OfType<JobManager>().First();
            Schedule schedule = tabs.TabPages.OfType<Schedule>().First();
            jobs.SelectJobInJobList("7500");
            Admin.Click(jobs, "Schedule");
            Assert.Same(schedule, tabs.SelectedTab);
            ScheduleControl control = Admin.Find<ScheduleControl>(schedule).First();
            control.ScheduleTypeValue = "onceperday";
            control.ScheduleAtTime = "10:30:00";
            control.SendEmailOnError = "True";
            control.FromEmail = "autobahn@example.com";
            control.ToEmail = "ops@example.com";
            Admin.Click(schedule, "Save Job");
            Assert.Contains("<scheduleat>10:30:00</scheduleat>", File.ReadAllText(Root + "/jobdef/7500.xml"));
            control.ScheduleTypeValue = "continuous";
            control.ContinuousScheduleEvery = 10;
            control.ContinuousScheduleEveryUnit = "hours";
            control.ScheduleFrom = "08:00:00";
            control.ScheduleTo = "09:00:00";
            Admin.Click(schedule, "Save Job");
            Assert.Contains("Interval cannot be greater than the difference between Start Time and End Time.", Admin.Said);
            Assert.DoesNotContain("continuous", File.ReadAllText(Root + "/jobdef/7500.xml"));
            control.ContinuousScheduleEvery = 2;
            control.ContinuousScheduleEveryUnit = "minutes";
            Admin.Click(schedule, "Save Job");
            Assert.Equal(2, Admin.Said.Count(m => m == "Job updated successfully."));
        }

        [Fact]
        public void RunShowsProgressAndStops()
        {
            // a job of two steps: copyfiles prints a line, then sleepstep runs until stopped
            host.CreateJob("7600", "copyfiles", "", null, xml =>
            {
                string step = xml.Substring(xml.IndexOf("<jobstep>"));
                return xml.Replace("<jobsteps>1", "<jobsteps>2").Replace("</autobahnjob>", step.Replace("copyfiles", "sleepstep").Replace("<stepsequence>1", "<stepsequence>2"));
            });
            InAdmin("RunTasks");
            Assert.True(ServiceHost.Wait(() => JobStateValue.Stopped == host.Status("7600").JobState, 60));
        }

        static void RunTasks()
        {
            AdminTab tabs = Admin.Open();
            JobManager jobs = tabs.TabPages.OfType<JobManager>().First();
            Run run = tabs.TabPages.OfType<Run>().First();
            jobs.SelectJobInJobList("7600");
            Admin.Click(jobs, "Run Now");
            Assert.Same(run, tabs.SelectedTab);
            TextBox log = Admin.Find<TextBox>(run).First();
            Assert.True(Admin.Until(() => log.Text.Contains("copying") && Admin.Find<ProgressBar>(run).First().Value > 0, 60), log.Text);
            Admin.Click(run, "Stop Job");
            Assert.True(Admin.Until(() => log.Text.Contains("JOB COMPLETE"), 30), log.Text);
        }

        [Fact]
        public void MonitorServiceRunningJobsErrorsAndLogs()
        {
            host.CreateJob("7700", "sleepstep");
            host.CreateJob("7800", "copyfiles", "", host.Root + "/missing");
            RemoteJobExecutiveAgent agent = new RemoteJobExecutiveAgent();
            Assert.True(agent.ExecuteJob("7800", "") && ServiceHost.Wait(() => JobStateValue.Error == host.Status("7800").JobState, 60));
            Assert.True(agent.ExecuteJob("7700", "") && ServiceHost.Wait(() => JobStateValue.Running == host.Status("7700").JobState, 30));
            string opened = Opener();
            try { InAdmin("MonitorTasks"); }
            finally
            {
                // the service the Monitor started is ended, and the fixture's own started again
                string lockFile = host.Root + "/service.lock";
                if (File.Exists(lockFile)) Process.Start("kill", File.ReadAllText(lockFile).Trim()).WaitForExit();
                ServiceHost.Wait(() => !File.Exists(lockFile), 30);
                host.Service = ServiceHost.Start(host.Root, host.Output);
            }
            Assert.Equal(JobStateValue.Stopped, host.Status("7700").JobState);
            Assert.Equal(JobStateValue.Stopped, host.Status("7800").JobState);
            Assert.True(ServiceHost.Wait(() => File.Exists(opened), 30));
            Assert.Equal(host.Status("7800").LogFilePath, File.ReadAllText(opened).Trim());
        }

        static void MonitorTasks()
        {
            string lockFile = Root + "/service.lock";
            Type.GetType("ServiceManager.ServiceController, ServiceManager").GetField("LockFile").SetValue(null, lockFile);
            AdminTab tabs = Admin.Open();
            TabPage monitor = tabs.TabPages[4];
            tabs.SelectedTab = monitor;
            ListView running = Admin.Find<ListView>(monitor).First();
            Func<string, ListViewItem> row = id => running.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == id);
            Assert.True(Admin.Until(() => null != row("7700") && null != row("7800"), 10));
            row("7700").Selected = true;
            Admin.Click(monitor, "Stop Job");
            Assert.True(Admin.Until(() => null == row("7700"), 30));
            row("7800").Selected = true;
            Admin.Click(monitor, "View Log File");
            Admin.Click(monitor, "Clear Error");
            Assert.True(Admin.Until(() => null == row("7800"), 10));
            Button stop = Admin.Find<Button>(monitor).First(b => b.Text == "Stop Service"), start = Admin.Find<Button>(monitor).First(b => b.Text == "Start Service");
            PictureBox state = Admin.Find<PictureBox>(Admin.Find<ServiceStatus>(monitor).First()).First();
            System.Drawing.Color on = ((System.Drawing.Bitmap)state.Image).GetPixel(8, 8);
            stop.PerformClick();
            Assert.True(Admin.Until(() => !File.Exists(lockFile), 30));
            Assert.NotEqual(on, ((System.Drawing.Bitmap)state.Image).GetPixel(8, 8));
            stop.PerformClick();
            Admin.Pump(500);
            Assert.Contains("The service has already stopped.", Admin.Said);
            // the lock file of a service that died
            Process gone = Process.Start("true");
            gone.WaitForExit();
            File.WriteAllText(lockFile, gone.Id + "\n");
            start.PerformClick();
            Assert.True(Admin.Until(() => File.Exists(lockFile) && File.ReadAllText(lockFile).Trim() != gone.Id.ToString() && File.ReadAllText(lockFile).Trim().Length > 0, 30));
            start.PerformClick();
            Admin.Pump(500);
            Assert.Contains("The Service is already running.", Admin.Said);
        }

        [Fact]
        public void OptionsSaveSmtpSettingsScrambledAndReadThemBack()
        {
            string config = host.Root + "/config/Autobahn.config", before = File.ReadAllText(config);
            try
            {
                InAdmin("OptionsSave");
                string saved = File.ReadAllText(config);
                Assert.Contains("value=\"mail.example.com\"", saved);
                Assert.DoesNotContain("s3cret", saved);
                InAdmin("OptionsReadBack");
            }
            finally { File.WriteAllText(config, before); }
        }

        static JobOptions Options(AdminTab tabs)
        {
            tabs.SelectedTab = tabs.TabPages[5];
            Admin.Pump(500);
            return Admin.Find<JobOptions>(tabs.TabPages[5]).First();
        }

        static void OptionsSave()
        {
            AdminTab tabs = Admin.Open();
            JobOptions options = Options(tabs);
            options.ServerName = "mail.example.com";
            options.SmtpPort = "2525";
            options.Authentication = true;
            options.Username = "autobahn";
            options.Password = "s3cret";
            Admin.Click(tabs.TabPages[5], "Save Options");
            Assert.Contains("Options Saved. Please restart the application before using the options.", Admin.Said);
        }

        static void OptionsReadBack()
        {
            JobOptions options = Options(Admin.Open());
            Assert.Equal(new object[] { "mail.example.com", "2525", "autobahn", "s3cret", true }, new object[] { options.ServerName, options.SmtpPort, options.Username, options.Password, options.Authentication });
        }

        [Fact]
        public void QuickJobRunsEachOperationSavesLoadsAndShowsDialogs()
        {
            Directory.CreateDirectory(host.Root + "/quickin");
            File.WriteAllText(host.Root + "/quickin/doc.txt", "hello");
            InAdmin("QuickJobTasks");
        }

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static void QuickJobTasks()
        {
            AdminTab tabs = Admin.Open();
            TabPage tab = tabs.TabPages[6];
            tabs.SelectedTab = tab;
            Admin.Pump(500);
            Welsavex.Autobahn.Administration.UserControls.QuickJob quick = Admin.Find<Welsavex.Autobahn.Administration.UserControls.QuickJob>(tab).First();
            ComboBox operation = Field<ComboBox>(quick, "cmbOperation");
            TextBox log = Field<TextBox>(quick, "txtLog");
            Action<int> choose = i =>
            {
                operation.SelectedIndex = i;
                Field<ComboBox>(quick, "cmbSource").SelectedItem = "Folder";
                Field<TextBox>(quick, "txtSource").Text = Root + "/quickin";
                Field<TextBox>(quick, "txtTarget").Text = Root + "/quickout";
            };
            string[] ops = { "tifftopdf", "ocrimagepdf", "topdf", "pdftotiff", "pdfprops", "mergetiff", "mergetifftopdf", "splittiff", "tiffinfo", "mergepdf", "splitpdf", "extracttext" };
            for (int i = 0; i < ops.Length; i++)
            {
                choose(i);
                if (1 == i)
                {
                    // OCR needs its licence module, which no key here enables
                    Assert.Equal(0, operation.SelectedIndex);
                    Assert.Contains("This step is not allowed with your current license.", Admin.Said);
                    continue;
                }
                Admin.Click(tab, "Run");
                Assert.True(Admin.Until(() => log.Text.Contains("JOB COMPLETE"), 120), ops[i] + ": " + log.Text);
                if (2 == i)
                    Assert.True(File.Exists(Root + "/quickout/doc.pdf"), log.Text);
            }
            choose(2);
            Admin.Click(tab, "Save to Job Manager");
            Assert.Contains(Admin.Said, m => m.StartsWith("Job Definition ID[") && File.Exists(Root + "/jobdef/" + m.Split('[', ']')[1] + ".xml"));
            Admin.FileName = Root + "/quick.xml";
            Admin.Click(tab, "Save to File");
            Assert.Contains("topdf", File.ReadAllText(Admin.FileName));
            choose(9);
            Admin.Click(tab, "Load from File");
            Assert.Equal(2, operation.SelectedIndex);
            Admin.Click(tab, "Show command line");
            Assert.Contains(Application.OpenForms.OfType<FrmCommanLine>().Single().Controls.OfType<TextBox>(), t => t.Text.Contains("autobahndx.exe"));
            Field<Button>(quick, "btnMoreOptions").PerformClick();
            Admin.Pump(500);
            Assert.Contains("DocumentSettings", Admin.Said);
        }

        [Fact]
        public void ModulesRefuseAKeyThatIsLicense40Refuses()
        {
            string licence = host.Root + "/license/LicenseConfig.xml", before = File.ReadAllText(licence);
            InAdmin("ModuleKey");
            Assert.Equal(before, File.ReadAllText(licence));
        }

        static void ModuleKey()
        {
            AdminTab tabs = Admin.Open();
            tabs.SelectedTab = tabs.TabPages[7];
            Admin.Pump(500);
            Welsavex.Autobahn.Administration.UserControls.Module modules = Admin.Find<Welsavex.Autobahn.Administration.UserControls.Module>(tabs.TabPages[7]).First();
            Field<TextBox>(modules, "txtMoule").Text = "ABCD-EFGH-IJKL-MNOP-QRST-UVWX-YZ12-3456";
            Field<Button>(modules, "btnModule").PerformClick();
            Admin.Pump(500);
            Assert.Contains(Admin.Said, m => m.StartsWith("Invalid or Expired License Key"));
            Assert.DoesNotContain(new[] { "cbOCR", "cbJob", "cbExtendedOcr" }, c => Field<CheckBox>(modules, c).Checked);
        }

        [Fact]
        public void AboutAndHelpItemsOpen()
        {
            string opened = Opener();
            InAdmin("Help");
            Assert.True(ServiceHost.Wait(() => File.Exists(opened) && File.ReadAllLines(opened).Length == 2, 30));
            Assert.Equal(new[] { host.Root + "/docs/start.pdf", host.Root + "/docs/Autobahn.pdf" }, File.ReadAllLines(opened));
        }

        static void Help()
        {
            AdminTab tabs = Admin.Open();
            Admin.Click(tabs.TabPages[0], "About Autobahn DX");
            Assert.Contains("FrmAbout", Admin.Said);
            Admin.Click(tabs.TabPages[0], "Getting Started");
            Admin.Pump(1500);
            Admin.Click(tabs.TabPages[0], "Reference Guide");
            Admin.Pump(1500);
        }

        static void Start()
        {
            AdminTab tabs = Admin.Open();
            Assert.True(Admin.SplashSeen);
            Assert.Equal("Job Manager;Designer;Schedule;Run;Monitor;Options;Quick Job;Modules & Licensing", string.Join(";", tabs.TabPages.Cast<TabPage>().Select(p => p.Text)));
            Assert.Contains(Admin.Find<ListView>(tabs.TabPages[0]).First().Items.Cast<ListViewItem>(), i => i.Text == "7100" && i.SubItems[1].Text == "Job 7100");
        }
    }

    public class AdminDriver : MarshalByRefObject
    {
        public string Run(string body, string root)
        {
            Admin.Root = root;
            try { typeof(AdministrationTests).GetMethod(body, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null); return null; }
            catch (TargetInvocationException e) { return e.InnerException.ToString() + "\nSaid: " + string.Join(" | ", Admin.Said); }
        }
    }

    /// <summary>Helpers that run inside the administration program's AppDomain.</summary>
    public static class Admin
    {
        public static string Root;
        public static bool SplashSeen;
        public static string FileName;
        public static readonly List<string> Said = new List<string>();

        public static AdminTab Open()
        {
            System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 200 };
            answer.Tick += Answer;
            answer.Start();
            Splash.Show();
            SplashSeen = Application.OpenForms.OfType<Splash>().Any();
            MainForm main = new MainForm(new string[0]);
            main.Show();
            Pump(500);
            return main.Controls.OfType<AdminTab>().First();
        }

        static void Answer(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (null != text && DialogResult.None == f.DialogResult)
                {
                    Said.Add((string)text.GetValue(f));
                    MessageBoxButtons buttons = (MessageBoxButtons)f.GetType().GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                    f.DialogResult = buttons.ToString().StartsWith("Yes") ? DialogResult.Yes : DialogResult.OK;
                }
                else if ("DialogForm" == f.GetType().Name)
                {
                    Label name = f.Controls.OfType<Label>().First(l => "File name:" == l.Text);
                    f.Controls.OfType<ComboBox>().Where(c => typeof(ComboBox) == c.GetType()).OrderBy(c => Math.Abs(c.Top - name.Top)).First().Text = FileName;
                    f.Controls.OfType<Button>().First(b => "Save" == b.Text || "Open" == b.Text).PerformClick();
                }
                else if (null == text && f.Modal)
                {
                    Said.Add(f.GetType().Name);
                    f.Close();
                }
            }
        }

        public static void Pump(int ms)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(20)) Application.DoEvents();
        }

        public static bool Until(Func<bool> done, int seconds)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Pump(200))
                if (done()) return true;
            return done();
        }

        public static IEnumerable<T> Find<T>(Control root) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T) yield return (T)c;
                foreach (T t in Find<T>(c)) yield return t;
            }
        }

        /// <summary>Clicks the task menu item with this text, as the user does.</summary>
        public static void Click(Control tab, string text)
        {
            AutobahnMenuItem2 item = Find<AutobahnMenuItem2>(tab).First(i => i.GetText() == text);
            typeof(AutobahnMenuItem2).GetMethod("mLabel_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item, new object[] { item, EventArgs.Empty });
            Pump(300);
        }
    }
}
