/*
 * Asks for a password before a page's content is shown. Initialize runs the base set-up, resolves
 * the template and, in the layout view with a fixed content id, builds a linear layout holding a
 * text field and a lock button, coloured from the item's fixed properties. The field is masked
 * unless the item's password style is Plaintext, and it is pre-filled from the web service's
 * internal property bag. CleanUp writes the field's text back there, so typed text survives the
 * control being rebuilt. The lock button asks the web service to unlock with the text, then either
 * resolves the template again or swipes back.
 */
using System;
using CoreGraphics;
using UIKit;
using ObjCRuntime;
using Foundation;

using Pelvedor.Services;
using Pelvedor.StaticResources;

namespace Pelvedor.Widgets
{
    internal class LCPasswordControl : LCUnlockControl
    {
        private DWLinearLayout linContent;

        private UITextField txtPassword;

        internal override void Initialize()
        {
            base.Initialize();

            var templateResolve = ResolveLayout(this.Item.TemplateLayout);

            LayoutTemplate template = templateResolve.GetResult();

            // Without that layout view nothing is built, txtPassword stays null, and CleanUp saves
            // nothing.
            LayoutView layoutview = template.ForContentId(1277570559);

            if (layoutview != null)
            {
                linContent = new DWLinearLayout();
                linContent.Frame = layoutview.Frame;
                
                
                var fixedProps = Environment.ApplicationItem.GetFixedProperties(this.Item);
                string paragraphFormatting;
                // Both colour look-ups use paragraphFormatting as the out variable and read hex
                // strings.
                if(fixedProps.TryGetValue("password_bg_color", out paragraphFormatting))
                {
                    linContent.BackgroundColor = ColorUtility.ColorFromHex(paragraphFormatting);

                }

                
                containerView.AddSubview(linContent);

                txtPassword = new UITextField();
                // The field is inset 10 points on each side of the slot and is 30 points high.
                txtPassword.Frame = new CGRect(10, 0, layoutview.Frame.Width - 20, 30);
                txtPassword.Delegate = new EditTextFieldDelegate(this);
                txtPassword.Placeholder = "Password";


                //Allow for dotted text if so desired
                txtPassword.SecureTextEntry = true;
                //Try to fetch the password-style to see if dotted password or plain text. Fallback = dotted since we are a PasswordControl.
                var passStyle = Environment.ApplicationItem.GetPasswordStyle(this.Item);
                // The masked entry set above is the fallback; only the Plaintext style shows the
                // text.
                if (passStyle == Pelvedor.StaticResources.PasswordStyle.Plaintext)
                {
                    txtPassword.SecureTextEntry = false;
                }

                if(fixedProps.TryGetValue("password_field_color", out paragraphFormatting))
                {
                    txtPassword.BackgroundColor = ColorUtility.ColorFromHex(paragraphFormatting);

                }

                // add text to field external on web service?
                var p = this.WebService.GetInternalPropertyBag();


                // Text saved by an earlier CleanUp is put back.
                if (p.ContainsKey(WebService.TemporaryPasswordPropertyKey))
                {
                    txtPassword.Text = p[WebService.TemporaryPasswordPropertyKey];
                }

                linContent.AddSubview(txtPassword);

                BBLockButton btnLock = new BBLockButton();
                // The button gets its own content view id and shares this control's layout.
                btnLock.ContentViewId = 1277570560;
                btnLock.Layout = this.Layout;
                btnLock.AddTarget

                    ((object sender, EventArgs e) =>
                    {

                        // A true result from Unlock resolves the template again, and Wait blocks
                        // until that finishes.
                        if (WebService.Unlock(txtPassword.Text))
                        {
                            ForceTemplateResolution().Wait();
                        }
                        else
                        {
                            // On failure, the navigation title is restored when one is set and the
                            // control swipes back.
                            if (Title != null)
                                CustomNavigationBar.Title = Title;
                            this.OnSwipeBack(new SwipeGestureRecognizer());
                        }

                        // The keyboard button is hidden in both outcomes.
                        KeyboardHandling.HideKeyboardButton(false);

                    }, UIControlEvent.TouchUpInside);
                linContent.AddSubview(btnLock);
            }

        }

        private void HandleEdititingDidBegin(object sender, EventArgs e)
        {
            // A relayout is requested when the container is shorter than the field's bottom plus
            // 25 points. For example, a field at y 0 that is 30 high needs a container at least 55
            // high.
            if (containerView.Frame.Height < (txtPassword.Frame.Y + txtPassword.Frame.Height + 25))
            {
                Layout.InvalidateLayout();
            }
        }

        internal override void CleanUp()
        {
            if (txtPassword != null)
            {
                // The text is saved before base.CleanUp: the value is replaced when the key exists
                // and added otherwise, then the bag is written back to the web service.
                var p = this.WebService.GetInternalPropertyBag();


                if (p.ContainsKey(WebService.TemporaryPasswordPropertyKey))
                {
                    p[WebService.TemporaryPasswordPropertyKey] = txtPassword.Text;
                }
                else
                {
                    p.Add(WebService.TemporaryPasswordPropertyKey, txtPassword.Text);
                }

                this.WebService.SetInternalPropertyBag(p);
            }

            base.CleanUp();
        }

        /// <summary>
        /// Keeps a reference to the control and overrides no text field delegate method.
        /// </summary>
        private class EditTextFieldDelegate : UITextFieldDelegate
        {
            private LCPasswordControl passwordControl;

            private EditTextFieldDelegate()
                : base()
            {
            }

            public EditTextFieldDelegate(LCPasswordControl control)
            {
                this.passwordControl = control;
            }
        }
    }
}
