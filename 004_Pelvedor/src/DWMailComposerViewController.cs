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

		/// <summary>
		/// The overridden ViewWillAppear does not call the base implementation.
		/// </summary>
		public override void ViewWillAppear (bool animated)
		{
		}

		void StartMail ()
		{
		}

		void SetElapsedTime ()
		{
		}

		void PopBack ()
		{
		}

		void HandleMailError (ErrorCode err)
		{
		}

		void Completed (MFComposeResultEventArgs args)
		{
		}

		void MfMailComposeViewControllerFinished ()
		{
		}

		void MailViewDidDisappear ()
		{
		}

		void HandleResult (int x)
		{
		}
	}
}
