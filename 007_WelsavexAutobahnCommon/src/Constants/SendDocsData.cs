/*
 * Defines string tag names for sending documents by email: domain, SMTP server, logon, user,
 * password, and the email title and body.
 */
namespace Welsavex.Autobahn.Common.Constants
{
    public class SendDocsData
    {
        public const string TAG_DOMAIN = "domain";
        public const string TAG_SMTP_SERVER = "smtpserver";
        public const string TAG_SEND_LOGON = "sendlogon";
        public const string TAG_SEND_USER_PASSWORD = "senduserpassword";
        public const string TAG_SEND_USER = "senduser";

        public const string TAG_SEND_TITLE = "emailtitle";
        public const string TAG_SEND_BODY = "emailbody";
    }
}
