// Stand-in of the iOS SDK: the view of a map annotation.
using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace MapKit
{
	public enum MKAnnotationViewDragState : ulong
	{
		None = 0,
		Starting = 1,
		Dragging = 2,
		Canceling = 3,
		Ending = 4,
	}

	public class MKAnnotationView : UIView
	{
		public MKAnnotationView () { }
		public MKAnnotationView (CGRect frame) : base (frame) { }
		public MKAnnotationView (IMKAnnotation annotation, string reuseIdentifier)
		{
			Annotation = annotation as MKAnnotation;
			ReuseIdentifier = reuseIdentifier;
		}
		protected internal MKAnnotationView (IntPtr handle) : base (handle) { }

		public virtual MKAnnotation Annotation { get; set; }
		public virtual string ReuseIdentifier { get; }
		public virtual bool CanShowCallout { get; set; }
		public virtual bool Selected { get; set; }
		public virtual UIImage Image { get; set; }
		public virtual MKAnnotationViewDragState DragState { get; set; }
	}

	public class MKPinAnnotationView : MKAnnotationView
	{
		public MKPinAnnotationView () { }
		public MKPinAnnotationView (CGRect frame) : base (frame) { }
		public MKPinAnnotationView (IMKAnnotation annotation, string reuseIdentifier) : base (annotation, reuseIdentifier) { }

		public virtual bool AnimatesDrop { get; set; }
	}
}
