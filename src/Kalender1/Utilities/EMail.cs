/*
 * Sends mail over SSL through one SMTP host with fixed credentials, optionally with one file
 * attached. Failure is reported by returning false and filling ErrorText. Init must set the host
 * and sender before any Send, because Send builds the message and client from those static fields.
 * IsAddr offers only a rough syntax check of an address.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using Kalender1.Constants;

namespace Kalender1.Utilities {
	internal static class EMail {

		private static string _mailHost   = null;
		private static string _sender     = null;
		private static string _receiver   = null;
		private static MailMessage _msg   = null;
		private static string _errorText;

		public static string ErrorText {
			get { return _errorText; }
		}

		/// <summary>
		/// Must run before Send; the values stay for all later sends.
		/// </summary>
		public static void Init(string pMailHost, string pSender) {
			_mailHost = pMailHost;
			_sender = pSender;

		}


		public static bool Send(string pReceiver, string pSubject, string pBody, string pAttachmentFs) {
			_receiver = pReceiver;
			bool isOk;
			SmtpClient client = null;
			try {
				_msg = new MailMessage(_sender, _receiver, pSubject, pBody);
				client = new SmtpClient(_mailHost);
				client.UseDefaultCredentials = false;
				client.EnableSsl = true;
				client.Credentials = new NetworkCredential("<MAIL_USER>", "<MAIL_PASSWORD>");
				// The file is attached as generic binary data, whatever its real type.
				if(!string.IsNullOrEmpty(pAttachmentFs)) {
					Attachment attach = new Attachment(pAttachmentFs, "application/octet-stream");
					_msg.Attachments.Add(attach);
				}
				client.Send(_msg);
				isOk = true;
				// Clearing the text on success means ErrorText always describes the most recent
				// Send only.
				_errorText = null;
			} catch(Exception ex) {
				_errorText = "Error sending Mail to MailHost: " + _mailHost +
				  ", Receiver: " + _receiver + "\n----------------------------\n" + ex.Message;
				isOk = false;
			} finally {
				// Message (with its attachment) and client are released after every send.
				if(_msg != null) _msg.Dispose();
				if(client != null) client.Dispose();
			}
			return isOk;
		}

		public static bool Send(string pReceiver, string pSubject, string pBody) {
			return Send(pReceiver, pSubject, pBody, null);
		}

		public static bool IsAddr(string pAddrs) {
			if(string.IsNullOrEmpty(pAddrs))
				return false;
			int ata = pAddrs.IndexOf("@");
			int dot = pAddrs.LastIndexOf(".");
			return ata > 1 && dot > ata + 1 && dot < pAddrs.Length - 1;
		}

	}
}
