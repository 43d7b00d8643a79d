using System;
using System.IO;
using System.Net;
using System.Net.Mail;

namespace Welsavex.Autobahn.Common
{
    /// <summary>
    /// Mails the files of a folder (and its subfolders when HandleSubDirectory) as attachments of one mail
    /// from SendLogon (with @Domain when it has no @) to Senduser.
    /// </summary>
    public class SendMailHelper
    {
        public string Domain { get; set; } = String.Empty;
        public string SMTPServer { get; set; } = String.Empty;
        public string SendLogon { get; set; } = String.Empty;
        public string SenduserPassword { get; set; } = String.Empty;
        public string Senduser { get; set; } = String.Empty;
        public string Source { get; set; } = String.Empty;
        public string EmailTitle { get; set; } = String.Empty;
        public string EmailBody { get; set; } = String.Empty;
        public bool HandleSubDirectory { get; set; } = false;
        public event Send SendOnStart;
        public event Send SendOnEnd;
        public event MessageHandle MessageSend;

        public void HandleEmailFiles()
        {
            // SendOnStart and SendOnEnd are raised around every run, also when it fails.
            if (SendOnStart != null)
                SendOnStart();
            try
            {
                // Errors are not thrown to the caller; they are reported through MessageSend with
                // an ERROR prefix.
                if (!Directory.Exists(Source))
                    throw new DirectoryNotFoundException("The source folder " + Source + " does not exist.");
                // An empty folder still sends one mail, with no attachments.
                string[] files = Directory.GetFiles(Source, "*", HandleSubDirectory ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                // A logon without @ gets @Domain appended; one that has @ is used as it is.
                string from = SendLogon.Contains("@") ? SendLogon : SendLogon + "@" + Domain;
                // Disposing the mail also disposes its attachments, which closes the files they
                // opened.
                using (MailMessage mail = new MailMessage(from, Senduser, EmailTitle, EmailBody))
                {
                    foreach (string file in files)
                        mail.Attachments.Add(new Attachment(file));
                    // The server may be given as host:port; 25 otherwise.
                    string[] server = SMTPServer.Split(':');
                    SmtpClient smtp = new SmtpClient(server[0], server.Length > 1 ? int.Parse(server[1]) : 25);
                    // Without a password no credentials are set, so no login is sent to the
                    // server.
                    if (SenduserPassword != String.Empty)
                        smtp.Credentials = new NetworkCredential(SendLogon, SenduserPassword, Domain);
                    smtp.Send(mail);
                }
                if (MessageSend != null)
                    MessageSend(files.Length + " file(s) sent to " + Senduser + ".");
            }
            catch (Exception ex)
            {
                if (MessageSend != null)
                    MessageSend("ERROR : " + ex.Message);
            }
            if (SendOnEnd != null)
                SendOnEnd();
        }
    }
}
