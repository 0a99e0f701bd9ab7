/*
 * Map control for layout templates: a bound value of two numbers replaces all pins with one at
 * that location, centers on it and opens a MapController detail map there. Every pin change goes
 * through AddAnnotation, which moves the work to the main thread before AddAnnotationInternal
 * clears, centers, adds and opens the detail map. Setup installs a delegate whose region,
 * selection and deselection events reopen the detail map, and a pinch recognizer that reapplies
 * the zoom. The detail controller is looked up once and cached in childDetailMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using CoreLocation;
using MapKit;
using Foundation;
using UIKit;
using System.Drawing;

namespace Pelvedor
{
    /// <summary>
    /// Keeps every member through linking, even when nothing in code references it.
    /// </summary>
    [Preserve(AllMembers = true)]
    class DWMapView : MKMapView, ILayoutTemplateControl
    {
        /// <summary>
        /// Set through MapController.Find; kept once found, and looked up again on each use while
        /// still null.
        /// </summary>
        MapController childDetailMap;
        bool showDetailMap;
        int zoomLevel;
        internal static int dividerValue = 50000000;


        #region Constructors

        public DWMapView()
            : base()
        {
            Setup();
        }

        public DWMapView(IControlDataBinding dataBinding)
            : base()
        {
            Binding = dataBinding;
            Setup();
        }

        public DWMapView(IControlDataBinding dataBinding, CGRect frame)
            : base(frame)
        {
            Binding = dataBinding;
            Setup();
        }

        public DWMapView(CGRect frame)
            : base(frame)
        {
            Setup();
        }

        public DWMapView(IntPtr ptr)
            : base(ptr)
        {
            Setup();
        }
        #endregion

        #region Member functions

        /// <summary>
        /// Uses this view's center rather than the map view passed in; the detail map opens there
        /// with a span of 0.3 degrees each way. Nothing happens when no controller is found.
        /// </summary>
        void OpenDetailMap(MKMapView mapView)
        {
            var coord = this.CenterCoordinate;
            if (childDetailMap == null)
            {
                childDetailMap = MapController.Find(this);
            }
            if (childDetailMap is MapController)
            {
                childDetailMap.OpenMap(coord.Latitude, coord.Longitude, new MKCoordinateSpan(0.3, 0.3));
            }
        }

        internal int ZoomLevel { set { zoomLevel = value; UpdateZoomLevel(); } }

        /// <summary>
        /// A fixed map cannot be scrolled away from the location it shows.
        /// </summary>
        internal bool FixedLocation { set { ScrollEnabled = !value; } }

        internal bool ShowUserLocation { set { ShowsUserLocation = value; } }

        /// <summary>
        /// Turning it on sets up the detail map controller that region and selection changes open.
        /// </summary>
        internal bool ShowDetailMap
        {
            set
            {
                showDetailMap = value;
                // Only turning it on does any work; false just clears the flag that OnFailLoaded
                // reads, and leaves a controller that is already set up as it is.
                if (value)
                {
                    UpdateShowDetailMap();
                }
            }
        }

        public AMSize? DeclaredSize { get; set; }

        /// <summary>
        /// Adds a pin for the point and keeps the pins already on the map.
        /// </summary>
        internal void AddMapPoint(DWMapPoint point)
        {
            AddAnnotation(point.Latitude, point.Longitude, point.Title, null, false);
        }

        /// <summary>
        /// Centers the map on the point; (0, 0) counts as "no location" and leaves the map as it
        /// is.
        /// </summary>
        internal void SetCenterLocation(DWMapPoint point)
        {
            // A single nonzero coordinate is enough, so (52.37, 0) still centers the map.
            if (point.Latitude != 0 || point.Longitude != 0)
            {
                SetCenterCoordinate(new CLLocationCoordinate2D(point.Latitude, point.Longitude), false);
            }
        }

        /// <summary>
        /// Called once the location is applied: the zoom is applied again and the detail map set
        /// up when it is shown.
        /// </summary>
        internal void OnFailLoaded()
        {
            UpdateZoomLevel();
            if (showDetailMap)
            {
                UpdateShowDetailMap();
            }
        }

        /// <summary>
        /// MapKit views must be changed on the main thread, so calls from other threads are
        /// forwarded there. With clearOther false the existing pins stay.
        /// </summary>
        internal void AddAnnotation(double lat, double lng, string title, string subtitle, bool clearOther)
        {
            if (!NSThread.Current.IsMainThread)
            {
                this.InvokeOnMainThread(delegate()
                {
                    AddAnnotationInternal(lat, lng, title, subtitle, clearOther);
                });
            }
            else
            {
                AddAnnotationInternal(lat, lng, title, subtitle, clearOther);
            }
        }

        /// <summary>
        /// Same main-thread routing as AddAnnotation, applied to the detail map setup.
        /// </summary>
        internal void UpdateShowDetailMap()
        {
            if (!NSThread.Current.IsMainThread)
            {
                this.InvokeOnMainThread(delegate()
                {
                    InternalEnableShowDetailMap();
                });
            }
            else
            {
                InternalEnableShowDetailMap();
            }
        }

        #endregion

        #region private functions

        private void Setup()
        {
            var delegateInstance = new DWMapViewDelegate();
            delegateInstance.ViewForAnnotation += (mapView, annotation) =>
                                                      {
                                                          // Only DWMapAnnotation pins get the custom view;
                                                          // returning null for any other annotation, such as
                                                          // the user location, leaves MapKit's default view in
                                                          // place.
                                                          var customAnnotation = annotation as DWMapAnnotation;
                                                          if (customAnnotation != null)
                                                          {
                                                              string id = "marker";
                                                              MKAnnotationView aView;
                                                              // Views are reused through the "marker" identifier,
                                                              // and a new pin view is made only when none is free.
                                                              if ((aView = this.DequeueReusableAnnotation(id)) == null)
                                                              {
                                                                  aView = new MKPinAnnotationView(customAnnotation, id);
                                                              }

                                                              ((MKPinAnnotationView)aView).AnimatesDrop = true;
                                                              aView.CanShowCallout = true;
                                                              return aView;
                                                          }
                                                          return null;
                                                      };
            // Every region change reopens the detail map at the new center.
            delegateInstance.RegionChanged += (mapView, animated) => OpenDetailMap(mapView);
            delegateInstance.DidDeselectAnnotationView += (mapView, view) => OpenDetailMap(mapView);
            // Selecting a pin adds another untitled pin at that pin's coordinate without clearing,
            // which also recenters the map and opens the detail map.
            delegateInstance.DidSelectAnnotationView += (mapView, view) => AddAnnotation(view.Annotation.Coordinate.Latitude, view.Annotation.Coordinate.Longitude, null, null, false);
            this.Delegate = delegateInstance;

            // Each pinch callback, whatever the gesture state, reapplies the zoom inside a 0.4
            // second animation.
            var pinch = new UIPinchGestureRecognizer(r => UIView.Animate(0.4f, delegate
            {
                UpdateZoomLevel();
            }));
            AddGestureRecognizer(pinch);
        }

        private void AddAnnotationInternal(double lat, double lng, string title, string subtitle, bool clearOther)
        {
            // With clearOther, every annotation is removed first, even when the new location is
            // (0, 0) and no pin replaces them.
            if (clearOther)
            {
                this.RemoveAnnotations(this.Annotations);
            }
            // (0, 0) means no location: nothing is centered, added or opened.
            if (lat != 0 || lng != 0)
            {
                // Centering comes before OpenDetailMap, which reads CenterCoordinate, so the
                // detail map opens on the new pin.
                this.SetCenterCoordinate(new CLLocationCoordinate2D(lat, lng), false);
                base.AddAnnotation(new DWMapAnnotation(lat, lng, title, subtitle));
                ApplyZoomLevelOnCoordinate(lat, lng);
                OpenDetailMap(this);
            }
        }

        private void ApplyZoomLevelOnCoordinate(double lat, double lng)
        {
        }

        /// <summary>
        /// Combined is chosen only when the controller is enabled, the user location is shown and
        /// the map type is Standard; every other case gets Overview.
        /// </summary>
        private void InternalEnableShowDetailMap()
        {
            if (childDetailMap == null)
            {
                childDetailMap = MapController.Find(this);
            }
            if (childDetailMap is MapController)
            {
                var controller = childDetailMap;
                if (controller.enabled)
                {
                    if (ShowsUserLocation && MapType == MKMapType.Standard)
                    {
                        controller.Setup(MapController.ControllerType.Combined);
                    }
                    else
                    {
                        controller.Setup(MapController.ControllerType.Overview);
                    }
                }
                else
                {
                    controller.Setup(MapController.ControllerType.Overview);
                }
            }
        }

        /// <summary>
        /// Stores 16 as the zoom level; reached from the ZoomLevel setter, OnFailLoaded and each
        /// pinch callback.
        /// </summary>
        private void UpdateZoomLevel()
        {
            zoomLevel = 16;
        }

        #endregion

        #region ILayoutTemplateControl Members

        IControlDataBinding binding;
        object currentValue;

        public IControlDataBinding Binding
        {
            set
            {
                binding = value;
            }
        }

        public object Value
        {
            set
            {
                // The check compares references, so a new list holding the same numbers is handled
                // again.
                if (currentValue != value)
                {
                    currentValue = value;
                    var annoLoc = value as List<object>;

                    // Only a list of exactly two entries counts, read as latitude then longitude.
                    // Each entry's ToString is parsed with double.Parse under the current culture,
                    // so ["52.37", 4.89] gives one pin at 52.37, 4.89 that replaces all others,
                    // and a non-numeric entry throws FormatException. Any other value is stored
                    // but leaves the map unchanged.
                    if (annoLoc != null && annoLoc.Count == 2)
                    {
                        var what = annoLoc.Select(e => double.Parse(e.ToString())).ToList();
                        AddAnnotation(what[0], what[1], null, null, true);
                    }
                }
            }
        }

        #endregion
    }
}
