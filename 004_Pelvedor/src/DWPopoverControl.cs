/*
 * Shows a content view as a popover that fades in over the current screen and closes on a tap, on
 * a timer, or from code. The instance path goes constructor, then ShowInView, which places the
 * popover under its anchor, adds the optional overlay, fades it in with Popup and installs
 * tap-to-close with GoAwayOnTap. The static path goes PopupActionMenu, which builds a column of
 * action buttons, then the static Popup, which sizes and positions a new popover, wraps it in a
 * shadowed view and keeps it in the shared popup field for ClosePopup. Every close goes through
 * RemovePopup. EVHelper copies an item's values into an event screen's child components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;
using CoreGraphics;
using CoreAnimation;
using App = Pelvedor.AppDelegate;

namespace Pelvedor
{
	internal class DWPopoverControl : UIView
	{
		public nfloat titleHeight;
		/// <summary>
		/// Arrow size in pixels, converted once from 20 dp when the type is first used.
		/// </summary>
		private static readonly nfloat arrowSize = App.Instance.DPToPixels(20);
		private const float arc = 16;
		private const float padding = 5;
		UIView view;
		UILabel title;
		UIGestureRecognizer removeGesture;
		bool visible;
		private Action onRemove;
		private PulseTimer timer;
		public UIColor color1;
		public UIColor color2;

		public Action OnRemove
		{
			set
			{
				onRemove = value;
			}
		}

		/// <summary>
		/// Layout flag: a full-screen overlay of OverlayColor dims the screen behind the popover.
		/// </summary>
		public const int ShowOverlay = 1;

		public int Layout { get; set; }

		public UIColor OverlayColor { get; set; }

		public UIBlurEffectStyle BlurEffect { get; set; }

		UIView anchor;
		UIView overlay;

		/// <summary>
		/// A popover of the content view pointing at the anchor from the given side; ShowInView
		/// opens it.
		/// </summary>
		public DWPopoverControl(UIView anchor, UIView content, ArrowDirection direction)
			: this(new CGRect(0, 0, content.Frame.Width, content.Frame.Height), 0)
		{
			// The anchor is only read later by ShowInView; the frame was already sized to the
			// content by the chained constructor.
			this.anchor = anchor;
			view = content;
			AddSubview(content);
		}

		/// <summary>
		/// Opens the popover in the view (the screen in front when null), under its anchor, over the
		/// overlay when the layout asks for one; a tap beside it closes it.
		/// </summary>
		public void ShowInView(UIView parent)
		{
			// With a null parent, the popover goes into the current controller's root view.
			parent = parent ?? App.Instance.CurrentController.View;
			if ((Layout & ShowOverlay) != 0)
			{
				overlay = new UIView(parent.Bounds) { BackgroundColor = OverlayColor };
				parent.AddSubview(overlay);
			}
			// Bottom-left corner of the anchor in the parent's coordinates. With no anchor, or an
			// anchor not in a view, this is (0,0), so the popover opens at the top-left.
			var below = anchor != null && anchor.Superview != null ? anchor.Superview.ConvertPointToView(new CGPoint(anchor.Frame.X, anchor.Frame.Bottom), parent) : CGPoint.Empty;
			// Clamps X so the popover stays inside the parent. For a parent width of 320, a
			// popover width of 200 and an anchor X of 250: min(250, 120) = 120, then max(0, 120) =
			// 120. A popover wider than the parent gets a negative min, which max clamps to 0.
			Frame = new CGRect(NMath.Max(0, NMath.Min(below.X, parent.Bounds.Width - Frame.Width)), below.Y, Frame.Width, Frame.Height);
			Initialize();
			parent.AddSubview(this);
			// Popup and GoAwayOnTap must come after AddSubview, because GoAwayOnTap uses
			// Superview.
			Popup();
			GoAwayOnTap();
		}

		/// <summary>
		/// Closes the popover and its overlay at once.
		/// </summary>
		public void Hide()
		{
			if (overlay != null)
				overlay.RemoveFromSuperview();
			// The overlay is removed here but not in RemovePopup. This is the only method that
			// removes the overlay.
			RemovePopup(false);
		}

		public DWPopoverControl(IntPtr ptr)
			: base(ptr)
		{

		}

		public DWPopoverControl(CGRect rect, nfloat arrowX)
			: base(rect)
		{
			// Title height is the wrapped height of a sample string in the normal font at the
			// frame width less padding, plus padding.
			titleHeight = Pelvedor.DrawString.sizeWithFontConstrainedToSize("NIET", App.Font(FontSize.Normal), new CGSize(rect.Width - padding, 0), UILineBreakMode.WordWrap).Height + padding;

			color1 = UIColor.White;
			color2 = App.Instance.CreateUIColor("DropColor");
		}

		public void Popup(float duration = 0.35f)
		{
			// Starts fully transparent and animates Alpha to 1, so the popover fades in over the
			// duration (0.35 s by default).
			BeforePopup();
			this.Alpha = 0.0f;
			UIView.BeginAnimations(null);
			UIView.SetAnimationDuration(duration);
			this.Alpha = 1.0f;
			UIView.CommitAnimations();
		}

		/// <summary>
		/// Precondition: the popover must already be in a superview, because the tap recognizer
		/// goes on that superview. Only the alternative path stores its recognizer in
		/// removeGesture, so only that one is taken off again by RemovePopup.
		/// </summary>
		public void GoAwayOnTap(bool alternativeTapGesture = false)
		{
			if (alternativeTapGesture)
			{
				removeGesture = new UITapGestureRecognizer(() => RemovePopup(true));
				Superview.UserInteractionEnabled = true;
				Superview.AddGestureRecognizer(removeGesture);
				// An empty tap recognizer on the popover itself, so taps that land on it have a
				// handler of their own that does nothing.
				this.AddGestureRecognizer(new UITapGestureRecognizer(delegate(UITapGestureRecognizer obj)
					{

					}));
			}
			else
			{
				Superview.UserInteractionEnabled = true;
				Superview.AddGestureRecognizer(new UITapGestureRecognizer(() => RemovePopup(true)));
				this.AddGestureRecognizer(new UITapGestureRecognizer(delegate(UITapGestureRecognizer obj)
				{

				}));
			}
		}

		public void RemoveWithTimeOut(int time)
		{
			// One-shot timer that removes the popover without animation when it completes. Each
			// call replaces the stored timer.
			timer = new PulseTimer()
			{
				OnComplete = () => RemovePopup(false),
				Repeats = false,
				Time = time
			};

			timer.Enabled = true;
		}

		public void RemovePopup(bool animated)
		{
			// onRemove runs before any removal, on both paths, and again on every call.
			if (onRemove != null)
			{
				onRemove();
			}

			if (animated)
			{
				UIView.BeginAnimations(null);
				UIView.SetAnimationDuration(0.35f);
				// When the fade ends, UIKit calls the animationDidStop:finished: selector, which
				// AnimationStopped exports, so the view is detached only after it has faded out.
				UIView.SetAnimationDelegate(this);
				UIView.SetAnimationDidStopSelector(new ObjCRuntime.Selector("animationDidStop:finished:"));

				Alpha = 0;
				if (removeGesture != null)
				{
					Superview.RemoveGestureRecognizer(removeGesture);
				}
				
				UIView.CommitAnimations();
			}
			else
			{
				if (removeGesture != null)
				{
					Superview.RemoveGestureRecognizer(removeGesture);
				}

				RemoveFromSuperview();
			}
		}

		/// <summary>
		/// Closes the popover with its fade.
		/// </summary>
		public void HidePopover()
		{
			RemovePopup(true);
		}

		[Export("animationDidStop:finished:")]
		void AnimationStopped()
		{
			RemoveFromSuperview();
		}

		void BeforePopup()
		{
			Alpha = 0;
		}

		/// <summary>
		/// The modal background that the popover's layout shows over its content.
		/// </summary>
		public DWModalBackground BackgroundView { get; set; }

		public string Title
		{
			set
			{
				title.Text = value;
			}
		}

		/// <summary>
		/// Runs before the popover is shown. Popup then sets Alpha back to 0 for the fade.
		/// </summary>
		void Initialize()
		{
			BackgroundColor = UIColor.Clear;
			ContentMode = UIViewContentMode.Redraw;
			Alpha = 1;
		}

		public static void PopupActionMenu(List<AMAction> actions, UIView position)
		{
			List<UIView> checkmarks = new List<UIView>();
			CGRect startFrame = new CGRect(0, 0, App.Instance.DPToPixels(300), App.Instance.DPToPixels(50));
			UIScrollView scrollView = new UIScrollView();

			scrollView.Frame = new CGRect(0, 0, ScreenSize.width - App.Instance.DPToPixels(120), 0);

			foreach (AMAction action in actions)
			{
				UIFont fontLabel;

				// Information actions use the normal font. Every other style uses the bold font.
				switch (action.Style)
				{
					case ActionStyle.Information:
						fontLabel = App.Font(FontSize.Normal);
						break;
					
					default:
						fontLabel = App.Font(FontSize.Normal, FontStyle.Bold);
						break;
				}

				UIView view = new UIView();
				view.BackgroundColor = UIColor.White;

				UILabel label = new UILabel(new CGRect(0, 0, startFrame.Width - 15, startFrame.Height));
				label.Font = fontLabel;
				label.TextColor = App.Instance.CreateUIColor("DarkGray");
				label.Lines = 2;
				label.Text = action.Label;
				label.TextAlignment = UITextAlignment.Center;
				label.BackgroundColor = UIColor.White;

				view.AddSubview(label);

				if (scrollView.Frame.Width < label.WidthThatFits())
				{
					// When the label's fitting width exceeds the scroll view, the view is set to
					// that width less 20 dp and the label to the view's width less 15 dp.
					view.Frame = new CGRect(0, 0, label.WidthThatFits() - App.Instance.DPToPixels(20), view.Frame.Height);
					label.Frame = new CGRect(0, 0, view.Frame.Width - App.Instance.DPToPixels(15), label.Frame.Height);
				}

				CGRect buttonFrame;

				// The first button sits at Y 0. Each later one starts at the bottom of the
				// previous one, so the buttons stack downward.
				if(checkmarks.Count() == 0)
				{
					buttonFrame = new CGRect(scrollView.Frame.Width - startFrame.Width, 0, startFrame.Width, startFrame.Height);
				}
				else
				{
					buttonFrame = new CGRect(scrollView.Frame.Width - startFrame.Width, checkmarks.Last().Frame.Height + checkmarks.Last().Frame.Y, startFrame.Width, startFrame.Height);
				}

				DWButton button = new DWButton(UIButtonType.Custom, buttonFrame, view, label, () => 
					{
						action.Action();
						// The action runs first, then ClosePopup closes the popover held in the
						// shared field, which is the one most recently opened by the static Popup.
						ClosePopup();
					});

				scrollView.AddSubview(button);

				// The scroll view widens to the widest button. Its start width is the screen width
				// less 120 dp and buttons start at 300 dp, so on a screen narrower than 420 dp it
				// grows to 300 dp.
				if (scrollView.Frame.Width < button.Frame.Width)
				{
					CGRect frame = scrollView.Frame;
					frame.Width = button.Frame.Width;
					scrollView.Frame = frame;
				}

				checkmarks.Add(button);
			}

			foreach (UIView checkmark in checkmarks)
			{
				// Right-aligns every button against the final scroll width. Buttons placed before
				// the scroll view widened would otherwise keep their older X.
				checkmark.Frame = new CGRect(scrollView.Frame.Width - checkmark.Frame.Width, checkmark.Frame.Y, checkmark.Frame.Width, checkmark.Frame.Height);
			}

			Popup(new DWFrameLayout(scrollView.Frame) { scrollView }, position);
		}

		/// <summary>
		/// The popover last opened by the static Popup.
		/// </summary>
		private static DWPopoverControl popup;
		
		/// <summary>
		/// Precondition: the static Popup must have run first, because until then the field is
		/// null.
		/// </summary>
		public static void ClosePopup()
		{
			popup.RemovePopup(true);
		}

		public static void Popup(DWFrameLayout view, UIView position = null)
		{
			int screenSizeWidthModifier;

			// Width divisor: 2 in landscape, 3 otherwise. For a 375-point portrait view this gives
			// 125.
			if (UIDevice.CurrentDevice.Orientation.IsLandscape())
			{
				screenSizeWidthModifier = 2;
			}
			else
			{
				screenSizeWidthModifier = 3;
			}

			popup = new DWPopoverControl(new CGRect(0, 0, ScreenSize.width, ScreenSize.height), App.Instance.CurrentController.View.Frame.Width / screenSizeWidthModifier);

			int fromBottom = (int)(ScreenSize.height - view.Frame.Bottom - (int)view.ToolbarY() - 6);
			int fromTop = (int)(view.Frame.Y + view.ToolbarY());

			// With no position, the popover goes 2 points under the layout's toolbar, at the
			// screen width less the divided width less 20 dp, and at half the screen width.
			if (position == null)
			{
				popup.Frame = new CGRect(popup.Frame.Width - popup.Frame.Width / screenSizeWidthModifier - App.Instance.DPToPixels(20), view.Frame.Y + view.ToolbarY() + 2, popup.Frame.Width / 2, view.Frame.Height);
			}
			else
			{
				UIView tray = position.Superview.Superview;
				int popupY;

				// Converts the position's origin from window coordinates into the coordinates of
				// the position's grandparent view.
				CGPoint abc = tray.ConvertPointFromView(position.Frame.Location, tray.Window);

				// When the content fits below its top, the popover goes just under the position,
				// moved up by 12 dp. Otherwise it is shifted by the space left at the bottom and
				// raised by the content's height.
				if (fromTop + view.Frame.Height < ScreenSize.height)
				{
					popupY = (int)abc.Y + (int)position.Frame.Height - App.Instance.DPToPixels(12);
				}
				else
				{
					popupY = fromBottom + (int)abc.Y + (int)position.Frame.Height - (int)view.Frame.Height - App.Instance.DPToPixels(12);
				}

				// When the layout's previous popover carried a modal background with actions, that
				// background is applied again to the layout.
				if (view.popup != null && view.popup.BackgroundView != null && view.popup.BackgroundView.Actions != null)
				{
					DWModalBackground newDWModalBackground = view.popup.BackgroundView;
					view.DoModalInPopup(newDWModalBackground, true);
				}

				popup.Frame = new CGRect(popup.Frame.Width - popup.Frame.Width / screenSizeWidthModifier - App.Instance.DPToPixels(20), popupY, popup.Frame.Width / screenSizeWidthModifier, view.Frame.Height);
			}

			UIView[] views = App.Instance.CurrentController.View.Subviews;

			// Walks backwards and asks every DWPopoverControl directly under the current
			// controller's view to close with a fade.
			for (int i = views.Length - 1;i >= 0;i--)
			{
				if (views[i].GetType() == typeof(DWPopoverControl))
				{
					((DWPopoverControl)views[i]).RemovePopup(true);
				}
			}

			popup.AddSubview(view);



			popup.Initialize();

			UIView wrapper = new UIView();
			wrapper.Layer.ShadowColor = App.Instance.CreateUIColor("DarkGray").CGColor;
			wrapper.Layer.ShadowOffset = new CGSize(App.Instance.DPToPixels(2), App.Instance.DPToPixels(2));
			wrapper.Layer.ShadowOpacity = 0.8f;
			wrapper.Layer.ShadowRadius = App.Instance.DPToPixels(2);
			// The wrapper takes the popover's screen frame and its shadow, and the popover moves
			// to the wrapper's origin. Together they keep the position and draw the shadow around
			// the popover.
			wrapper.Frame = popup.Frame;

			popup.Frame = new CGRect(0, 0, wrapper.Frame.Width , wrapper.Frame.Height);

			//the funny layer offset slideshow workaround
			popup.Layer.AddSublayer(new CALayer());

			wrapper.AddSubview(popup);

			App.Instance.CurrentController.View.Add(wrapper);
			popup.Popup();
			
			// The popover's superview is now the wrapper, so the tap-to-close recognizer goes on
			// the wrapper.
			popup.GoAwayOnTap();
			// Stored on the layout so the next popover for it can reuse this one's background
			// view.
			view.popup = popup;
		}
	}

	internal static class EVHelper
	{
		internal static void UpdateDetailViewChild(ApplicationItem applicationItem, CMSListContent item, List<CMSListContent> data, List<Pelvedor.DataModel.AMDataField> dataFields)
		{
			// Does nothing unless the item is an event controller.
			if (applicationItem is EventController)
			{
				//title
				if (string.IsNullOrEmpty(item.Values["title"]) == false)
				{
					foreach (var UIComponent in applicationItem.View.Subviews)
					{
						// Every EventTitleComponent directly under the view gets the title, but
						// only when the item has a non-empty title.
						if (UIComponent.GetType() == typeof(EventTitleComponent))
						{
							UIComponent.GetChildByName("title").Text = item.Values["title"];
						}
					}
				}

				//description 
				var descriptionComponent = (TextDescriptionComponent)applicationItem.View.GetChildByName("description");
				if (descriptionComponent != null)
				{
					// Each updated component then re-initializes its parent.
					descriptionComponent.SetText(item.Values["description"]);
					descriptionComponent.Parent.Initialize();
				}

				//time
				var timeToComponent = applicationItem.View.GetChildByName("date");
				// A "date" component takes the whole item. Only when there is none is the "time"
				// text component refreshed instead.
				if (timeToComponent != null)
				{
					((TimeToComponent)timeToComponent).Data = item;
					((TimeToComponent)timeToComponent).UpdateTime();
					timeToComponent.Parent.Initialize();
				}
				else
				{
					var textComponent = applicationItem.View.GetChildByName("time");
					if (textComponent != null)
					{
						((TextComponent)textComponent).SetText();
						textComponent.Parent.Initialize();
					}
				}
				
				//addToCalendar
				var AddToCal = applicationItem.View.GetChildByName("add_to_calendar");
				if (AddToCal != null)
				{
					((AddToCalenderComponent)AddToCal).Event = item.Values;
				}

				var Event = (EventController)applicationItem;
				//map
				var MapUpdateList = Event.MapComponent != null && (Event.MapComponent.Lat == 0 || Event.MapComponent.Long == 0) && string.IsNullOrEmpty(Event.MapComponent.Data.Values["latitude"]) == false && string.IsNullOrEmpty(Event.MapComponent.Data.Values["longitude"]) == false;
				if (MapUpdateList)
				{
					Event.MapComponent.Data = item;
				}
				
				//attachments
				if (Event.AttachmentsComponent != null && Event.AttachmentsComponent.attachments.Count() == 0)
				{
					Event.AttachmentsComponent.Data = applicationItem.Data;
				}


				//pdf button...
				var ShowPdfButton = ((EventController)applicationItem).ShowPdfButton;
				if (ShowPdfButton != null)
				{
					((EventController)applicationItem).ShowPdfButton.Data = item;
				}
			}
		}
	}
    
    
    /// <summary>
    /// Preserve keeps every member of this type from being removed by the linker.
    /// </summary>
    [Foundation.Preserve(AllMembers=true)]
	internal class ItemTemplateCommands: ICommandMethodLibrary
	{
		public ExposureLevel LevelOfExposure { get; } = ExposureLevel.SimpleStringReturns;
		public string Name { get; } = "ItemTemplate";
		
		public void Initialize()
		{
		}
	}
}
