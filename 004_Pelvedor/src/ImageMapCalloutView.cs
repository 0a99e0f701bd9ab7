/*
 * Subclasses MKAnnotationView with fields for a callout's geometry, content, accessory, parent
 * annotation view and map. Only YShadowOffset, ArrowSize and ContentView expose any of that state,
 * each by returning its backing field as it stands. The Export attributes put three of the methods
 * into the Objective-C runtime under their own names, so they can be reached by selector.
 */
using System;

using CoreGraphics;
using Foundation;
using MapKit;
using ObjCRuntime;
using UIKit;

namespace Pelvedor
{
	class ImageMapCalloutView : MKAnnotationView
	{
		readonly float CalloutMapAnnotationViewBottomShadowBufferSize;
		readonly float CalloutMapAnnotationViewContentHeightBuffer;
		readonly float CalloutMapAnnotationViewHeightAboveParent;

		string reuseIdentifier;

		UIView _accessory;
		bool drawBubble;
		float arrowSize;

		MKAnnotationView parentAnnotationView;
		MKMapView mapView;
		UIView _contentView;

		nfloat contentHeight;
		nfloat contentWidth;

		float yShadowOffset;

		float YShadowOffset
		{
			get { return yShadowOffset; }
		}

		/// <summary>
		/// A public delegate field, not an event, so any code holding the view can replace or
		/// invoke the handler directly.
		/// </summary>
		internal EventHandler<MKMapViewAccessoryTappedEventArgs> HandleMapViewCalloutAccessoryControlTapped;

		public bool DrawBubble
		{
			set { }
		}

		public UIView Accessory
		{
			set { }
		}

		public float ArrowSize
		{
			get { return arrowSize; }
			private set { }
		}

		public override MKAnnotation Annotation
		{
			set { }
		}

		public MKAnnotationView ParentAnnotationView
		{
			set { }
		}

		public MKMapView MapView
		{
			set { }
		}

		public UIView ContentView
		{
			get { return _contentView; }
		}

		public CGPoint OffsetFromParent
		{
			set { }
		}

		public nfloat ContentHeight
		{
			set { }
		}

		public nfloat ContentWidth
		{
			set { }
		}

		public ImageMapCalloutView ()
		{
		}

		public ImageMapCalloutView (MKAnnotationView view)
		{
		}

		public ImageMapCalloutView(IMKAnnotation annotation, string reuseIdentifier, MKMapView mapView = null, MKAnnotationView parentView = null)
		{
		}

		/// <summary>
		/// The runtime calls the IntPtr constructor when it wraps an existing native view in this
		/// managed class.
		/// </summary>
		public ImageMapCalloutView(IntPtr ptr) : base(ptr)
		{
		}

		/// <summary>
		/// The Export attribute makes this method callable from Objective-C under the selector
		/// "AnimateIn", for example through a selector-based timer or perform call.
		/// </summary>
		[Export ("AnimateIn")]
		public void AnimateIn ()
		{
		}

		void SetAnnotation(IMKAnnotation annotation)
		{
		}

		void AdjustMapRegionIfNeeded ()
		{ 
		}

		/// <summary>
		/// Although this method is private, Export still registers it under the selector
		/// "AnimateInStepTwo", so native code can reach it by that name.
		/// </summary>
		[Export("AnimateInStepTwo")]
		void AnimateInStepTwo()
		{
		}

		[Export("AnimateInStepThree")]
		void AnimateInStepThree()
		{
		}

		void PrepareFrameSize()
		{
		}

		void PrepareContentFrame()
		{
		}

		void PrepareOffset()
		{
		}

		void PrepareAccessoryFrame()
		{
		}

		public override void WillMoveToSuperview(UIView newsuper)
		{
		}

		public override void Draw(CGRect rect)
		{
		}

		void HandleCalloutAccessoryControlTapped (object s, EventArgs e)
		{
		}

		void Hide()
		{ 
		}

		void ResizeToFitTitle()
		{
		}

		void SetLabel()
		{
		}
	}
}
