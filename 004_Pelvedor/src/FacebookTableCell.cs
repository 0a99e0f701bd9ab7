/*
 * Shows one wall message in a table cell, either as a list row or, with IsCommentViewHeaderCell
 * set, as the header of a comments screen. Setting Data stores the message and runs InitWithSize.
 * The header branch builds a 110-point layout from a LayoutTemplate; the row branch makes its
 * views once, clears them on reuse and stacks those the message needs in rootElement.
 * addFrameLayout puts each view under the lowest visible bottom found by addFrameHeight,
 * addFrameWidth/Top/Left adjust it, and SetForCurrentPlatform sizes the cell to the result. Taps
 * reach the owner through OnReagerenClick and, via LinkClick, OpenUrlAction.
 */
using System;
using System.Drawing;
using CoreGraphics;
using UIKit;
using Foundation;
using Pelvedor.API;
using Pelvedor.Controls;
using FacebookModel;



namespace Pelvedor
{
	[Preserve(AllMembers=true)]
	partial class FacebookTableCell: UITableViewCell, ICanUnwireEvents, IStyleable
	{
		string Reageren;
		public DWImageView picture;
		public DWImageView pictureLarge;
		public DWTextView txtMessage;
		public UILabel whenLabel;
		public UILabel pictureLabel;
		public UILabel pictureCaptionLabel;
		public UILabel commentsButton;
		UIImageView likeImageView;
		UIImageView commentsImageView;
		UILabel aantalLikesLabel;
		UILabel aantalCommentsLabel;
		UIView pictureContainer;
		WallMessage _message;
		/// <summary>
		/// Read by InitWithSize on each Data set, so it must be set before Data is assigned.
		/// </summary>
		public bool IsCommentViewHeaderCell;
		LayoutTemplate template;

		/// <summary>
		/// Called with this cell and the message shown at the moment the comments label is tapped.
		/// </summary>
		public Action<FacebookTableCell, WallMessage> OnReagerenClick;
		public Action<string, WallMessage> OpenUrlAction;

