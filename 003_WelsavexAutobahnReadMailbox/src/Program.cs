/*
 * Reads mail from an IMAP mailbox as a console step. Main takes the settings either from
 * command-line switches or from a job XML file, and BuildEmail puts them into an IMAP4Helper.
 * ReceiveEmail checks the required settings before calling ReceiveEmails, then passes the returned
 * integer to HandleResult, which prints a message for it. Passwords from either source pass
 * through PasswordHelper.Dencrypt before being stored. Main prints any exception that escapes
 * these steps.
 */
using System;
using Welsavex.Autobahn.Common;
using System.Xml;

namespace Welsavex.Autobahn.ReadMailbox
{
    class Program
    {
        /// <summary>
        /// Usage text that ReceiveEmail prints when validation fails; the bracketed switches are
        /// the ones ValidationEmail does not require.
        /// </summary>
        private static string CorrectCommand = "Autobahndx_ readmailbox.exe " +
            "/imap_server=value /email_account=value /email_password=value /in_mailbox=value " +
             "[/processed_mailbox=value] " +
            "/target=value [/include=pattern] [/exclude=pattern]";

        static void Main(string[] args)
        {
            try
            {


                // Each argument is appended after a space, so the marker check and the job file
                // path below work on all arguments as one string.
                string commandLine = "";
                for (int i = 0; i < args.Length; i++)
                {
                    commandLine = commandLine + " " + args[i].ToString();
                }
                if (commandLine.Contains("{||A/?/?A?A??AA?A/A*||}"))
                {
                    // Cuts the joined line just after the first ".xml", dropping the marker;
                    // GetParameter then trims the leading space and skips "/jobfile=", so "
                    // /jobfile=C:\jobs\a.xml ..." yields "C:\jobs\a.xml".
                    commandLine = commandLine.Substring(0, commandLine.IndexOf(".xml") + ".xml".Length);
                    //  build from the original job file
                    ReceiveEmail(BuildEmail(GetParameter(commandLine, "jobfile")));

                }
                else
                {
                    // build from args
                    ReceiveEmail(BuildEmail(args));
                }
            }
            catch (Exception ex)
            {
                // A missing XML tag or a too-short switch ends up here and is printed as the full
                // exception text.
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// A switch matches when its lowercased name starts at index 1, right after a one-character
        /// prefix such as "/". Switches that match nothing are ignored, and a repeated switch
        /// overwrites the earlier value.
        /// </summary>
        private static IMAP4Helper BuildEmail(string[] args)
        {
            IMAP4Helper mailHelper = new IMAP4Helper();
            string arg;
            for (int i = 0; i < args.Length; i++)
            {
                arg = args[i];
                if (arg.ToLower().IndexOf("imap_server".ToLower()) == 1)
                    mailHelper.IMAPServer = GetParameter(arg, "imap_server");
                else if (arg.ToLower().IndexOf("email_account".ToLower()) == 1)
                    mailHelper.EmailAccount = GetParameter(arg, "email_account");
                else if (arg.ToLower().IndexOf("email_password".ToLower()) == 1)
                    mailHelper.EmailPassword = PasswordHelper.Dencrypt(GetParameter(arg, "email_password"));
                else if (arg.ToLower().IndexOf("in_mailbox".ToLower()) == 1)
                    mailHelper.InMailbox = GetParameter(arg, "in_mailbox");
                else if (arg.ToLower().IndexOf("processed_mailbox".ToLower()) == 1)
                    mailHelper.ProcessedMailbox = GetParameter(arg, "processed_mailbox");
                else if (arg.ToLower().IndexOf("target".ToLower()) == 1)
                    mailHelper.Target = GetParameter(arg, "target");
                else if (arg.ToLower().IndexOf("include".ToLower()) == 1)
                    mailHelper.Include = GetParameter(arg, "include");
                else if (arg.ToLower().IndexOf("exclude".ToLower()) == 1)
                    mailHelper.Exclude = GetParameter(arg, "exclude");
            }

            return mailHelper;
        }

        /// <summary>
        /// Reads the job-file settings. The root must hold an operation tag equal to ReadMailbox,
        /// compared case-insensitively, and every tag read inside the try must exist, or null is
        /// returned.
        /// </summary>
        private static IMAP4Helper BuildEmail(string xmlFilePath)
        {
            IMAP4Helper mailHelper = new IMAP4Helper();
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlFilePath);
            XmlNode node = doc.DocumentElement;
            // A missing operation tag throws here, outside the try, so the exception reaches
            // Main's catch instead of the method returning null.
            if (GetNodeInnerText(node, JobStepDetails.TagOperation).ToLower() != StepTypeEnum.ReadMailbox.ToString().ToLower())
            {
                Console.WriteLine("The operation should be " + StepTypeEnum.ReadMailbox.ToString() + ".");
                return null;
            }
            try
            {
                mailHelper.Target = GetNodeInnerText(node, JobStepDetails.TagTarget);
                mailHelper.IMAPServer = GetNodeInnerText(node, "imap_server");
                mailHelper.EmailAccount = GetNodeInnerText(node, "email_account");
                mailHelper.EmailPassword = PasswordHelper.Dencrypt(GetNodeInnerText(node, "email_password"));
                mailHelper.InMailbox = GetNodeInnerText(node, "in_mailbox");
                mailHelper.ProcessedMailbox = GetNodeInnerText(node, "processed_mailbox");
                mailHelper.Include = GetNodeInnerText(node, "include");
                mailHelper.Exclude = GetNodeInnerText(node, "exclude");
                return mailHelper;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the mail settings from the read-mailbox step of a job file.
        /// </summary>
        /// <param name="xmlFilePath">Path of the job file of Autobahn DX.</param>
        private static IMAP4Helper BuildEmailForOriginalJobFile(string xmlFilePath)
        {
            // Target comes from the root element. The other settings come from the first
            // stepdetails child of the first jobstep whose steptype is exactly "readmailbox";
            // unlike BuildEmail, the password is kept as read. Null is returned when no such step
            // exists.
            IMAP4Helper mailHelper = new IMAP4Helper();
            // Waits for a line from the console before the file is loaded.
            Console.ReadLine();
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlFilePath);
            XmlNode node = doc.DocumentElement;
            mailHelper.Target = GetNodeInnerText(node, JobStepDetails.TagTarget);

            foreach (XmlNode n in node.ChildNodes)
            {
                // GetNodeInnerText throws when a jobstep has no steptype, so every jobstep
                // examined before the match needs one.
                if (n.Name == "jobstep")
                    if (GetNodeInnerText(n, "steptype") == "readmailbox")
                        foreach (XmlNode detailNode in n.ChildNodes)
                        {
                            if (detailNode.Name == "stepdetails")
                            {
                                mailHelper.IMAPServer = GetNodeInnerText(detailNode, "imap_server");
                                mailHelper.EmailAccount = GetNodeInnerText(detailNode, "email_account");
                                mailHelper.EmailPassword = GetNodeInnerText(detailNode, "email_password");
                                mailHelper.InMailbox = GetNodeInnerText(detailNode, "in_mailbox");
                                mailHelper.ProcessedMailbox = GetNodeInnerText(detailNode, "processed_mailbox");
                                mailHelper.Include = GetNodeInnerText(detailNode, "include");
                                mailHelper.Exclude = GetNodeInnerText(detailNode, "exclude");
                                return mailHelper;
                            }

                        }
            }
            return null;
        }


        private static void ReceiveEmail(IMAP4Helper mailHelper)
        {
            if (ValidationEmail(mailHelper))
            {
                Console.WriteLine("Begin Receiving Email.");
                // Subscribing before ReceiveEmails lets messages raised during receipt reach the
                // console.
                mailHelper.HandleMessage += new ReturnMessage(mailHelper_HandleMessage);
                HandleResult(mailHelper.ReceiveEmails(), mailHelper);
                Console.WriteLine("End Receiving Email.");
                Console.ReadLine();
            }
            else
            {
                Console.WriteLine("The parameters are invalid. The correct commands are the followings:\r\n");
                Console.WriteLine(CorrectCommand);
                Console.ReadLine();
            }
        }

        private static bool ValidationEmail(IMAP4Helper mailHelper)
        {

            // Only empty strings fail here; processed_mailbox, include and exclude may stay empty.
            if (mailHelper.IMAPServer == String.Empty ||
                mailHelper.Target == String.Empty ||
                mailHelper.InMailbox == String.Empty ||
                mailHelper.EmailAccount == String.Empty ||
                mailHelper.EmailPassword == String.Empty)
            {
                mailHelper_HandleMessage("The parameters are invalid. ");
                return false;
            }
            return true;
        }



        private static string GetNodeInnerText(XmlNode node, string nodeTag)
        {
            // nodeTag is treated as an XPath relative to node, so direct children with that name
            // match. The trimmed text of the first match is returned, and no match throws
            // XmlException.
            XmlNodeList nodeList = node.SelectNodes(nodeTag);
            if (nodeList != null && nodeList.Count > 0)
                return nodeList[0].InnerText.Trim();
            else
                throw new XmlException("The tag :" + nodeTag + " does not exist.");
        }


        private static void HandleResult(int code, IMAP4Helper mailHelper)
        {
            // 4004 and 4003 get fixed messages, 0 prints nothing, and any other code is printed
            // together with GetLastErrorString from the same helper.
            if (code == 4004)
                mailHelper_HandleMessage("Include and Exclude must be different");


            else if (code == 4003)
                mailHelper_HandleMessage("No Messages to Process");

            else if (code != 0)
                mailHelper_HandleMessage("ERROR : Return Code is " + code
                    + " : Message : " + mailHelper.GetLastErrorString());

        }

        private static void mailHelper_HandleMessage(string message)
        {
            Console.WriteLine(message);
        }

        private static string GetParameter(string arg, string argName)
        {
            // Strips the switch prefix by length alone: for "/target=C:\out" and "target" it skips
            // 1 + 6 + 1 = 8 characters, leaving "C:\out". The skipped characters themselves are
            // not checked.
            return arg.Trim().Substring("/".Length + argName.Length + "=".Length);
        }



    }
}
