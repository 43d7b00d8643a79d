/*
 * A console entry point that sends files by email, taking its settings either from "/name=value"
 * command-line switches or from an XML job file. When the joined arguments contain a fixed marker
 * string, a job-file path is cut out of them and read as XML; otherwise each switch fills one
 * property of a SendMailHelper. Both paths end in SendMail, which wires console handlers to the
 * helper's events and then starts sending. A null helper means nothing is sent, and any exception
 * reaching Main is printed.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using Welsavex.Autobahn.Common;
using System.Xml;

namespace Welsavex.Autobahn.SendFiles
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // Each argument gets a leading space, so the joined string starts with a space;
                // later code trims it.
                string argsStr = "";
                for (int m = 0; m < args.Length; m++)
                {
                    argsStr = argsStr + " " + args[m].ToString();
                }
                if (argsStr.Contains("{||A/?/?A?A??AA?A/A*||}"))
                {
                    // Keeps everything up to and including the first ".xml". For example, "
                    // /jobfile=job.xml {marker}" becomes " /jobfile=job.xml", and GetParameter
                    // then yields "job.xml". If ".xml" is absent, IndexOf gives -1 and only the
                    // first three characters are kept.
                    argsStr = argsStr.Substring(0, argsStr.IndexOf(".xml") + 4);
                    SendMailHelper sendMail  = BuildSendMail(GetParameter(argsStr, "jobfile"));
                    SendMail(sendMail);
                }
                else
                {
                    SendMailHelper sendMail = BuildSendMail(args);
                    SendMail(sendMail);
                }
            }
            catch (Exception ex)
            {
                HandleResult(ex.ToString());
            }
        }

        private static SendMailHelper BuildSendMail(string[] args)
        {
            SendMailHelper sendMail = new SendMailHelper();
            string arg;
            for (int i = 0; i < args.Length; i++)
            {
                arg = args[i];
                // IndexOf must equal 1, so the name has to follow exactly one leading character
                // such as '/'. Matching is case-insensitive, and arguments that match no name are
                // ignored.
                if (arg.ToLower().IndexOf("domain".ToLower()) == 1)
                {
                    sendMail.Domain = GetParameter(arg, "domain");
                }
                else if (arg.ToLower().IndexOf("smtpserver".ToLower()) == 1)
                {
                    sendMail.SMTPServer = GetParameter(arg, "smtpserver");
                }
                else if (arg.ToLower().IndexOf("sendlogon".ToLower()) == 1)
                {
                    sendMail.SendLogon = GetParameter(arg, "sendlogon");
                }
                else if (arg.ToLower().IndexOf("senduserpassword".ToLower()) == 1)
                {
                    // Unlike the XML path, a password given on the command line is stored without
                    // passing through PasswordHelper.Dencrypt.
                    sendMail.SenduserPassword = GetParameter(arg, "senduserpassword");
                }
                else if (arg.ToLower().IndexOf("senduser".ToLower()) == 1)
                {
                    sendMail.Senduser = GetParameter(arg, "senduser");
                }
                else if (arg.ToLower().IndexOf("source".ToLower()) == 1)
                {
                    sendMail.Source = GetParameter(arg, "source");
                }
                else if (arg.ToLower().IndexOf("emailtitle".ToLower()) == 1)
                {
                    sendMail.EmailTitle = GetParameter(arg, "emailtitle");
                }
                else if (arg.ToLower().IndexOf("emailbody".ToLower()) == 1)
                {
                    sendMail.EmailBody = GetParameter(arg, "emailbody");
                }
            }
            return sendMail;
        }
        private static SendMailHelper BuildSendMail(string xmlFilePath)
        {
            SendMailHelper sendMail = new SendMailHelper();
            XmlDocument doc = new XmlDocument();
            // With a null resolver, the document does not fetch external resources such as DTDs
            // while loading.
            doc.XmlResolver = null;
            doc.Load(xmlFilePath);
            XmlNode rootNode = doc.DocumentElement;

            // This check sits outside the try block, so a missing operation tag throws an
            // XmlException that propagates up to Main's catch.
            if (GetNodeInnerText(rootNode, JobStepDetails.TagOperation).ToLower() != StepTypeEnum.SendDocs.ToString().ToLower())
            {
                Console.WriteLine("The operation should be " + StepTypeEnum.SendDocs.ToString() + ".");
                return null;
            }

            try
            {
                sendMail.Source = GetNodeInnerText(rootNode, JobStepDetails.TagSourceFiles);
                sendMail.Domain = GetNodeInnerText(rootNode, "domain");
                sendMail.SMTPServer = GetNodeInnerText(rootNode, "smtpserver");
                sendMail.SendLogon = GetNodeInnerText(rootNode, "sendlogon");
                // The stored password is passed through PasswordHelper.Dencrypt before use.
                sendMail.SenduserPassword = PasswordHelper.Dencrypt(GetNodeInnerText(rootNode, "senduserpassword"));
                sendMail.Senduser = GetNodeInnerText(rootNode, "senduser");
                sendMail.EmailTitle = GetNodeInnerText(rootNode, "emailtitle");
                sendMail.EmailBody = GetNodeInnerText(rootNode, "emailbody");

                // Subdirectories are handled only when the source type equals JobSourceTypes.Tree,
                // compared case-insensitively.
                sendMail.HandleSubDirectory = GetNodeInnerText(rootNode, JobStepDetails.TagSourceType).ToLower() == JobSourceTypes.Tree.ToLower();

                return sendMail;
            }
            catch
            {
                return null;
            }
        }

        private static SendMailHelper BuildSendMailForOriginalJobFile(string xmlFilePath)
        {
            SendMailHelper sendMail = new SendMailHelper();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlFilePath);
            XmlNode rootNode = doc.DocumentElement;

            sendMail.Source = GetNodeInnerText(rootNode, JobStepDetails.TagSourceFiles);

            // Finds the first "jobstep" child whose "steptype" is exactly "senddocs"
            // (case-sensitive) and reads its first "stepdetails" child. It returns null if no such
            // step exists, and a missing tag throws because there is no catch here.
            foreach (XmlNode jobstepNode in rootNode.ChildNodes)
            {
                if (jobstepNode.Name == "jobstep")
                {
                    if (GetNodeInnerText(jobstepNode, "steptype") == "senddocs")
                    {
                        foreach (XmlNode stepDetailNode in jobstepNode.ChildNodes)
                        {
                            if (stepDetailNode.Name == "stepdetails")
                            {
                                sendMail.Domain = GetNodeInnerText(stepDetailNode, "domain");
                                sendMail.SMTPServer = GetNodeInnerText(stepDetailNode, "smtpserver");
                                sendMail.SendLogon = GetNodeInnerText(stepDetailNode, "sendlogon");
                                sendMail.SenduserPassword = PasswordHelper.Dencrypt(GetNodeInnerText(stepDetailNode, "senduserpassword"));
                                sendMail.Senduser = GetNodeInnerText(stepDetailNode, "senduser");
                                return sendMail;
                            }
                        }
                    }
                }
            }
            return null;
        }
        private static string GetNodeInnerText(XmlNode node, string nodeTag)
        {
            // The tag is used as a relative XPath, so it selects child elements with that name;
            // only the first match is used.
            XmlNodeList nodeList = node.SelectNodes(nodeTag);
            if (nodeList != null && nodeList.Count > 0)
                return nodeList[0].InnerText.Trim();
            else
                throw new XmlException("The tag :" + nodeTag + " does not exist.");
        }

        private static void SendMail(SendMailHelper sendMail)
        {
            if (sendMail == null)
                return;

            // The handlers are attached before HandleEmailFiles so that start, end and progress
            // messages raised during sending reach the console.
            sendMail.SendOnStart += new Send(sendMail_SendOnStart);
            sendMail.SendOnEnd += new Send(sendMail_SendOnEnd);
            sendMail.MessageSend += new MessageHandle(sendMail_MessageSend);

            sendMail.HandleEmailFiles();
        }
        private static void sendMail_MessageSend(string msg)
        {
            Console.WriteLine(msg);
        }
        private static void sendMail_SendOnEnd()
        {
            Console.WriteLine("End sending Email.");
        }

        private static void sendMail_SendOnStart()
        {
            Console.WriteLine("Begin sending Email.");
        }

        private static string GetParameter(string arg, string argName)
        {
            // Drops as many characters as "/name=" has, without checking that prefix. For example,
            // "/domain=corp" has 8 characters removed and becomes "corp".
            return arg.Trim().Substring((@"/" + argName + @"=").Length);
        }

        private static void HandleResult(string msg)
        {
            Console.WriteLine(msg);
            Console.WriteLine();
        }
    }
}
