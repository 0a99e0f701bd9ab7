/*
 * Shows the rows of a data list as pins on an Apple map and keeps them in step with the list's
 * visible data. Initialize builds the map view, its delegate and a background view, unless design
 * mode is on. HandleDataChanged takes the visible rows, may group rows that share one coordinate
 * into a single pin, and passes them to UpdatePinAnnotations. UpdatePinAnnotations builds
 * annotations, moves each one by a bearing and distance, swaps them onto the map, and starts
 * cached, asynchronous marker image loads. UpdateZoomLevel then fits the visible area and can draw
 * a route line through the pins, and CleanUp releases the map, the observer and the images.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using UIKit;
using CoreAnimation;
using CoreGraphics;
using MapKit;
using CoreLocation;

using Pelvedor.DataModel;
using Pelvedor.Controls;

namespace Pelvedor.Widgets.DataList
{
    [Preserve(AllMembers = true)]
    internal class DLMapsControl : DLControl
    {
		/// <summary>
		/// Passes two map delegate callbacks on to the handler fields, wrapped in the usual event
		/// args with the map view as sender; a callback whose handler is null is ignored.
		/// </summary>
		internal class MyMapOverlayRendererDelegate : MKMapViewDelegate
		{
			public EventHandler<MKAnnotationViewEventArgs> DidSelectAnnotationViewHandler;
			public EventHandler<MKMapViewAccessoryTappedEventArgs> CalloutAccessoryControlTappedHandler;

			public override void DidSelectAnnotationView(MKMapView mapView, MKAnnotationView view) {
				if (this.DidSelectAnnotationViewHandler != null)
					this.DidSelectAnnotationViewHandler (mapView, new MKAnnotationViewEventArgs(view));				
			}

			public override void CalloutAccessoryControlTapped(MKMapView mapView, MKAnnotationView view, UIControl control) {
				if (this.CalloutAccessoryControlTappedHandler != null)
					this.CalloutAccessoryControlTappedHandler (mapView, new MKMapViewAccessoryTappedEventArgs(view, control));
			}
		}

		private struct PointD
		{
			private double x;
			private double y;

			public double X {
				get { return this.x; }
				set { this.x = value; }
			}

			public double Y {
				get { return this.y; }
				set { this.y = value; }
			}
		}

		/// <summary>
		/// A pin for one list row. Coordinate takes the first source that is present: coordinates
		/// set through SetCoordinate, then the placemark, then the latitude and longitude getters
		/// applied to the row, and otherwise (0,0).
		/// </summary>
		private class DLMapsAnnotation : MKAnnotation
		{
			private string title;
			private string subtitle;
			private MKPlacemark placemark;
			private double? lat;
			private double? lng;
			private string markerImage;
			private double? direction;
			private CMSListContent dataItem;
			private Func<CMSListContent, double> getLatitude;
			private Func<CMSListContent, double> getLongitude;

			internal DLMapsAnnotation(CMSListContent dataItem) : this(dataItem, null, null) { }

			internal DLMapsAnnotation(CMSListContent dataItem, string title, string subtitle) {
				this.dataItem = dataItem;
				this.title = title;
				this.subtitle = subtitle;
				// A row with no Lat or Long gives 0 for that axis, so the pin falls on the equator
				// or the prime meridian instead of failing.
				this.getLatitude = item => item.Lat ?? 0;
				this.getLongitude = item => item.Long ?? 0;
			}

			internal string MarkerImage {
				get { return this.markerImage; }
				set { this.markerImage = value; }
			}

			public override CLLocationCoordinate2D Coordinate {
				get {
					if (this.lat.HasValue && this.lng.HasValue)
						return new CLLocationCoordinate2D(this.lat.Value, this.lng.Value);
					if (this.placemark != null)
						return this.placemark.Coordinate;
					if (this.dataItem != null && this.getLatitude != null && this.getLongitude != null)
						return new CLLocationCoordinate2D(this.getLatitude(this.dataItem), this.getLongitude(this.dataItem));
					return new CLLocationCoordinate2D();
				}
			}

			/// <summary>
			/// The will/did change notifications for "coordinate" tell the map view that the pin
			/// moved, so its annotation view is placed again; once set, these values win over the
			/// placemark and the row.
			/// </summary>
			public override void SetCoordinate(CLLocationCoordinate2D value) {
				this.WillChangeValue("coordinate");
				this.lat = value.Latitude;
				this.lng = value.Longitude;
				this.DidChangeValue("coordinate");
			}

			public void SetCustomCoordinates(double latitude, double longitude) {
				this.SetCoordinate(new CLLocationCoordinate2D(latitude, longitude));
			}

			public override string Title {
				get { return this.title; }
			}

			public override string Subtitle {
				get { return this.subtitle; }
			}

			public MKPlacemark Placemark {
				get { return this.placemark; }
			}

			public double? Direction {
				get { return this.direction; }
				set { this.direction = value; }
			}

			internal virtual CMSListContent DataItem {
				get { return this.dataItem; }
				set { this.dataItem = value; }
			}

			internal Func<CMSListContent, double> GetLatitude {
				get { return this.getLatitude; }
				set { this.getLatitude = value; }
			}

			internal Func<CMSListContent, double> GetLongitude {
				get { return this.getLongitude; }
				set { this.getLongitude = value; }
			}
		}
		
		internal const string EnableClusteringProperty = "EnableClustering";

		/// <summary>
		/// The first pin of each group of pins at one place stands for the others here.
		/// </summary>
		readonly Dictionary<CMSListContent, List<CMSListContent>> clusteredItems = new Dictionary<CMSListContent, List<CMSListContent>> ();

		UIView BackgroundView { get; set; }

		UIActivityIndicatorView ActivityIndicator { get; set; }

		/// <summary>
		/// True while the views are made by the interface builder glue; the map is then not made.
		/// </summary>
		bool DesignMode {
			get { return Pelvedor.Settings.RuntimeInterfaceBuilderGlue; }
		}

		/// <summary>
		/// Does nothing until SetupControl has created the indicator, so data changes that come
		/// before setup change no view.
		/// </summary>
		bool LoadingIndicatorVisible {
			set {
				if (this.ActivityIndicator == null)
					return;
				this.ActivityIndicator.Hidden = !value;
				if (value)
					this.ActivityIndicator.StartAnimating ();
				else
					this.ActivityIndicator.StopAnimating ();
			}
		}

		static readonly Guid TextDataTypeId = new Guid (Environment.DataTypes.Constants.Text);

		/// <summary>
		/// The fields of the list the pins come from.
		/// </summary>
		IEnumerable<AMDataField> Fields {
			get {
				var list = DataContainer != null ? DataContainer.CMSList : null;
				return list != null && list.Fields != null ? list.Fields : Enumerable.Empty<AMDataField> ();
			}
		}

		AMDataField FieldNamed (string name)
		{
			return Fields.FirstOrDefault (f => f.Name == name);
		}

		/// <summary>
		/// A missing value gives null; other values are converted with the invariant culture, so
		/// 3.5 becomes "3.5" whatever the device locale.
		/// </summary>
		static string ValueOf (CMSListContent item, string field)
		{
			var value = item [field];
			return value == null ? null : Convert.ToString (value, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Used as the grouping key for clusters: a row at Lat 48.1, Long 11.5 gives "48.1,11.5",
		/// so only rows with exactly equal coordinates share a key.
		/// </summary>
		static string LocationString (CMSListContent item)
		{
			return string.Format (System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", item.Lat, item.Long);
		}

		static double Radians (double degrees)
		{
			return degrees * Math.PI / 180.0;
		}

		static double Degrees (double radians)
		{
			return radians * 180.0 / Math.PI;
		}

		/// <summary>
		/// The map rectangle around the circle.
		/// </summary>
		static MKMapRect MapRectOf (CLCircularRegion region)
		{
			// 111320 metres is about one degree of latitude, so the radius of 21600 used below
			// gives latDelta ≈ 0.194°; at latitude 60 the cosine is 0.5 and lngDelta ≈ 0.388°. The
			// 0.01 floor keeps the division finite near the poles. Point a is the north-west
			// corner and b the south-east one; Min and Abs build the rectangle whatever way the
			// map-point axes run.
			var metersPerDegree = 111320.0;
			var latDelta = region.Radius / metersPerDegree;
			var lngDelta = region.Radius / (metersPerDegree * Math.Max (0.01, Math.Cos (Radians (region.Center.Latitude))));
			var a = MKMapPoint.FromCoordinate (new CLLocationCoordinate2D (region.Center.Latitude + latDelta, region.Center.Longitude - lngDelta));
			var b = MKMapPoint.FromCoordinate (new CLLocationCoordinate2D (region.Center.Latitude - latDelta, region.Center.Longitude + lngDelta));
			return new MKMapRect (Math.Min (a.X, b.X), Math.Min (a.Y, b.Y), Math.Abs (b.X - a.X), Math.Abs (b.Y - a.Y));
		}
		
		private List<DLMapsAnnotation> annotations;
		private NSObject orientationChangedNotification;
		private MKMapView mapView;
		private IMKOverlay[] overLays;
		/// <summary>
		/// Maps a marker image URL to its loaded image, or to the placeholder while the load is
		/// pending.
		/// </summary>
		private Dictionary<string, UIImage> pinImages;
		private UIView Toast;
		private UIImage _placeHolder;
		private AMDataField imageField;
		
		protected virtual bool EnableClustering {
			get {
				// default to false because the ping clusters are bloody slow to load
				// A missing or non-boolean property means clustering is off.
				return Settings != null && Settings.GetValueOrDefault<bool>(EnableClusteringProperty);
			}
		}
		
		internal DLMapsControl(DLSettings settings)
			: base(settings)
		{
		}

		internal DLMapsControl() : base() { }
		internal DLMapsControl(CGRect frame) : base(frame) { }
		internal DLMapsControl(CGRect frame, DLDataContainer dataContainer) : base(frame, dataContainer) { }
		internal DLMapsControl(IntPtr ptr) : base(ptr) { }
		
		/// <summary>
		/// In design mode none of the fields below are set, so mapView and annotations stay null
		/// and HandleDataChanged returns at once.
		/// </summary>
		protected override void Initialize() {
			base.Initialize();
			if (!this.DesignMode) {
				this.AutoresizingMask = UIViewAutoresizing.All;
				this.annotations = new List<DLMapsAnnotation>();
				this.pinImages = new Dictionary<string, UIImage>();
				
				this.mapView = new MKMapView(this.Bounds);
				this.mapView.Delegate = new MyMapOverlayRendererDelegate() {
					DidSelectAnnotationViewHandler = this.HandleDidSelectAnnotationView,
					CalloutAccessoryControlTappedHandler = this.HandleCalloutAccessoryTapped
				};
				this.mapView.MapType = MKMapType.Standard;
				this.mapView.AutoresizingMask = UIViewAutoresizing.All;
				
				this.AddSubview(this.mapView);
				
				// register for orientation change notifications to fix calloutview position
				// on orientation change
				this.orientationChangedNotification = UIDevice.Notifications.ObserveOrientationDidChange((sender, args) => this.HandleOrientationChangedNotification(args.Notification));
				
				// create background view
				if (this.BackgroundView == null)
				{
					this.BackgroundView = new UIView(this.Bounds) { AutoresizingMask = UIViewAutoresizing.All, UserInteractionEnabled = false };
					// Inserted at index 0 so it sits behind the map view, and it does not take
					// touches.
					this.InsertSubview(this.BackgroundView, 0);
				}
			}
		}

		private void UpdatePinWithMarkerImage(string markerImageUrl)
		{
			UIImage markerImage;
			// Only a URL not yet in the cache starts a request. Storing the placeholder first
			// means later calls for the same URL, even while the load is running, do not request
			// it again.
			if (markerImageUrl != null && !this.pinImages.TryGetValue(markerImageUrl, out markerImage))
			{
				this.pinImages[markerImageUrl] = this.Placeholder;
				CachedImageRequester.Default.GetImage(new Uri(markerImageUrl, UriKind.RelativeOrAbsolute), delegate(UIImage image, Uri uri)
                {
					try
					{
						// When the load gives no image, the placeholder stays in the cache for
						// that URL.
						if (image != null)
						{
							var toBeDisposed = this.pinImages[markerImageUrl];
							// The shared placeholder is kept, because every pending URL points at
							// it and Placeholder keeps handing it out.
							if (toBeDisposed != null && toBeDisposed != this._placeHolder)
								toBeDisposed.Dispose();
							this.pinImages[markerImageUrl] = image;
							if (this.mapView != null)
							{
								// We can't just do mapView.ViewForAnnotation because it is returning the clusters and we need to properly check type here
								var annotationView = this.mapView.Annotations
									.Select(annotation => this.mapView.ViewForAnnotation(annotation))
									.Where(a => a is MKAnnotationView && a.Annotation is DLMapsAnnotation && ((DLMapsAnnotation)a.Annotation).MarkerImage == markerImageUrl)
									.FirstOrDefault();
								if (annotationView != null)
									InvokeOnMainThread(delegate
									{
										// The callback can run after the pins were swapped, so the
										// view is only updated while its annotation is still on
										// the map.
										if (annotationView.Annotation != null)
										{
											if (!this.mapView.Annotations.Contains(annotationView.Annotation))
												return; // the annotation was removed in the meantime while it was loading
											var annotation = annotationView;
											if (annotation != null)
												LocationHelper.SetImage(annotation, this.pinImages[markerImageUrl]);
										}
									});
							}
						}
					}
					catch (Exception ex)
					{
						// when the list is already closed, this calculation crashes, because no mapview is present anymore - fail safe and continue without map
						Debug.LogError(Services.MessageType.Service, "{0}", ex);
					}
				});
			}
		}

		public UIImage Placeholder {
			get {
				// Loaded from the app bundle on first use and then reused.
				return this._placeHolder = this._placeHolder ?? UIImage.FromBundle("default_map_pin");
			}
		}
		
		/// <summary>
		/// Starts navigation to a pin and skips the user's own location. It uses the placemark when
		/// there is one, otherwise the pin's coordinate and title, and it adds the current location
		/// as the start when that is known.
		/// </summary>
		private void NavigateToAnnotation(NSObject annotation) {
			if (!(annotation is MKUserLocation)) {
				var dlAnnotation = annotation as DLMapsAnnotation;
				if (dlAnnotation != null) {
					var currentLocation = LocationHelper.CurrentLocation;
					if (dlAnnotation.Placemark != null) {
						if (currentLocation == null) {
							LocationHelper.NavigateTo(dlAnnotation.Placemark);
						} else {
							LocationHelper.NavigateTo(currentLocation, dlAnnotation.Placemark);
						}
					} else {
						var coordinate = dlAnnotation.Coordinate;
						if (currentLocation == null) {
							LocationHelper.NavigateTo(coordinate.Latitude, coordinate.Longitude, dlAnnotation.Title);
						} else {
							LocationHelper.NavigateTo(currentLocation.Coordinate.Latitude, currentLocation.Coordinate.Longitude, coordinate.Latitude, coordinate.Longitude, dlAnnotation.Title);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// The indicator is created only on the first call; later calls just show it again before
		/// the base setup runs.
		/// </summary>
		protected override void SetupControl() {
			if (this.ActivityIndicator == null) {
				this.ActivityIndicator = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.Gray);
				this.AddSubviews(new UIView[] { this.ActivityIndicator });
				this.SetNeedsLayout();
			} else {
				this.ActivityIndicator.Hidden = false;
			}
			base.SetupControl();
		}

		private void HandleOrientationChangedNotification(NSNotification obj) {
			if (this.mapView != null) {
				this.mapView.Hidden = true;
				this.mapView.Hidden = false;
			}
		}

		private void HandleCalloutAccessoryTapped(object sender, MKMapViewAccessoryTappedEventArgs e) {
		}

		/// <summary>
		/// Only a selected list pin removes the toast; selecting the user-location dot leaves it in
		/// place.
		/// </summary>
		private void HandleDidSelectAnnotationView(object sender, MKAnnotationViewEventArgs e) {
			var mapView = sender as MKMapView;
			var view = e.View;
			var dlAnnotation = view.Annotation as DLMapsAnnotation;
			if (mapView != null && dlAnnotation != null) {
				RemoveToast();
			}
		}
		
		protected virtual double DefaultZoomLevel {
			get {
				return 12;
			}
		}
		
		private void UpdatePinAnnotations(List<CMSListContent> activeData) {
			this.imageField = FieldNamed ("MarkerImage");
			// The list's MarkerImage setting is the default marker.
			string markerImageUrl = Settings != null ? Settings.GetValueOrDefault<string> ("MarkerImage") : null;
			var newAnnotations = new List<DLMapsAnnotation>();
			foreach (CMSListContent item in activeData) {
				DLMapsAnnotation annotation;
				const string titleField = "Title";
				// Without a Title field the pins get no title and no MarkerImage, though the
				// default marker URL is still fetched into the cache.
				if (FieldNamed (titleField) != null) {
					annotation = new DLMapsAnnotation (item, ValueOf (item, titleField), null);
					if (this.imageField != null) {
						// A row's own MarkerImage value replaces the list default. A row with an
						// empty value gets a null marker, and that null stays in the variable for
						// later rows unless they have a value of their own.
						markerImageUrl = ValueOf (item, this.imageField.Name);
					}
					annotation.MarkerImage = markerImageUrl;
				} else {
					annotation = new DLMapsAnnotation (item);
				}
				
				if (!String.IsNullOrEmpty (markerImageUrl))
					this.UpdatePinWithMarkerImage (markerImageUrl);
				newAnnotations.Add (annotation);
			}
			// Must run before the pins are added, so the map gets the moved coordinates.
			this.CalculateCoordinatesForMarkers(newAnnotations);

			// When the lists differ, every pin except the user location is removed and the new set
			// is added, so no old pin stays next to a new one.
			if (!Enumerable.SequenceEqual (this.annotations, newAnnotations)) {
				foreach (var annotation in this.mapView.Annotations.Where (o => !(o is MKUserLocation))) {
					this.mapView.RemoveAnnotation (annotation);
				}
				this.mapView.AddAnnotations (newAnnotations.ToArray ());
				this.annotations = newAnnotations;
				// When the user location is shown the zoom is left alone here; the first pin is
				// selected only when no route is drawn.
				if (!this.ShowUserLocation) {
					this.UpdateZoomLevel ();
				}
				// only scroll to first if there's no map route drawn
				if (!DrawRoute && annotations.Count > 0) {
					mapView.SelectAnnotation (annotations.FirstOrDefault (), true);
				}
			}
		}

		private void RemoveToast()
		{
			if (this.Toast != null) 
			{
				this.Toast.Hidden = true;
				this.Toast.RemoveFromSuperview();
			}
		}

		private void CalculateCoordinatesForMarkers(List<DLMapsAnnotation> markers)
		{
			foreach (var marker in markers)
			{
				if (marker.GetLatitude != null && marker.GetLongitude != null)
				{
					double calculatedLatitude;
					double calculatedLongitude;
					// The distance is read from the standard user defaults, where a missing key
					// gives 0. A missing Direction gives bearing 0.
					CalculateCoordinateForMarker(marker.GetLatitude(marker.DataItem), marker.GetLongitude(marker.DataItem), marker.Direction ?? 0, NSUserDefaults.StandardUserDefaults.FloatForKey("DistanceFromLocation"), out calculatedLatitude, out calculatedLongitude);
					marker.SetCustomCoordinates(calculatedLatitude, calculatedLongitude);
				}
			}
		}

		protected override void HandleDataChanged() {
			// Data can arrive from the base Initialize before the map is made; pins wait for it.
			if (this.mapView == null || this.annotations == null)
				return;
			// The indicator is hidden again at the end, also when there are no visible rows and
			// nothing changes.
			this.LoadingIndicatorVisible = true;
			var activeData = new List<CMSListContent>();
			var rows = DataSource != null ? DataSource.VisibleData : null;
			if (rows != null && rows.Count > 0) {
				{
					activeData.AddRange (rows);
					// Clusters are only shown when clusters are allowed for this list.
					if (this.EnableClustering) {
						// Only rows with both Lat and Long take part. The first row of each group
						// becomes the key in clusteredItems, mapped to the whole group. This query
						// is lazy, so its body runs, and refills clusteredItems, every time
						// clusters is enumerated.
						var clusters = activeData.Where (item => item.Lat.HasValue && item.Long.HasValue).GroupBy (item => LocationString (item)).Select (cluster => {
							var clusterList = cluster.ToList ();
							var item = clusterList.First<CMSListContent> ();
							clusteredItems [item] = clusterList;
							return item;
						});
						// HACK: We seem to be getting a crash when MapView.Annotations is called from here with no active data. Also happens in other controls that are using Annotations
						if (activeData.Count > 0) {
							// If clusters are different, then the annotations aren't, so no updates necessary then.
							if (!Enumerable.SequenceEqual (activeData.Where (data => !clusteredItems.ContainsKey (data)), clusters)) {
								// The pins are built from the first row of each group only, so
								// three rows at one place give one pin.
								UpdatePinAnnotations (clusters.ToList ());
							}
						}
					} else {
						// HACK: We seem to be getting a crash when MapView.Annotations is called from here with no active data. Also happens in other controls that are using Annotations
						if (activeData.Count > 0) {
							UpdatePinAnnotations (activeData);
						}
					}
					UpdateZoomLevel ();
				}
			}
			this.LoadingIndicatorVisible = false;
		}

		/// <summary>
		/// Releases the orientation observer, the map and every cached image, and empties the
		/// caches before the base clean-up runs last.
		/// </summary>
		internal override void CleanUp() {
			this.orientationChangedNotification.Dispose ();
			if (this.mapView != null)
				this.mapView.Dispose ();
			this.mapView = null;
			this.annotations.Clear ();
			foreach (var pinImage in pinImages) {
				pinImage.Value.Dispose ();
			}

			this.pinImages.Clear ();
			if (this.BackgroundView != null)
				this.BackgroundView.RemoveFromSuperview ();
			this.BackgroundView = null;
			base.CleanUp();
		}

		internal override Environment.DataListView ViewType {
			get {
				return Environment.DataListView.Map;
			}
		}
		
		/// <summary>
		/// A missing setting means the user location is not shown; DrawRoute below follows the same
		/// rule.
		/// </summary>
		protected virtual bool ShowUserLocation {
			get {
				return Settings != null && Settings.GetValueOrDefault<bool> ("ShowUserLocation");
			}
		}

		/// <summary>
		/// Picks "Title" if the list has it, else the lowest-Order text field, else "Name" if
		/// present, else null.
		/// </summary>
		protected virtual string TitleField {
			get {
				const string titleFieldName = "Title";
				if (FieldNamed (titleFieldName) != null) {
					return titleFieldName;
				}
				var title = Fields.Where (f => f.DataTypeId == TextDataTypeId).OrderBy (f => f.Order).Select(f => f.Name).Take (1).ToArray();
				const string nameFieldName = "Name";
				return title.Length == 0 ? (FieldNamed (nameFieldName) != null ? nameFieldName : null) : title [0];
			}
		}
		
		protected virtual string DirectionField {
			get {
				// The first field named Direction by Order, or null if there is none.
				return Fields.Where (f => f.Name == "Direction").OrderBy (f => f.Order).Select(f => f.Name).Take (1).FirstOrDefault ();
			}
		}

		private void CalculateCoordinateForMarker(double latitude, double longitude, double bearing, double distance, out double newLatitude, out double newLongitude)
		{
			var distanceRadians = distance / 1000.0;
/*
			end.lat = asin(sin(start.lat) * cos(d) + cos(start.lat) * sin(d) * cos(brng))
			end.long = start.long + atan2(sin(brng) * sin(d) * cos(start.lat), cos(d) - sin(start.lat) * sin(end.lat))
*/
			var startLat = Radians (latitude);
			var startLon = Radians (longitude);
			var bearingInRadians = Radians (bearing);
			
			// The spherical destination-point formula quoted above, with latitude, longitude and
			// bearing in radians. With distance 0, endLat = asin(sin(startLat)) = startLat and the
			// atan2 term is atan2(0, …) = 0, so the pin keeps its place.
			var endLat = Math.Asin(Math.Sin(startLat) * Math.Cos(distanceRadians) +
			                       Math.Cos(startLat) * Math.Sin(distanceRadians) * Math.Cos(bearingInRadians));
			var endLong = startLon + Math.Atan2(Math.Sin(bearingInRadians) * Math.Sin(distanceRadians) * Math.Cos(startLat),
			                                    Math.Cos(distanceRadians) - Math.Sin(startLat) * Math.Sin(endLat));
			newLatitude = Degrees (endLat);
			newLongitude = Degrees (endLong);
		}

		protected bool DrawRoute {
			get {
				return Settings != null && Settings.GetValueOrDefault<bool> ("DrawRoute");
			}
		}

		private void UpdateZoomLevel() {
			List<MKMapPoint>  mapPointLines = new List<MKMapPoint>();
			bool drawRoute = this.DrawRoute;
			// float.MaxValue and float.MinValue mark bounds that are still empty. If no list pin
			// has a row, the maximum stays at float.MinValue and the check below skips setting the
			// visible area.
			double MinLatH = float.MaxValue, MaxLatH = float.MinValue, MinLonH = float.MaxValue, MaxLonH = float.MinValue;
			foreach (var markerAnnotation in mapView.Annotations.OfType<DLMapsAnnotation> ()) {
				if (markerAnnotation.DataItem != null) {
					var lat = markerAnnotation.Coordinate.Latitude;
					var lon = markerAnnotation.Coordinate.Longitude;
					if (lat < MinLatH) {
						MinLatH = lat;
					}
					if (lat > MaxLatH) {
						MaxLatH = lat;
					}
					if (lon < MinLonH) {
						MinLonH = lon;
					}
					if (lon > MaxLonH) {
						MaxLonH = lon;
					}
					if (drawRoute) {
						var mp = MKMapPoint.FromCoordinate(markerAnnotation.Coordinate);
						mapPointLines.Add(mp);
					}
				}
			}
			double _MinLat, _MaxLat, _MinLon, _MaxLon;
			if (ShowUserLocation) {
				_MinLat = MinLatH;
				_MaxLat = MaxLatH;
				_MinLon = MinLonH;
				_MaxLon = MaxLonH;
			} else {
				_MinLat = float.MaxValue;
				_MaxLat = float.MinValue;
				_MinLon = float.MaxValue;
				_MaxLon = float.MinValue;
			}
			if (_MaxLat != float.MinValue) {
				// The centre is the middle of the pin bounds, and the 21600 m radius sets the size
				// of the visible area.
				var validRegion = new CLCircularRegion (new CLLocationCoordinate2D ((_MinLat + _MaxLat) / 2, (_MinLon + _MaxLon) / 2), 21600, "validRegion");
				mapView.SetVisibleMapRect (MapRectOf (validRegion),  new UIEdgeInsets(5, 5, 5, 5), false);
			}
			// The route joins the pins in the order the map returns its annotations. The old line
			// is removed before the new one is added, so only one route is shown at a time.
			if (drawRoute) {
				var mapPointLinesArr = mapPointLines.ToArray();
				MKPolyline line = MKPolyline.FromPoints (mapPointLinesArr);
				if (overLays != null) {
					mapView.RemoveOverlays(overLays);
				}
				overLays = new IMKOverlay [] {line};
				mapView.AddOverlays(overLays, MKOverlayLevel.AboveLabels);
				mapView.OverlayRenderer = (theMapView, overlay) => {
					if (overlay is MKPolyline) {
						MKPolyline polyline = overlay as MKPolyline;
						MKPolylineRenderer lineView = new MKPolylineRenderer (polyline);
						lineView.StrokeColor = UIColor.Red;
						lineView.LineWidth = 3;
						return lineView;
					}
					return null;
				};
			}
			this.SetNeedsLayout ();
		}
	}
}
