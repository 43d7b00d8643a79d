using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MimeKit;

namespace Welsavex.Autobahn.Common
{
    /// <summary>
    /// Saves the attachments of the mails in a mailbox into a folder and moves the mails on.
    /// Codes: 0 ok, 4001 error (see GetLastErrorString), 4003 no messages to process, 4004 include equals exclude.
    /// </summary>
    public class IMAP4Helper
    {
        public string IMAPServer { get; set; } = String.Empty;
        public string EmailAccount { get; set; } = String.Empty;
        public string EmailPassword { get; set; } = String.Empty;
        public string InMailbox { get; set; } = String.Empty;
        public string ProcessedMailbox { get; set; } = String.Empty;
        public string Target { get; set; } = String.Empty;
        public string Include { get; set; } = String.Empty;
        public string Exclude { get; set; } = String.Empty;
        public event ReturnMessage HandleMessage;
        private string lastError = String.Empty;

        public string GetLastErrorString()
        {
            return lastError;
        }

        public int ReceiveEmails()
        {
            // Compared without case; an empty Include skips this check even when Exclude is empty
            // too.
            if (Include != String.Empty && Include.ToLower() == Exclude.ToLower())
                return 4004;
            try
            {
                using (ImapClient client = new ImapClient())
                {
                    // The server may be given as host:port; 143 otherwise.
                    string[] server = IMAPServer.Split(':');
                    // A port that is not a number throws here and is reported as 4001.
                    client.Connect(server[0], server.Length > 1 ? int.Parse(server[1]) : 143, SecureSocketOptions.Auto);
                    client.Authenticate(EmailAccount, EmailPassword);
                    IMailFolder inbox = client.GetFolder(InMailbox);
                    inbox.Open(FolderAccess.ReadWrite);
                    // An empty mailbox returns 4003 before the target folder is created.
                    if (inbox.Count == 0)
                        return 4003;
                    Directory.CreateDirectory(Target);
                    List<int> done = new List<int>();
                    // Messages are read by index; every message counts as done, with or without
                    // matching attachments.
                    for (int i = 0; i < inbox.Count; i++)
                    {
                        foreach (MimeEntity entity in inbox.GetMessage(i).Attachments)
                        {
                            MimePart part = entity as MimePart;
                            // A part is saved only when it matches Include (or Include is empty)
                            // and does not match Exclude; parts without a file name are skipped.
                            if (part == null || part.FileName == null || !Matches(part.FileName, Include, true) || Matches(part.FileName, Exclude, false))
                                continue;
                            // Directory parts of the attachment name are dropped; an existing file
                            // of that name is overwritten, so of two same-named attachments the
                            // last one stays.
                            using (FileStream fs = File.Create(Path.Combine(Target, Path.GetFileName(part.FileName))))
                                part.Content.DecodeTo(fs);
                            if (HandleMessage != null)
                                HandleMessage("Saved " + part.FileName);
                        }
                        done.Add(i);
                    }
                    // With no ProcessedMailbox the mails stay in InMailbox and are read again on
                    // the next run.
                    if (ProcessedMailbox != String.Empty)
                        inbox.MoveTo(done, client.GetFolder(ProcessedMailbox));
                    client.Disconnect(true);
                }
                return 0;
            }
            catch (Exception ex)
            {
                // Any failure returns 4001; files saved before it remain, and no mail has been
                // moved.
                lastError = ex.Message;
                return 4001;
            }
        }

        // A pattern with * and ?; an empty pattern gives whenEmpty.
        private static bool Matches(string name, string pattern, bool whenEmpty)
        {
            if (pattern == String.Empty)
                return whenEmpty;
            // Example: *.pdf becomes ^.*\.pdf$, matched against the whole name without case.
            return Regex.IsMatch(name, "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
        }
    }
}
