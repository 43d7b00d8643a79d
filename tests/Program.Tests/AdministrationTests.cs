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

        public AdministrationTests(ServiceHost host)
        {
            this.host = host;
            foreach (string d in new[] { "img", "temp" })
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
            Environment.SetEnvironmentVariable("PATH", dir + ":" + Environment.GetEnvironmentVariable("PATH"));
            return Path.Combine(dir, "opened.txt");
        }

        /// <summary>Runs the static method body of this class in a new AppDomain based on the root's bin/ (also the working
        /// directory, as for the program) and config.</summary>
        void InAdmin(string body)
        {
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Path.Combine(host.Root, "bin");
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = Path.Combine(host.Root, "bin"), ConfigurationFile = Path.Combine(host.Root, "config", "Autobahn.config") };
            AppDomain domain = AppDomain.CreateDomain("admin", null, setup);
            try
            {
                AdminDriver driver = (AdminDriver)domain.CreateInstanceFromAndUnwrap(typeof(AdminDriver).Assembly.Location, typeof(AdminDriver).FullName);
                string error = driver.Run(body, host.Root);
                Assert.True(null == error, error);
            }
            finally { AppDomain.Unload(domain); Environment.CurrentDirectory = cwd; }
        }

        [Fact]
        public void StartShowsSplashTabsAndJobs()
        {
            host.CreateJob("701", "copyfiles");
            InAdmin("Start");
        }

        [Fact]
        public void JobManagerCreatesEditsCopiesDeletesAndOpens()
        {
            host.CreateJob("702", "copyfiles");
            host.CreateJob("703", "sleepstep");
            RemoteJobExecutiveAgent agent = new RemoteJobExecutiveAgent();
            Assert.True(agent.ExecuteJob("702", "") && host.Finished("702", 60));
            Assert.True(agent.ExecuteJob("703", "") && ServiceHost.Wait(() => JobStateValue.Running == host.Status("703").JobState, 30));
            string opened = Opener();
            try { InAdmin("JobManagerTasks"); }
            finally { agent.StopJob("703"); }
            Assert.True(ServiceHost.Wait(() => File.Exists(opened) && File.ReadAllLines(opened).Length == 4, 30));
            string[] lines = File.ReadAllLines(opened);
            Assert.EndsWith(".txt", lines[0]);
            Assert.EndsWith(".csv", lines[1]);
            Assert.Equal(new[] { host.Root + "/out702", host.Root + "/work/702/errors" }, lines.Skip(2));
        }

        static void JobManagerTasks()
        {
            AdminTab tabs = Admin.Open();
            JobManager jobs = tabs.TabPages.OfType<JobManager>().First();
            JobProperties job = Admin.Find<JobProperties>(tabs.TabPages[1]).First();
            Admin.Click(jobs, "Create New");
            Assert.Same(tabs.TabPages[1], tabs.SelectedTab);
            Assert.Equal("Job " + job.JobID, job.JobName);
            jobs.SelectJobInJobList("702");
            Admin.Click(jobs, "Edit");
            Assert.Equal("Job 702", job.JobName);
            string[] before = Directory.GetFiles(Root + "/jobdef");
            Admin.Click(jobs, "Copy");
            string copy = Path.GetFileNameWithoutExtension(Directory.GetFiles(Root + "/jobdef").Except(before).Single());
            Assert.Contains("Job copied successfully.", Admin.Said);
            jobs.SelectJobInJobList("703");
            Admin.Click(jobs, "Delete");
            Assert.Contains("Cannot delete the selected job because it is currently running.", Admin.Said);
            Assert.True(Admin.Until(() => Admin.Find<ListView>(jobs).First().Items.Cast<ListViewItem>().Any(i => i.Text == copy), 10));
            jobs.SelectJobInJobList(copy);
            Admin.Click(jobs, "Delete");
            Assert.Equal(before.OrderBy(f => f), Directory.GetFiles(Root + "/jobdef").OrderBy(f => f));
            jobs.SelectJobInJobList("702");
            foreach (string task in new[] { "View Log File", "View CSVLog File", "Explore Output", "Explore Errors" })
            {
                Admin.Click(jobs, task);
                Admin.Pump(1500);
            }
        }

        static void Start()
        {
            AdminTab tabs = Admin.Open();
            Assert.True(Admin.SplashSeen);
            Assert.Equal("Job Manager;Designer;Schedule;Run;Monitor;Options;Quick Job;Modules & Licensing", string.Join(";", tabs.TabPages.Cast<TabPage>().Select(p => p.Text)));
            Assert.Contains(Admin.Find<ListView>(tabs.TabPages[0]).First().Items.Cast<ListViewItem>(), i => i.Text == "701" && i.SubItems[1].Text == "Job 701");
        }
    }

    public class AdminDriver : MarshalByRefObject
    {
        public string Run(string body, string root)
        {
            Admin.Root = root;
            try { typeof(AdministrationTests).GetMethod(body, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null); File.WriteAllText("/tmp/said.txt", string.Join("\n", Admin.Said)); return null; }
            catch (TargetInvocationException e) { return e.InnerException.ToString() + "\nSaid: " + string.Join(" | ", Admin.Said); }
        }
    }

    /// <summary>Helpers that run inside the administration program's AppDomain.</summary>
    public static class Admin
    {
        public static string Root;
        public static bool SplashSeen;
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
