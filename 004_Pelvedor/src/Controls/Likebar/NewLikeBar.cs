/*
 * A bar of like, comment and share controls laid over the bottom of the screen, together with a
 * static share action. Add and AddRange give each control the screen and the parent item and put
 * its view into the bar. Update passes the item to each LikeControl and CommentControl when the
 * app allows likes or comments. ShowLikeBar and RemoveLikeBar move the bar between an on-screen y
 * and a lower one, both computed from the screen height, the status bar, the bar height and the ad
 * row; SetPositionFrame places the bar directly. Instance is a shared bar created on first use.
 */
using System;
using System.Collections.Generic;

using CoreGraphics;
using CoreAnimation;

using Foundation;
using UIKit;

using Pelvedor.DataModel;
using Pelvedor.Services;

namespace Pelvedor.Controls.Likebar
{
	internal partial class NewLikeBar : UIView
	{
		/// <summary>
		/// Created on the first read of Instance, with no controls.
		/// </summary>
		private static NewLikeBar _instance;
		
		public delegate string GetImageUrlEvent(CMSListContent activeItem);
		
		/// <summary>
		/// Every Add path appends here, and hasContent is true when this list holds at least one
		/// control.
		/// </summary>
		private List<ILikeBarControl> likeBarControls;
		private UIViewController parentViewController;
		
		private bool IsLikable;
		private bool IsCommentable;
		private bool IsSharable;
		private ILikeAndComment liker;
		
		/// <summary>
		/// Serves as the bar height in the show math, and as the offset for the title bar, the tab
		/// bar and the hidden state.
		/// </summary>
		public const float HEIGHT = 44;
		public const float LEFT_PADDING = 7;
		public const float TOP_PADDING = 9;

		/// <summary>
		/// Backing field for the GetImageUrl event, filled through its explicit add and remove.
		/// </summary>
		private GetImageUrlEvent getImageUrl;
		private CMSListContent activeItem;
		private CAGradientLayer gradientLayer;
		
		public event GetImageUrlEvent GetImageUrl
		{
			add
			{
				getImageUrl += value;
			}
			remove
			{
				getImageUrl -= value;
			}
		}

		public static NewLikeBar Instance
		{
			get
			{
				// The screen bounds passed here reach only the base constructor, because that
				// constructor then sets the frame to (0, -20, 0, 44).
				if (_instance == null)
					_instance = new NewLikeBar(UIScreen.MainScreen.Bounds, null);
				
				return _instance;
			}
		}

		public ApplicationItem ParentItem { get; private set; }
		public bool IsVisible { get; private set; }
		
		public CMSListContent ActiveItem
		{
			set
			{
				// A value that is not an ApplicationItemCoreDataWrapper gives every control that
				// takes an item the parent item instead.
				if (value is ApplicationItemCoreDataWrapper)
				{
					// Only controls that implement ISupportsApplicationItem receive the item; the
					// others are skipped.
					likeBarControls.ForEach(control =>
					                        {
					                        	if (!(control is ISupportsApplicationItem))
					                        		return;
					                        	
					                        	(control as ISupportsApplicationItem).ApplicationItem = value as ApplicationItemCoreDataWrapper;
					                        });
				}
				else
				{
					likeBarControls.ForEach(
						control =>
						{
							if (!(control is ISupportsApplicationItem))
								return;
							(control as ISupportsApplicationItem).ApplicationItem = ParentItem;
						});
				}
			}
		}
		
		/// <summary>
		/// Unlike the frame constructor, this one does not run LayoutSubviews.
		/// </summary>
		public NewLikeBar(UIViewController parentViewController, ApplicationItem appItem) : base(new CGRect(0, -20, 0, 44))
		{
			this.parentViewController = parentViewController;
			this.ParentItem = appItem;
			
			likeBarControls = new List<ILikeBarControl>();
		}
		
		public NewLikeBar(CGRect frame, List<ILikeBarControl> controls = null) : base(frame)
		{
			this.Frame = new CGRect(0, -20, 0, 44);
			// A caller's list is kept as the bar's own list, so later Add calls append to that
			// same list.
			this.likeBarControls = controls ?? new List<ILikeBarControl>();
			
			LayoutSubviews();
		}
		
		public NewLikeBar(IntPtr ptr) : base(ptr)
		{
		}

