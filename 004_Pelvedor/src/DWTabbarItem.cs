/*
 * A tab-bar button that can show an icon, a second image view centred at half the button's height,
 * a title label and optional highlight layers, and that passes each tap to a callback the caller
 * sets. Selection only recolours the title: the theme's link colour when selected and its body
 * colour otherwise, with blue and gray as fallbacks. The tab lazily loads its screen from its
 * application item and hands out that screen's navigation item, or its own navigation item when
 * there is no screen.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	internal class DWTabbarItem : UIButton, IApplyTheme
	{

		internal static UIImage DefaultIcon;

		readonly float OPACITY_SELECTED_BACKGROUNDCOLOR;

		internal DWImageView icon;

		internal DWHiglightImageView image;

		CoreAnimation.CALayer topHighlightLayer;

		CoreAnimation.CALayer highlightLayer;

		ControlHighlighter highlighter;

		bool selected;

		bool isSelected;

		internal ApplicationItem AppItem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.item; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.item = value;
				
				var imageUrl = value != null ? value.Image : null;

				var selectedUrl = value != null ? value.Image : null;

				SetBackgroundImages(imageUrl, selectedUrl);
			}
		}

		internal System.Action<DWTabbarItem> OnClick
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ 
				this.onClick = value;
			}
		}

		public UILabel Label
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return label;
			}
		}

		internal bool IsSelected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{ 
				this.isSelected = value;

				// Setting IsSelected only recolours the label; images and highlight layers are not
				// touched here.
				if(value)
				{
					this.SetSelectedState();
				}
			  	else
				{
					this.SetUnSelectedState();
			  	}
			}
		}

		internal ControlHighlighter HighLighter
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.highlighter; }
		}

		internal string TextColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if(label != null)  
					label.TextColor = ColorUtility.ColorFromHex(value);
			}
		}

		//Application item associated with this tab
		ApplicationItem item;

		System.Action<DWTabbarItem> onClick;

		//Same text as in the app list
		protected UILabel label;


		string titleText;

		Style theme;

		/// <summary>
		/// Falls back to blue when there is no theme or the theme has no link colour; NormalColor
		/// falls back to gray in the same way.
		/// </summary>
		UIColor SelectedColor { get { return theme != null && theme.LinkColor != null ? theme.LinkColor : UIColor.Blue; } }

		UIColor NormalColor { get { return theme != null && theme.BodyColor != null ? theme.BodyColor : UIColor.Gray; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal DWTabbarItem(Style Theme, CGRect rect, string imageUrl, string title, bool ShineOnBackground, bool showTitle = true, UIFont font=null, bool showImage=true)
		{
			theme = Theme;
			if (font == null) 
			{
				font = UIFont.SystemFontOfSize(13f);
			}

			titleText = title;

			var height = rect.Height;


			if (showImage)
			{
				// The image view is a square half the button's height, centred in the button; for
				// an 80×50 rect it is 25×25 at (27.5, 12.5).
				var halfWidth = rect.Width / 2f;
				var halfHeight = height / 2f;

				// The icon covers the whole button rect, behind the smaller image view.
				icon = new DWImageView(new CGRect(0, 0, rect.Width, rect.Height));

				image = new DWHiglightImageView(imageUrl, imageUrl) { Frame = new CGRect(halfWidth - (height / 4), halfHeight - (height / 4), height / 2, height / 2) };

				// With a URL, the icon loads from it and both views get DefaultIcon as their
				// default image; without a URL, both show DefaultIcon directly.
				if (imageUrl != null)
				{
					icon.DefaultImage = DefaultIcon;
					icon.ImageUrl = imageUrl;
					image.DefaultImage = DefaultIcon;
					image.OnImageChanged += (sender, hasImage) =>
					{
						if (selected && hasImage)
						{
							image.Image = image.Image.ChangeColor(UIColor.White);
						}
					};
				}
				else
				{
					icon.Image = DefaultIcon;
					image.Image = DefaultIcon;
				}

				image.ContentMode = UIViewContentMode.ScaleAspectFit;
				icon.ContentMode = UIViewContentMode.ScaleAspectFit;

				AddSubview(icon);
				AddSubview(image);

				if (ShineOnBackground)
				{
					highlightLayer = new CoreAnimation.CALayer();

					// A circle as tall as the button, offset by the image's mid-x less half its
					// height on both axes. For a height of 50, the 25-point image gives 12.5 −
					// 12.5 = 0, so the circle is 50×50 at (0,0).
					var highLightLayerHalfHeight = image.Bounds.Height / 2;
					var middleOfView = image.Bounds.GetMidX() - highLightLayerHalfHeight;
					highlightLayer.Frame = new CGRect(middleOfView, middleOfView, height, height);
					highlightLayer.ContentsGravity = CoreAnimation.CALayer.GravityCenter;

					highlightLayer.CornerRadius = height / 2;
					Layer.AddSublayer(highlightLayer);

					var defaultcolor = new UIColor(0.5f, 0.5f, 0.5f, 1f);

					highlightLayer.BackgroundColor = defaultcolor.CGColor;
					highlightLayer.Opacity = OPACITY_SELECTED_BACKGROUNDCOLOR;

					topHighlightLayer = new CoreAnimation.CALayer();
					// The top highlight spans the full width, at the same vertical offset as the
					// circle.
					topHighlightLayer.Frame = new CGRect(0, middleOfView, rect.Width, height);
					Layer.AddSublayer(topHighlightLayer);
					topHighlightLayer.BackgroundColor = defaultcolor.CGColor;
					topHighlightLayer.Opacity = OPACITY_SELECTED_BACKGROUNDCOLOR;

					//Add the negative gradient at top part of topHighlight
					var topNegativeGradient = new CoreAnimation.CAGradientLayer();
					var nssc = defaultcolor.CGColor;

					var blackColorWithAlpha = UIColor.Black.ColorWithAlpha(0f).CGColor;

					topNegativeGradient.Colors = new CGColor[]{
						
						blackColorWithAlpha, nssc
					};

					// The gradient runs from transparent black to the grey and covers the top
					// fifth of the top highlight.
					topNegativeGradient.Frame = new CGRect(0,
										 0,
										 topHighlightLayer.Frame.Width,
										 topHighlightLayer.Frame.Height * 0.2f);

					topHighlightLayer.AddSublayer(topNegativeGradient);
				}
			}


			if (showTitle)
			{
				// The label fills the top half of the button less one point and starts one point
				// down, so a 50-point rect gives a 24-point label. Its title is looked up as a
				// localized string.
				label = new UILabel(new CGRect(0, 1, rect.Width, (rect.Height / 2) - 1))
				{
					Font = font,
					BackgroundColor = UIColor.Clear,
					TextAlignment = UITextAlignment.Center,
					TextColor = SelectedColor,
					Text = NSString.LocalizedString(title, null),
				};
				AddSubview(label);
			}

			// The highlight layers are still null when showImage or ShineOnBackground is false,
			// and the highlighter is given those nulls.
			highlighter = new ControlHighlighter(this)
			{
				HighlightLayer = highlightLayer,
				TopHighlightLayer = topHighlightLayer
			};


			TouchUpInside += ButtonClick;

			// This reads item.Image and label directly, so a cancelled touch expects AppItem to be
			// set and the tab to have a title.
			TouchCancel += (sender, args) =>
			{
				if (!this.isSelected)
				{
					this.SetBackgroundImages(this.item.Image, this.item.Image);
					this.label.TextColor = NormalColor;
				}
			};
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void SetSelectedState()
		{
			// A tab built with showTitle false has no label to colour.
			if (label != null)
				label.TextColor = SelectedColor;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void SetUnSelectedState()
		{
			if (label != null)
				label.TextColor = NormalColor;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ButtonClick(object sender, EventArgs e)
		{
			if (this.onClick != null)
				this.onClick(this);
		}
	

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void LayoutSubviews()
		{
			base.LayoutSubviews();

			// The text was added after the background images, so bring it to the front:
			if(label != null) 
			{
				this.BringSubviewToFront(this.label);
			}

		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetBackgroundImages(string normal, string selected)
		{
		}

		//handle changes to the theme
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ApplyTheme()
		{
			
		}

		/// <summary>
		/// What the tab stands for besides its item (e.g. an inline controller); null when nothing.
		/// </summary>
		internal object Item { get; set; }

		/// <summary>
		/// The screen the tab shows (made on first use); null for a tab without an item.
		/// </summary>
		internal UIViewController Controller
		{
			// Loaded from AppItem on first read and then cached. A null AppItem gives null, and
			// the next read tries again.
			get { return controller ?? (controller = AppItem == null ? null : AppItem.LoadViewController()); }
			set { controller = value; }
		}

		UIViewController controller;

		/// <summary>
		/// The navigation item of the tab's screen (its bar buttons).
		/// </summary>
		internal UINavigationItem NavigationItem
		{
			// Without a controller, the tab makes and keeps its own item. Bar buttons set before
			// the screen exists go to that item, and once the screen loads, its own item is
			// returned instead.
			get { return Controller != null ? Controller.NavigationItem : (navigationItem ?? (navigationItem = new UINavigationItem())); }
		}

		UINavigationItem navigationItem;

		/// <summary>
		/// The tab's view on the bar.
		/// </summary>
		internal UIView View
		{
			get { return this; }
		}
	}
}