		public void InitWithSize()
		{

			if (IsCommentViewHeaderCell) {
				template = new LayoutTemplate ();
				var bounds = Bounds;
				bounds.Height = 110;
				bounds.X = 0;
				var space = 7;

				var root = template.FrameLayout (bounds, wrapContent: false);
				var mainLayout = root.FrameLayout (width: "100%", wrapContent: false);
				picture = mainLayout.Image (width: 65, height: 65);
				
				// The text column is the cell's width less the picture's width and 7, so a
				// 320-point cell with a 65-point picture gives 248.
				var picText = mainLayout.FrameLayout (width: bounds.Width - picture.Width - space, wrapContent: false);
				pictureLabel = picText.Text (width: "100%");
				
				whenLabel = picText.Text (width: "100%", font: UIFont.SystemFontOfSize (10));
				whenLabel.TextColor = Colors.FacebookDate;
				
				txtMessage = picText.TextView (width: "100%");
				// Negative content insets pull the text closer to the text view's edges.
				txtMessage.ContentInset = new UIEdgeInsets (-5, -6, -8, -9);


				txtMessage.ScrollEnabled = false;
				txtMessage.Editable = false;
				
				var space2 = (picText.Height - 16) / 2;
				picText.AddSubview (whenLabel);
				
				// The second argument of addFrameLayout is the height and the third the width. The
				// view goes into rootElement, under what it already holds.
				addFrameLayout (txtMessage, 100, picText.Height - 18 - space2);
				
				
				
			} else {
				makeRowViews ();
				// A cell made without a message, as the constructor makes it, only gets its views;
				// nothing is laid out.
				if (_message == null)
					return;
				txtMessage.SelectedRange = new NSRange (0, 0);
				
				// A reused cell still holds the previous message's pictures and visibility. Every
				// optional part therefore starts hidden or empty and is turned back on below only
				// when this message needs it.
				pictureContainer.Hidden = true;
				pictureLarge.Hidden = true;
				pictureLarge.Image = null;
				picture.Image = null;
				commentsButton.Hidden = true;
			
				// With no link, or a link to Facebook itself, the post's own text shows: its story
				// when it has one and no message, otherwise its message. getSharedLink has already
				// stripped the scheme and any redirect before the check. An outside link shows the
				// story with line breaks removed.
				if (_message.link == null || getSharedLink (_message.link).IndexOf ("www.facebook.com") == 0) {
					if (_message.story != null && _message.message == null) {
						txtMessage.AttributedText = GenericFacebookFormatter.CreateAttributedString (UIKit.UIApplication.SharedApplication.KeyWindow, _message.story, false, Colors.BaseListText.UIColor,true);
					} else {
						txtMessage.AttributedText = GenericFacebookFormatter.CreateAttributedString (UIKit.UIApplication.SharedApplication.KeyWindow, _message.message, false, Colors.BaseListText.UIColor,true);
					}
				} else {
					var defaultText = _message.story ?? "";
					defaultText = defaultText.Replace ("\n", string.Empty);
					txtMessage.AttributedText = GenericFacebookFormatter.CreateAttributedString (UIKit.UIApplication.SharedApplication.KeyWindow, defaultText, false, Colors.BaseListText.UIColor,true);
				}
				
				likeImageView.Hidden = true;
				commentsImageView.Hidden = true;
				aantalLikesLabel.Hidden = true;
				aantalCommentsLabel.Hidden = true;
				
				
				
				
				
				whenLabel.Alpha = 0.5f;
				pictureLabel.Lines = 2;
				
				// topMargin is 10, so each part placed with it lands 10 points lower.
				var space = topMargin;
				
				
				var picText = rootElement.FrameLayout (width: Bounds.Width - 20, wrapContent: false);
				picture.Top = 10;
				
				pictureLabel.Text = _message.name;
				whenLabel.Text = _message.created_time;
				
				var hasPicture = false;
				var hasMessage = false;
				
				// This text only decides hasMessage, that is, whether txtMessage gets a place in
				// the layout; the text shown was set above. Facebook or missing links use the
				// shared name, falling back to the message. Other links use the decoded
				// description, and null becomes "".
				string text = ((getSharedLink (_message.link).IndexOf ("www.facebook.com") == 0 || _message.link == null) ? getSharedName (_message) : GenericFacebookFormatter.HTMLDecode (_message.description)) ?? "";
				text = text.Replace ("\n", string.Empty);
				if (!string.IsNullOrEmpty (text.Trim())) {
					hasMessage = true;
					txtMessage.ContentInset = new UIEdgeInsets (-6, -6, -12, -9);


					{
						UIView tmpFrame2;
						// Placed under the content so far, as wide as the row less 10, and moved
						// 10 down.
						tmpFrame2 = addFrameLayout (txtMessage);
						addFrameWidth (tmpFrame2, -space);
						addFrameTop (tmpFrame2, space);
						
					}
				}
				
				
				if (_message.picture != null) {
					pictureContainer.Hidden = false;
					UIView tmpFrame6;
					tmpFrame6 = addFrameLayout (pictureContainer);
					
					// A video replaces the name and time labels with the video's name and
					// description, each 10 narrower than the row. A plain picture instead narrows
					// its container by 10 and moves it 10 down.
					if (_message.video_buildin_name != null) {
						pictureLarge.Hidden = false;
						pictureLabel.Text = GenericFacebookFormatter.HTMLDecode (_message.video_buildin_name ?? "");
						whenLabel.Text = _message.video_buildin_description ?? "";
						addFrameWidth (pictureLabel, -10);
						addFrameWidth (whenLabel, -10);
					} else {
						
						pictureLarge.Hidden = false;
						
						addFrameWidth (tmpFrame6, -10);
						addFrameTop (tmpFrame6, space);
					}
					
					
					hasPicture = true;
				}
					
				
				// With neither text nor picture, only the time stays: it is narrowed to the row
				// width less 90, and the name label leaves the layout. Otherwise both labels are
				// stacked under the content at that width.
				if (!hasMessage && !hasPicture) {
					
					addFrameWidth (whenLabel, -90);
					
					pictureLabel.RemoveFromSuperview ();
					
					
				} else {
					{
						UIView tmpFrame5;
						tmpFrame5 = addFrameLayout (whenLabel);
						addFrameWidth (tmpFrame5, -90);
						
						
						
					}
					{
						UIView tmpFrame2;
						tmpFrame2 = addFrameLayout (pictureLabel);
						addFrameWidth (tmpFrame2, -90);
					}
				}
				// The column height is the layout's height less 20, or less 10 without a link.
				// With content reaching 80, that is 60 with a link and 70 without.
				if (_message.link == null) {
					picText.Height = addFrameHeight (rootElement) - 20 + 10;
				} else {
					picText.Height = addFrameHeight (rootElement) - 20;
				}
				
				
				
				// A redirect post shows only dimmed "View on Facebook" text in a 40-point column.
				// The else branch restores the visibility and alpha that a reused redirect cell
				// may have changed.
				if (_message.RenderType == "facebook_redirect") {
					picText.Height = 40;
					pictureLabel.Text = "View on Facebook";
					txtMessage.AttributedText = GenericFacebookFormatter.CreateAttributedString (UIKit.UIApplication.SharedApplication.KeyWindow, pictureLabel.Text, false, Colors.BaseListText.UIColor, true);
					whenLabel.Hidden = true;
					pictureLabel.Hidden = true;
					picture.Hidden = true;
					txtMessage.Alpha = 0.5f;
					
				} else {
					txtMessage.Alpha = 1;
					whenLabel.Hidden = false;
					pictureLabel.Hidden = false;
					picture.Hidden = false;
					txtMessage.Alpha = 1;
				}
				
				
				
				
				// The likes and comments bar appears for a column taller than 90 or a post with a
				// picture. Each part is placed under the content at 35 high and 85 wide, then
				// shifted: the like count 46 right and 13 down, the comments icon 68 right, and
				// the comments count 105 right and 13 down.
				if (picText.Height > 90 || _message.picture != null) {
					commentsButton.Hidden = false;
		
					
					UIView tmpFrame2;
					tmpFrame2 = addFrameLayout (likeImageView, 35, 85);
					tmpFrame2.Hidden = false;
					{
						UIView tmpFrame3;
						tmpFrame3 = addFrameLayout (aantalLikesLabel, 35, 85);
						tmpFrame3.Hidden = false;
						addFrameLeft (tmpFrame3, 46);
						addFrameTop (tmpFrame3, 13);
						
					}
					{
						UIView tmpFrame4;
						tmpFrame4 = addFrameLayout (commentsImageView, 35, 85);
						tmpFrame4.Hidden = false;
						addFrameLeft (tmpFrame4, 68);
					}
					{
						UIView tmpFrame5;
						tmpFrame5 = addFrameLayout (aantalCommentsLabel, 35, 85);
						tmpFrame5.Hidden = false;
						addFrameLeft (tmpFrame5, 105);
						addFrameTop (tmpFrame5, 13);
					}

					
					aantalLikesLabel.Text = _message.LikesCountFormattedString;
					aantalCommentsLabel.Text = _message.CommentsCountFormattedString;
					
					
					picText.Height += 10;
				}
				
				
				// Runs after every part is placed, so the cell's height covers them all.
				SetForCurrentPlatform ();
				
				// Without a link, the picture and the column move 10 down. With a link,
				// addFrameTop's default change of zero leaves the column in place.
				if (_message.link == null) {
					addFrameTop (picture, 10);
					addFrameTop (picText, 10);
				} else {
					addFrameTop(picText);
				}
			}
			
		}

