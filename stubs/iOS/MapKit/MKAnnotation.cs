// Stand-in of the iOS SDK: a map annotation and its protocol.
using System;
using CoreLocation;
using Foundation;
using ObjCRuntime;

namespace MapKit
{
	public interface IMKAnnotation : INativeObject
	{
	}

	public abstract class MKAnnotation : NSObject, IMKAnnotation
	{
		protected MKAnnotation () { }
		protected internal MKAnnotation (IntPtr handle) : base (handle) { }

		public abstract CLLocationCoordinate2D Coordinate { get; }
		public virtual string Title => null;
		public virtual string Subtitle => null;
		public virtual void SetCoordinate (CLLocationCoordinate2D value) { }
	}

	public class MKShape : MKAnnotation
	{
		protected CLLocationCoordinate2D coordinate;

		public override CLLocationCoordinate2D Coordinate => coordinate;
		public new virtual string Title { get; set; }
		public new virtual string Subtitle { get; set; }
		public override void SetCoordinate (CLLocationCoordinate2D value) => coordinate = value;
	}

	public class MKPointAnnotation : MKShape
	{
		public new virtual CLLocationCoordinate2D Coordinate { get => coordinate; set => coordinate = value; }
	}
}
