using System;
using System.Net;
using System.Net.Mail;

namespace Welsavex.Autobahn.Common
{
	/// <summary>
	/// Sends the service's error mail through the SMTP server of the settings. ToEmail holds one
	/// or more addresses separated by ';'; ServerPwd is the password as the settings keep it
	/// (scrambled by PasswordHelper).
	/// </summary>
	public class SendMail
	{
		public string ServerName = string.Empty;
		public string ServerPort = "25";
		public string UserName = string.Empty;
		public string ServerPwd = string.Empty;
		public string FromEmail = string.Empty;
		public string ToEmail = string.Empty;
		public string EmailTitle = string.Empty;
		public string EmailMessage = string.Empty;

		public bool SendTheMail()
		{
			using (MailMessage message = new MailMessage())
			{
				message.From = new MailAddress(FromEmail);
				foreach (string to in ToEmail.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					message.To.Add(to.Trim());
				}
				message.Subject = EmailTitle;
				message.Body = EmailMessage;

				SmtpClient client = new SmtpClient(ServerName, int.Parse(ServerPort));
				if (string.Empty != UserName)
				{
					client.Credentials = new NetworkCredential(UserName, PasswordHelper.Dencrypt(ServerPwd));
				}
				client.Send(message);
			}
			return true;
		}
	}
}
