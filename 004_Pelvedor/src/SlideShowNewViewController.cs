/*
 * A full-screen photo slideshow over the current data widget's collection, with a paging scroll
 * view, a previous/next segmented control, a caption, a page count, a description, a like bar and
 * a toolbar. ViewDidLoad reads the theme flags, builds the FAB or plain toolbar, takes photoSet
 * from the data widget, creates the like bar, and calls SetupControls. SetupControls wires the
 * scroll events and creates the navigator and labels. ViewWillLayoutSubviews repositions those
 * controls, UpdateLabels fills them for the current page, and a repeating timer drives auto-play
 * until it is invalidated. index tracks the current page and is updated on every paging path.
 */
using System;
using UIKit;
using CoreGraphics;
using System.Collections.Generic;
using Foundation;
using Pelvedor.Controls.Likebar;
using Pelvedor.Controls;

namespace Pelvedor
{
	[Foundation.Preserve (AllMembers = true)]
	partial class SlideShowNewViewController : DataWidgetBase<CMSListContent>
	{
		const int INTERVAL = 3;

		IDataSource datasource;

		// Data set
		LazyPageingScrollView scroll;
		
		UIToolbar toolbar;
		
		UIBarButtonItem flexItem;
		
		// Displaying on which slide.
	    UILabel numberOfPhotoslabel;
		UILabel captionLabel;
		UILabel descriptionLabel;
		UIScrollView descriptionScrollView;
		UITapGestureRecognizer tapGesture;
		UISegmentedControl segNavigator;
		
		UIButton doneButton;
		
		/// <summary>
		/// The current page, kept in step with scroll.CurrentPage by Next, Previous, the page
		/// switch handler and the timer.
		/// </summary>
		int index;
		
		// Toolbar state
		bool toolbarVisible;

		/// <summary>
		/// True when the info position setting is not -1, and forced to false when catchShowsInfo
		/// denies it; it chooses between the left-aligned info layout and the centred one.
		/// </summary>
		bool showsInfo;

		/// <summary>
		/// Stop or Play; AutoPlay flips between the two.
		/// </summary>
		PlayMode playState;
		NSTimer slideshowTimer;

		// keeping the reference of photos array.
		IList<CMSListContent> photoSet;

		NewLikeBar likeBar;
		public NewLikeBar LikeBar { get { return likeBar; } private set { likeBar = value; } }

		/// <summary>
		/// Reset to false each time SetupControls runs.
		/// </summary>
		public bool IsScreenFullyLoaded{get;private set;}

		bool loadingMoreData;

		List<string> loadedImages;
		public PhotoDetailView PhotoDetail { set { _photoDetail = value; } }
		public PlayMode CurrentPlayMode { set { playState = value; } }

		/// <summary>
		/// Fixed height of the description box, which is also the minimum height of its label.
		/// </summary>
		private readonly nfloat DESCRIPTION_SCROLLVIEW_HEIGHT = 100f;

		bool firstTimeLoad = true;
		/// <summary>
		/// Cleared whenever the user drags the scroll view.
		/// </summary>
		CMSListContent currentSelectedPhoto;

		
		/// <summary>
		/// Does nothing when the scroll view cannot page on; otherwise syncs index and the
		/// navigator buttons.
		/// </summary>
		void Next ()
		{
			if (!scroll.PageNextIfPossible ()) return;

			index = scroll.CurrentPage;

			UpdateSegments ();
		}

		void Previous ()
		{
			if (!scroll.PageBackIfPossible ()) return;

			index = scroll.CurrentPage;

			UpdateSegments ();
		}

		/// <summary>
		/// Example: with 5 pages, page 0 disables segment 0 (previous) and page 4 disables segment
		/// 1 (next).
		/// </summary>
		void UpdateSegments ()
		{
			segNavigator.SetEnabled (scroll.CurrentPage >= 1, 0);
			segNavigator.SetEnabled (scroll.CurrentPage < scroll.TotalPages - 1, 1);
		}

		/// <summary>
		/// Segment 0 goes back, and any other segment, including the blank third one, goes forward.
		/// </summary>
		void Navigate (object sender, EventArgs e)
		{
			if (segNavigator.SelectedSegment == 0) Previous ();
			else Next ();
		}

		public SlideShowNewViewController ()
		{
		}
		
