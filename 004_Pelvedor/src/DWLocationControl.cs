/*
 * Lets the user pick a place with a vertical stack of a search field, an optional location button
 * and a map, and keeps a bound input parameter in step with that place. Typed text, a long press,
 * a dragged pin, the location button and the bound value all lead to AddAnnotationToMapview. That
 * method replaces the pins with a single one, zooms to it, and either writes
 * "longitude<separator>latitude" to the field and binding or asks the reverse geocoder for an
 * address. Mode decides how text is read: as a coordinate pair, or as an address for forward
 * geocoding. A geocoder result switches Mode to the other kind. Initialize builds and lays out the
 * parts; the Show setters add or remove single parts later without laying them out again.
 */
using System;
using System.Diagnostics;
using System.Linq;

using Pelvedor.DataModel;

using CoreFoundation;
using CoreGraphics;
using CoreLocation;
using Foundation;
using MapKit;
using UIKit;

namespace Pelvedor
{
    class DWLocationControl : DWLinearLayout, IInputControl
    {
        /// <summary>
        /// Receives the chosen value as a string; while it is null nothing is written, and
        /// UpdateControlFromBinding resets the control.
        /// </summary>
        private WSInputParameter parameterBinding;
        private Style style;
        private bool _showMapview;
        private bool _showSearchField;
        private bool _showUserLocationButton;
        private string _searchFieldHint;
        /// <summary>
        /// Defaults to Coordinate (0), so a new control reads text as a coordinate pair until a
        /// geocoder result switches it.
        /// </summary>
        internal LocationMode Mode;
        /// <summary>
        /// Splits parsed text and joins written values; a value already shown or bound keeps the
        /// separator it was written with.
        /// </summary>
        private char _separator;
        private bool _showScope;
        private string openstreetmapHostString;
        private DWMapView mapView;
        private DWTextField textField;
        /// <summary>
        /// Kept in a field so its own handler can read the gesture state and the touch point.
        /// </summary>
        private UILongPressGestureRecognizer dropPinGesture;
        private UIButton btnUserLocation;
        private string location;

        /// <summary>
        /// A control shows a search field above a map; the separator of a coordinate pair is ','.
        /// </summary>
        public DWLocationControl() : base(Orientation.vertical)
        {
            // The field and map start on and the location button starts off, before Initialize
            // builds the parts.
            _showMapview = true;
            _showSearchField = true;
            _separator = ',';
            Initialize();
        }

        /// <summary>
        /// Only an editable control writes what the user picks to the bound parameter.
        /// </summary>
        internal bool IsEditable { get; set; }

        /// <summary>
        /// The location shown: a coordinate pair in coordinate mode, else an address; it is put in
        /// the search field and looked up as if typed there.
        /// </summary>
        internal string Location
        {
            get
            {
                return location;
            }
            set
            {
                location = value;
                // With the search field hidden, the value is only stored and no lookup runs.
                if (textField == null)
                {
                    return;
                }
                textField.Text = value ?? string.Empty;
                // Takes the same path as a finished edit: in coordinate mode "8.5,47.3" drops a
                // pin and reverse-geocodes it, and in address mode the text is forward-geocoded.
                HandleEditingDidEnd(this, EventArgs.Empty);
            }
        }

        internal bool ShowSearchField
        {
            set
            {
                _showSearchField = value;
                // Adds or removes the field at once; SetupLayout does not run again, so a new
                // field keeps its frame of (0, 0, width, 31).
                AddSearchField();
            }
        }

        internal bool ShowMapview
        {
            set
            {
                _showMapview = value;
                // The map is made or dropped at once, without a new layout pass.
                AddMapview(_showMapview);
            }
        }

        internal bool ShowUserLocationButton
        {
            set
            {
                _showUserLocationButton = value;
                // The button is added at the view's origin with no frame set until SetupLayout
                // runs.
                AddUserLocationButton();
            }
        }

