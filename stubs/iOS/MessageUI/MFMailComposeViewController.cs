// Stand-in of the iOS SDK: the mail composer of a device without a mail account: CanSendMail is false.
// A composer made anyway keeps what is set and shows an empty screen; Finished is raised when it is told the result.
using System;
using Foundation;
using UIKit;

namespace MessageUI
{
	public class MFMailComposeViewController : UINavigationController
	{
		public MFMailComposeViewController () { }

		public static bool CanSendMail => false;

		public string [] ToRecipients { get; private set; }
		public string [] CcRecipients { get; private set; }
		public string [] BccRecipients { get; private set; }
		public string Subject { get; private set; }
		public string MessageBody { get; private set; }
		public bool IsHtml { get; private set; }
		public virtual NSObject MailComposeDelegate { get; set; }

		public virtual void SetToRecipients (string [] recipients) => ToRecipients = recipients;
		public virtual void SetCcRecipients (string [] ccRecipients) => CcRecipients = ccRecipients;
		public virtual void SetBccRecipients (string [] bccRecipients) => BccRecipients = bccRecipients;
		public virtual void SetSubject (string subject) => Subject = subject;
		public virtual void SetMessageBody (string body, bool isHtml)
		{
			MessageBody = body;
			IsHtml = isHtml;
		}
		public virtual void AddAttachmentData (NSData attachment, string mimeType, string fileName) { }

		public event EventHandler<MFComposeResultEventArgs> Finished;

		/// <summary>Ends the composer with the result, raising Finished (stand-in only: what the user's choice does).</summary>
		public void Finish (MFMailComposeResult result, NSError error = null) =>
			Finished?.Invoke (this, new MFComposeResultEventArgs (this, result, error));
	}

	public enum MFMailComposeResult : long
	{
		Cancelled, Saved, Sent, Failed,
	}

	public class MFComposeResultEventArgs : EventArgs
	{
		public MFComposeResultEventArgs (MFMailComposeViewController controller, MFMailComposeResult result, NSError error)
		{
			Controller = controller;
			Result = result;
			Error = error;
		}

		public MFMailComposeViewController Controller { get; set; }
		public MFMailComposeResult Result { get; set; }
		public NSError Error { get; set; }
	}
}