		public SlideShowNewViewController (IntPtr ptr)
			: base (ptr)
		{
		}
		/// <summary>
		/// True when the bottom toolbar uses the FAB style; it decides which toolbar is built, the
		/// description spacing, and how the like bar moves.
		/// </summary>
		private bool _btmFab;
		PhotoDetailView _photoDetail;
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			_browsable = true;
			_shareable = true;
			
			View.BackgroundColor = UIColor.Black;
			showsInfo = Variabeles.Instance ().SlideshowInfoPosition != "-1";
			loadedImages = new List<string> ();
			if (OSVersionCheck.OsIsIos7 ())
			{
				EdgesForExtendedLayout = UIRectEdge.None;
			}

			// The FAB toolbar needs both the FAB flag and the bottom toolbar flag set to the exact
			// text true.
			_btmFab = ThemeContext.Configuration.GetValue (ThemeVarNames.BottomToolbarFabEnabled) == "true";
			bool isToolbarEnabled = ThemeContext.Configuration.GetValue (ThemeVarNames.BottomToolbarEnabled) =="true";
			if (!isToolbarEnabled)
				_btmFab = false;

			if (_btmFab)
			{
				CreateBottomFabToolBar ();
			} else
			{
				CreateBottomToolBar ();
			}

			// photoSet has to be in place before SetupControls and UpdateLabels read from it.
			AttachDataSource ();

			LikeBar = new NewLikeBar ();

			LikeBar.Controller = this;
			LikeBar.OnLikeChanged += OnLikeChangedEventHandler;
			LikeBar.OnCommentChanged += OnCommentChangedEventHandler;
			LikeBar.FireWithString = true;
			// The like bar asks for the shown item's image url and gets null when no item is
			// current.
			LikeBar.GetImageUrl += delegate(CMSListContent sender) {
						var currentItem = GetCurrentItem ();
						if (currentItem == null)
							return null;

						return currentItem.ImageUrl;
					};

			SetupControls ();
		}

		internal override void CleanUp ()
		{
			base.CleanUp ();
			// Stops the slideshow timer as part of clean-up.
			CleanUpTimer ();
		}

		protected override void InitBackground ()
		{
		}