		/// <summary>
		/// Setting Data rebuilds the whole layout immediately.
		/// </summary>
		public WallMessage Data {
			set {
				_message = value;
				InitWithSize ();

			}
		}
		#region Constructors

		public FacebookTableCell ()
		{
		}

		public LayoutTemplate Template {
			get {
				return template;
			}
		}

		public FacebookTableCell (UITableViewCellStyle cellStyle, string reuseidentifier)
			: base(cellStyle, reuseidentifier)
		{
			if (IsCommentViewHeaderCell) {

				boven = true;
				midden = true;
				onder = true;
				MakeCommentsLikeView ();
			} else {
				// _message is still null here, so InitWithSize only makes the row views; the
				// layout comes when Data is set.
				template = new LayoutTemplate ();

				SelectionStyle = UITableViewCellSelectionStyle.None;
				InitWithSize ();
			}
		}

		public void SetStyle(Style style) {
			// The two Facebook cell styles get a numbered constraint and keep their own look. Any
			// other style only sets the background colour.
			if (style.Id == "HeaderFacebookCell") {
				this.AddConstraint("22");
				return;
			}
			if (style.Id == "FacebookCell") {
				this.AddConstraint("23");
				return;
			}
			
			SetDefaultStyle (style, this);
		}
		#endregion

