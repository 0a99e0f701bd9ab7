using MessageUI;
using UIKit;

// Stand-in of the Valvonix library's mail helper (outside code no package serves): only what the project's
// code calls.
namespace Valvonix
{
	internal class MFMessageComposerHelper
	{
		/// <summary>
		/// Shows the device's mail composer with the mail filled in, over the given screen (the window's
		/// when none); a device that cannot send mail shows nothing.
		/// </summary>
		internal void SendMail(UIViewController parent, string[] recipients, string subject, string body, string[] attachments)
		{
			if (!MFMailComposeViewController.CanSendMail)
				return;
			var composer = new MFMailComposeViewController();
			composer.SetToRecipients(recipients);
			composer.SetSubject(subject);
			composer.SetMessageBody(body, false);
			(parent ?? UIApplication.SharedApplication.KeyWindow.RootViewController).PresentViewController(composer, true, null);
		}
	}
}
