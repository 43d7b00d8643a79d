using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Program.Tests
{
    /// <summary>A loopback server on 127.0.0.1 that answers one connection at a time with Handle.</summary>
    public abstract class LoopbackServer : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public int Port;

        protected LoopbackServer()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(() =>
            {
                try
                {
                    while (true)
                        using (TcpClient c = listener.AcceptTcpClient())
                        using (NetworkStream s = c.GetStream())
                        {
                            StreamReader r = new StreamReader(s, Encoding.ASCII);
                            StreamWriter w = new StreamWriter(s, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                            try { Handle(r, w); } catch (IOException) { }
                        }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        protected abstract void Handle(StreamReader r, StreamWriter w);

        public void Dispose() { listener.Stop(); }
    }

    /// <summary>Takes mails by SMTP and keeps their raw text.</summary>
    public class SmtpListener : LoopbackServer
    {
        public List<string> Mails = new List<string>();

        protected override void Handle(StreamReader r, StreamWriter w)
        {
            w.WriteLine("220 localhost");
            string line;
            while ((line = r.ReadLine()) != null)
            {
                string cmd = line.Split(' ')[0].ToUpper();
                if (cmd == "EHLO") w.WriteLine("250-localhost\r\n250 AUTH PLAIN");
                else if (cmd == "AUTH") w.WriteLine("235 ok");
                else if (cmd == "DATA")
                {
                    w.WriteLine("354 go");
                    StringBuilder sb = new StringBuilder();
                    while ((line = r.ReadLine()) != ".") sb.AppendLine(line.StartsWith("..") ? line.Substring(1) : line);
                    lock (Mails) Mails.Add(sb.ToString());
                    w.WriteLine("250 ok");
                }
                else if (cmd == "QUIT") { w.WriteLine("221 bye"); return; }
                else w.WriteLine("250 ok");
            }
        }
    }

    /// <summary>Answers the IMAP commands a mail client needs to log in, read and move mails (user "u", password "pass").</summary>
    public class ImapResponder : LoopbackServer
    {
        public Dictionary<string, List<string>> Folders = new Dictionary<string, List<string>>();
        public string Password = "pass";

        protected override void Handle(StreamReader r, StreamWriter w)
        {
            const string caps = "IMAP4rev1 MOVE";
            List<string> cur = null;
            w.WriteLine("* OK [CAPABILITY " + caps + "] ready");
            string line;
            while ((line = r.ReadLine()) != null)
            {
                string[] p = line.Split(' ');
                string tag = p[0], cmd = p[1].ToUpper(), arg = p.Length > 2 ? p[p.Length - 1].Trim('"') : "";
                if (cmd == "CAPABILITY") w.WriteLine("* CAPABILITY " + caps);
                else if (cmd == "LOGIN" && arg != Password) { w.WriteLine(tag + " NO wrong password"); continue; }
                else if (cmd == "LIST" && (arg == "" || Folders.ContainsKey(arg)))
                    w.WriteLine(arg == "" ? "* LIST (\\Noselect) \"/\" \"\"" : "* LIST () \"/\" \"" + arg + "\"");
                else if (cmd == "SELECT" || cmd == "EXAMINE")
                {
                    cur = Folders[arg];
                    w.WriteLine("* " + cur.Count + " EXISTS\r\n* 0 RECENT\r\n* FLAGS (\\Seen \\Deleted)\r\n* OK [UIDVALIDITY 1] u\r\n* OK [UIDNEXT 99] u");
                }
                else if (cmd == "FETCH" || cmd == "MOVE")
                {
                    List<int> set = new List<int>();
                    foreach (string range in p[2].Split(','))
                    {
                        string[] ab = range.Split(':');
                        for (int i = int.Parse(ab[0]); i <= int.Parse(ab[ab.Length - 1]); i++) set.Add(i);
                    }
                    foreach (int i in set.OrderByDescending(i => i))
                        if (cmd == "FETCH")
                            w.Write("* " + i + " FETCH (UID " + i + " BODY[] {" + cur[i - 1].Length + "}\r\n" + cur[i - 1] + ")\r\n");
                        else
                        {
                            Folders[arg].Add(cur[i - 1]);
                            cur.RemoveAt(i - 1);
                            w.WriteLine("* " + i + " EXPUNGE");
                        }
                }
                else if (cmd == "LOGOUT") { w.WriteLine("* BYE\r\n" + tag + " OK bye"); return; }
                w.WriteLine(tag + (cmd == "SELECT" ? " OK [READ-WRITE] done" : " OK done"));
            }
        }

        public static string Mail(string attachment)
        {
            return "From: a@example.com\r\nTo: b@example.com\r\nSubject: s\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"b\"\r\n\r\n"
                + "--b\r\nContent-Type: text/plain\r\n\r\nhi\r\n--b\r\nContent-Type: application/octet-stream\r\nContent-Disposition: attachment; filename=\""
                + attachment + "\"\r\nContent-Transfer-Encoding: base64\r\n\r\n" + Convert.ToBase64String(Encoding.ASCII.GetBytes(attachment)) + "\r\n--b--\r\n";
        }
    }

    public class MailTests
    {
        const string Marker = " {||A/?/?A?A??AA?A/A*||} x";
        // "pass" as PasswordHelper scrambles it
        internal const string Scrambled = "Fr55$%*6ggyjuxi{{l|$5f^@r%rEW|ff";

        internal static ImapResponder Imap(params string[] attachments)
        {
            ImapResponder imap = new ImapResponder();
            imap.Folders["INBOX"] = attachments.Select(ImapResponder.Mail).ToList();
            imap.Folders["Done"] = new List<string>();
            return imap;
        }

        static string ReadMailbox(ImapResponder imap, string target, string more)
        {
            string output;
            Dist.Run(Dist.PathOf("bin", "Welsavex.Autobahn.ReadMailbox.exe"), "/imap_server=127.0.0.1:" + imap.Port + " /email_account=u /email_password=" + Scrambled
                + " /in_mailbox=INBOX /processed_mailbox=Done \"/target=" + target + "\" " + more, out output, 120000, "");
            return output;
        }

        [Fact]
        public void ReadMailbox_SavesAttachmentsAndMovesMails()
        {
            string target = Dist.NewTempDir();
            using (ImapResponder imap = Imap("a.pdf", "b.txt"))
            {
                string output = ReadMailbox(imap, target, "");
                Assert.True(File.Exists(Path.Combine(target, "a.pdf")) && File.Exists(Path.Combine(target, "b.txt")), output);
                Assert.Equal("b.txt", File.ReadAllText(Path.Combine(target, "b.txt")));
                Assert.Empty(imap.Folders["INBOX"]);
                Assert.Equal(2, imap.Folders["Done"].Count);
            }
        }

        [Fact]
        public void ReadMailbox_IncludeKeepsOnlyMatchingAttachments()
        {
            string target = Dist.NewTempDir();
            using (ImapResponder imap = Imap("a.pdf", "b.txt"))
            {
                string output = ReadMailbox(imap, target, "/include=*.PDF");
                Assert.Equal(new[] { "a.pdf" }, Directory.GetFiles(target).Select(Path.GetFileName).ToArray());
            }
        }

        [Fact]
        public void ReadMailbox_RefusesIncludeEqualToExclude()
        {
            using (ImapResponder imap = Imap("a.pdf"))
                Assert.Contains("Include and Exclude must be different", ReadMailbox(imap, Dist.NewTempDir(), "/include=*.pdf /exclude=*.pdf"));
        }

        [Fact]
        public void ReadMailbox_EmptyMailboxReportsNoMessages()
        {
            using (ImapResponder imap = Imap())
                Assert.Contains("No Messages to Process", ReadMailbox(imap, Dist.NewTempDir(), ""));
        }

        [Fact]
        public void ReadMailbox_WithStepFile()
        {
            string dir = Dist.NewTempDir(), target = Path.Combine(dir, "in"), step = Path.Combine(dir, "step.xml");
            using (ImapResponder imap = Imap("a.pdf"))
            {
                File.WriteAllText(step, "<?xml version=\"1.0\" encoding=\"ISO8859-1\"?><readmailbox><operation>readmailbox</operation><target>" + target
                    + "</target><imap_server>127.0.0.1:" + imap.Port + "</imap_server><email_account>u</email_account><email_password>" + Scrambled
                    + "</email_password><in_mailbox>INBOX</in_mailbox><processed_mailbox>Done</processed_mailbox><include/><exclude/></readmailbox>");
                string output;
                Dist.Run(Dist.PathOf("bin", "Welsavex.Autobahn.ReadMailbox.exe"), "/jobfile=" + step + Marker, out output, 120000, "");
                Assert.True(File.Exists(Path.Combine(target, "a.pdf")), output);
                Assert.Single(imap.Folders["Done"]);
            }
        }

        static string SendFiles(string args)
        {
            string output;
            Dist.Run(Dist.PathOf("bin", "Welsavex.Autobahn.SendFiles.exe"), args, out output);
            return output;
        }

        [Fact]
        public void SendFiles_WithSwitchesMailsTheFiles()
        {
            string source = Dist.NewTempDir();
            File.WriteAllText(Path.Combine(source, "one.txt"), "1");
            File.WriteAllText(Path.Combine(source, "two.txt"), "2");
            using (SmtpListener smtp = new SmtpListener())
            {
                string output = SendFiles("/domain=example.com /smtpserver=127.0.0.1:" + smtp.Port
                    + " /sendlogon=robot /senduser=b@example.com \"/source=" + source + "\" /emailtitle=Scans \"/emailbody=Your files\"");
                Assert.True(smtp.Mails.Count == 1, output);
                string mail = smtp.Mails[0];
                Assert.Contains("Subject: Scans", mail);
                Assert.Contains("Your files", mail);
                Assert.Contains("one.txt", mail);
                Assert.Contains("two.txt", mail);
                Assert.Contains("robot@example.com", mail);
            }
        }

        [Fact]
        public void SendFiles_WithStepFileSendsTheTree()
        {
            string source = Dist.NewTempDir(), step = Path.Combine(Dist.NewTempDir(), "step.xml");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "sub", "two.txt"), "2");
            using (SmtpListener smtp = new SmtpListener())
            {
                File.WriteAllText(step, "<?xml version=\"1.0\" encoding=\"ISO8859-1\"?><senddocs><operation>senddocs</operation><sourcetype>tree</sourcetype><source>" + source
                    + "</source><domain>example.com</domain><smtpserver>127.0.0.1:" + smtp.Port + "</smtpserver><sendlogon>robot</sendlogon><senduserpassword>"
                    + Scrambled + "</senduserpassword><senduser>b@example.com</senduser><emailtitle>Scans</emailtitle><emailbody>Body</emailbody></senddocs>");
                string output = SendFiles("/jobfile=" + step + Marker);
                Assert.True(smtp.Mails.Count == 1, output);
                Assert.Contains("two.txt", smtp.Mails[0]);
            }
        }

        [Fact]
        public void SendFiles_ReportsMissingSource()
        {
            using (SmtpListener smtp = new SmtpListener())
            {
                string output = SendFiles("/smtpserver=127.0.0.1:" + smtp.Port + " /sendlogon=a@example.com /senduser=b@example.com /source=/nonexistent/x");
                Assert.Contains("does not exist", output);
                Assert.Empty(smtp.Mails);
            }
        }
    }

    /// <summary>The step programs as steps of jobs that the service runs (step types readmailbox and senddocs of dist/steptype).</summary>
    [Collection("Installed")]
    public class MailStepTests
    {
        readonly Installed inst;

        public MailStepTests(Installed inst) { this.inst = inst; }

        void RunJob(string id)
        {
            Welsavex.Autobahn.API.IJob job = new Welsavex.Autobahn.API.Job(int.Parse(id));
            job.Start();
            ApiTests.WaitForExit(job);
            Assert.True(job.Jobstatus() == Welsavex.Autobahn.Common.JobStateValue.Stopped, ServiceHost.Log(inst.Root, id));
        }

        [Fact]
        public void ReadMailboxStepOfAJob()
        {
            using (ImapResponder imap = MailTests.Imap("a.pdf"))
            {
                // "pass-xyz": PasswordHelper scrambles x, y and z above U+007F, which the step file must carry as they are
                imap.Password = "pass-xyz";
                inst.CreateJob("40", "readmailbox", "<imap_server>127.0.0.1:" + imap.Port + "</imap_server><email_account>u</email_account><email_password>"
                    + Welsavex.Autobahn.Common.PasswordHelper.Encrypt(imap.Password) + "</email_password><in_mailbox>INBOX</in_mailbox><processed_mailbox>Done</processed_mailbox><include></include><exclude></exclude>");
                RunJob("40");
                Assert.Single(imap.Folders["Done"]);
                Assert.NotEmpty(Directory.GetFiles(inst.Root, "a.pdf", SearchOption.AllDirectories));
            }
        }

        [Fact]
        public void SendDocsStepOfAJob()
        {
            using (SmtpListener smtp = new SmtpListener())
            {
                inst.CreateJob("41", "senddocs", "<domain>example.com</domain><smtpserver>127.0.0.1:" + smtp.Port + "</smtpserver><sendlogon>robot</sendlogon><senduserpassword>"
                    + MailTests.Scrambled + "</senduserpassword><senduser>b@example.com</senduser><emailtitle>Scans</emailtitle><emailbody>Body</emailbody>");
                RunJob("41");
                Assert.Single(smtp.Mails);
                Assert.Contains("doc.txt", smtp.Mails[0]);
            }
        }
    }
}