		/// <summary>
		/// Runs on every layout pass, so the frames are worked out again from the current view
		/// size. The description box ends 140 points above the bottom with FAB or 60 without, while
		/// the Fashion theme places it under the scroll view instead.
		/// </summary>
		public override void ViewWillLayoutSubviews ()
		{
			base.ViewWillLayoutSubviews ();
			var frame = View.Frame;

			if (descriptionScrollView != null)
			{
				// Example: a view 568 high without FAB gives 508, so the box spans y 408 to 508.
				var height = _btmFab ? View.Frame.Height - 140f : View.Frame.Height - 60f;
				if (Pelvedor.ThemeContext.Configuration.GetValue(Pelvedor.ThemeVarNames.ThemeType) == "Fashion")
				{
					//resize descriptionscrollview
					var yExtra = scroll.Frame.Y + scroll.Frame.Height + 25;
					// Fashion example: a scroll view ending at 400 gives yExtra 425, and a 568
					// view leaves 143, so the box starts at 43; room of zero or less becomes -50.
					if (_btmFab)
						yExtra += 100;
					height = View.Frame.Height - yExtra;
					if (height <= 0)
						height = -50f;
				}
				descriptionScrollView.Frame = new CGRect (0f, height-DESCRIPTION_SCROLLVIEW_HEIGHT, frame.Width, DESCRIPTION_SCROLLVIEW_HEIGHT);
			}
			else
			{
				// Without either description view, the method stops here, before the caption and
				// navigator are moved.
				if (descriptionLabel == null) return;
				var labelFrame = descriptionLabel.Frame;
				descriptionLabel.Frame = new CGRect (labelFrame.X, frame.Height - 60f - labelFrame.Height, labelFrame.Width, labelFrame.Height);
			}

			var segNavigatorFrame = segNavigator.Frame;
			var captionLabelFrame = captionLabel.Frame;

			if (numberOfPhotoslabel != null) {
				// The numberOfPhotos Y value not gonna get change, so it will be a safe area to put caption & navigator.
				var numberofPhotoslabelFrame = numberOfPhotoslabel.Frame;
				
				// The info layout puts the caption on the left, 20 below the page count; otherwise
				// it is centred 40 above the navigator.
				var x = showsInfo ? 10f : frame.Width / 2f - captionLabelFrame.Width / 2f;
				var y = showsInfo ? numberofPhotoslabelFrame.Y + numberofPhotoslabelFrame.Height + 20f : segNavigatorFrame.Y - 40f;
				captionLabel.Frame = new CGRect (x, y, captionLabelFrame.Width, captionLabelFrame.Height);

				// if the descriptionLabel Y reach the top boundary of caption, change y value to caption Y - description label height.
				if (descriptionScrollView != null && descriptionScrollView.Frame.Y - 10 <= y+captionLabelFrame.Height)
				{
					// When the description box would come within 10 points of the caption's
					// bottom, it is moved up to end at the caption's top.
					var descriptionFrame = descriptionScrollView.Frame;
					descriptionScrollView.Frame = new CGRect(descriptionFrame.X, y - DESCRIPTION_SCROLLVIEW_HEIGHT, descriptionFrame.Width, descriptionFrame.Height);

					if (Pelvedor.ThemeContext.Configuration.GetValue(Pelvedor.ThemeVarNames.ThemeType) == "Fashion")
					{
						//resize descriptionscrollview
						var yExtra = scroll.Frame.Y + scroll.Frame.Height + 25;
						if (_btmFab)
							yExtra += 100;
						var height = View.Frame.Height - yExtra;
						if (height <= 0)
							height = -50f;
						descriptionScrollView.Frame = new CGRect(descriptionFrame.X, height - DESCRIPTION_SCROLLVIEW_HEIGHT - 10, descriptionFrame.Width, descriptionFrame.Height);
					}
				}
			} else {

				var x = showsInfo ? 10f : frame.Width / 2f - captionLabelFrame.Width / 2f;
				captionLabel.Frame = new CGRect (x, segNavigatorFrame.Y - 10f - captionLabelFrame.Height, captionLabelFrame.Width, captionLabelFrame.Height);
			}

			// The navigator goes to the right edge with info, or is centred without, and its size
			// is reset to 100 by 30.
			var x1 = showsInfo ? frame.Width - segNavigatorFrame.Width - 10f : frame.Width / 2f - segNavigatorFrame.Width / 2f;
			segNavigator.Frame = new CGRect (x1, segNavigatorFrame.Y, 100f, 30f);

			// Light status bar text is set on every layout pass, to suit the black background.
			UIApplication.SharedApplication.SetStatusBarStyle (UIStatusBarStyle.LightContent, false);

		}

		/// <summary>
		/// Rebuilds the controls after new data, and assigns the photo detail view and play mode
		/// again when a detail view is open.
		/// </summary>
		public void DataSourceUpdateCompleted ()
		{
			SetupControls ();
			
			if (_photoDetail != null)
			{
				PhotoDetail = _photoDetail;
				CurrentPlayMode = playState;
			}
		}
		
