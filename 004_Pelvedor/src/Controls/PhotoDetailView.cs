using System;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor.Controls
{
    //Builds the left sided detail window. Displaying the AppItemdata.
    internal class PhotoDetailView : UIScrollView
    {
        /// <summary>
        /// Collapsible detail panel for a photo item, with labels for title, participant, date and
        /// description.
        /// </summary>
        public UIViewController parentVC { get { return _parentVC; } private set { _parentVC = value; } }
        public ApplicationItem childItem { get { return _childItem; } private set { _childItem = value; } }
        public UILabel TitelLabel { get { return _titelLabel; } private set { _titelLabel = value; } }
        public UILabel DeelnemerLabel { get { return _deelnemerLabel; } private set { _deelnemerLabel = value; } }
        public UILabel DatumLabel { get { return _datumLabel; } private set { _datumLabel = value; } }
        public UILabel DescriptionLabel { get { return _descriptionLabel; } private set { _descriptionLabel = value; } }
        public UIImageView shadowBorderOne { get { return _shadowBorderOne; } private set { _shadowBorderOne = value; } }
        public UIImageView shadowBorderTwo { get { return _shadowBorderTwo; } private set { _shadowBorderTwo = value; } }
        public bool Collapsed
        {
            get { return _collapsed; }
            set
            {
                // Store the state before the button and labels change, because LayoutSubviews
                // below reads Collapsed to choose its layout.
                this._collapsed = value;
                this.upDownButton.Collapsed = value;
  
                this.TitelLabel.Hidden = value;
                this.DeelnemerLabel.Hidden = value;
                this.DatumLabel.Hidden = value;
                this.DescriptionLabel.Hidden = value;
                this.backgroundView.Hidden = value;
                this.shadowBorderOne.Hidden = value;
                this.shadowBorderTwo.Hidden = value;
                // Layout is forced at once so the panel resizes in the same step as the toggle.
                LayoutSubviews();
            }
        }

        private static readonly UIImage placeholderUp = UIImage.FromBundle(DWConstants.PhotoList_Detail_Up);
        private static readonly UIImage placeholderDown = UIImage.FromBundle(DWConstants.PhotoList_Detail_Down);
        private static readonly UIImage placeholderShadow = UIImage.FromBundle(DWConstants.PhotoList_Detail_Shadow);

        private const int PADDING = 15;
        private const int BOTTOMPADDING = 8;

        private GlowButton upDownButton;
        private CMSListContent activeItem;

        private UIViewController _parentVC;
        private ApplicationItem _childItem;
        private UILabel _titelLabel;
        private UILabel _deelnemerLabel;
        private UILabel _datumLabel;
        private UILabel _descriptionLabel;
        private UIImageView _shadowBorderOne;
        private UIImageView _shadowBorderTwo;
        private UIView backgroundView;
        private bool _collapsed;
        
        public PhotoDetailView(UIViewController parentVC, ApplicationItem childItem) : base()
        {
            //constructor
            this.parentVC = parentVC;
            this.childItem = childItem;
            this.Setup();
        }

        /// <summary>
        /// The detail of a photo by its image's address, over the screen in front.
        /// </summary>
        public PhotoDetailView(string imageUrl) : base()
        {
            this.childItem = new ApplicationItem { Image = imageUrl };
            this.Setup();
        }

        //setsup the view.
        private void Setup()
        {
            //setup the detail box
            this.backgroundView = new UIView();
            this.backgroundView.BackgroundColor = UIColor.White; //setbackground color
            this.AddSubview(this.backgroundView); //add it to subview so we made children of the detailview. YOu can see the heirarchy this was we build our screen.

            //setup the controls itself (TextView, Labels)
            SetupControls();
        }

        //setsUpControlsOfDetailView
        private void SetupControls ()
		{
			this.shadowBorderOne = new UIImageView (placeholderShadow);
			this.AddSubview (this.shadowBorderOne);

            //collapse/maximize button
            this.upDownButton = new GlowButton(placeholderUp, this);
            this.upDownButton.SetBackgroundImage(placeholderUp, UIControlState.Normal);
            this.upDownButton.SetBackgroundImage(placeholderDown, UIControlState.Selected);
            this.upDownButton.TouchUpInside += MinOrMaximize;
            // The initial button state depends on the OS version: before iOS 8 it starts as
            // collapsed.
            this.upDownButton.Collapsed = !UIDevice.CurrentDevice.CheckSystemVersion(8, 0); 
			this.AddSubview (this.upDownButton);

            //Setup the labesl controls titel
			this.TitelLabel = new UILabel();
			this.TitelLabel.LineBreakMode = UILineBreakMode.WordWrap;
			this.TitelLabel.Lines = 3;
			this.TitelLabel.TextColor = DWApp.AppTheme.FontColorLight;
			this.DeelnemerLabel = new UILabel ();
			this.DeelnemerLabel.TextColor = UIColor.LightGray;
			this.DatumLabel = new UILabel ();
			this.DescriptionLabel = new UILabel ();
			this.DescriptionLabel.LineBreakMode = UILineBreakMode.WordWrap;
			this.DescriptionLabel.Lines = 0;
			
			this.shadowBorderTwo = new UIImageView (placeholderShadow);
			this.AddSubview (this.shadowBorderTwo);
        }

        //what to do if the minimize/maximize button is touched.
        public void MinOrMaximize(object sender, EventArgs evntargs)
        {
            this.Collapsed = !this.Collapsed;
        }
		
		//the update methode that is called when a WS send a new result that has to be shown as long the selected cell is stil selected.
		public void Update(CMSListContent content = null) 
		{
			if (content == null) {
				CMSListContent current = this.activeItem;
				this.activeItem = null;
				this.ShowDetail (current, true);
			}
			else
			{
				this.ShowDetail (content, true);
			}

		}
		
		//show the detailbox
		public void ShowDetail (CMSListContent newContent, bool animated = false)
		{
            // The context is written before the duplicate check, so reselecting the same item
            // still refreshes it.
            childItem.Context["fotoboek"] = newContent.Attributes;
			// Returning early for an item already shown avoids rebuilding the labels on repeated
			// calls.
			if (this.activeItem != null && this.activeItem.Equals (newContent)) {
				return;
			}
			this.activeItem = newContent;
			float animationDuration = 0.25f;

			// Remove all content subviews
			foreach (UIView currentSubView in this.Subviews) {
				if ((currentSubView.Equals (this.TitelLabel)) || 
						(currentSubView.Equals (this.DeelnemerLabel)) || 
						(currentSubView.Equals (this.DatumLabel)) || 
						(currentSubView.Equals (this.DescriptionLabel))) {
					currentSubView.RemoveFromSuperview ();
				}
			}

            //set the Datalabel of the sleceted cell with given content. When it is empty just return nothign
            String titelText = newContent.GetAttribute(PhotoPickerController.TITELTAG);
            // With no title the method stops with the labels detached; this is how RemoveDetail
            // clears the panel by passing empty content.
            if (string.IsNullOrEmpty(titelText))
            {
                return;
            }
			this.TitelLabel.Text = titelText;

            //set the other labels.
            String deelnemerText = newContent.GetAttribute(PhotoPickerController.DEELTAG);
			this.DeelnemerLabel.Text = deelnemerText;

            //again date is a different thing
			NSDate datumDate = (NSDate)newContent.GetAttribute(PhotoPickerController.DATUMTAG);
			NSDateFormatter df = new NSDateFormatter ();
			// A day, full month name and year, e.g. "3 March 2015", written in the formatter's
			// default locale.
			df.DateFormat = "d MMMM yyyy";
			string datumString = datumDate == null ? "" : df.ToString (datumDate);
			this.DatumLabel.Text = datumString;

            //reset the Description boolean and add all the AppItemdata to the detailitem. As long the this.activeItem is stil set
            //we get the updates here.
			String descriptionText = newContent.GetAttribute(PhotoPickerController.OMSCHRIJTAG);
			// An empty description is hidden instead of left as a blank line; LayoutSubviews still
			// keeps its slot.
			if (string.IsNullOrEmpty(descriptionText)) {
				this.DescriptionLabel.Hidden = true;
			} else {
				this.DescriptionLabel.Text = descriptionText;
				this.DescriptionLabel.Hidden = false;
			}

            //add the label to the active detailview
			this.AddSubview (this.TitelLabel);

            //again a UIFont.
			this.TitelLabel.Font = UIFont.BoldSystemFontOfSize (18);
			this.AddSubview (this.DeelnemerLabel);
			this.AddSubview (this.DatumLabel);
			this.AddSubview (this.DescriptionLabel);

			// Duration zero lays out at once; otherwise the labels cross-dissolve over 0.25 s.
			UIView.Animate ((animated ? animationDuration : 0.0f), 0, 
			                UIViewAnimationOptions.TransitionCrossDissolve, () =>
			                {   
                                
                                this.LayoutSubviews();
			                }, null);
		}

        public void RemoveDetail (bool animated = false)
        {
            //remove the detail so no action when replacing the cell.
            this.activeItem = null;

            //nothing is needed just return the this.ShowDetail with an empty {} gets detailview to back scrolling.
            this.ShowDetail(new CMSListContent(), animated);
        }
        
        //Postions evrything within the layer view.
        public override void LayoutSubviews ()
        {
			float width = (float)Frame.Width;
			if (!Collapsed) {
				// The button is centred on the right edge: x = width - half the image width.
				this.upDownButton.Frame = new CGRect (width - placeholderUp.Size.Width / 2, 30,
				                                      placeholderDown.Size.Width, placeholderDown.Size.Height);
				
				this.shadowBorderOne.Frame = new CGRect (-10, 0, placeholderShadow.Size.Width, 
				                                         placeholderShadow.Size.Height);
				
                // Labels stack downward from below the button, each followed by BOTTOMPADDING (8).
                // With labels 20, 16, 16 and 40 high, top = upHeight/2 + 10 + 124.
                nfloat top = placeholderUp.Size.Height / 2 + 10;
				this.TitelLabel.Frame = new CGRect (PADDING, top, width - PADDING * 2, 0);
				this.TitelLabel.SizeToFit ();
				
				top += this.TitelLabel.Frame.Height + BOTTOMPADDING;
				
				this.DeelnemerLabel.Frame = new CGRect (PADDING, top, width - PADDING * 2, 0);
				this.DeelnemerLabel.SizeToFit ();
				top += this.DeelnemerLabel.Frame.Height + BOTTOMPADDING;
				this.DatumLabel.Frame = new CGRect (PADDING, top, width - PADDING * 2, 0);
				this.DatumLabel.SizeToFit ();
				top += this.DatumLabel.Frame.Height + BOTTOMPADDING;
				this.DescriptionLabel.Frame = new CGRect (PADDING, top, width - PADDING * 2, 0);
				this.DescriptionLabel.SizeToFit ();
				top += this.DescriptionLabel.Frame.Height + BOTTOMPADDING;
				
				// A final PADDING of 15 is added, then top sets both the background height and the
				// scrollable content height.
				top += PADDING;
				
				this.shadowBorderTwo.Frame = new CGRect (-10, top, width + 20, 
				                                         placeholderShadow.Size.Height);
				
				this.backgroundView.Frame = new CGRect (0, 0, width, top);
				this.ContentSize = new CGSize (width, top);
			} else {
				this.upDownButton.Frame = new CGRect (width - placeholderUp.Size.Width / 2, 0,
				                                      placeholderDown.Size.Width, placeholderDown.Size.Height);
				// Collapsed hides every subview but the button; expanding does not unhide them
				// here, the Collapsed setter does.
				foreach (UIView currentSubView in this.Subviews) {
					if (!currentSubView.Equals (this.upDownButton)) {
						currentSubView.Hidden = true;
					}
				}
			}
        }

    }
}
