/*
 * Lock overlay for user-group content, built on LCUnlockControl. Initialize sets 90 percent
 * opacity, adds a four-line message label and queues its text on the main thread. The text comes
 * from the LockedMessage attribute or the global grouped lock message. No unlock button is added,
 * and the group template is passed to CreatePostValuesSection.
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
    /// Unlock decorator for user groups
    /// </summary>
    internal class LCUserGroupControl : LCUnlockControl
    {
        private DWButton unlockButton;
        private DWLabel lblMessage;

        /// <summary>
        /// Unlocks in place when RestrictAccess is set or login is possible, clearing the flag and
        /// awaiting the anonymous unlock before the normal one; otherwise it opens the sign-in
        /// popup with the escaped message.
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
                Navigator.Current.Navigate(
                    new Uri(
                        String.Format("Section8/Signin/en-us/1.0/?{0}&IsPopupDialog=true", 
                            message != null ? "LockedMessage=" + Uri.EscapeDataString(message) : ""),
                        UriKind.Relative));
            }
        }

        /// <summary>
        /// new hides the base UpdateLabel for calls made through this type.
        /// </summary>
        private new void UpdateLabel(string message)
        {
            this.lblMessage.Text = message;
        }

        internal override void Initialize()
        {
            Alpha = 0.9f;

            lblMessage = new DWLabel();
            lblMessage.Font = UIFont.SystemFontOfSize(16.0f);
            lblMessage.Lines = 4;

            AddSubview(lblMessage);

			var message = GetWidgetAttribute<string>("LockedMessage", Settings.Current.Security.GroupedLockMessage).AsLocalized();

			ApplicationResourceManager.QueueOnMainThread(() => this.UpdateLabel(message));
			
			CreatePostValuesSection(this, 0, 20, "Universal/Group.cshtml");
        }

        internal override void CleanUp()
        {
            base.CleanUp();
        }
    }
}
