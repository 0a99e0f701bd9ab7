/*
 * Shows messages to the user through ExecuteDeferredUIAction. The four banner overloads end in one
 * method that shows a label and a background container from the root view controller and hides
 * both after the timeout, which is 5000 ms when none is given. The message type does not change
 * what is shown. The last overload shows an alert view with the given buttons, passes the tapped
 * button's index to the callback, and registers the alert in OpenMessageBlocks.
 */
using System;
using UIKit;
using Foundation;

namespace Pelvedor.Services
{
    [Preserve(AllMembers = true)]
    class MessageService : DeferredUIService, IMessageService
    {
        public void ShowMessage(string title, string message)
        {
            ShowMessage(title, message, MessageType.Dropdown, 5000);
        }

        public void ShowMessage(string title, string message, MessageType messageType)
        {
            ShowMessage(title, message, messageType, 5000);
        }

        public void ShowMessage(string title, string message, int timeout)
        {
            ShowMessage(title, message, MessageType.Dropdown, timeout);
        }

        public void ShowMessage(string title, string message, MessageType messageType, int timeout)
        {
            ExecuteDeferredUIAction(delegate
            {
                var app = AppDelegate.RootViewController;
                var lbl = app.View.GetLabel("messageUpper");
                var bkg = app.View.GetContainer("messageBackground");
                // Both views are shown together here and hidden together by the timer below.
                bkg.Hidden = lbl.Hidden = false;

                // With a title, the message comes first, then a blank line, then the title. For
                // example, ("Saved", "Done") shows "Done", two newlines, "Saved".
                lbl.Text = String.IsNullOrEmpty(title) ? message : string.Format("{0}\n\n{1}", message, title); 

                // Each call schedules its own one-shot timer, and nothing cancels a timer from an
                // earlier call, so whichever timer fires first hides the views.
                NSTimer.CreateScheduledTimer(TimeSpan.FromMilliseconds(timeout), delegate
                {
                    if (lbl != null) lbl.Hidden = bkg.Hidden = true;
                });
            });
        }

        public void ShowMessage(string title, string message, Action<int> callBack, params string[] buttons)
        {
            ExecuteDeferredUIAction(delegate
            {
                MarkViewAndService();
                
                UIAlertView alert = new UIAlertView
                {
                    Title = title,
                    Message = message
                };

                // Buttons are added in the given order, so index 0 is the first string in buttons.
                foreach (var button in buttons)
                {
                    alert.AddButton(button);
                }

                if (callBack != null)
                {
                    alert.Dismissed += delegate(object sender, UIButtonEventArgs e)
                    {
                        try
                        {
                            // ButtonIndex is the position of the tapped button in the order the
                            // buttons were added.
                            callBack((int)e.ButtonIndex);
                        }
                        catch (Exception ex)
                        {
                            MetricsService.TrackError(ex);
                            // A failing callback is tracked and then shown through the banner
                            // overload, with the exception text as the message.
                            ShowMessage("Error", ex.ToString());
                        }
                    };
                }

                alert.Show();
                // Registered after Show; nothing in this method removes it again.
                OpenMessageBlocks.Add(alert);				
            });
        }


    }
}
