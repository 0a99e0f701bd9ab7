/*
 * Map pin model for MapKit: holds a coordinate and an optional title and subtitle, and DWMapView
 * creates one for each pin it adds. The coordinate can be replaced after creation through
 * SetCoordinate.
 */
using System;
using CoreLocation;
using Foundation;
using MapKit;

namespace Pelvedor
{
    class DWMapAnnotation : MKAnnotation
    {
        #region Constructors

        public DWMapAnnotation(double lat, double lng)
            : base()
        {
            this.coordinate = new CLLocationCoordinate2D(lat, lng);
        }

        public DWMapAnnotation(double lat, double lng, string title, string subtitle)
            : base()
        {
            this.coordinate = new CLLocationCoordinate2D(lat, lng);
            this.title = title;
            this.subtitle = subtitle;
        }

        /// <summary>
        /// Wraps an existing native object; no fields are set, so Coordinate reads as (0, 0) and
        /// the texts as empty.
        /// </summary>
        public DWMapAnnotation(IntPtr ptr)
            : base(ptr)
        {
        }
        #endregion
        CLLocationCoordinate2D coordinate;
        string title;
        string subtitle;
        bool draggable;
        public override CLLocationCoordinate2D Coordinate { get { return coordinate; } }
        /// <summary>
        /// A null title or subtitle is reported as an empty string, so the callout never receives
        /// null.
        /// </summary>
        public override string Title { get { return (title == null) ? "" : title; } }
        public override string Subtitle { get { return (subtitle == null) ? "" : subtitle; } }

        public override void SetCoordinate(CLLocationCoordinate2D value)
        {
            this.coordinate = value;
        }

        internal bool IsDraggable
        {
            set
            {
                draggable = value;
            }
        }
    }
}
