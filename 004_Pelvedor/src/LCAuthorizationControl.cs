/*
 * Lock overlay for content that needs authorization, built on LCUnlockControl. Initialize starts
 * it fully transparent, adds a message label and an unlock button, and queues the label text on
 * the main thread. A RequiredBoughtVersionCode attribute replaces the message with a fixed text
 * naming the build tag. Tapping the button either unlocks in place, first anonymously and then
 * normally, or opens the sign-in page as a popup dialog. CleanUp detaches the button handler
 * before the base cleanup.
 */
using System;

using CoreGraphics;

using Foundation;

using UIKit;

using Pelvedor.Widgets;

using Pelvedor.DataModel;
using Pelvedor.Collection;
#pragma warning disable 169
namespace Pelvedor
{
    /// <summary>
    /// Unlock decorator for authorization
    /// </summary>
    internal class LCAuthorizationControl : LCUnlockControl
    {
        private DWButton unlockButton;
        private DWLabel lblMessage;

        /// <summary>
        /// Unlocks in place when the item asks for RestrictAccess or the user can log in. The flag
        /// is cleared first, and the two unlock calls run strictly one after the other.
        /// </summary>
        private async void HandleUnlockContent(object sender, EventArgs e)
        {
            var message = this.GetWidgetAttribute<string>("LockedMessage");
            if (this.Item.Coalesce().GetValue<bool>("RestrictAccess")
                        || UserManager.Current.CanUserLogin())
            {
                this.Item["RestrictAccess"] = String.Empty;
                Log.Info("Unlocking First...");
                await AuthorizationController.Current.PerformUnlockAnonymous(this.Item, true);
                Log.Info("Unlocking Second...");
                await AuthorizationController.Current.PerformUnlock(this.Item);
            }
            else
            {
                // The sign-in URL carries the locked message escaped, so "Locked now" becomes
                // LockedMessage=Locked%20now; with no attribute the query is ?&IsPopupDialog=true.
                Navigator.Current.Navigate(new System.Uri(String.Format("Section8/Signin/en-us/1.0/?{0}&IsPopupDialog=true", 
                                                                        message != null ? "LockedMessage=" + Uri.EscapeDataString(message) : ""),
                                                          UriKind.Relative));
            }
        }

        /// <summary>
        /// new hides the base UpdateLabel, so only calls made through this type reach this label.
        /// </summary>
        private new void UpdateLabel(string message)
        {
            this.lblMessage.Text = message;
        }

        internal override void Initialize()
        {
            this.Alpha = 0;

            this.lblMessage = new DWLabel();
            this.lblMessage.Font = UIFont.SystemFontOfSize(16.0f);
            this.lblMessage.Lines = 4;

            this.unlockButton = new DWButton();
            this.unlockButton.LayerBorderColor = UIColor.White.CGColor;
            this.unlockButton.LayerBorderWidth = 1.0f;
            this.unlockButton.CaptionString = "Freischalten...".AsLocalized();
            this.unlockButton.ButtonEnabled = true;
            this.unlockButton.SetTitleColor(
				Pelvedor.Settings.Current.ApplicationColors.MainButtonTextColor, UIControlState.Normal);
            this.unlockButton.SetTitleColor(
				Pelvedor.Settings.Current.ApplicationColors.MainButtonTextColorLo, UIControlState.Highlighted);
            this.unlockButton.TouchUpInside += this.HandleUnlockContent;

            this.AddSubview(this.lblMessage);
            this.AddSubview(this.unlockButton);

			// LockedMessage falls back to the global lock message, and either one is localized.
			var message = this.GetWidgetAttribute<string>("LockedMessage", Settings.Current.Security.LockMessage).AsLocalized();

            var bvc = this.GetWidgetAttribute<string>("RequiredBoughtVersionCode");
            if (bvc != null) 
                message = String.Format("Diese Inhalte sind für die letzte gekaufte Ausgabe verfügbar ({0}).", Settings.Current.BuildTag);

			ApplicationResourceManager.QueueOnMainThread(() => this.UpdateLabel(message));
			
			CreatePostValuesSection(this, 20, 20, "Universal/Signin.cshtml");
        }

        internal override void CleanUp()
        {
            // Detaching keeps a later tap from reaching a cleaned-up control.
            if (this.unlockButton != null)
                this.unlockButton.TouchUpInside -= this.HandleUnlockContent;

            base.CleanUp();
        }
    }
}
