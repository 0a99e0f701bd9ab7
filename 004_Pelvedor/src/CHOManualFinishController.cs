/*
 * Shows a thank-you screen: a scroll view holding a centered title, a message and an OK button,
 * stacked top to bottom with heights taken from the wrapped text. BuildForm runs in the
 * parameterless constructor and again on the main thread from ViewDidStart. Each run removes the
 * previous scroll view before building a new one. Tapping OK resets the navigation stack, releases
 * the scroll view and sets GlobalHeader.AdjustStatusBarStyle.
 */
using System;
using UIKit;
using CoreGraphics;
using Pelvedor.Collection;
using Pelvedor.DataModel;
using Pelvedor.StatusBar;
#pragma warning disable 169
namespace Pelvedor
{
    internal class CHOManualFinishController : WidgetBase
    {
        private UIScrollView scrlContent;

        /// <summary>
        /// The item's ThankYouTitle and ThankYouMessage values, or the fixed defaults, are
        /// localized before display.
        /// </summary>
        internal string ThankYouTitle { get { return Item.Coalesce().GetValue<string>("ThankYouTitle", "Thank You").AsLocalized(); } }
        internal string ThankYouMessage { get { return Item.Coalesce().GetValue<string>("ThankYouMessage", "You have said for your vote").AsLocalized(); } }

        public CHOManualFinishController() : base()
        {
            InitializeComponent();
            BuildForm();
        }

        private void BuildForm()
        {
            // Everything starts 20 points lower when stretched content is enabled; the same
            // setting makes ViewDidLoad suppress the global header.
            int moveY = !Settings.Current.Gui.StretchedContentEnabled ? 0 : 20;

            this.View.WithBackgroundColor(Pelvedor.Settings.Current.ApplicationColors.BackgroundColor);

            // Removing the old scroll view keeps repeated builds from stacking copies.
            if (this.scrlContent != null)
                this.scrlContent.RemoveFromSuperview();

            this.scrlContent = new UIScrollView(this.View.Bounds)
            {
                AutoresizingMask = UIViewAutoresizing.FlexibleDimensions,
                BackgroundColor = Pelvedor.Settings.Current.ApplicationColors.BackgroundColor
            };
            this.View.AddSubview(this.scrlContent);

            // Leaves 20-point margins on both sides.
            var width = this.View.Bounds.Width - 40;

            var lblTitle = new UILabel(new CGRect(20, 60 + moveY, width, 0))
            {
                Text = this.ThankYouTitle,
                Font = UIFont.BoldSystemFontOfSize(20f),
                Lines = 0,
                TextAlignment = UITextAlignment.Center
            };
            // SizeToFit sets the wrapped height but narrows the label, so the frame is widened
            // back to full width to keep the text centered across the screen.
            lblTitle.SizeToFit();
            lblTitle.Frame = new CGRect(20, lblTitle.Frame.Y, width, lblTitle.Frame.Height);
            this.scrlContent.AddSubview(lblTitle);

            // The message starts 20 points below the title, and the button 30 points below the
            // message.
            var lblMessage = new UILabel(new CGRect(20, lblTitle.Frame.Bottom + 20, width, 0))
            {
                Text = this.ThankYouMessage,
                Font = UIFont.SystemFontOfSize(16f),
                Lines = 0,
                TextAlignment = UITextAlignment.Center
            };
            lblMessage.SizeToFit();
            lblMessage.Frame = new CGRect(20, lblMessage.Frame.Y, width, lblMessage.Frame.Height);
            this.scrlContent.AddSubview(lblMessage);

            var btnFinish = UIButton.FromType(UIButtonType.System);
            btnFinish.SetTitle("OK".AsLocalized(), UIControlState.Normal);
            btnFinish.Frame = new CGRect(20, lblMessage.Frame.Bottom + 30, width, 44);
            btnFinish.TouchUpInside += (sender, e) => this.Finish();
            this.scrlContent.AddSubview(btnFinish);

            // Content height ends 20 points under the button. With moveY 0 and a 24-point title,
            // the message starts at y 104.
            this.scrlContent.ContentSize = new CGSize(this.View.Bounds.Width, btnFinish.Frame.Bottom + 20);
        }

        /// <summary>
        /// This constructor does not call BuildForm; the form appears only when ViewDidStart runs.
        /// </summary>
        public CHOManualFinishController(IntPtr ptr) : base(ptr)
        {
            InitializeComponent();
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            this.SuppressGlobalHeader(Settings.Current.Gui.StretchedContentEnabled); 
        }

        protected override void ViewDidStart()
        {
            ApplicationResourceManager.QueueOnMainThread(() => BuildForm ());
        }

        private void Finish()
        {
			// The stack is reset before the scroll view is released.
			ApplicationResourceManager.Current.ResetStack();
			UpdateOutlets();
			GlobalHeader.AdjustStatusBarStyle = true;
        }

        /// <summary>
        /// The screen has left the stack: its content view is let go.
        /// </summary>
        private void UpdateOutlets()
        {
            if (this.scrlContent != null)
                this.scrlContent.RemoveFromSuperview();
            this.scrlContent = null;
        }

        private void WebViewHeightCalculated(float newHeight)
        {
        }

        internal override void CleanUp()
        {
            base.CleanUp();
        }
	}
}
