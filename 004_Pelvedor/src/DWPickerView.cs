/*
 * A panel that slides up from below the bottom of the screen, with a toolbar holding a Done button
 * above a white container for views that callers supply. Present animates the frame up by its own
 * height, and Dismiss animates it back off the screen. IsVisible changes as soon as either call is
 * made, so a repeated call returns early. When an animation ends, the matching selector either
 * raises Presented or removes the view from its superview. AddContent stacks the caller's views
 * vertically inside the container.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	internal class DWPickerView : UIView
	{

		UIToolbar tlbMain;
		UIView controlContainer;
		UIBarButtonItem btnDone;
		UIBarButtonItem spacer;
		bool showToolbar;
		bool isVisible;

		public bool ShowToolbar
		{

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				showToolbar = value;
				SetNeedsDisplay();
			}
		}

		public bool IsVisible
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isVisible; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { isVisible = value; }
		}

		Action<DWPickerView> onPresented;
		public event Action<DWPickerView> Presented
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				onPresented += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				onPresented -= value;
			}
		}

		/// <summary>
		/// Starts with an empty handler so that Dismiss can invoke it without a null check; Setup
		/// gives onPresented an empty handler in the same way.
		/// </summary>
		Action<DWPickerView> onDismissed = p => { };
		public event Action<DWPickerView> Dismissed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				onDismissed += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				onDismissed -= value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DWPickerView(bool showToolbar = true) : base()
		{
			this.showToolbar = showToolbar;
			Setup();
		}



		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Setup()
		{
			// Starts just below the visible screen, at full width and 40% of the screen height;
			// for example, on an 800-point-tall screen the frame is at y=800 with a height of 320.
			Frame = new CGRect(0, UIScreen.MainScreen.Bounds.Height, UIScreen.MainScreen.Bounds.Width, UIScreen.MainScreen.Bounds.Height * 0.4f);
			BackgroundColor = UIColor.Clear;

			tlbMain = new UIToolbar(new CGRect(0, 0, Frame.Width, 44))
			{
				BarStyle = UIBarStyle.Default,
				Translucent = true,
				TintColor = UIColor.White,
				BackgroundColor = UIColor.Clear
			};
			AddSubview(tlbMain);

			// Fills the area under the 44-point toolbar, down to the bottom of the panel.
			controlContainer = new UIView(new CGRect(0, 44, Frame.Width, Frame.Height - 44));
			controlContainer.BackgroundColor = UIColor.White;
			AddSubview(controlContainer);

			spacer = new UIBarButtonItem(UIBarButtonSystemItem.FlexibleSpace);
			btnDone = new UIBarButtonItem("Done", UIBarButtonItemStyle.Done, Done);
			UIBarButtonItem lblText;
			// Without the toolbar flag, the leading item is blank instead of a disabled "Select"
			// label; the Done button is added in both cases.
			if (!showToolbar)
			{
				lblText = new UIBarButtonItem();
			}
			else 
			{
				lblText = new UIBarButtonItem("Select", UIBarButtonItemStyle.Plain, null);
			}
			lblText.TintColor = UIColor.Black;
			lblText.Enabled = false;
			tlbMain.SetItems(new UIBarButtonItem[] { lblText, spacer, btnDone }, false);

			onPresented += p => { };
		}



		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Present()
		{
			if (IsVisible)
				return;

			UIView.BeginAnimations("PresentPicker");
			UIView.SetAnimationDuration(0.3f);
			UIView.SetAnimationDelegate(this);
			// The selector name must match the Export attribute on PresentDone, which UIKit calls
			// when the animation stops.
			UIView.SetAnimationDidStopSelector(new ObjCRuntime.Selector("presentDone"));

			controlContainer.BackgroundColor = UIColor.White;
			tlbMain.BackgroundColor = UIColor.White;
			// Moves the frame up by its own height so that its bottom edge meets the bottom of the
			// screen.
			Frame = new CGRect(0, UIScreen.MainScreen.Bounds.Height - Frame.Height, UIScreen.MainScreen.Bounds.Width, Frame.Height);
			UIView.CommitAnimations();

			// Set before the animation finishes, so a second Present during the slide returns
			// early.
			IsVisible = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dismiss(bool hide = true)
		{
			if (!IsVisible)
				return;
			
			// Listeners are told about the dismissal before the slide-out starts, not when it
			// ends.
			onDismissed(this);

			UIView.BeginAnimations("PresentPicker");
			UIView.SetAnimationDuration(0.3f);
			UIView.SetAnimationDelegate(this);
			UIView.SetAnimationDidStopSelector(new ObjCRuntime.Selector("dismissDone"));

			Frame = new CGRect(0, UIScreen.MainScreen.Bounds.Height, UIScreen.MainScreen.Bounds.Width, Frame.Height);
			tlbMain.BackgroundColor = UIColor.Clear;
			controlContainer.BackgroundColor = UIColor.Clear;
			UIView.CommitAnimations();

			IsVisible = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Done(object sender, EventArgs e)
		{
			Dismiss();
		}



		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddContent(bool clearContent, params UIView[] content)
		{
			if (clearContent)
			{
				ClearContent();
			}
			
			// Content starts at a 44-point offset when the toolbar is shown. Each view keeps its
			// own height and takes the container's width, so views 100 and 50 points tall land at
			// y=44 and y=144.
			nfloat yPos = showToolbar ? 44f : 0f;

			foreach (var c in content)
			{
				c.Frame = new CGRect(0, yPos, controlContainer.Frame.Width, c.Frame.Height);
				controlContainer.AddSubview(c);

				yPos += c.Frame.Height;
			}
		}

		[Export("presentDone")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		void PresentDone()
		{
			onPresented(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ClearContent()
		{

			foreach (var subview in controlContainer.Subviews)
			{
				subview.RemoveFromSuperview();
			}
		}

		/// <summary>
		/// Runs when the slide-out ends. The IsVisible check keeps the view in place if Present was
		/// called again during the animation.
		/// </summary>
		[Export("dismissDone")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		void DismissDone()
		{
			//Remove the view
			if (!IsVisible)
				RemoveFromSuperview();
		}
	}
}