		void MakeCommentsLikeView ()
		{
			// Needs _message with a non-null message text, whose line breaks are removed. The
			// parts sit 5, 22 and 37 points from the column top (childPadding 5 added to 0, 17 and
			// 32). A picture fixes the column at 100 and the text at 15.
			var bounds = Bounds;
			this.Frame = bounds;
			bounds.Height = MainView.SCREEN_SHORT - 44 * 2;
			bounds.X = 0;
			var space = 7;
			var childPadding = 5;
			var root = template.FrameLayout (bounds, wrapContent: false);
			var mainLayout = root.FrameLayout (wrapContent: false, width: "100%");
			picture = mainLayout.Image (width: 65, height: 65, left: childPadding);
			
			var picText = mainLayout.FrameLayout (width: bounds.Width - picture.Width - space, wrapContent: false);
			pictureLabel = picText.Text (width: "100%", top: childPadding, left: childPadding, height: 17);
			pictureLabel.Font = UIFont.BoldSystemFontOfSize (14);
			whenLabel = picText.Text (width: "100%", font: UIFont.SystemFontOfSize (10), top: 17 + childPadding);
			whenLabel.TextColor = Colors.FacebookDate;
			whenLabel.Text = _message.CreatedTimeFormatted;
			txtMessage = picText.TextView (width: "100%", top: 32 + childPadding, left: childPadding);
			txtMessage.ScrollEnabled = false;
			txtMessage.Editable = false;
			txtMessage.AttributedText = GenericFacebookFormatter.CreateAttributedString (UIKit.UIApplication.SharedApplication.KeyWindow, _message.message.Replace ("\n", string.Empty), false, Colors.BaseListText.UIColor);
			txtMessage.ContentInset = new UIEdgeInsets (-5, -6, -8, -9);
			if (_message.picture != null) {
				picText.Height = 100;
				txtMessage.Height = 15;
			}
			
		}
		
		public void CommentTheShizzle ()
		{
			// This local picture shadows the field, which is reached as this.picture further down.
			// The method needs the views from makeRowViews, since pictureContainer and
			// pictureCaptionLabel are made only there.
			bool picture = false;
			pictureContainer.Hidden = true;
			if (_message.picture != null) {
				pictureContainer.Hidden = false;
				whenLabel.Text = _message.video_buildin_description;
				pictureCaptionLabel.Text = _message.video_buildin_name;
				picture = true;
			}
			txtMessage.Text = _message.message;
			// A comment with no text but a picture gets a fixed line instead, the video one when
			// the post has a video name.
			if (String.IsNullOrEmpty (txtMessage.Text) && picture) {
				txtMessage.Text = "Reageerde op een foto";
				if (_message.video_buildin_name != null) {
					txtMessage.Text = "Reageerde op een video";
				}
			}
			pictureLabel.Text = _message.name;
			
			var root = template.FrameLayout (Bounds, wrapContent: false);
			var mainLayout = root.FrameLayout (width: "100%");
			this.picture = mainLayout.Image (width: 65, height: 65);
			
			var picText = mainLayout.FrameLayout (width: Bounds.Width - 70);
			pictureLabel = picText.Text (width: "100%", font: UIFont.BoldSystemFontOfSize (12));
			whenLabel = picText.Text (width: "100%");
			txtMessage = picText.TextView (width: "100%", top: 20);
			txtMessage.ScrollEnabled = false;
			txtMessage.Editable = false;
			
			root.Frame = Bounds;
			LayoutIfNeeded ();
		}

		public void LinkClick ()
		{
			LinkClick (null, null);
		}
		
