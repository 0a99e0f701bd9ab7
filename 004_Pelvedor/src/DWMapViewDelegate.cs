/*
 * Forwards MapKit delegate callbacks to handlers that the owner sets as fields. The annotation
 * view comes from ViewForAnnotation, or is null so that MapKit draws its default. Drag state
 * changes go to the action set through DragState.
 */
using System;

using CoreGraphics;
using MapKit;

namespace Pelvedor
{
    class DWMapViewDelegate : MKMapViewDelegate
    {
        internal Action<MKMapView, MKAnnotationView, MKAnnotationViewDragState, MKAnnotationViewDragState> DragState
        {
            set
            {
                dragState = value;
            }
        }

        /// <summary>
        /// Set only through DragState; the control hooks its own handler here.
        /// </summary>
        private Action<MKMapView, MKAnnotationView, MKAnnotationViewDragState, MKAnnotationViewDragState> dragState;

        /// <summary>
        /// Handlers the map view attaches: the view for an annotation (null lets MapKit draw its
        /// default), and the region, select and deselect notices.
        /// </summary>
        internal Func<MKMapView, IMKAnnotation, MKAnnotationView> ViewForAnnotation;
        internal Action<MKMapView, bool> RegionChanged;
        internal Action<MKMapView, MKAnnotationView> DidSelectAnnotationView;
        internal Action<MKMapView, MKAnnotationView> DidDeselectAnnotationView;

        public DWMapViewDelegate()
        {
        }

        public DWMapViewDelegate(IntPtr ptr)
            : base(ptr)
        {
        }

        public override MKAnnotationView GetViewForAnnotation(MKMapView mapView, IMKAnnotation annotation)
        {
            var handler = ViewForAnnotation;
            return handler != null ? handler(mapView, annotation) : null;
        }

        public override void ChangedDragState(MKMapView mapView,
                                              MKAnnotationView annotationView,
                                              MKAnnotationViewDragState newState,
                                              MKAnnotationViewDragState oldState)
        {
            // Called for every drag state change, so DragState must be set before a pin can be
            // dragged.
            dragState(mapView,
                      annotationView,
                      newState,
                      oldState);
        }
    }
}
