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
            ApplyTheme();
            UpdateForm();
        }

        public override void ApplyTheme()
        {
        }

        /// <summary>
        /// Each assignment refreshes the form immediately.
        /// </summary>
        internal override SFCItem CurrentItem
        {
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

        /// <summary>
        /// Created on first use with the access token held at that moment.
        /// </summary>
        protected SFServiceProvider SalesforceServiceProvider
        {
            get
            {
                if(salesforceServiceProvider == null) {
                    salesforceServiceProvider = new SFServiceProvider();
                    salesforceServiceProvider.AccessToken = Variabeles.Instance().AccessToken;
                }
                return salesforceServiceProvider;
            }

        }

        protected override void UpdateForm()
        {
            // No image
            if (currentItem != null && !currentItem.actor.HasImage()) {
                var item = (SFCItem)currentItem;
                item.template = "sfc_feed_item_template_no_image";

                currentItem = item;
            }

            InteralUpdateForm();
        }

        private void InteralUpdateForm()
        {
            if (currentItem == null)
                return;
            
            // For fetching first and last name
            string[] nameParts = currentItem.actor.Name.Split(' ');
            lblActorName.Text = nameParts.SafeGetValueAtIndex(0);

            lblPlacedAt.Text = currentItem.PlacedAt.SafeDisplayValue();
            // The labels and image view must already be bound, or these lines throw.
            lblMessage.WithHtml(currentItem.RawMessage);
            imgUserImage.LoadForWidget(currentItem.actor.Photo.FullEmailPhotoUrl);
        }
    }
}