		public void LinkClick (object sender, EventArgs e)
		{
			// Without a message, nothing opens.
			if (_message == null)
				return;
			
			var link = new NSUrl (_message.link).AbsoluteString;
			// A link wrapped in a sign-in address carries its target between "url=" and "&hl=".
			// That part is URL-decoded and used instead, so "...url=a%2Fb&hl=x" gives "a/b".
			if (_message.link.IndexOf ("https://www.google.com.signin") != -1) {
				var firstIndex = _message.link.IndexOf ("url=");
				var lastIndex = _message.link.IndexOf ("&hl=");
				var rawLink = _message.link.Substring (firstIndex + 4, lastIndex - (firstIndex + 4));
				rawLink = System.Net.WebUtility.UrlDecode (rawLink);
				link = new NSUrl (rawLink).AbsoluteString;
			}
			
			// For the two YouTube render types, the player address from the "youtubeplayerurl"
			// language key is opened instead. It carries the accent and text colours as hex, plus
			// the video id: the object link's query after its first "=", cut at the first "&", so
			// "v=abc&t=5" gives "abc".
			var builtInPlayer = _message.RenderType == "youtube" || _message.RenderType == "youtube_correct_aspect";
			if (builtInPlayer) {
				var url = NSUrl.FromString (_message.object_link);
				var id = url.Query.Substring (url.Query.IndexOf ("=") + 1);
				id = id.Split ('&') [0];
				OpenUrlAction?.Invoke (String.Format ("{0}?vq=720&line_color={1}&text_color={2}&video_id={3}", WidgetHost.ReturnValueForLanguageKey ("youtubeplayerurl"), Colors.AccentColor.UIColor.ToHexString (), Colors.BaseListText.UIColor.ToHexString (), id), _message);
				return;
				
			}
			
			OpenUrlAction?.Invoke (link, _message);
			
		}
		
		public void BindData (WallMessage item, bool measure)
		{
			_message = item;
			CommentTheShizzle ();
		}

		public void DoUnwireEvents ()
		{
		}


		/// <summary>
		/// A row of a list, made as the list makes its cells (style and reuse identifier).
		/// </summary>
		public FacebookTableCell (UITableViewCellStyle cellStyle, NSString reuseidentifier)
			: this (cellStyle, (string)reuseidentifier)
		{
		}

		// Whether the cell has a rounded top, middle or bottom (a header cell has all three).
		bool boven;
		bool midden;
		bool onder;

		/// <summary>
		/// The space above the parts of a row.
		/// </summary>
		const int topMargin = 10;

		DWFrameLayout root;

		/// <summary>
		/// The layout of the row (the template's root), in the cell's content view.
		/// </summary>
		DWFrameLayout rootElement {
			get {
				if (root == null) {
					// Created on first use at the cell's current width with zero height, and added
					// to the content view. SetForCurrentPlatform sets its height later.
					root = template.FrameLayout (new CGRect (0, 0, Bounds.Width, 0), wrapContent: false);
					ContentView.AddSubview (root);
				}
				return root;
			}
		}

		/// <summary>
		/// Puts the view in the row's layout under what is there (height and width as given, else
		/// its own) and gives back the view, to be moved on with addFrameWidth/Top/Left.
		/// </summary>
		UIView addFrameLayout (UIView view, nfloat? height = null, nfloat? width = null)
		{
			// The rectangle is built anew each time, so a view placed again moves to the current
			// bottom; a width or height passed in wins over the view's own. For a layout whose
			// visible views end at 60, a label with an empty frame gets (0, 60, row width, 20). A
			// view already in the layout is moved, not added twice.
			var top = addFrameHeight (rootElement);
			view.Frame = new CGRect (0, top, width ?? (view.Frame.Width > 0 ? view.Frame.Width : rootElement.Bounds.Width), height ?? (view.Frame.Height > 0 ? view.Frame.Height : 20));
			if (view.Superview != rootElement)
				rootElement.AddSubview (view);
			return view;
		}

		/// <summary>
		/// The view gets the row's width plus the change (a negative change leaves room).
		/// </summary>
		void addFrameWidth (UIView view, nfloat change)
		{
			// The width is set from the row, not changed from the view's own: a 300-point row and
			// -90 give 210.
			view.Frame = new CGRect (view.Frame.X, view.Frame.Y, rootElement.Bounds.Width + change, view.Frame.Height);
		}

		void addFrameTop (UIView view, nfloat change = default(nfloat))
		{
			view.Frame = new CGRect (view.Frame.X, view.Frame.Y + change, view.Frame.Width, view.Frame.Height);
		}

		void addFrameLeft (UIView view, nfloat change)
		{
			view.Frame = new CGRect (view.Frame.X + change, view.Frame.Y, view.Frame.Width, view.Frame.Height);
		}

