/*
 * Star rating input laid out horizontally. On every pass, LayoutSubviews discards the star image
 * views and rebuilds one per star, sized from the control width. RefreshStars then picks a full,
 * half or empty image for each star from the current rating. Touches turn a position into a
 * rating, which is applied and written back as text to the bound WSInputParameter only when the
 * control is editable. Setting ParameterBinding reads the maximum and the current value from that
 * parameter.
 */
using System;
using Foundation;
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
	#pragma warning disable 0169
	using DataModel;using Controls;
	internal class DWRatingControl : DWLinearLayout, IInputControl
	{
		private const int kDefaultLeftMargin = 5;
		private const int kDefaultMidMargin = 5;
		
		/// <summary>
		/// Initialize makes the selected and half images white and the not-selected image light
		/// gray.
		/// </summary>
		private UIImage notSelectedStar, selectedStar, halfSelectedStar;
		private float leftMargin, midMargin;
		/// <summary>
		/// Bounds used by the Rating setter. Initialize sets them to 0 and float.MaxValue, so
		/// ratings are not capped by the star count.
		/// </summary>
		private float minAllowedRating, maxAllowedRating;
		private NSMutableArray starViews;
		private WSInputParameter parameterBinding;
		
		private float _rating;
		private float _maxRating;
		bool isEditable;
		/// <summary>
		/// showHalfStar changes only through half-star touches, and RefreshStars draws a half star
		/// only while it is true.
		/// </summary>
		private bool halfStarsEnabled, showHalfStar;
		string dataType;

		public DWRatingControl() : base(Orientation.horizontal)
		{
			Initialize();
		}

		public DWRatingControl(CGRect frame) : base(frame, Orientation.horizontal)
		{
			Initialize();
		}

		/// <summary>
		/// A number in the current culture, else in the invariant one; empty text gives 0 when
		/// allowEmpty is set, and any other text that is no number gives 0 as well.
		/// </summary>
		static float LocalizedStringToFloatValue(string value, bool allowEmpty)
		{
			// Under a German culture "3.5" fails the first parse, because the dot is not the
			// decimal sign and NumberStyles.Float allows no thousands separators, so the invariant
			// parse gives 3.5.
			float result;
			if (string.IsNullOrWhiteSpace(value))
				return 0;
			if (float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out result)
				|| float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
				return result;
			return 0;
		}
		
		void Initialize()
		{
			this.starViews = NSArray.FromNSObjects() as NSMutableArray ?? new NSMutableArray();
			this.leftMargin = kDefaultLeftMargin;
			this.midMargin = kDefaultMidMargin;
			this.minAllowedRating = 0.0f;
			this.maxAllowedRating = float.MaxValue;
			// Five stars until a binding supplies MaximalValue.
			this.MaxRating = 5;
			var defColor = UIColor.White;
			this.SetupView();
			this.CreateHalfSelectedStar(defColor);
			this.CreateSelectedStar(defColor);
			this.CreateNotSelectedStar(UIColor.LightGray);
		}
		
		internal void CreateHalfSelectedStar(UIColor color)
		{
			this.halfSelectedStar = UIImage.FromFile("star-half.png")
				.ChangeColor(color);
		}
		
		internal void CreateSelectedStar(UIColor color)
		{
			this.selectedStar = UIImage.FromFile("star.png")
				.ChangeColor(color);
		}
		
		internal void CreateNotSelectedStar(UIColor color)
		{
			this.notSelectedStar = UIImage.FromFile("star.png")
				 .ChangeColor(color);
		}
		
		private void SetupView()
		{
			CGRect frame = this.Frame;
			this.Frame = frame;
		}

		private void CleanUp()
		{
			// Every star view leaves the view hierarchy before the array is emptied.
			for (nuint i = 0; i < this.starViews.Count; i++)
			{
				DWImageView starView = this.starViews.GetItem<DWImageView>(i);

				starView.RemoveFromSuperview();
			}
			this.starViews.RemoveAllObjects();
		}
	
		public override void LayoutSubviews()
	    {
	        base.LayoutSubviews();

	        // Stars are rebuilt from scratch on every layout pass.
	        if(starViews.Count != 0)
	        {
	            CleanUp();
	        }

	        // With no positive maximum, no stars are drawn.
	        if(this._maxRating <= 0)
	        {
	            return;
	        }

	        CGSize buttonSize;
	        CGRect buttonRect;

	        nfloat buttonWidth;
	        nfloat height = this.Frame.Size.Height;
	        nfloat width = this.Frame.Size.Width;

	        // The left margin and one margin per star come off the width. At 200 points with 5
	        // stars this gives (200 - 5 - 25) / 5 = 34, with stars at x 5, 44, 83, 122 and 161,
	        // each 34 square and 5 points from the top.
	        buttonWidth = (width - this.leftMargin - this._maxRating * this.midMargin) / this._maxRating;

	        buttonSize = new CGSize(buttonWidth, buttonWidth);

	        for(int ii = 0; ii < this._maxRating; ii++)
	        {
				buttonRect = new CGRect(this.leftMargin + ii * buttonSize.Width + ii * this.midMargin, 5,
	                                buttonSize.Width,
	                                buttonSize.Height);

	            var starView = new DWImageView(buttonRect)
				{ ContentMode = UIViewContentMode.ScaleAspectFit };
	            starView.TintColor = Theme.IconColor;
				starView.SetImage(this.notSelectedStar);
				// A star is highlighted only up to the rating rounded up; 2.5 highlights three.
				starView.Highlighted = ii < ((int)Math.Ceiling (this._rating));
				// The tag is the rating a full-star touch on this star gives: 1 for the first
				// star.
				starView.Tag = ii + 1;
				this.AddSubview(starView);
				
	            this.starViews.Add(starView);
	        }

			// Images follow the rating that was set before the rebuild.
			this.RefreshStars();
	    }
		
		public override void TouchesBegan(NSSet touches, UIEvent evt) {
			base.TouchesBegan(touches, evt);
			this.HandleTouchAtLocation(((UITouch)touches.AnyObject).LocationInView(this));
		}

		public override void TouchesMoved(NSSet touches, UIEvent evt) {
			base.TouchesMoved(touches, evt);
			this.HandleTouchAtLocation(((UITouch)touches.AnyObject).LocationInView(this));
		}

		public override void TouchesEnded(NSSet touches, UIEvent evt) {
			base.TouchesEnded(touches, evt);
		}

		/// <summary>
		/// A full-star touch outside every star does nothing; otherwise the rating changes only
		/// when the control is editable.
		/// </summary>
		private void HandleTouchAtLocation(CGPoint touchLocation) {
			float newRating = 0;
		
			if (this.halfStarsEnabled) {
				// At width 200 with 5 stars, each slot is 35 wide plus a 5-point margin. A touch
				// at x 100 is 95 in, which is slot 2 and 15 points into it, not past half of 35,
				// so the rating becomes 2.5 with a half star. A touch at x 120 would give 3.
				float width = (float)this.Bounds.Size.Width - this.leftMargin - (this._maxRating - 1) * this.midMargin;
				float starWidth = width/this._maxRating;
				float starAndMarginSize = starWidth + this.midMargin;
				float currentPosition = (float)touchLocation.X - this.leftMargin;
				int starIndex = (int)Math.Floor(currentPosition/starAndMarginSize);

				newRating = starIndex + 1;

				if ((currentPosition - (starIndex * starAndMarginSize)) > starWidth/2)
					this.showHalfStar = false;
				else if ((currentPosition - (starIndex * starAndMarginSize)) <= starWidth/2) {
					this.showHalfStar = true;
					newRating = starIndex + 0.5f;
				}
			}else {
				DWImageView foundView = null;
				for (nuint ii = 0; ii < this.starViews.Count; ii++) {
					var starView = this.starViews.GetItem<DWImageView>(ii);
					if (starView.Frame.Contains(touchLocation)) {
						foundView = starView;
						break;
					}
				}
				if(foundView == null) {
					return;
				}
	
				newRating = foundView.Tag;
			}
			// The bound parameter gets the clamped rating as current-culture text, which
			// LocalizedStringToFloatValue tries first when reading it back.
			if (this.isEditable) {
				this.Rating = newRating;
				if (this.parameterBinding != null)
					this.parameterBinding.Value = this._rating.ToString();
			}
		}

		internal bool HalfStarsEnabled { 
			set {
				this.halfStarsEnabled = value;
				// Turning half stars off rounds a fractional rating up: 2.5 becomes 3.
				if (!this.halfStarsEnabled) {
					if (this._rating - (int)this._rating > 0)
						this.Rating = (int)Math.Ceiling (this._rating);
				}
			}
		}
		internal bool IsEditable { 
			set {
				if (this.isEditable != value) {
					this.isEditable = value;
				}
			}
		}
		internal float Rating { 
			set {
				var newRating = value;

				// Clamps to minAllowedRating and maxAllowedRating; the stars are redrawn only when
				// the value actually changes.
				if (newRating < this.minAllowedRating)
					newRating = this.minAllowedRating;

				if (newRating > this.maxAllowedRating)
					newRating = this.maxAllowedRating;

				if (this._rating != newRating) {
					this._rating = newRating;
					this.RefreshStars();
				}
			}
		}
		internal int MaxRating { 
			set {
				// Takes effect at the next LayoutSubviews pass; existing stars are not rebuilt
				// here.
				this._maxRating = value;
			} 
		}
		public bool IsRequired { 
			set {
				// Any assignment removes the current star views, and the next layout pass rebuilds
				// them.
				if (this.starViews != null) {
					this.CleanUp();
				}
			} 
		}
		public new string DataType { 
			set {
				this.dataType = value;
			} 
		}
		public WSInputParameter ParameterBinding { 
			set {
				// A null binding is ignored and the old one stays.
				if (value != null) {
					this.CleanUp();

					this.parameterBinding = value;
					this.IsRequired = this.parameterBinding.IsRequired;
					this.UpdateControlFromBinding();
				}
			} 
		}

		public void Bind() {
		}
		public void Reset() {
			this.CleanUp();

			string value = this.parameterBinding != null ? Convert.ToString(this.parameterBinding.Value) : "";

			// The bound value is truncated to a whole number of stars: 3.5 gives 3, and empty text
			// gives 0.
			this.Rating = !string.IsNullOrEmpty(value) ? (int)LocalizedStringToFloatValue(value, true) : 0;
			this.HalfStarsEnabled = this.halfStarsEnabled;
		}

		private void RefreshStars() {
			// With rating 2.5 and showHalfStar set, stars 0 and 1 are full, star 2 is half and the
			// rest are empty; without showHalfStar, star 2 is empty too.
			var starsFullCount = (int)Math.Floor(this._rating);
	        for(var ii = 0; ii < (int)this.starViews.Count; ii++) {
	            var starView = this.starViews.GetItem<DWImageView>((nuint)ii);

				if(starView != null) {
					if (starsFullCount > ii) {
						starView.SetImage(this.selectedStar);
					} else {
						if(this.showHalfStar && (ii == starsFullCount) && ((this._rating - (int)this._rating)!=0)) {
							starView.SetImage(this.halfSelectedStar);
						}else {
							starView.SetImage(this.notSelectedStar);
						}
					}
				}
	        }
		}	

		private void SetMaxRating(int maxRating) {
			if(this._maxRating != maxRating) {
				_rating = 0;
				this._maxRating = maxRating;
			}
		}
		
		private void UpdateControlFromBinding() {
			// The maximum is truncated to a whole number of stars; the value keeps its fraction.
			this.MaxRating = (int)LocalizedStringToFloatValue(Convert.ToString(this.parameterBinding.MaximalValue),true);
		    this.Rating = LocalizedStringToFloatValue(Convert.ToString(this.parameterBinding.Value),true);
		}
		#pragma warning restore 0169

		object IInputControl.Value {
			// Returns the boxed float rating, not the text written to the binding.
			get { return _rating; }
		}

		IControlDataBinding IInputControl.Binding { get { return null; } }

		Scene IInputControl.Scene { get { return Scene.Of(this); } }
	}
}
