/*
 * Shows one feed post as a detail page in a next/previous pager: the poster's photo, first name
 * and time, the HTML message, and an empty comment area. ViewDidLoad builds the views and then
 * fills them through UpdateForm, and setting CurrentItem or CurrentCollection fills them again.
 * The service provider is made on first use with the stored access token.
 */
using System;

using UIKit;
using Foundation;
using System.Collections.ObjectModel;

namespace Pelvedor
{
    [Widget("SFCDetailFeedItem")]
    class SFCFeedItemController : NextPreviousController<SFCItem>
    {
        UILabel lblActorName;
        UILabel lblPlacedAt;
        DWImageView imgUserImage;
        DWLabel lblMessage;
        DWLinearLayout linComments;

        SFServiceProvider salesforceServiceProvider;
        SFCItem currentItem;
        ReadOnlyCollection<SFCItem> currentCollection;

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            CreateViews();
            ApplyTheme();
            UpdateForm();
        }

        public override void ApplyTheme()
        {
        }

        /// <summary>
        /// The item's views: the poster's photo beside the name and the time, the message under them.
        /// </summary>
        void CreateViews()
        {
            // Example: a 320 wide view gives name and time labels 240 wide at x 70 and a message
            // box 300 wide under the photo.
            var width = View.Bounds.Width;
            imgUserImage = new DWImageView(new CoreGraphics.CGRect(10, 10, 50, 50));
            lblActorName = new UILabel(new CoreGraphics.CGRect(70, 10, width - 80, 25));
            lblPlacedAt = new UILabel(new CoreGraphics.CGRect(70, 35, width - 80, 25));
            lblMessage = new DWLabel { Frame = new CoreGraphics.CGRect(10, 70, width - 20, 120), Lines = 0 };
            // The comment area starts with height 0 directly under the message box.
            linComments = new DWLinearLayout(new CoreGraphics.CGRect(10, 190, width - 20, 0), Orientation.vertical);
            View.AddSubviews(imgUserImage, lblActorName, lblPlacedAt, lblMessage, linComments);
        }

        internal override SFCItem CurrentItem
        {
            // Every assignment redraws the form right away.
            get { return currentItem; } set
            {
                currentItem = value;

                UpdateForm();
            }
        }

        internal override ReadOnlyCollection<SFCItem> CurrentCollection
        {
            get { return currentCollection; } set
            {
                this.currentCollection = value;
                UpdateForm();
            }
        }

        protected SFServiceProvider SalesforceServiceProvider
        {
            get
            {
                // Created once and kept; the access token is copied only at that moment.
                if(salesforceServiceProvider == null) {
                    salesforceServiceProvider = new SFServiceProvider();
                    salesforceServiceProvider.AccessToken = Variabeles.Instance().AccessToken;
                }
                return salesforceServiceProvider;
            }

        }

        /// <summary>
        /// A poster without an image switches the item's template to the no-image one before the
        /// form is drawn.
        /// </summary>
        protected override void UpdateForm()
        {
            // No image
            if (currentItem != null && !currentItem.CreatedBy.HasImage()) {
                var item = currentItem;
                item.template = "sfc_feed_item_template_no_image";

                currentItem = item;
            }

            InteralUpdateForm();
        }

        /// <summary>
        /// Does nothing without an item; otherwise fills the name, time, message and photo from it.
        /// </summary>
        private void InteralUpdateForm()
        {
            if (currentItem == null)
                return;
            
            // For fetching first and last name
            string[] nameParts = currentItem.CreatedBy.Name.Split(' ');
            // The name is split on spaces and only the first part is shown; for example, a
            // two-word name shows only its first word.
            lblActorName.Text = nameParts.SafeGetValueAtIndex(0);

            lblPlacedAt.Text = currentItem.PlacedAt.SafeDisplayValue();
            lblMessage.WithHtml(currentItem.RawMessage);
            imgUserImage.LoadForWidget(currentItem.CreatedBy.Photo.FullEmailPhotoUrl);
        }
    }
}
