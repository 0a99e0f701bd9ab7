/*
 * Shows an item's like count and lets the user like it. The View setter wires up the button with
 * tag 100 and keeps the label with tag 200, which it also exposes as ExtraView. Update destroys
 * any previous liker and creates one for the item's parent, subscribing to ItemLiked and
 * LikeCounterUpdated so that the label and LikeEventHandler follow it. A tap likes the item
 * through the liker; on the success callback it saves the persistent store and raises
 * LikeEventHandler.
 */
using System;

using CoreGraphics;

using Foundation;
using UIKit;

using Pelvedor.Data;
using Pelvedor.DataModel;

namespace Pelvedor.Controls.Likebar
{
	internal class LikeControl : ILikeBarControl
	{
		const float charWidth = 11f;
		UILabel likeAmountLabel;
		ILikeAndComment liker;
		UIView view;
		ApplicationItem applicationItem;
		bool isThemeable;
		UIViewController parentVC;
		
		public event EventHandler LikeEventHandler;
		
		public LikeControl(UIViewController parentViewController)
		{
			parentVC = parentViewController;
		}

		public UIView ExtraView
		{
			// Unlike the comment and share controls, which return null, this exposes the count
			// label.
			get { return likeAmountLabel; }
		}
		
		private void likeButton_TouchUpInside(object sender, EventArgs e)
		{
			// A tap before Update creates a liker for whatever applicationItem holds, with
			// do-nothing callbacks and no counter subscription.
			if (liker == null) {
				liker = LikeAndCommentFactory.CreateLikeAndComment();
				liker.InitWithApplicationItem (applicationItem, s2 => { }, o2 => { });
			}
			
			// Of the three callbacks, the first saves persisted objects and raises the event, the
			// second is ignored, and the third logs the request.
			liker.Like (sender2 => {
				
				// Without an app delegate instance the save is skipped, but LikeEventHandler is
				// still raised.
				if (AppDelegate.Instance != null) {
					ApplicationItemCoreDataWrapper coreDataWrapper = AppDelegate.Instance.PersistentStoreCoordinator;
					coreDataWrapper.SaveObjectsToPersist();
				}
				
				if (LikeEventHandler != null) {
					LikeEventHandler(this, null);
				}
			}, other => { }, request => {
				Logger.LogString("Request", request.ToString());
			});
		}
		
		public UIView View
		{
			get { return view; }
			set 
			{ 
				view = value;
				// Tag 100 must be a UIButton, or the subscription below throws on null.
				UIButton likeButton = view.ViewWithTag(100) as UIButton;
				likeButton.TouchUpInside += likeButton_TouchUpInside;
				
				likeAmountLabel = view.ViewWithTag(200) as UILabel;
			}
		}

		public ApplicationItem ApplicationItem
		{
			set 
			{
				applicationItem = value;
			}
		}
		
		public void Layout(CGPoint location)
		{
			CGRect frame = view.Frame;
			frame.X = location.X;
			frame.Y = location.Y;
			view.Frame = frame;
		}
		
		public bool IsThemeable
		{
			set { isThemeable = value; }
		}
		
		public CGPoint Location
		{
			set { view.Frame = new CGRect(value, view.Frame.Size); }
		}

		public CGSize Size
		{
			set { view.Frame = new CGRect(view.Frame.Location, value); }
		}
		
		private void LikeItem(object sender, EventArgs e)
		{
		}
		
		public UIViewController ParentViewController
		{
			set 
			{
				parentVC = value;
			}
		}

		// Update to display the correct number of likes
		public void Update (CMSListContent item)
		{
			// Any previous liker is destroyed before one is made for the new item.
			if (liker != null)
				liker.Destroy ();

			applicationItem = item.ParentCMSItem;
			liker = LikeAndCommentFactory.CreateLikeAndComment ();
			liker.InitWithApplicationItem (applicationItem, sender => { }, other => { });
			liker.ItemLiked += liker_ItemLiked;
			liker.LikeCounterUpdated += liker_LikeCounterUpdated;
		}

		/// <summary>
		/// Forwards the liker's sender, whereas the tap path passes this as the sender.
		/// </summary>
		void liker_ItemLiked (object sender2, bool success)
		{
			if (LikeEventHandler != null)
				LikeEventHandler (sender2, null);
		}

		void liker_LikeCounterUpdated (ILikeAndComment s, int count)
		{
			// Writes the count as its decimal string, for example 7 as "7".
			likeAmountLabel.Text = count.ToString ();
		}
		
		void UpdateLikeAmount (ILikeAndComment sender, int count)
		{
			likeAmountLabel.Text = count.ToString();
		}
	}
}
