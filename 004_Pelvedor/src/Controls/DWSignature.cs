/*
 * A signature pad view built on the base signature control. Setup draws a black baseline and a
 * clear button whose right edge sits 7 points inside the default section width. While a stroke is
 * in progress, touches turn off scrolling in the nearest enclosing scroll view, and scrolling is
 * turned back on when the stroke ends or is cancelled. Its input value is the drawing exported by
 * SaveAsBase64, which Bind writes into the parameter binding, so ParameterBinding has to be set
 * before Bind is called.
 */
using System;
using UIKit;
using CoreGraphics;
using Pelvedor.DataModel;

using Valvonix.Signature.Touch;
using Pelvedor.DataModel.Forms;
using Foundation;
using System.Drawing;

namespace Pelvedor.Controls
{
	[Foundation.Preserve(AllMembers = true)]
	internal class DWSignature : UISignature, ILayoutTemplateControl, IInputControl
	{
		/// <summary>
		/// A 1-point black strip at the top of the view, sized once in Setup from the frame that
		/// was passed in.
		/// </summary>
		private UIView line;
		private UIButton clearButton;

		/// <summary>
		/// Only the ParameterBinding setter assigns this, and Bind reads it, so it is null until
		/// that setter runs.
		/// </summary>
		private WSInputParameter parameterBinding;


		bool drawingActive;
		/// <summary>
		/// Comes from the constructor and may be null; TouchesEnded and IInputControl.Binding read
		/// it.
		/// </summary>
		IControlDataBinding dataBindingValue;
		object mockedValue;
		bool mockedActive;
		string isEmpty;

		/// <summary>
		/// Whether signatures show their accept button; every layout build turns it on.
		/// </summary>
		internal static bool AcceptButton { get; set; }

		public AMSize? DeclaredSize { get; set; }

		
		public DWSignature() : this(null, CGRect.Empty)
		{}


		public DWSignature(CGRect frame) : this(null, frame)
		{}

		public DWSignature(IControlDataBinding dataBinding) : this(dataBinding, CGRect.Empty)
		{}

		/// <summary>
		/// The other constructors chain here. Setup runs before the binding is stored, and it sizes
		/// the baseline from the frame given here, not from the width LayoutSubviews sets later.
		/// </summary>
		public DWSignature(IControlDataBinding dataBinding, CGRect frame) : base(frame)
		{
			Setup();
			this.dataBindingValue = dataBinding;
		}


		private void Setup()
		{
			BackgroundColor = UIColor.White;

			// The strip starts 10 points left of the view and is Frame.Width + 10 wide, so it ends
			// at the frame's right edge at construction; with CGRect.Empty it covers only x -10 to
			// 0.
			line = new UIView(new CGRect (-10, 0, Frame.Width +10, 1));
			line.BackgroundColor = UIColor.Black;
			Add(line);

			string buttonImageName = "Clear_Button";
			
			clearButton = new UIButton ();
			clearButton.BackgroundColor = UIColor.Clear;
			// AlwaysOriginal draws the bundled image in its own colours instead of tinting it.
			clearButton.SetImage (UIImage.FromBundle (buttonImageName).ImageWithRenderingMode (UIImageRenderingMode.AlwaysOriginal), UIControlState.Normal);

			clearButton.UserInteractionEnabled = true;	
			clearButton.TouchUpInside += HandleClearButton;
			// The button is sized to its image first, because the frame below is computed from
			// that size.
			clearButton.SizeToFit ();

			// For a button that fits to 30x30 points, the frame becomes 29x29 at x =
			// DefaultSectionWidth - 29 - 7 and y = 10.
			clearButton.Frame = new CGRect (new CGPoint(Section.DefaultSectionWidth - (clearButton.Frame.Width - 1) - 7, 10), new CGSize(clearButton.Frame.Width - 1, clearButton.Frame.Height - 1));
			Add (clearButton);
		}

		/// <summary>
		/// Wired to the clear button's TouchUpInside in Setup.
		/// </summary>
		void HandleClearButton (object sender, EventArgs e)
		{
			Reset ();
		}



		public override void TouchesEnded (NSSet touches, UIEvent evt)
		{
			// Flips the flag on every finished stroke rather than setting it, so two strokes leave
			// it where it started; a signature made without a binding has no flag to flip.
			if (dataBindingValue != null) {
				dataBindingValue.isSignatureEmpty = !dataBindingValue.isSignatureEmpty;
				UserMessage.ShowWarning (null, dataBindingValue.isSignatureEmpty.ToString());
			}

			// The base class processes the stroke first, and then the enclosing scroll view may
			// scroll again.
			base.TouchesEnded (touches, evt);
			EnableContainerScrolling (true);
		}

		public override void TouchesCancelled (NSSet touches, UIEvent evt)
		{
			// A cancelled stroke also turns scrolling back on, so an interrupted touch does not
			// leave the container locked.
			base.TouchesCancelled (touches, evt);
			EnableContainerScrolling (true);
		}

		public override void TouchesBegan (NSSet touches, UIEvent evt)
		{
			base.TouchesBegan (touches, evt);

			// Without this, a stroke inside a scroll view could scroll the page instead of
			// drawing.
			EnableContainerScrolling (false);
		}

		/// <summary>
		/// Walks up the superview chain to the first UIScrollView ancestor and changes only that
		/// one; if there is none, nothing changes.
		/// </summary>
		void EnableContainerScrolling (bool enabled)
		{
			UIView container = Superview;
			while (container != null && !(container is UIScrollView)) {
				container = container.Superview;
			}
			if (container != null) {
				((UIScrollView)container).ScrollEnabled = enabled;
			}
		}

		public override void LayoutSubviews ()
		{
			// Every layout pass forces the width to DefaultSectionWidth - 15 and keeps the origin
			// and height. The frame is set before base.LayoutSubviews so that the base class lays
			// out at the new width.
			Frame = new CGRect (Frame.Location, new CGSize (Section.DefaultSectionWidth - 15, Frame.Height));
			base.LayoutSubviews ();
		}
		
		protected override void Dispose(bool disposing)
		{
			line = null;
			base.Dispose(disposing);
		}

		internal bool EnableAntiCopyProtection
		{
			set
			{
			}
		}

		public IControlDataBinding Binding
		{
			set
			{ 
			}
		}

		public object Value
		{
			set
			{
			}
		}

		public bool IsRequired
		{
			set
			{
			}
		}

		public string DataType
		{
			set
			{
			}
		}

		public WSInputParameter ParameterBinding
		{
			set 
			{
				this.parameterBinding = value; 
			}
		}

		/// <summary>
		/// Submits the strokes, as SaveAsBase64 gives them, into the parameter binding.
		/// </summary>
		public void Bind()
		{
			// ParameterBinding must have been set first; otherwise parameterBinding is null here.
			parameterBinding.Value = SaveAsBase64 ();
		}
		

		public void Reset()
		{
		}

		private void ResetInternal()
		{
			isEmpty = "true";
		}

		
		private void CheckHackedValues()
		{
		}


		object IInputControl.Value
		{
			// Exports the drawing again on every read; nothing is cached.
			get { return SaveAsBase64 (); }
		}

		/// <summary>
		/// The binding given to the constructor, which may be null.
		/// </summary>
		IControlDataBinding IInputControl.Binding { get { return dataBindingValue; } }

		Scene IInputControl.Scene { get { return Scene.Of(this); } }
	}
}
