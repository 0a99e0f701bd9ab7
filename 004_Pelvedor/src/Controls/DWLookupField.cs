/*
 * A text field with a lookup button docked inside it: tapping the button finds the application
 * item whose caption is the provider name followed by " Lookup", loads that item's view controller
 * and pushes it. When that page reports a result, the field shows the result's value, stores the
 * result in its binding and raises ValueChanged. Every constructor runs Initialize, which builds
 * and adds the button. LayoutSubviews places the button within the bounds, hides it while the
 * field is disabled, and narrows the field's own frame by the button's width. ProviderName has to
 * be set before the button is tapped, because the item search reads it.
 */
using System;
using System.Linq;
using Foundation;
using CoreGraphics;
using UIKit;
using Pelvedor.Widgets.Lookup;

namespace Pelvedor.Controls
{	
	class DWLookupField : DWTextField
	{		
		private DWButton _btnLookup;
		/// <summary>
		/// Write-only. The value forms the item caption; for example, provider "Customer" makes the
		/// search look for "Customer Lookup".
		/// </summary>
		internal string ProviderName { set { _providerName = value; } }
			
		private LookupResult _result;
		/// <summary>
		/// Held weakly, so this reference alone does not keep the pushed controller alive.
		/// </summary>
		private WeakReference _lookupController = null;
        private string _providerName;
		/// <summary>
		/// Starts as CGRect.Empty with width 0, so the first layout with a non-zero width always
		/// narrows the field.
		/// </summary>
		private CGRect _narrowedFrame = CGRect.Empty;
		
		public DWLookupField() : base()
		{
			Initialize();
		}

		public DWLookupField(CGRect frame) : base(frame)
		{
			Initialize();
		}
		
		
		public DWLookupField(IControlDataBinding binding) : base(binding)
		{
			Initialize();
		}
		
		
		public DWLookupField(IControlDataBinding binding, CGRect frame) : base(binding, frame)
		{
			Initialize();
		}
		

		public DWLookupField(IntPtr ptr) : base(ptr)
		{
			Initialize();
		}

		protected virtual void Initialize()
		{
			_btnLookup = new DWButton();
            // The spaces pad the title, and AutosizeToTitle then sizes the button to it. Dock is
            // read later by CalculateRelativeFrame.
            _btnLookup.SetTitle(" Find... ", UIControlState.Normal);
			_btnLookup.TitleEdgeInsets = new UIEdgeInsets(2, 2, 2, 2);
			_btnLookup.AutosizeToTitle();
			_btnLookup.SetRefit();
			_btnLookup.Dock = DWAlignment.Right;
			_btnLookup.BackgroundColor = UIColor.White;
			_btnLookup.TouchUpInside += HandleLookupButtonClicked;
			_btnLookup.Layer.CornerRadius = 4f;
			// The field's border colour is copied once, here at construction; a later change to
			// the field's border does not reach the button.
			_btnLookup.Layer.BorderColor = this.Layer.BorderColor;
			_btnLookup.Layer.BorderWidth = 1f;
			_btnLookup.TintColor = UIColor.Gray;
			AddSubview(_btnLookup);
			
			TextAlignment = UITextAlignment.Left;
		}
	
    
		public override void LayoutSubviews()
		{
			// Recomputed from the current bounds on every layout pass; the button keeps its own
			// width and height.
			_btnLookup.Frame = CalculateRelativeFrame(_btnLookup.Frame);
			// The button shows only while the field is enabled.
			_btnLookup.Hidden = !Enabled;
			base.LayoutSubviews();
			// The field narrows by the button width once for each width it is given.
			if (this.Frame.Width != _narrowedFrame.Width)
			{
				// Example: a 300-wide frame with an 80-wide button becomes 220 wide. The next pass
				// sees 220 equal to _narrowedFrame and leaves the frame alone. If the width is set
				// back to 300, the field narrows again.
				_narrowedFrame = new CGRect(this.Frame.X, this.Frame.Y, this.Frame.Width - _btnLookup.Frame.Width, this.Frame.Height);
				this.Frame = _narrowedFrame;
			}
		}
		
		
		/// <summary>
		/// The button frame docked inside the field: at the right or left edge, vertically
		/// centred, keeping its size.
		/// </summary>
		CGRect CalculateRelativeFrame(CGRect frame)
		{
			var bounds = Bounds;
			// Dock is tested as flags: any Left bit puts the button at the left edge, otherwise it
			// sits flush right. For bounds 0..220 and an 80-wide button, x = 140.
			var x = (_btnLookup.Dock & DWAlignment.Left) != 0 ? bounds.X : bounds.Right - frame.Width;
			// Centres the button vertically: a height of 44 and a button 30 high give y = 7.
			var y = bounds.Y + (bounds.Height - frame.Height) / 2;
			return new CGRect(x, y, frame.Width, frame.Height);
		}

		private void HandleLookupButtonClicked(object sender, EventArgs e)
		{
			ShowLookupController();
		}

		
		/// <summary>
		/// Never returns null. A missing item and an error during the search both end in the
		/// exception that names the provider; the error is tracked first.
		/// </summary>
		protected virtual ApplicationItem LookupApplicationItem
		{
			get
			{
				try
				{
					// The item is named after the provider followed by " Lookup"; a missing item is
					// reported with the name.
					var item = CommandHandler.FindApplicationItem(i => i.Caption == _providerName + " Lookup");
					if (item != null)
						return item;
				}
				catch(Exception e)
				{
					MetricsService.TrackError(e);
				}
				
				throw new Exception(string.Format("Application Item for provider {0} doesn't exist", _providerName));
			}
		}
		
		
		protected virtual void ShowLookupController()
		{
            var search = LookupApplicationItem;
			// A missing item throws from LookupApplicationItem. A null controller returns before
			// anything is pushed.
			var controller = search.LoadViewController();
			if (controller == null)
				return;
			_lookupController = new WeakReference(controller);
			// The lookup page reports the chosen result once; the field then takes it.
			var page = controller as ILookupPage;
			if (page != null)
			{
				page.ResultChosen += HandleLookupResult;
			}
			UIManager.PushViewControllerDW(null, controller, true, null, search);
		}
		
		protected virtual void HandleLookupResult(LookupResult result)
		{
			// Convert.ToString turns a null Value into an empty string.
			_result = result;
			Text = Convert.ToString(_result.Value);
			if (binding != null)
				binding.Value = _result;
            // Raised after Text and the binding are updated, so listeners read the new state.
            SendActionForControlEvents(UIControlEvent.ValueChanged);
		}

        public override void Reset()
		{
			_result = null;
			base.Reset();
		}
	}
}
