using System;

using CoreGraphics;
using MapKit;

namespace Pelvedor
{
    class DWMapViewDelegate : MKMapViewDelegate
    {
        /// <summary>
        /// Must be set before any drag starts; ChangedDragState calls it without a null check.
        /// </summary>
        internal Action<MKMapView, MKAnnotationView, MKAnnotationViewDragState, MKAnnotationViewDragState> DragState
        {
            set
            {
                dragState = value;
            }
        }

        private Action<MKMapView, MKAnnotationView, MKAnnotationViewDragState, MKAnnotationViewDragState> dragState;

        public DWMapViewDelegate()
        {
        }

        /// <summary>
        /// This constructor is needed so the runtime can wrap an existing native delegate object.
        /// </summary>
        public DWMapViewDelegate(IntPtr ptr)
            : base(ptr)
        {
        }

        /// <summary>
        /// Every drag state change is passed to the callback as it is, with no filtering.
        /// </summary>
        public override void ChangedDragState(MKMapView mapView,
                                              MKAnnotationView annotationView,
                                              MKAnnotationViewDragState newState,
                                              MKAnnotationViewDragState oldState)
        {
            dragState(mapView,
                      annotationView,
                      newState,
                      oldState);
        }
    }
}