        internal string SearchFieldPlaceholder
        {
            set
            {
                _searchFieldHint = value;
                // A null hint falls back to the mode-based default the next time the placeholder
                // is updated.
                UpdateSearchFieldPlaceholder();
            }
        }

        protected string DefaultSearchFieldPlaceholder
        {
            get
            {
                // Coordinate mode gets a fixed hint, in German when the UI language is German and
                // in English otherwise; address mode uses the localized "Search".
                if (Mode == LocationMode.Coordinate)
                {
                    return System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de"
                                   ? "Longitude,Latitude oder Navi+Code"
                                   : "Longitude,Latitude or Navi+Code";
                }

                return NSBundle.MainBundle.LocalizedString("Search", "Search");
            }
        }


        internal char Separator
        {
            set
            {
                // Only stored: a later parse splits on the new character, while text written
                // earlier still holds the old one.
                _separator = value;
            }
        }

        internal void AddDraggableAnnotation(double lat,
                                                    double lng)
        {
            AddDraggableAnnotationInternal(lat, lng);
        }

        internal void AddAddressLocation(string address)
        {
            // Queued on the main queue, so the binding and view updates run there after the
            // current call returns.
            var mainQueue = DispatchQueue.MainQueue;
            mainQueue.DispatchAsync(() =>
                                    {
                                        AddAddressLocationInternal(address);
                                    });
        }

        internal void SetResultValue(double latitude,
                                            double longitude)
        {
            SetResultValueInternal(latitude,
                                   longitude);
        }

        private void AddDraggableAnnotationInternal(double lat,
                                                           double lng)
        {
            // Writes the coordinates to the field and binding, then reads that value back in the
            // current Mode.
            AddAnnotationToMapview(lat,
                                   lng,
                                   true);
            UpdateControlFromBinding();
        }

        private void AddAddressLocationInternal(string location)
        {
            // A blank address is ignored and Mode is left unchanged.
            if (string.IsNullOrWhiteSpace(location))
            {
                return;
            }

            // Address mode makes UpdateControlFromBinding send the text to the forward geocoder.
            Mode = LocationMode.Address;
            if (parameterBinding != null)
                parameterBinding.Value = location;
            UpdateControlFromBinding();
        }

        private void ResetInternal()
        {
            if (mapView != null)
            {
                var annotations = mapView.Annotations;
                if (annotations != null && annotations.Any())
                {
                    mapView.RemoveAnnotations(mapView.Annotations);
                }
            }

            if (textField != null)
            {
                textField.Text = string.Empty;
            }

            // Only a non-editable control clears the bound value; an editable one keeps it.
            if (!IsEditable && parameterBinding != null)
            {
                parameterBinding.Value = null;
            }
        }