		void SetupControls ()
		{
			var isInfoAllowed = catchShowsInfo ();
				
			if (!isInfoAllowed) showsInfo = false;

			scroll.ImageChanged += OnImageChanged;
			scroll.OnDrag += OnDrag;

			LikeBar.VerticalAlignment = VerticalAlignmentTypes.Top;
			LikeBar.BackgroundColor = UIColor.Black;

			loadingMoreData = false;

			IsScreenFullyLoaded = false;

			scroll.ShowsHorizontalScrollIndicator = false;
			// The scroll frame is the view height minus the toolbar height plus 100, so toolbar
			// has to be set by this point.
			scroll.Frame = new CGRect (0, 0, View.Bounds.Width, View.Bounds.Height - toolbar.Bounds.Height + 100);
			scroll.BackgroundColor = UIColor.Black;
			scroll.DelaysContentTouches = true;
			scroll.OnPageSwitch += OnHorizontalScrollPageSwitch;

			// Taps on the scroll view need two fingers, which leaves single taps to the view's
			// recognizer that toggles the toolbar.
			foreach (var gestureRecognizer in scroll.GestureRecognizers)
			{
				var recognizer = gestureRecognizer as UITapGestureRecognizer;
				if (recognizer == null)
					continue;

				recognizer.NumberOfTouchesRequired = 2;
			}

			tapGesture = new UITapGestureRecognizer (() => ToggleToolbar (this, EventArgs.Empty));
			View.AddGestureRecognizer (tapGesture);


			// Example: with info allowed the navigator is 200 by 20, otherwise 100 by 30, centred
			// 80 above the scroll view's bottom unless the theme supplies a frame.
			var height = isInfoAllowed ? 20f : 30f;
			var width = isInfoAllowed ? 200f : 100f;

			var navigatorDef = ApplyThemeLayout ("navigatordef", width, height, scroll.Frame.Height - 80f) ?? new CGRect (View.Frame.Width / 2f - width / 2f, scroll.Frame.Height - 80f, width, height);
			
			// Setup navigator
			segNavigator = new UISegmentedControl (new CGRect(navigatorDef.X,navigatorDef.Y,navigatorDef.Width,navigatorDef.Height))
							{
								TintColor = UIColor.FromRGB (0x15, 0x1b, 0x21),
							};

			segNavigator.InsertSegment (ThemeContext.BuildImage (ResourceKeys.PrevImage), 0, false);
			segNavigator.InsertSegment (ThemeContext.BuildImage (ResourceKeys.NextImage), 1, false);
			// The third, empty-image segment is added only when info is allowed.
			if (isInfoAllowed) // because page indicator is also there so no need of empty image.
			{
				segNavigator.InsertSegment (ThemeContext.BuildImage (ResourceKeys.EmptyImage), 2, false);
			}
			segNavigator.ApportionsSegmentWidthsByContent = true;
			segNavigator.ValueChanged += Navigate;

			if (!isInfoAllowed)
			{
				// Without info, segment 0 shows the text Wijzig Pagina.
				segNavigator.SetTitle ("Wijzig Pagina", 0);
			}
			
			View.AddSubview (segNavigator);
			
			if (showsInfo)
			{
				// With info, the caption is left aligned in a 12 point system font; without it,
				// the caption is centred in Tiempos 14.
				var labelDef = ApplyThemeLayout ("lblcaption",width, height, scroll.Frame.Height - 80f) ?? new CGRect(10f, segNavigator.Frame.Y, 200f, 20f);

				captionLabel = new UILabel (new CGRect(labelDef.X,labelDef.Y, labelDef.Width, labelDef.Height))
							   {
								   TextColor = UIColor.White,
								   BackgroundColor = UIColor.Clear,
								   Opaque = false,
								   TextAlignment = UITextAlignment.Left,
								   Font = UIFont.SystemFontOfSize (12f)
							   };

				View.AddSubview (captionLabel);
			}
			else
			{
				var labelDef = ApplyThemeLayout ("lblcaption", width, 30f, scroll.Frame.Height - 80f) ?? new CGRect(View.Frame.Width / 2f - 50f, segNavigator.Frame.Y - 40f, 100f, 20f);
				captionLabel = new UILabel (new CGRect(labelDef.X,labelDef.Y,labelDef.Width,labelDef.Height))
							   {
								   BackgroundColor = UIColor.Clear,
								   Opaque = false,
								   TextAlignment = UITextAlignment.Center,
								   TextColor = UIColor.White,
								   Font = UIFont.FromName ("Tiempos", 14f)
							   };

				View.AddSubview (captionLabel);
			}

			if (showsInfo)
			{
				// The page count label exists only with info; its default frame is at x 260 on the
				// navigator's row.
				var countDef = ApplyThemeLayout ("lblpagenumber", width, height, scroll.Frame.Height - 80f) ?? new CGRect(260f, segNavigator.Frame.Y, 50f, 20f);
				numberOfPhotoslabel = new UILabel (new CGRect(countDef.X, countDef.Y, countDef.Width, countDef.Height))
				                      {
									      BackgroundColor = UIColor.Clear,
									      Opaque = false,
									      TextAlignment = UITextAlignment.Right,
										  TextColor = UIColor.White,
										  Font = UIFont.SystemFontOfSize (12f)
								      };
				
				View.AddSubview (numberOfPhotoslabel);
			}
		}
		
		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);

			StatusBarStyle = UIStatusBarStyle.LightContent;
			CurrentScreensPage ();
		}
		
		public override void ViewWillDisappear (bool animated)
		{
			// Stops auto-play before leaving, so the timer does not fire on a hidden page.
			CleanUpTimer ();
			
			base.ViewWillDisappear (animated);
		}
		
		/// <summary>
		/// Called by the scroll view when a swipe changes the page.
		/// </summary>
		public void OnHorizontalScrollPageSwitch (int newPage, int oldPage, UIScrollView scrollView)
		{
			index = newPage;
			UpdateSegments ();
		}

		void NeedsPhotoDetailView ()
		{
			// Uses photoSet[index], so index has to be within the collection.
			_photoDetail = new PhotoDetailView (photoSet[index].LargestImage);
			_photoDetail.Frame = View.Bounds;
			_photoDetail.ContentMode = UIViewContentMode.Center;
			_photoDetail.UserInteractionEnabled = true;

			var tapGesture = new UITapGestureRecognizer ();
			// A tap removes and disposes the detail view and clears the field, so a new one can be
			// made later.
			tapGesture.AddTarget (() =>
				{
					_photoDetail.RemoveFromSuperview ();
					_photoDetail.Dispose ();
					_photoDetail = null;
				});
			_photoDetail.AddGestureRecognizer (tapGesture);

			View.Add (_photoDetail);
		}
		
		public override void DidReceiveMemoryWarning ()
		{
			// Drops the scroll view's loaded pages under memory pressure.
			scroll.Clear ();
			RemoveImagesFromCache ();
			
			base.DidReceiveMemoryWarning ();
		}
		
		/// <summary>
		/// All references are cleared, the LoadNext handler is removed from CurrentDataWidget, and
		/// then the base dispose runs.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			descriptionLabel = null;
			segNavigator = null;
			photoSet = null;
			datasource = null;
			scroll = null;
			descriptionScrollView = null;
			tapGesture = null;
			doneButton = null;
			toolbar = null;
			flexItem = null;
			numberOfPhotoslabel = null;
			captionLabel = null;
			slideshowTimer = null;
			RemoveImagesFromCache ();
			likeBar = null;
			loadedImages = null;

			CurrentDataWidget.LoadNext -= OnLoadNext;
			GC.SuppressFinalize (this);

			base.Dispose (disposing);
		}
		
		private void RemoveImagesFromCache ()
		{
		}
		
		#region Scroll events

		protected virtual void OnImageChanged (object sender, bool hasImage)
		{
		}

		public void OnDrag (object sender, EventArgs e)
		{
			currentSelectedPhoto = null;
		}

		#endregion

		void AttachDataSource ()
		{
			// index is handed to ItemIndex before the collection is read; without a data widget,
			// photoSet stays null.
			ItemIndex = index;
			if (CurrentDataWidget != null)
				photoSet = CurrentDataWidget.CurrentCollection;
		}

		/// <summary>
		/// Needs both photoSet and captionLabel, and either being null makes this do nothing. The
		/// caption uses the scroll view's current page, while the count uses index.
		/// </summary>
		void UpdateLabels ()
		{
			if (photoSet == null)
				return;
			
			if (captionLabel == null)
				return;
			
			var data = photoSet [scroll.CurrentPage];

			captionLabel.Text = data.Title;
			// Example: index 2 of 7 photos shows 3/7.
			if (numberOfPhotoslabel != null)
				numberOfPhotoslabel.Text = (index + 1).ToString () + "/" + photoSet.Count.ToString ();

			if (descriptionScrollView != null)
			{
				// The description label is the subview with tag 1; its height is measured with a
				// 14 point system font and kept at least 100.
				var desc = descriptionScrollView.ViewWithTag (1) as UILabel;
				desc.Text = data.Description;
				//resize descriptionlabel
				var height = desc.Text.LabelHeight (descriptionScrollView.Frame.Width, UIFont.SystemFontOfSize (14));
				height = height > DESCRIPTION_SCROLLVIEW_HEIGHT ? height : DESCRIPTION_SCROLLVIEW_HEIGHT;
				desc.Frame = new CGRect (0f, 0f, descriptionScrollView.Frame.Width, height);
				descriptionScrollView.ContentSize = new CGSize (desc.Frame.Width, desc.Frame.Height);

				// Where the text ends: the box top plus the label height. For example, a box at
				// 400 with text 130 high gives 530.
				var newDescBottom = descriptionScrollView.Frame.Y + DESCRIPTION_SCROLLVIEW_HEIGHT + (desc.Frame.Height - DESCRIPTION_SCROLLVIEW_HEIGHT);

				// If the text would come within 10 points of the caption, the box grows to the
				// text height and moves to end 10 above the caption.
				if (newDescBottom >= captionLabel.Frame.Y - 10)
				{
					var descFrame = descriptionScrollView.Frame;
					// The box takes the description's height and ends 10 points above the caption.
					var newDescY = captionLabel.Frame.Y - 10 - desc.Frame.Height;
					descriptionScrollView.Frame = new CGRect (descFrame.X, newDescY, descFrame.Width, desc.Frame.Height);
				}

				// The room under the scroll view is cut by 10, and then by 60, as the text nearly
				// fills it. The box top is then the larger of the room minus the text minus 30,
				// and 10 below the caption.
				if (Pelvedor.ThemeContext.Configuration.GetValue(Pelvedor.ThemeVarNames.ThemeType) == "Fashion")
				{
					//resize descriptionscrollview
					var yExtra = scroll.Frame.Y + scroll.Frame.Height + 25;
					if (_btmFab)
						yExtra += 100;
					var descHeight = View.Frame.Height - yExtra;
					if (descHeight <= 0)
						descHeight = -50f;
					var descFrame = descriptionScrollView.Frame;
					if (desc.Frame.Height + 30 >= descHeight)
						descHeight -= 10;
					if (desc.Frame.Height + 30 >= descHeight - DESCRIPTION_SCROLLVIEW_HEIGHT)
						descHeight -= 60;
					descriptionScrollView.Frame = new CGRect(descFrame.X, Math.Max(descHeight - desc.Frame.Height - 30, 
					                                                               captionLabel.Frame.Y + captionLabel.Frame.Height + 10), 
					                                         descFrame.Width, descFrame.Height);
				}
			}
			else
			{
				descriptionLabel.Text = data.Description;

				#region Label navigation

				// In the plain label layout, previous is disabled at the first photo, otherwise
				// next is disabled at the last; with a single photo, only previous is disabled.
				bool reachBottom = (index + 1) == photoSet.Count;
				bool reachTop = index == 0;

				if (reachTop)
					segNavigator.SetEnabled (false, 0);
				else if (reachBottom)
					segNavigator.SetEnabled (false, 1);

				#endregion
			}
		}

		/// <summary>
		/// Moves one page width right and wraps to offset 1 after the last page. Example: 320 wide
		/// with 4 pages, from 960 the target 1280 exceeds 960, so it goes back to 1.
		/// </summary>
		void ShowNext (NSTimer timer)
		{
			nfloat going = scroll.ContentOffset.X + scroll.Frame.Width;

			if (going > (scroll.Frame.Width * (scroll.TotalPages-1)))
				going = 1f;

			scroll.SetContentOffset (new CGPoint (going, 0), true);
			index = scroll.CurrentPage;
			UpdateLabels ();
		}

		/// <summary>
		/// Moves one page width left and wraps from the first page to the last page's offset.
		/// </summary>
		void ShowPrevious (NSTimer timer)
		{
			nfloat going = scroll.ContentOffset.X - scroll.Frame.Width;

			if (going < 0)
				going = (scroll.Frame.Width * (scroll.TotalPages-1));
			
			scroll.SetContentOffset (new CGPoint (going, 0), true);
			index = scroll.CurrentPage;
			UpdateLabels ();
		}
		
		/// <summary>
		/// Slides the toolbar down by its own height when it is visible and up when it is hidden,
		/// over 0.5 seconds. With FAB, the like bar follows and fades to 0 or 0.5; without FAB, it
		/// is kept just under the status bar.
		/// </summary>
		void ToggleToolbar (object sender, EventArgs e)
		{
			if (toolbarVisible) {
				UIView.Animate (0.5, () => toolbar.Frame = new CGRect (0f, toolbar.Frame.Y+toolbar.Frame.Height, toolbar.Frame.Width, toolbar.Frame.Height));
				if (_btmFab)
				{
					UIView.Animate(0.5, () => LikeBar.Frame = new CGRect(0f, toolbar.Frame.Y + toolbar.Frame.Height, LikeBar.Frame.Width, LikeBar.Frame.Height));
					UIView.Animate(0.5, () => LikeBar.Alpha = (nfloat)0.0);
				}
			} else {
				UIView.Animate (0.5, () => toolbar.Frame = new CGRect (0f, toolbar.Frame.Y-toolbar.Frame.Height, toolbar.Frame.Width, toolbar.Frame.Height));
				if (_btmFab)
				{
					UIView.Animate(0.5, () => LikeBar.Frame = new CGRect(0f, toolbar.Frame.Y - toolbar.Frame.Height, LikeBar.Frame.Width, LikeBar.Frame.Height));
					UIView.Animate(0.5, () => LikeBar.Alpha = (nfloat)0.5);
				}
			}

			if (!_btmFab)
				UIView.Animate (0.5, () => LikeBar.Frame = new CGRect (0f, UIApplication.SharedApplication.StatusBarFrame.Height, LikeBar.Frame.Width, LikeBar.Frame.Height));
			
			toolbarVisible = !toolbarVisible;
		}

		public void AutoPlay (object sender, EventArgs e)
		{
			SlideShow(playState == PlayMode.Stop ? PlayMode.Play : PlayMode.Stop);
		}

		/// <summary>
		/// Play starts a repeating 3 second timer that calls ShowNext; any other mode invalidates
		/// the timer through CleanUpTimer.
		/// </summary>
		void SlideShow (PlayMode state)
		{
			playState = state;
			
			doneButton.UpdatePlayButton ();
			if (playState == PlayMode.Play) {
				slideshowTimer = NSTimer.CreateRepeatingScheduledTimer (
					TimeSpan.FromSeconds (3), delegate {
						ShowNext (slideshowTimer);
					});
			}
			else {
				CleanUpTimer ();
			}
		}

		/// <summary>
		/// Does nothing when no timer is running; otherwise invalidates the timer and clears the
		/// field.
		/// </summary>
		void CleanUpTimer ()
		{
			if (slideshowTimer != null) {
				slideshowTimer.Invalidate ();
				slideshowTimer = null;
			}
		}

		/// <summary>
		/// Each existing control takes its dimensions from the selected page's layout by name, or
		/// else from the theme's slideshow entry. The page count and description are then set to
		/// white, and the description label is pinned to the bottom 100 points at 0.8 alpha.
		/// </summary>
		public override void ApplyTheme ()
		{
			if(captionLabel != null)
			{
				//get from layout if possible
				var widget = Variabeles.CurrentApplication.Pages[(int)Variabeles.SelectedPageIndex];
				var dims = ThemeContext.GetDimentions(widget, "labelcaption");
				//if not, get from theme
				if (dims == null)
					dims = ThemeContext.Current.GetDimentions("", "slideshow_caption");
				ThemeContext.Apply(captionLabel, dims);
			}

			if(numberOfPhotoslabel != null)
			{
				//get from layout if possible
				var widget = Variabeles.CurrentApplication.Pages[(int)Variabeles.SelectedPageIndex];
				var dims = ThemeContext.GetDimentions(widget, "labelpagenumber");
				//if not, get from theme
				if (dims == null)
					dims = ThemeContext.Current.GetDimentions("", "slideshow_pagenumber");
				ThemeContext.Apply(numberOfPhotoslabel, dims);
				numberOfPhotoslabel.TextColor = UIColor.White;
			}

			if(descriptionLabel != null)
			{
				//get from layout if possible
				var widget = Variabeles.CurrentApplication.Pages[(int)Variabeles.SelectedPageIndex];
				var dims = ThemeContext.GetDimentions(widget, "labeldescription");
				//if not, get from theme
				if (dims == null)
					dims = ThemeContext.Current.GetDimentions("", "description_slideshow");
				ThemeContext.Apply(descriptionLabel, dims);
				descriptionLabel.Frame = new CGRect(0f, View.Frame.Height-100f, View.Frame.Width, 100f);
				descriptionLabel.TextColor = UIColor.White;
				descriptionLabel.Alpha = (nfloat)0.8;
			}
			else if(descriptionScrollView != null)
			{
				//get from layout if possible
				var widget = Variabeles.CurrentApplication.Pages[(int)Variabeles.SelectedPageIndex];
				var dims = ThemeContext.GetDimentions(widget, "labeldescription");
				//if not, get from theme
				if (dims == null)
					dims = ThemeContext.Current.GetDimentions("", "description_slideshow");
				ThemeContext.Apply(descriptionScrollView.ViewWithTag(1), dims);
			}

			if(segNavigator != null)
			{
				//get from layout if possible
				var widget = Variabeles.CurrentApplication.Pages[(int)Variabeles.SelectedPageIndex];
				var dims = ThemeContext.GetDimentions(widget, "navigatordef");
				//if not, get from theme
				if (dims == null)
					dims = ThemeContext.Current.GetDimentions("", "slideshow_navigator");
				ThemeContext.Apply(segNavigator, dims);
			}
		}
	}
}