		/// <summary>
		/// The height the views in the layout take (the lowest bottom of its shown views).
		/// </summary>
		nfloat addFrameHeight (UIView layout)
		{
			// Only direct, visible subviews count. An empty layout, or one whose views are all
			// hidden, gives 0, so the first view placed sits at the top.
			nfloat bottom = 0;
			foreach (var view in layout.Subviews) {
				if (!view.Hidden && view.Frame.Bottom > bottom)
					bottom = view.Frame.Bottom;
			}
			return bottom;
		}

		/// <summary>
		/// The address a post shares: Facebook's own redirect (l.facebook.com/l.php?u=...) gives
		/// the address in it; no link gives "".
		/// </summary>
		string getSharedLink (string link)
		{
			// A redirect link is cut after "l.php?u=" up to the next "&" and decoded, so
			// "u=https%3A%2F%2Fsite%2Fa&h=x" gives "site/a". Either way the scheme is dropped.
			if (link == null)
				return "";
			var marker = link.IndexOf ("l.php?u=");
			if (marker == -1)
				return link.Replace ("https://", "").Replace ("http://", "");
			var shared = System.Net.WebUtility.UrlDecode (link.Substring (marker + 8).Split ('&') [0]);
			return shared.Replace ("https://", "").Replace ("http://", "");
		}

		/// <summary>
		/// The name of what the post shares, else its text.
		/// </summary>
		string getSharedName (WallMessage message)
		{
			return message.name ?? message.message;
		}

		/// <summary>
		/// Makes the views of a post's row once (a new cell has none yet): the author's picture, the
		/// name, time and text, the post's picture, the likes and comments bar and the button that
		/// opens the comments (OnReagerenClick). A cell bound again lays them out anew.
		/// </summary>
		void makeRowViews ()
		{
			// pictureContainer is made only here, so it marks a cell whose views exist. Clearing
			// takes everything but the author picture out of rootElement, and the layout pass adds
			// back only what the message uses.
			if (pictureContainer != null) {
				foreach (var view in rootElement.Subviews)
					if (view != picture)
						view.RemoveFromSuperview ();
				return;
			}
			picture = new DWImageView (new CGRect (10, 10, 50, 50));
			rootElement.AddSubview (picture);
			pictureLabel = new UILabel ();
			whenLabel = new UILabel { Font = UIFont.SystemFontOfSize (10), TextColor = Colors.FacebookDate };
			txtMessage = new DWTextView { ScrollEnabled = false, Editable = false };
			pictureLarge = new DWImageView (new CGRect (0, 0, Bounds.Width - 20, 150));
			pictureCaptionLabel = new UILabel ();
			pictureContainer = new UIView (pictureLarge.Frame);
			pictureContainer.AddSubview (pictureLarge);
			likeImageView = new UIImageView (UIImage.FromBundle ("like.png"));
			commentsImageView = new UIImageView (UIImage.FromBundle ("comments.png"));
			aantalLikesLabel = new UILabel ();
			aantalCommentsLabel = new UILabel ();
			Reageren = "Reageren";
			// The comments label sits at the right edge, 85 by 35, in ContentView rather than
			// rootElement, so the clearing above leaves it in place.
			commentsButton = new UILabel (new CGRect (Bounds.Width - 95, 0, 85, 35)) { Text = Reageren, UserInteractionEnabled = true };
			// The lambda reads _message at tap time, so a reused cell reports the message it shows
			// now.
			commentsButton.AddGestureRecognizer (new UITapGestureRecognizer (() => OnReagerenClick?.Invoke (this, _message)));
			ContentView.AddSubview (commentsButton);
		}

		/// <summary>
		/// The cell takes the height of its row's layout.
		/// </summary>
		void SetForCurrentPlatform ()
		{
			// The cell is as tall as its lowest visible part plus topMargin, for example 150 + 10
			// = 160.
			var height = addFrameHeight (rootElement) + topMargin;
			rootElement.Frame = new CGRect (0, 0, Bounds.Width, height);
			Frame = new CGRect (Frame.X, Frame.Y, Frame.Width, height);
		}

		/// <summary>
		/// A style of no Facebook cell of its own: the view takes its background colour.
		/// </summary>
		void SetDefaultStyle (Style style, UIView view)
		{
			// Without Colors or a BackgroundColor entry, the view keeps its colour.
			var color = style.Colors != null && style.Colors.ContainsKey ("BackgroundColor") ? style.Colors ["BackgroundColor"] : null;
			if (color != null)
				view.BackgroundColor = color;
		}
	}
}
