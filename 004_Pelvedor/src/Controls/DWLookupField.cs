using System;
using System.Linq;
using Foundation;
using CoreGraphics;
using UIKit;
using Pelvedor.Widgets.Lookup;

namespace Pelvedor.Controls
{	
	/// <summary>
	/// A text field with a Find button that opens a lookup and writes the chosen result back.
	/// </summary>
	class DWLookupField : DWTextField
	{		
		private DWButton _btnLookup;
		internal string ProviderName { set { _providerName = value; } }
			
		private LookupResult _result;
		private WeakReference _lookupController = null;
        private string _providerName;
		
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
            _btnLookup.SetTitle(" Find... ", UIControlState.Normal);
			_btnLookup.TitleEdgeInsets = new UIEdgeInsets(2, 2, 2, 2);
			_btnLookup.AutosizeToTitle();
			_btnLookup.SetRefit();
			_btnLookup.Dock = Gravity.Right;
			_btnLookup.BackgroundColor = UIColor.White;
			_btnLookup.TouchUpInside += HandleLookupButtonClicked;
			_btnLookup.Layer.CornerRadius = 4f;
			// Border colour is copied once here; later field changes are not followed.
			_btnLookup.Layer.BorderColor = this.Layer.BorderColor;
			_btnLookup.Layer.BorderWidth = 1f;
			_btnLookup.TintColor = UIColor.Gray;
			AddSubview(_btnLookup);
			
			TextAlignment = UITextAlignment.Left;
		}
	
    
		public override void LayoutSubviews()
		{
			_btnLookup.Frame = Boardview.CalculateRelativeFrame(_btnLookup.GetFrame());
			// The lookup button is hidden whenever the field is disabled.
			_btnLookup.Hidden = !IsEnabled;
			base.LayoutSubviews();
			// The field narrows by the button width on every layout pass, so repeated passes keep
			// shrinking it.
			this.Frame = new CGRect(this.Frame.X, this.Frame.Y, this.Frame.Width - _btnLookup.Frame.Width, this.Frame.Height);			
		}
		
		
		private void HandleLookupButtonClicked(object sender, EventArgs e)
		{
			ShowLookupController();
		}

		
		protected virtual ApplicationItem LookupApplicationItem
		{
			get
			{
				try
				{
					// The item key is the provider name followed by " Lookup"; a missing key is
					// logged, then rethrown with the name.
					return PelveDorProvider.Instance.ApplicationFactory.AppItems[_providerName + " Lookup"];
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
			// The getter is read twice; the handlers attach to the second lookup.
			LookupApplicationItem.Activate();
            var search = LookupApplicationItem;
			// Both exits handle the result, so one result can be applied twice; handlers build up
			// with every opening.
			search.DisappearedState += delegate {
                if (search.IsDisposed == false && search.BoardManager.PageResult is LookupResult)
				{
                    HandleLookupResult((LookupResult)search.BoardManager.PageResult);
				}
			};
            search.CompletedState += delegate {
                if (search.IsDisposed == false && search.BoardManager.PageResult is LookupResult)
				{
                    HandleLookupResult((LookupResult)search.BoardManager.PageResult);
				}
			};
		}
		
		protected virtual void HandleLookupResult(LookupResult result)
		{
			_result = result;
			// Text, binding value and change notice are updated in this order.
			CurrentText = _result.Value;
			((IControlDataBinding)_base._Binding).Value = _result;
            ControlChanged(_controlWasChanged);
		}

        public override void Reset()
		{
			// Cleared before base reset so no old result outlives the cleared text.
			_result = null;
			base.Reset();
		}
	}
}
