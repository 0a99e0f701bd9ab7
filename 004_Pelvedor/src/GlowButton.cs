/*
 * A UIButton that resizes itself to its content and keeps its height. With an image, the width
 * follows the image's aspect ratio inside a 10-point padding on every side. With only a title, the
 * width comes from the title font's point size and line height. LayoutSubviews, SizeToFit and
 * SetImage each apply this rule, and LayoutSubviews also rebuilds the rounded gradient and mask
 * layers on every pass. The Binding, DeclaredSize and Value members take the layout-template
 * inputs the button is given.
 */
using System;
using Foundation;
using UIKit;
using CoreAnimation;
using CoreGraphics;


using System.Runtime;



namespace Pelvedor
{
	class GlowButton : UIButton,ILayoutTemplateControl
	{
        /// <summary>
        /// Padding on each side of the image. It is subtracted twice from the height, so a button
        /// 20 points tall or less yields a zero or negative width.
        /// </summary>
        private const int BUTTON_PADDING = 10;
        private static readonly float BUTTON_CORNER_RADIUS = 10f;

        CAGradientLayer shineLayer = null;
        CAGradientLayer borderLayer = null;
        CAShapeLayer maskLayer = null;

		#region constructors

		public GlowButton () : base()
		{
            this.Initialize();
		}

        public GlowButton(CGRect frame) : base(frame)
        {
            this.Initialize();
        }



        IControlDataBinding binding = null;
        public IControlDataBinding Binding {
            set
            {
                this.binding = value;
            }
        }

        public System.Drawing.AMSize? DeclaredSize { get; set; }

        object bindingKey = null;
        public object Value {
            set
            {
                // The cast throws InvalidCastException when the value is not a string; null passes
                // through as null.
                this.bindingKey = (string)value;
            }
        }

        #endregion

        private void Initialize()
        {
            // Clips so the content stays inside the button's bounds.
            this.ClipsToBounds = true;
        }

        /// <summary>
        /// Builds a gradient layer and a border gradient layer, both with the 10-point corner
        /// radius, and masks the border with a black-edged, clear-filled shape layer. It stores
        /// them in shineLayer and borderLayer. LayoutSubviews calls it, so a new set is made on
        /// every layout pass.
        /// </summary>
        private void AddStyle(UIButton _button)
        {
            _button.Frame = this.Frame;
            this.ClipsToBounds = true;

            var _gradient = new CAGradientLayer();
            _gradient.Frame = base.Bounds;

            _gradient.CornerRadius = GlowButton.BUTTON_CORNER_RADIUS;

            //Add border
            var _borderLayer = new CAGradientLayer();
            _borderLayer.Frame = Bounds;
            _borderLayer.CornerRadius = GlowButton.BUTTON_CORNER_RADIUS; ;

            CAShapeLayer maskLayer = new CAShapeLayer();
            maskLayer.Frame = Bounds;
            maskLayer.CornerRadius = GlowButton.BUTTON_CORNER_RADIUS;
            maskLayer.BorderWidth = 1;
            maskLayer.BorderColor = UIColor.Black.CGColor;
            maskLayer.FillColor = UIColor.Clear.CGColor;

            _borderLayer.Mask = maskLayer;

            shineLayer = _gradient;
            borderLayer = _borderLayer;
        }

        /// <summary>
        /// The base layout runs first so that TitleLabel and CurrentImage reflect the current state
        /// before the button measures and resizes itself.
        /// </summary>
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            this.AddStyle(this);

            // The title label fills the whole bounds before the width changes below.
            this.TitleLabel.Frame = this.Bounds;

            //Add padding to the button frame so it is scaled to image size plus padding
            if (this.CurrentImage != null)
            {
                var _height = this.Bounds.Height;
                // Example: height 50 with a 100×50 image gives 100 / 50 × (50 − 20) = 60, so the
                // button becomes 60 wide and 50 tall, with the image inside 10-point insets.
                var _width = this.CurrentImage.Size.Width / this.CurrentImage.Size.Height * (_height - GlowButton.BUTTON_PADDING * 2);

                this.Frame = new CGRect (this.Frame.X, this.Frame.Y, _width, _height);
                this.ImageEdgeInsets = new UIEdgeInsets (GlowButton.BUTTON_PADDING, GlowButton.BUTTON_PADDING, GlowButton.BUTTON_PADDING, GlowButton.BUTTON_PADDING);
                this.TitleEdgeInsets = new UIEdgeInsets (0, 0, 0, 0);
            } 
            else
            {
                var _height = this.Bounds.Height;
                // Example: a 16-point font with a 20-point line height on a 50-point-tall button
                // gives 16 / 20 × 30 × 2 = 48 points of width.
                var _width = this.TitleLabel.Font.PointSize / this.TitleLabel.Font.LineHeight * (_height - GlowButton.BUTTON_PADDING * 2) * 2;

                this.Frame = new CGRect (this.Frame.X, this.Frame.Y, _width, _height);

                // Clears image insets left over from an earlier pass that had an image.
                this.ImageEdgeInsets = new UIEdgeInsets (0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Applies the same sizing rule as LayoutSubviews, but measures from Frame after
        /// base.SizeToFit has set the fitted height.
        /// </summary>
        public override void SizeToFit()
        {
            base.SizeToFit();

            var buttonSize = this.Frame.Size;
            nfloat _width = 0f;

            if (this.CurrentImage != null)
            {
                var _height = this.Frame.Size.Height;
                _width = this.CurrentImage.Size.Width / this.CurrentImage.Size.Height * (_height - GlowButton.BUTTON_PADDING * 2);
                buttonSize = new CGSize(_width, _height);

                this.ImageEdgeInsets = new UIEdgeInsets (GlowButton.BUTTON_PADDING, GlowButton.BUTTON_PADDING, GlowButton.BUTTON_PADDING, GlowButton.BUTTON_PADDING);
                this.Frame = new CGRect (this.Frame.X, this.Frame.Y, buttonSize.Width, buttonSize.Height);

            } 
            else
            {
                var _height = this.Frame.Size.Height;
                _width = this.TitleLabel.Font.PointSize / this.TitleLabel.Font.LineHeight * (_height - GlowButton.BUTTON_PADDING * 2) * 2;
                buttonSize = new CGSize(_width, _height);

                this.Frame = new CGRect (this.Frame.X, this.Frame.Y, buttonSize.Width, buttonSize.Height);
                this.ImageEdgeInsets = new UIEdgeInsets (0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Resizes the frame to the new image's aspect ratio before handing the image to the base
        /// class. The image must not be null, because its Size is read first. Example: a
        /// 40-point-tall button and a 30×30 image get width 1 × (40 − 20) = 20.
        /// </summary>
        public override void SetImage (UIImage image, UIControlState forState)
        {            
            var _height = this.Frame.Size.Height;
            var _width = image.Size.Width / image.Size.Height * (_height - GlowButton.BUTTON_PADDING * 2);

            this.Frame = new CGRect (this.Frame.X, this.Frame.Y, _width, _height);

            base.SetImage (image, forState);
        }

        /// <summary>
        /// A button the size of the image, for a toggle over the view given.
        /// </summary>
        public GlowButton(UIImage image, UIView view) : this(new CGRect(CGPoint.Empty, image != null ? image.Size : CGSize.Empty))
        {
        }

        /// <summary>
        /// Whether what the button folds is folded: the button shows its selected state.
        /// </summary>
        internal bool Collapsed
        {
            get { return Selected; }
            set { Selected = value; }
        }
	}
}
