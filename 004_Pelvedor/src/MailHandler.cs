/*
 * MailAttachment holds the data, MIME type and file name for one attachment. Send builds a mail
 * composer, swaps in the configured error-report subject and recipients when given the marker
 * string, and adds an HTML signature and device/app footer or a short plain-text trailer. It then
 * wires completion and presents from the given or top controller. It keeps a weak reference so
 * ForceClose can dismiss the composer later.
 */
using Foundation;
using MessageUI;
using System;
using System.Text.RegularExpressions;
using UIKit;

namespace Pelvedor
{
	class MailAttachment
	{
		NSData data;
		string mime;
		string filename;
		public NSData Attachment {
			get { return data; }
			set {
				data = value;
			} 
		}  

		public string MimeType {
			get { return mime; }
			set {
				mime = value;
			} 
		}

		public string Filename {
			get { return filename; }
			set {
				filename = value;
			} 
		}
	}
	
	public sealed class MailHandler
	{
		/// <summary>
		/// Weak, so the composer can be collected after dismissal; ForceClose dismisses only while
		/// it is still alive.
		/// </summary>
		internal static WeakReference composerRef;
		static bool readyForContent;

		internal static void ForceClose ()
		{
			if (composerRef != null && composerRef.IsAlive)
				(composerRef.Target as UIViewController)?.DismissModalViewController (false);
			composerRef = null;
		}

		internal static bool IsShowing { set { readyForContent = value; } }

		internal static void Send (string recipients = "", string subject = "", string body = "", UIViewController currentViewController = null,
				bool isHtml = true, Action<MFComposeResultEventArgs> onComplete = null,
				Action<ErrorCode> onError = null, MailAttachment attachment = null, string [] bcc = null)
		{
			var device = UIDevice.CurrentDevice;
			var ios8 = device.CheckSystemVersion (8, 0);
         
			// Reports ACTION_NOT_AVAILABLE and returns before anything is built.
			if (!MFMailComposeViewController.CanSendMail) {
				onError?.Invoke (ErrorCode.ACTION_NOT_AVAILABLE);
				return;
			}

			var mailVC = new MFMailComposeViewController ();

			var config = Forms.ContextConfig;
			if (subject == "%%%ERROR%%%")
				subject = config.ErrorReport.MailReportSubject;
			mailVC.SetSubject (subject);

			if (recipients == "%%%ERROR%%%")
				recipients = config.ErrorReport.RecipientMailAddress;
         
			// Split on commas without trimming, so spaces after commas stay in the entries, and
			// the empty default gives one empty entry.
			mailVC.SetToRecipients ((recipients).Split(','));
         
			var signature = $"<br>{config.AppUrl}<br>{config.DeveloperName} for {config.Client}<br>{config.CopyRights}";

			var footer = $"<div style=\"max-width: 500px; text-align: left; font-size: 0.8em\"><hr>" +
 $"{DateTime.UtcNow:s}+00:00 Device:{device.Name}({device.SystemName} {device.SystemVersion})<br>";

			var appInfo = (currentViewController ?? Forms.TopViewController ())?.View.Window.RootViewController;
          
			if (appInfo != null) {
				var verInfo = appInfo as IVersionInfo;
				// If the root controller is not IVersionInfo, both parts are null and the
				// parentheses hold just "-".
				footer += $"App: {config.Client.Strip (' ')}({verInfo?.AppVersion + '-' + verInfo?.AppVersionSuffix})<br>";
			}

			footer += "</div>";

			// For plain text the lazy pattern strips tags without adding line breaks:
			// "Hi<br>there" becomes "Hithere".
			var text = $"{(isHtml ? body : Regex.Replace (body, "<.*?>|<br>", String.Empty))}";
         
			text += isHtml ? signature + footer : $"\n\n{config.DeveloperName} for {config.Client} ({DateTime.UtcNow:s}+00:00)";
         
         
			mailVC.SetMessageBody (text, isHtml);
         
			if (onComplete != null) {
				// With onComplete given, this code does not dismiss the composer; the callback
				// receives the result args.
				EventHandler<MFComposeResultEventArgs> hndlr = (s, e) => onComplete (e);
				mailVC.Finished += hndlr;
			} else
				mailVC.Finished += (s, e) => e.Controller.DismissViewController (true, null);
         
			if (bcc != null)
				mailVC.SetBccRecipients (bcc);

			if (attachment != null && attachment.Attachment != null)
				mailVC.AddAttachmentData (attachment.Attachment, attachment.MimeType, attachment.Filename);
         
			if (MFMailComposeViewController.CanSendMail) {
				if (ios8)
					mailVC.SetNeedsStatusBarAppearanceUpdate ();
				(currentViewController ?? Forms.TopViewController ())?.PresentViewController (mailVC, true, null);
				// Stored even when no controller is found to present from.
				composerRef = new WeakReference (mailVC);
			} else
				onError?.Invoke (ErrorCode.ACTION_NOT_AVAILABLE);
		}
	}
}
