using System;
using Pelvedor.Controls;
using Foundation;
using UIKit;

namespace Pelvedor.Scripting
{
    [Preserve(AllMembers = true)]
    internal partial class ButtonProxy : ControlProxy
    {
        public ButtonProxy(object view)
            : base(view)
        {
        }

        public UIButton Button
        {
            get { return View as UIButton; }
        }

        /// <summary>
        /// Value and Title both set the title for the normal state only. Other states follow it
        /// unless they have their own title.
        /// </summary>
        public override string Value
        {
            set {
                if (Button == null)
                {
                    return;
                }

                Button.SetTitle(value, UIControlState.Normal);
            }
        }

        public string Title
        {
            set
            {
                if (Button == null)
                {
                    return;
                }
                
                Button.SetTitle(value, UIControlState.Normal);
            }
        }

        /// <summary>
        /// The caption the template binds; Value is then the link the button opens.
        /// </summary>
        public Pelvedor.Expressions.IExpression Caption { get; set; }

        /// <summary>
        /// A link opens in the app that handles it rather than in a web view of this app.
        /// </summary>
        public bool OpenExternal { get; set; }

        public void BindClick(Action action)
        {
            if (Button == null)
            {
                return;
            }
            // Removing every TouchUpInside target first is meant to stop handlers piling up when
            // BindClick is called more than once.
            Button.RemoveTarget(null, null, UIControlEvent.TouchUpInside);
            // The action is checked when the tap happens, so a null action binds a tap that does
            // nothing.
            Button.TouchUpInside += (sender, e) =>
            {
                if (action != null)
                {
                    action();
                }
            };
        }

        public bool Enabled
        {
            set
            {
                if (Button == null) {
                    return;
                }
                // A hidden button is never enabled. Becoming visible later does not enable it
                // again; Enabled has to be set again.
                Button.Enabled = value && Visible;
            }
        }
    }
}