		/// <summary>
		/// A bar whose screen is set later (Controller).
		/// </summary>
		public NewLikeBar() : this(null, null)
		{
		}

		/// <summary>
		/// The screen the bar is shown on.
		/// </summary>
		public UIViewController Controller
		{
			get { return parentViewController; }
			set { parentViewController = value; }
		}

		/// <summary>
		/// Raised when the user likes or unlikes the item shown.
		/// </summary>
		public event EventHandler OnLikeChanged;

		/// <summary>
		/// Raised when the user comments on the item shown.
		/// </summary>
		public event EventHandler OnCommentChanged;

		internal void RaiseLikeChanged()
		{
			// With no subscribers, raising the event does nothing.
			OnLikeChanged?.Invoke(this, EventArgs.Empty);
		}

		internal void RaiseCommentChanged()
		{
			OnCommentChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Whether the bar shares the item as text (its image's address) rather than as the image.
		/// </summary>
		public bool FireWithString { get; set; }

		/// <summary>
		/// Where the bar stands on the screen.
		/// </summary>
		public VerticalAlignmentTypes VerticalAlignment { get; set; }
		
		public void Update(CMSListContent item)
		{
			// Setting ActiveItem first hands the item to the controls that take one before the
			// per-type updates below.
			ActiveItem = item;
			
			// Expects an application in context, since the result of GetApplicationOrNull is used
			// without a null check.
			if (ContextService.Context.GetApplicationOrNull().IsLikable)
			{
				likeBarControls.ForEach(
					control =>
					{
						// An exact type comparison, so a subclass of LikeControl is not updated.
						bool result = control.GetType() == typeof(LikeControl);					
						if (result)
						{
							(control as LikeControl).Update(item);
						}
					}
				);
			}
			
			if (ContextService.Context.GetApplicationOrNull().IsCommentable)
			{
				likeBarControls.ForEach(
					control =>
					{
						bool result = control.GetType() == typeof(CommentControl);					
						if (result)
						{
							(control as CommentControl).Update(item);
						}
					}
				);
			}
		}

		#region Manipulate Controls

		public void Add(ILikeBarControl control)
		{
			// The control gets the screen and the item before its view goes into the bar.
			control.ParentViewController = parentViewController;
			
			if (control is ISupportsApplicationItem)
			{
				(control as ISupportsApplicationItem).ApplicationItem = ParentItem;
			}
			
			AddSubview(control.View);
			
			likeBarControls.Add(control);
		}

		public void AddRange(List<ILikeBarControl> controls)
		{
			controls.ForEach(
				control =>
				{
					control.ParentViewController = parentViewController;
					// AddRange sets ApplicationItem on every control, whereas Add does so only for
					// ISupportsApplicationItem controls.
					control.ApplicationItem = ParentItem;
					
					AddSubview(control.View);
					
					likeBarControls.Add(control);
				}
			);
		}
		
		public void Remove(ILikeBarControl control)
		{
			likeBarControls.Remove(control);
			
			// The array holds the control's view at index 0, followed by its direct subviews.
			var subviews = new UIView[control.View.Subviews.Length + 1];
			subviews[0] = control.View;
			Array.Copy(control.View.Subviews, 0, subviews, 1, control.View.Subviews.Length);
			
			subviews.ApplyAllWithIndex((item, i) => 
			                           {
			                           	// Labels and buttons are disposed. Any other view,
			                           	// including the control's own view unless it is a label or
			                           	// button, is removed from its superview.
			                           	if (item is UILabel)
			                           		(item as UILabel).Dispose();
			                           	else if (item is UIButton)
			                           		(item as UIButton).Dispose();
			                           	else
			                           		subviews[i].RemoveFromSuperview();
			                           });	
		}

		public void RemoveAllControls()
		{
			// Walks a copy, since Remove edits likeBarControls.
			new List<ILikeBarControl>(likeBarControls).ApplyAll(control => Remove(control));
		}

		#region Show / Hide
		
		public void ShowLikeBar(CMSListContent item, bool animated = false)
		{
			// The relayout happens before the visibility check, so it also runs when the bar is
			// already shown.
			if (item is ApplicationItemCoreDataWrapper && (ContextService.Context.GetApplicationOrNull().IsLikable || ContextService.Context.GetApplicationOrNull().IsCommentable))
				LayoutSubviews();
			
			// When the bar is already visible, it is not moved and ActiveItem is not updated.
			if (IsVisible)
			{
				return;
			}
			IsVisible = true;
			ActiveItem = item;
			
			CGRect targetFrame = this.Frame;
			CGRect startFrame = this.Frame;
			
			// With a screen height of 568, a status bar of 20, HEIGHT 44 and an ad row of 50, the
			// target y is 568 - 20 - 44 - 50 = 454.
			targetFrame.Y = (float)(UIScreen.MainScreen.Bounds.Size.Height
			                        - UIApplication.SharedApplication.StatusBarFrame.Height
			                        - HEIGHT
			                        - viewController.ZioSettings.AdRowHeight);
			
			// The bar must already be in a window; it is raised one level above Normal.
			this.Window.WindowLevel = UIWindowLevel.Normal + 1;
			
			// The frame moves only when the ad row is at the bottom; otherwise only IsVisible and
			// ActiveItem change.
			if (viewController.ZioSettings.AdRowPosition == AdvertisementHelperIOS.ZioAdRowPosition.Bottom)
			{
				if (animated)
				{
					// Starts the bar one ad-row height lower so that it slides up into place.
					startFrame.Y += viewController.ZioSettings.AdRowHeight;
					Frame = startFrame;
					
					ShowViewAnimated(targetFrame, false);
				}
				else
				{
					Frame = targetFrame;
				}
				
				AdvertisementHelperIOS.ShowAd(animated);
			}
		}
		
		public void RemoveLikeBar()
		{
			// Calls the bool overload with false, which is the same as an unanimated removal.
			RemoveLikeBar(false);
		}

		public void RemoveLikeBar(bool animated = false)
		{
			if (!IsVisible)
			{
				return;
			}

			IsVisible = false;
			CGRect newFrame = Frame;

			if (viewController.ZioSettings.AdRowPosition == AdvertisementHelperIOS.ZioAdRowPosition.Bottom)
			{
				// With the same figures as above, y becomes 568 - 20 + 50 = 598, below the screen.
				// If the ad row is not at the bottom, y stays where it is.
				newFrame.Y = (float)(UIScreen.MainScreen.Bounds.Size.Height
				                     - UIApplication.SharedApplication.StatusBarFrame.Height
				                     + viewController.ZioSettings.AdRowHeight);
			}

			if (animated)
			{
				// Passing false leaves the bar in its superview after the move.
				ShowViewAnimated(newFrame, false);
				AdvertisementHelperIOS.RemoveAd(animated);
			}
			else
			{
				Frame = newFrame;
				AdvertisementHelperIOS.RemoveAd(animated);
			}
		}
		
		public void SetPositionFrame(bool hasTitleBar, CGPoint pos)
		{
			CGRect newFrame = this.Frame;
			
			// If the tab bar is visible at app start, the bar rises by another HEIGHT.
			float tabBarOffset = AppDelegate.Instance.ZioSettings.IsTabBarVisibleOnAppStart
				? HEIGHT
					: 0f;
			
			// With a screen height of 568, a status bar of 20, a bar height of 44 and a tab bar of
			// 44, y is 460. A title bar makes it 416 and a bottom ad row of 50 makes it 366; pos.Y
			// is then added, and a hidden bar drops a further 44.
			newFrame.Y = (float)(UIScreen.MainScreen.Bounds.Size.Height
			                     - UIApplication.SharedApplication.StatusBarFrame.Size.Height
			                     - likeBarHeight
			                     - tabBarOffset);
			
			if (hasTitleBar)
				newFrame.Y -= HEIGHT;
			
			if (viewController.ZioSettings.AdRowPosition == AdvertisementHelperIOS.ZioAdRowPosition.Bottom)
			{
				newFrame.Y -= viewController.ZioSettings.AdRowHeight;
			}
			
			newFrame.X = pos.X;
			newFrame.Y += pos.Y;
			
			if (!IsVisible)
			{
				newFrame.Y += HEIGHT;
			}
			
			// A bar without controls still gets the frame but is hidden.
			if (hasContent == false)
			{
				Frame = newFrame;
				Hidden = true;
				return;
			}
			
			Hidden = false;
			Frame = newFrame;
		}
		#endregion
		#endregion


		#region Share handler

		private static void ShareIOS6(CMSListContent activeItem, GetImageUrlEvent getImageUrl = null, UIViewController parentVC = null)
		{
			UIImage shareableImage = SharingController.GenerateImage(activeItem);
			
			List<NSObject> shareableContent = new List<NSObject>();
			shareableContent.Add(shareableImage);
			
			UIActivityViewController activityViewController = new UIActivityViewController(
				shareableContent.ToArray(), 
				null);
				
			
			// Acts only when sharing completed. Confirming the question calls UpdateDisplay(true)
			// on a parentVC that implements IViewControllerWithNotification.
			activityViewController.CompletionHandler = (activityType, completed) => 
			{
				if (completed)
				{
					Alert.ShowQuestion(
						"",
						"Sharing.EmailSharingSucceeded".Localize(), 
						ui => 
						{
							// Item shared, remove badge
							if (parentVC is IViewControllerWithNotification)
							{
								((IViewControllerWithNotification)parentVC).UpdateDisplay(true);
							}
						}, 
						null);
				}			
			};

			// On iPad, the sheet is shown only if the visible controller, or the selected tab of a
			// tab bar controller, is a MasterTabPageViewController that has a popover; otherwise
			// nothing is presented.
			if (ContextService.Context.GetApplicationOrNull().UseIPad) 
			{
				UIViewController viewController = AppDelegate.Instance.GetVisibleViewController;
				
				var mtpvc = viewController as MasterTabPageViewController;
				if (mtpvc == null) {
					var tbc = viewController as UITabBarController;
					if (tbc != null) 
					{
						mtpvc = tbc.SelectedViewController as MasterTabPageViewController;
					}
				}
				if (mtpvc != null && mtpvc.PopoverController != null) 
				{
					mtpvc.PopoverController.ContentViewController = activityViewController;
					// A 320x300 popover anchored to parentVC's right bar button.
					// NoAlertBecauseIPad is true only around the presentation call.
					mtpvc.PopoverController.PopoverContentSize = new CGSize(320, 300);
					AppDelegate.Instance.NoAlertBecauseIPad = true;
					mtpvc.PopoverController.PresentFromBarButtonItem (parentVC.NavigationItem.RightBarButtonItem, UIPopoverArrowDirection.Any, true);
					AppDelegate.Instance.NoAlertBecauseIPad = false;
					
				}
			} 
			else 
			{			
				// On a phone with a parentVC, the sheet is presented from that screen; otherwise
				// it is presented from the app's visible controller.
				if(parentVC != null && UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Phone)
				{
					// Uses parentVC itself when it has no navigation controller.
					(parentVC.NavigationController ?? parentVC).PresentViewController(activityViewController, true, null);
				}
				else
				{
					AppDelegate.Instance.GetVisibleViewController.PresentViewController(activityViewController, true, null);
				}
			}			
		}

		public static void GeneralShareEventHandler(CMSListContent activeItem, GetImageUrlEvent getImageUrl = null, UIViewController parentVC = null)
		{
			// A null item falls back to the app's Cover when one exists.
			if (activeItem == null && AppDelegate.Instance.Cover != null)
				activeItem = AppDelegate.Instance.Cover;
			
			// Sharing runs only on iOS 6.0 or later; on older systems this does nothing.
			if (UIDevice.CurrentDevice.CheckSystemVersion(6, 0))
			{
				ShareIOS6(activeItem, getImageUrl, parentVC);
			}
		}
		#endregion

		/// <summary>
		/// The app, whose settings place the bar.
		/// </summary>
		private AppDelegate viewController
		{
			get { return AppDelegate.Instance; }
		}

		/// <summary>
		/// The bar has controls to show; without any it stays hidden.
		/// </summary>
		private bool hasContent
		{
			get { return likeBarControls.Count > 0; }
		}

		private nfloat likeBarHeight
		{
			// Reads the current frame height, which the constructors set to 44.
			get { return Frame.Height; }
		}

		/// <summary>
		/// Moves the bar to the frame; with remove it is taken away once there.
		/// </summary>
		private void ShowViewAnimated(CGRect frame, bool remove)
		{
			// A 0.3-second animation of the frame; the completion block removes the view only when
			// remove is true.
			UIView.Animate(0.3, () => Frame = frame, () =>
			{
				if (remove)
					RemoveFromSuperview();
			});
		}
	}
}
