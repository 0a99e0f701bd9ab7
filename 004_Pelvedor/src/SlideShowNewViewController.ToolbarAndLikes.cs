using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	partial class SlideShowNewViewController
	{
		/// <summary>
		/// Whether the user may page through the photos, and share them.
		/// </summary>
		bool _browsable;
		bool _shareable;

		/// <summary>
		/// Whether the item lets the slideshow show its info (caption, count): not when its
		/// ShowInfo is "false".
		/// </summary>
		bool catchShowsInfo ()
		{
			return !string.Equals (ApplicationItem?["ShowInfo"], "false", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The toolbar at the bottom: the play button (doneButton) between flexible space.
		/// </summary>
		void CreateBottomToolBar ()
		{
			toolbar = new UIToolbar (new CGRect (0, View.Bounds.Height - 44, View.Bounds.Width, 44)) { BarStyle = UIBarStyle.Black, Translucent = true };
			doneButton = new UIButton (new CGRect (0, 0, 44, 44));
			doneButton.SetTitle ("Play", UIControlState.Normal);
			doneButton.SetTitle ("Pause", UIControlState.Selected);
			doneButton.TouchUpInside += AutoPlay;
			flexItem = new UIBarButtonItem (UIBarButtonSystemItem.FlexibleSpace);
			toolbar.Items = new [] { flexItem, new UIBarButtonItem (doneButton), new UIBarButtonItem (UIBarButtonSystemItem.FlexibleSpace) };
			toolbarVisible = true;
			View.AddSubview (toolbar);
		}

		/// <summary>
		/// The taller toolbar with room for the like bar above the play button.
		/// </summary>
		void CreateBottomFabToolBar ()
		{
			CreateBottomToolBar ();
			toolbar.Frame = new CGRect (0, View.Bounds.Height - 100, View.Bounds.Width, 100);
		}

		/// <summary>
		/// The photo shown; null when there is none.
		/// </summary>
		CMSListContent GetCurrentItem ()
		{
			if (currentSelectedPhoto != null)
				return currentSelectedPhoto;
			return photoSet != null && index >= 0 && index < photoSet.Count ? photoSet [index] : null;
		}

		void OnLikeChangedEventHandler (object sender, EventArgs e)
		{
			LikeBar.Update (GetCurrentItem ());
		}

		void OnCommentChangedEventHandler (object sender, EventArgs e)
		{
			LikeBar.Update (GetCurrentItem ());
		}

		/// <summary>
		/// The next page of rows has come: the photos are read again.
		/// </summary>
		void OnLoadNext (object sender, EventArgs e)
		{
			AttachDataSource ();
		}
	}
}
