/*
 * Shares content through the system share sheet and sends mail through the mail composer, each
 * inside ExecuteDeferredUIAction. The network-specific methods and Share(string, string, string)
 * build a list of text and URL items and pass it to Share(List<NSObject>). That method presents a
 * UIActivityViewController on the application controller, keeps it in OpenMessageBlocks while it
 * is open, and reports errors through ShareCompleted. ShareWithEmail attaches the image read from
 * imageUrl as a JPEG and warns when mail cannot be sent.
 */
using MessageUI;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using UIKit;

namespace Pelvedor.Services
{	
	[Preserve(AllMembers = true)]
	internal class ShareService : DeferredUIService, IShareService
	{
		public void ShareWithFacebook(string shareText, string imageUrl, string link)
		{
			var items = new List<NSObject> { NSObject.FromObject(shareText), NSUrl.FromString(link) };
			Share(items);
		}
		
		public void ShareWithTwitter(string text, string imageUrl)
		{
			// Here the image URL is shared as a link item next to the text.
			var items = new List<NSObject> { NSObject.FromObject(text), NSUrl.FromString(imageUrl) };
			Share(items);
		}

		public void ShareWithEmail(string subject, string html, string imageUrl)
		{
			ExecuteDeferredUIAction( delegate {
				if (MFMailComposeViewController.CanSendMail)
			    {
                    var mc = new MFMailComposeViewController(); 
	    	        mc.SetSubject(subject);
                    // The image is read in full before the composer is shown, and it is always
                    // labelled image/jpeg with the name image.jpg.
                    mc.AddAttachmentData(NSData.FromStream(new WebClient().OpenRead(imageUrl)), "image/jpeg", "image.jpg");
            		mc.SetMessageBody(html, true);
            		
					MarkViewAndService();
					
            		// Only Failed warns the user; sent, saved and cancelled mails close without a
            		// message. In every case the composer leaves OpenMessageBlocks and is
            		// dismissed.
            		mc.Finished += (sender, e) => {
						OpenMessageBlocks.Remove(mc);
            			switch (e.Result)
            			{
            				case MFMailComposeResult.Failed:
            					UserMessage.ShowWarning("Share", "Cannot send mail.");
            					break;
            				case MFMailComposeResult.Sent:
            					break;
            				default:
            					break;
            			}
            			
            			mc.DismissViewController(true, null);
            		};
					OpenMessageBlocks.Add(mc);
            		
					
					ApplicationController.PresentViewController(mc, true, null);
			    }
			    else
			    {
				    UserMessage.ShowWarning("Share", "Cannot send mail. Check if email is configured correctly.");
			    }
			});
		}
		
		private void ShareCompleted(NSString activityType, bool completed, NSExtensionItem[] returnedItems, NSError error)
		{
			if (error != null)
			{
				// A user dismissal is ignored; any other code becomes a warning that names the
				// ErrorCode.
				ErrorCode ec = (ErrorCode)error.Code;
				if (ec != ErrorCode.UserDismissed)
                {
					ExecuteDeferredUIAction(() => UserMessage.ShowWarning("Share", String.Format("Cannot send message: {0}", ec.ToString())));
                }
			}
		}
		
		public void Share(string shareText, string imageUrl, string link)
		{
			// The text and the link go to the share sheet; what is not given is left out.
			var items = new List<NSObject>();
			if (!string.IsNullOrEmpty(shareText))
				items.Add(NSObject.FromObject(shareText));
			if (!string.IsNullOrEmpty(link))
				items.Add(NSUrl.FromString(link));
			Share(items);
		}

        public void Share(List<NSObject>shareableContent)
        {
            ExecuteDeferredUIAction(delegate
            {  
                UIActivityViewController activityViewController =
                    new UIActivityViewController(shareableContent.ToArray(), null);

                MarkViewAndService();

                // Runs when the sheet closes, whether shared or cancelled: it reports any error,
                // drops the controller from OpenMessageBlocks and dismisses it.
                activityViewController.CompletionWithItemsHandler = (activityType, completed, returnedItems, error) =>
                {
                    ShareCompleted(activityType, completed, returnedItems, error);
                    OpenMessageBlocks.Remove(activityViewController);
                    activityViewController.DismissViewController(true, null);
                };


                // Registered before presentation, so it is listed from the moment the sheet
                // appears.
                OpenMessageBlocks.Add(activityViewController);

                (ApplicationController as UINavigationController).PresentViewController(activityViewController, true, null);
            });
        }

	}
}
