using System;

using Foundation;
using MessageUI;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// This attribute registers the class under the widget name "Mailen".
	/// </summary>
	[Widget ("Mailen")]
	class DWMailComposerViewController : WidgetBase
	{
		public DWMailComposerViewController ()
			: base ()
		{
		}

		public DWMailComposerViewController (IntPtr ptr)
			: base (ptr)
		{
		}

		bool didStartMail;

		DateTime mailStarted;

		/// <summary>
		/// The overridden ViewWillAppear does not call the base implementation.
		/// </summary>
		public override void ViewWillAppear (bool animated)
		{
			// The composer is shown once, when this screen is in its window (a composer is
			// presented from a screen on show); the screen appearing again after it closed does
			// not start another mail.
			if (didStartMail)
				return;
			didStartMail = true;
			BeginInvokeOnMainThread (StartMail);
		}

		/// <summary>
		/// The item's mail in the device's composer: to its To addresses (comma separated), with its
		/// Subject (else its caption) and its Body (else its description).
		/// </summary>
		void StartMail ()
		{
			SetElapsedTime ();
			var item = ApplicationItem;
			MailHandler.Send (item? ["To"] ?? "", item? ["Subject"] ?? item?.Caption ?? "", item? ["Body"] ?? item?.Description ?? "", this,
				onComplete: Completed, onError: HandleMailError);
		}

		void SetElapsedTime ()
		{
			mailStarted = DateTime.UtcNow;
		}

		/// <summary>
		/// The screen makes way for the page it came from.
		/// </summary>
		void PopBack ()
		{
			UIManager.Pop (this, true);
		}

		/// <summary>
		/// A device that cannot send mail (no mail account) says so; the screen closes with the
		/// message.
		/// </summary>
		void HandleMailError (ErrorCode err)
		{
			if (err == ErrorCode.ACTION_NOT_AVAILABLE)
				Alert (Title ?? ApplicationItem?.Caption, Services.IOS.LocalizedStrings.BT ("MailNotAvailableMessage"), PopBack);
		}

		void Completed (MFComposeResultEventArgs args)
		{
			MfMailComposeViewControllerFinished ();
			HandleResult ((int)args.Result);
		}

		void MfMailComposeViewControllerFinished ()
		{
			if (PresentedViewController is MFMailComposeViewController)
				DismissViewController (true, MailViewDidDisappear);
			else
				MailViewDidDisappear ();
		}

		void MailViewDidDisappear ()
		{
			PopBack ();
		}

		/// <summary>
		/// A mail that failed to go is reported; sent, saved or cancelled needs no word.
		/// </summary>
		void HandleResult (int x)
		{
			if ((MFMailComposeResult)x == MFMailComposeResult.Failed)
				Alert (Title ?? ApplicationItem?.Caption, Services.IOS.LocalizedStrings.BT ("MailSendFailedMessage"));
		}
	}
}
