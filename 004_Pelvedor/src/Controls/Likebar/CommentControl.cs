/*
 * Shows an item's comment count and starts commenting on it. The View setter finds the button with
 * tag 100 and the label with tag 200 in the supplied view and wires up the button. Update creates
 * a fresh liker for the item's parent, and the liker reports back through DoComment, WantCancel
 * and CommentCounterUpdated, each of which writes to the label. A tap asks the liker to Request a
 * comment and supplies a default handler that raises CommentEventHandler.
 */
using System;

using CoreGraphics;

using Foundation;
using UIKit;

using Pelvedor.DataModel;

namespace Pelvedor.Controls.Likebar
{
	internal partial class CommentControl : ILikeBarControl, ISupportsApplicationItem
	{
		private UIButton commentButton;
		private UILabel commentLabel;
		/// <summary>
		/// Created lazily by a tap and replaced on every Update.
		/// </summary>
		private ILikeAndComment liker;
		private UIView view;
		private bool isThemeable;
		private UIViewController parentVC;
		private ApplicationItem applicationItem;

		public event EventHandler CommentEventHandler;

		public CommentControl(UIViewController parentViewController)
		{
			parentVC = parentViewController;
		}

		private void commentButton_TouchUpInside(object sender, EventArgs e)
		{
			// A tap before any Update creates a liker that InitWithApplicationItem has not been
			// called on.
			if (liker == null)
				liker = LikeAndCommentFactory.CreateLikeAndComment();
			
			// The third callback, the default handler, raises CommentEventHandler with this as
			// sender and null args.
			liker.Request(DoComment, WantCancel, () => DefaultCommentHandler(sender, e));
		}

		void DefaultCommentHandler(object sender, EventArgs e)
		{
			if (CommentEventHandler != null)
			{
				CommentEventHandler(this, null);
			}
		}

		public UIView View
		{
			get { return view; }
			set 
			{ 
				view = value;

				// Tag 100 must be a UIButton; otherwise the `as` cast yields null and the
				// subscription throws.
				commentButton = view.ViewWithTag(100) as UIButton;
				commentButton.TouchUpInside += commentButton_TouchUpInside;
				
				// This is null if tag 200 is not a UILabel; DoComment and WantCancel check for
				// that.
				commentLabel = view.ViewWithTag(200) as UILabel;
			}
		}
		
		/// <summary>
		/// Moves the view's origin and keeps its size, with the same effect as the Location setter.
		/// </summary>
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
		
		public UIView ExtraView
		{
			get { return null; }
		}

		public CGPoint Location
		{
			set { view.Frame = new CGRect(value, view.Frame.Size); }
		}

		public CGSize Size
		{
			set { view.Frame = new CGRect(view.Frame.Location, value); }
		}
		
		public UIViewController ParentViewController
		{
			set { parentVC = value; }
		}

		public ApplicationItem ApplicationItem
		{
			set { applicationItem = value; }
		}
		
		public void Update (CMSListContent item)
		{
			liker = null;
			// The item's ParentCMSItem becomes the application item the new liker is initialised
			// with.
			applicationItem = item.ParentCMSItem;
			liker = LikeAndCommentFactory.CreateLikeAndComment();
			liker.InitWithApplicationItem(applicationItem, DoComment, WantCancel);
			liker.CommentCounterUpdated += liker_CommentCounterUpdated;
		}

		void liker_CommentCounterUpdated (ILikeAndComment sender, int count)
		{
			// The count is shown as its decimal string, so 12 becomes "12".
			commentLabel.Text = count.ToString();
		}

		/// <summary>
		/// The item can be commented on: the label shows its number of comments.
		/// </summary>
		void DoComment(object sender)
		{
			// The count arrives through the liker's callback and replaces whatever the label held.
			liker.CommentCount(count => {
				if (commentLabel != null)
					commentLabel.Text = count.ToString();
			});
		}

		/// <summary>
		/// The item cannot be commented on here (no sign-in or no backend): the label shows no count.
		/// </summary>
		void WantCancel(object sender)
		{
			if (commentLabel != null)
				commentLabel.Text = "-";
		}
}
}