        private void UpdateControlFromBinding()
        {
            // With no binding or no value, the control is cleared as in Reset.
            if (parameterBinding == null || parameterBinding.Value == null)
            {
                ResetInternal();
                return;
            }

            var value = parameterBinding.Value.ToString();

            // A blank value leaves the field and the map as they are.
            if (String.IsNullOrWhiteSpace(value))
            {
                return;
            }

            if (textField != null)
            {
                textField.Text = value;
            }

            switch (Mode)
            {
                case LocationMode.Coordinate:
                    {
                        // The stored value must hold exactly one separator between two numbers, for
                        // example "8.5,47.3" with ',', longitude first as this control writes it;
                        // anything else is handled as an address instead.
                        var coordinates = value.Split(_separator);

                        if (coordinates.Length != 2 || !coordinates.All(c => double.TryParse(c.Trim(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out _)))
                        {
                            Debug.WriteLine(@"[Location control] Incompatible value for binding /w coordinate mode. Format: ""<latitude><SEPARATOR><longitude>"". Separator: '{0}'");
                            // The retry reads the value as an address; it cannot loop, because
                            // Mode is no longer Coordinate.
                            Mode = LocationMode.Address;
                            UpdateControlFromBinding();
                            return;
                        }

                        // Both parts are parsed with the invariant culture, so '.' is the decimal
                        // mark whatever the device language.
                        var latitude = double.Parse(coordinates[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                        var longitude = double.Parse(coordinates[0].Trim(), System.Globalization.CultureInfo.InvariantCulture);

                        AddAnnotationToMapview(latitude,
                                               longitude,
                                               true);
                    }
                    break;
                case LocationMode.Address:
                    // Runs asynchronously: the pin and the binding change only when the geocoder
                    // answers.
                    GetCoordinateFromGeocoder(value);
                    break;
            }
        }


        public void Bind()
        {
            UpdateControlFromBinding();
        }

        public void Reset()
        {
            ResetInternal();
        }

        public bool IsRequired
        {
            set
            {
                // Marking the input as required is what makes the control editable.
                IsEditable = value;
            }
        }

        public string DataType
        {
            // The data type is accepted and discarded.
            set
            {
            }
        }

        public WSInputParameter ParameterBinding
        {
            set
            {
                parameterBinding = value;
                // A new binding is shown at once, so a null value clears the control.
                UpdateControlFromBinding();
            }
        }

        /// <summary>
        /// Hooks the handlers of the parts that exist; a part made later is hooked when it is
        /// made.
        /// </summary>
        private void InitCallbacks()
        {
            if (textField != null)
            {
                textField.EditingDidEnd -= HandleEditingDidEnd;
                textField.EditingDidEnd += HandleEditingDidEnd;
            }
            if (btnUserLocation != null)
            {
                btnUserLocation.TouchUpInside -= GetUserLocation;
                btnUserLocation.TouchUpInside += GetUserLocation;
            }
            var mapDelegate = mapView != null ? mapView.Delegate as DWMapViewDelegate : null;
            if (mapDelegate != null)
            {
                // Sends drag events from the map's delegate to UpdateTargetLocation.
                mapDelegate.DragState = UpdateTargetLocation;
            }
        }

        /// <summary>
        /// Adds the map, where a long press drops a pin and a dragged pin moves the location, or
        /// removes it when show is off.
        /// </summary>
        private void AddMapview(bool show)
        {
            if (!show)
            {
                if (mapView != null)
                {
                    mapView.RemoveFromSuperview();
                    mapView = null;
                }
                return;
            }
            if (mapView != null)
            {
                return;
            }
            // Made 200 points tall at the top left; SetupLayout later moves it below the field.
            mapView = new DWMapView(new CGRect(0, 0, Frame.Width, 200));
            AddLongPress(mapView);
            var mapDelegate = mapView.Delegate as DWMapViewDelegate;
            if (mapDelegate != null)
            {
                mapDelegate.DragState = UpdateTargetLocation;
            }
            AddSubview(mapView);
        }

        /// <summary>
        /// Adds the button that moves the pin to the user's location, or removes it.
        /// </summary>
        private void AddUserLocationButton()
        {
            if (!_showUserLocationButton)
            {
                if (btnUserLocation != null)
                {
                    btnUserLocation.RemoveFromSuperview();
                    btnUserLocation = null;
                }
                return;
            }
            if (btnUserLocation != null)
            {
                return;
            }
            // A system button with the localized title "My location"; a touch moves the pin to the
            // user.
            btnUserLocation = new UIButton(UIButtonType.System);
            btnUserLocation.SetTitle(NSBundle.MainBundle.LocalizedString("My location", "My location"), UIControlState.Normal);
            btnUserLocation.TouchUpInside += GetUserLocation;
            AddSubview(btnUserLocation);
        }

        /// <summary>
        /// Adds the field where a location is typed, or removes it.
        /// </summary>
        private void AddSearchField()
        {
            if (!_showSearchField)
            {
                if (textField != null)
                {
                    textField.RemoveFromSuperview();
                    textField = null;
                }
                return;
            }
            if (textField != null)
            {
                return;
            }
            // The field is 31 points tall, the same row height that SetupLayout uses.
            textField = new DWTextField(new CGRect(0, 0, Frame.Width, 31));
            textField.BorderStyle = UITextBorderStyle.RoundedRect;
            textField.EditingDidEnd += HandleEditingDidEnd;
            AddSubview(textField);
        }

        /// <summary>
        /// Stacks the parts: the search field with the location button at its right, the map
        /// below them.
        /// </summary>
        private void SetupLayout()
        {
            // For example, a width of 320 with the button gives a field 220 wide, the button at x
            // 220 and 100 wide, and the map at y 31.
            nfloat width = Frame.Width;
            nfloat top = 0;
            nfloat buttonWidth = btnUserLocation != null ? (nfloat)100 : 0;
            if (textField != null)
            {
                textField.Frame = new CGRect(0, top, width - buttonWidth, 31);
            }
            if (btnUserLocation != null)
            {
                btnUserLocation.Frame = new CGRect(width - buttonWidth, top, buttonWidth, 31);
            }
            if (textField != null || btnUserLocation != null)
            {
                top += 31;
            }
            if (mapView != null)
            {
                // The map keeps its height when it has one, and otherwise gets 200.
                mapView.Frame = new CGRect(0, top, width, mapView.Frame.Height > 0 ? mapView.Frame.Height : 200);
            }
        }

        private void UpdateSearchFieldPlaceholder()
        {
            if (textField != null)
            {
                textField.Placeholder = _searchFieldHint ?? DefaultSearchFieldPlaceholder;
            }
        }

        /// <summary>
        /// Puts the pin at the given place, which also updates the field and the binding.
        /// </summary>
        private void SetResultValueInternal(double latitude,
                                            double longitude)
        {
            AddAnnotationToMapview(latitude,
                                   longitude,
                                   true);
        }

        internal void Initialize()
        {
            InitCallbacks();
            // The parts are made before SetupLayout so that it can place each one that is shown.
            AddMapview(_showMapview);
            AddUserLocationButton();
            AddSearchField();
            SetupLayout();

            if (mapView == null)
            {
                return;
            }

            // Runs only when a map exists; coordinate mode gets a keyboard with digits and
            // punctuation.
            textField.KeyboardType = Mode == LocationMode.Coordinate
                                            ? UIKeyboardType.NumbersAndPunctuation
                                            : UIKeyboardType.Default;

            UpdateSearchFieldPlaceholder();
        }

        private void GetUserLocation(object sender,
                                            EventArgs e)
        {
            // Centers the map on the user and pins that spot, writing coordinates to the field and
            // binding without reverse geocoding.
            mapView.SetCenterCoordinate(mapView.UserLocation.Coordinate,
                                        true);
            AddAnnotationToMapview(mapView.UserLocation.Location.Coordinate.Latitude,
                                   mapView.UserLocation.Location.Coordinate.Longitude);
        }


        private void HandleEditingDidEnd(object sender,
                                                EventArgs e)
        {
            // Empty or blank text starts no lookup.
            if (String.IsNullOrWhiteSpace(textField.Text))
            {
                return;
            }

            switch (Mode)
            {
                case LocationMode.Coordinate:
                    // For "8.5, 47.3" with ',' the first part is the longitude (8.5) and the
                    // second the latitude (47.3); "8.5" or "1,2,3" logs and stops.
                    var coordinates = textField.Text.Split(_separator);

                    if (coordinates.Length != 2)
                    {
                        Debug.WriteLine(@"[Location control] Incompatible value for binding /w coordinate mode. Format: ""<latitude><SEPARATOR><longitude>"". Separator: '{0}'");
                        return;
                    }

                    double latitude;
                    double longitude;

                    // Parsed with the invariant culture and Float style, so '.' is the decimal
                    // mark and no thousands marks are allowed.
                    if (!double.TryParse(coordinates[0].Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out longitude)
                        || !double.TryParse(coordinates[1].Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out latitude))
                    {
                        Debug.WriteLine(@"[Location control] Incompatible values for binding /w coordinate mode. Format: ""<latitude><SEPARATOR><longitude>"". Separator: '{0}'");
                        return;
                    }


                    // The reverse geocoder later replaces the field text with an address and
                    // switches Mode.
                    AddAnnotationToMapview(latitude,
                                           longitude,
                                           reverseGeocodeLocation: true);
                    break;
                case LocationMode.Address:
                    GetCoordinateFromGeocoder(textField.Text);
                    break;
            }
        }

        private void AddAnnotationToMapview(double latitude,
                                                   double longitude,
                                                   bool animated = false,
                                                   bool reverseGeocodeLocation = false)
        {
            // Without a map nothing happens, so the field and binding are not written either.
            if (mapView == null)
            {
                return;
            }

            // Every existing pin is removed, so only the new one remains.
            var overlays = mapView.Annotations;
            if (overlays != null && overlays.Length > 0)
            {
                mapView.RemoveAnnotations(overlays);
            }

            var coordinate = new CLLocationCoordinate2D(latitude,
                                                        longitude);

            // The region spans 0.3 degrees of latitude and of longitude around the pin.
            var mapRegion = new MKCoordinateRegion(coordinate,
                                                   new MKCoordinateSpan(latitudeDelta: 0.3f,
                                                                        longitudeDelta: 0.3f));
            mapView.SetRegion(mapRegion,
                              animated);

            var annotation = new MKPointAnnotation
                             {
                                 Coordinate = coordinate
                             };
            mapView.AddAnnotation(annotation);

            // Returns before writing coordinates; the address arrives later from the geocoder.
            if (reverseGeocodeLocation)
            {
                GetAddressFromGeocoder(latitude,
                                       longitude);
                return;
            }

            if (textField != null)
            {
                // The handler is detached while the text is written and then attached again, which
                // leaves one subscription.
                textField.EditingDidEnd -= HandleEditingDidEnd;
                textField.Text = String.Format("{0}{1}{2}",
                                               annotation.Coordinate.Longitude,
                                               _separator.ToString(),
                                               annotation.Coordinate.Latitude);
                textField.EditingDidEnd += HandleEditingDidEnd;
            }

            if (parameterBinding != null)
            {
                // The binding gets the same longitude-first text as the field, whatever IsEditable
                // is.
                parameterBinding.Value = String.Format("{0}{1}{2}",
                                                             annotation.Coordinate.Longitude,
                                                             _separator,
                                                             annotation.Coordinate.Latitude);
            }
        }


        private void AddLongPress(MKMapView mapView)
        {
            dropPinGesture = new UILongPressGestureRecognizer(() =>
                                                              {
                                                                  // Acts only when the press begins, so one long press
                                                                  // drops one pin.
                                                                  if (dropPinGesture.State != UIGestureRecognizerState.Began)
                                                                  {
                                                                      return;
                                                                  }

                                                                  var locationOnMap = dropPinGesture.LocationInView(mapView);
                                                                  // Turns the touch point in the view into a map
                                                                  // coordinate.
                                                                  var loctionCoordinate = mapView.ConvertPoint(locationOnMap,
                                                                                                               mapView);
                                                                  mapView.AddAnnotation(new MKPointAnnotation
                                                                                        {
                                                                                            Coordinate = loctionCoordinate
                                                                                        });

                                                                  // Replaces all pins, including the one just added,
                                                                  // with a single pin, and writes its coordinates.
                                                                  AddAnnotationToMapview(loctionCoordinate.Latitude,
                                                                                         loctionCoordinate.Longitude);
                                                              });
            mapView.AddGestureRecognizer(dropPinGesture);
        }

        private void UpdateTargetLocation(MKMapView mapview,
                                          MKAnnotationView annotationView,
                                          MKAnnotationViewDragState newState,
                                          MKAnnotationViewDragState oldState)
        {
            // Only the end of a drag moves the location; the pin is rebuilt at its final
            // coordinate.
            if (newState == MKAnnotationViewDragState.Ending)
            {
                var pin = ((MKPointAnnotation)annotationView.Annotation);

                AddAnnotationToMapview(pin.Coordinate.Latitude,
                                       pin.Coordinate.Longitude);
            }
        }

        private void GetAddressFromGeocoder(double latitude,
                                            double longitude)
        {
            var geocoder = new CLGeocoder();
            geocoder.ReverseGeocodeLocation(new CLLocation(latitude,
                                                           longitude),
                                            (result, error) =>
                                            {
                                                // A failed lookup, or one with no result, leaves the
                                                // field, Mode and binding unchanged.
                                                if (error != null || result == null || result.Length == 0)
                                                {
                                                    return;
                                                }

                                                var placemark = result[0];
                                                // Built from the first placemark, for example Name
                                                // "Main St 1", PostalCode "1000" and Locality "Town"
                                                // give "Main St 1, 1000 Town".
                                                var streetname = String.Format("{0}, {1} {2}",
                                                                               placemark.Name,
                                                                               placemark.PostalCode,
                                                                               placemark.Locality);

                                                InvokeOnMainThread(() =>
                                                                   {
                                                                       if (textField != null)
                                                                       {
                                                                           textField.Text = streetname;
                                                                       }

                                                                       // Address mode makes a later edit of this text go to
                                                                       // the forward geocoder.
                                                                       Mode = LocationMode.Address;

                                                                       // Only an editable control writes the address to the
                                                                       // binding.
                                                                       if (!IsEditable)
                                                                       {
                                                                           return;
                                                                       }

                                                                       if (parameterBinding != null)
                                                                       {
                                                                           parameterBinding.Value = streetname;
                                                                       }
                                                                   });
                                            });
        }

        /// <summary>
        /// Runs as async void: a geocoding error ends quietly, and the caller does not wait for the
        /// result.
        /// </summary>
        private async void GetCoordinateFromGeocoder(string location)
        {
            var geocoder = new CLGeocoder();
            CLPlacemark[] placemarks;

            try
            {
                placemarks = await geocoder.GeocodeAddressAsync(location);
            }
            catch (NSErrorException)
            {
                return;
            }

            // No placemark, or a first placemark without a location, changes nothing.
            if (placemarks == null || placemarks.Length == 0 || placemarks[0].Location == null)
            {
                return;
            }

            // Only the first placemark is used.
            var latitude = placemarks[0].Location.Coordinate.Latitude;
            var longitude = placemarks[0].Location.Coordinate.Longitude;

            AddAnnotationToMapview(latitude,
                                   longitude,
                                   true);
            // Coordinate mode lets the "longitude,latitude" text just written to the field be
            // parsed as a pair.
            Mode = LocationMode.Coordinate;

            if (!IsEditable)
            {
                return;
            }

            if (parameterBinding != null)
            {
                parameterBinding.Value = String.Format("{0}{1}{2}",
                                                             longitude,
                                                             _separator.ToString(),
                                                             latitude);
            }
        }

        internal enum LocationMode
        {
            Coordinate = 0,
            Address = 1
        }

        object IInputControl.Value
        {
            // The control's value is whatever the binding holds, or null without a binding.
            get { return parameterBinding?.Value; }
        }

        IControlDataBinding IInputControl.Binding { get { return null; } }

        /// <summary>
        /// The scene is looked up from this view as a responder.
        /// </summary>
        Scene IInputControl.Scene { get { return Scene.Of((object)this as UIKit.UIResponder); } }
    }
}
