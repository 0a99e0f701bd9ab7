/*
 * Unlocks a page's content when the user reaches a circular region. Initialize reads Latitude,
 * Longitude and Radius from the widget's attributes. When the item enables the map view and both
 * coordinates are non-zero, it gets the location, notification and application services, wires the
 * region events, builds a map and a circle around the point, and starts location updates for that
 * circle. After base.Initialize it places the map and a disabled unlock button into the template's
 * layout views of fixed content ids. Entering the circle raises a notification whose action can
 * unlock, leaving can disable the button, and CleanUp unwires the events.
 */
using System;
using CoreGraphics;
using CoreLocation;
using Foundation;
using MapKit;
using ObjCRuntime;
using UIKit;

using Pelvedor.Services;
using Pelvedor.StaticResources;

namespace Pelvedor.Widgets
{
    internal class LCLocationControl : LCUnlockControl
    {

        MKMapView mapView;
        /// <summary>
        /// The region passed to the location service. HandleUserDidEnterRegion compares event
        /// regions with this instance by reference.
        /// </summary>
        MKCircle radiusCircle;
        MKCircleView radiusCircleView;

        DWButton unlockButton;

        IUserLocationService userLocationService;
        INotificationService notificationService;
        IApplicationService applicationService;
        /// <summary>
        /// Set in Initialize when the map is enabled and coordinates are given; the services are
        /// fetched only in that case.
        /// </summary>
        bool showMap;

        internal override void CleanUp()
        {
            UnwireServiceEvents();


            base.CleanUp();
        }

        internal override void Initialize()
        {
            Latitude = GetWidgetAttribute<double>("Latitude");
            Longitude = GetWidgetAttribute<double>("Longitude");
            Radius = GetWidgetAttribute<double>("Radius");
            // A coordinate of exactly 0 is treated as not given, so the map, the services and
            // region monitoring are all skipped.
            if (Environment.ApplicationItem.IsMapViewEnabled(Item) && Latitude != 0 && Longitude != 0)
            {
                this.showMap = true;
                InitializeServices();

                mapView = new MKMapView(View.Frame);
                mapView.MapType = MKMapType.Standard;
                mapView.Delegate = new MyDelegate(this);
                mapView.RotateEnabled = false;
                mapView.PitchEnabled = false;

                // The circle's radius is in metres, as MKCircle takes it.
                radiusCircle = MKCircle.Circle(new CLLocationCoordinate2D(Latitude, Longitude), Radius);

                if (userLocationService != null)
                {
                    // Monitoring starts before base.Initialize and the layout are set up.
                    userLocationService.StartReceivingLocationChanges(radiusCircle);
                }
            }

            // first set all in the coordinator.
            base.Initialize();


            // The template layout is resolved and its result read synchronously.
            LayoutTemplate layout = ResolveLayout(this.Item.TemplateLayout).GetResult();

            // fallback when no map was added.
            if (Environment.ApplicationItem.IsMapViewEnabled(Item) && Latitude != 0 && Longitude != 0)
            {
                // The map goes into the layout view with this content id if the template has one;
                // otherwise the map is not shown.
                LayoutView mapLayoutView = layout.ForContentId(1193772029);
                if (mapLayoutView != null)
                {
                    // The frame change and the add run inside a one-second animation, and the
                    // layout view's Text is cleared.
                    UIView.Animate(1, () =>
                                   {
                        mapView.Frame = mapLayoutView.Frame;
                        mapLayoutView.AddSubview(mapView);
                        mapLayoutView.Frame = mapLayoutView.Frame;
                        mapLayoutView.Text = null;
                    }
                                  );
                }
            }

            LayoutView unlockLayoutView = layout.ForContentId(1141393030);

            if (unlockLayoutView != null)
            {
                unlockButton = new DWButton(unlockLayoutView.Frame);
                // The button starts disabled and shows its title in that state until unlockIsValid
                // enables it.
                unlockButton.Enabled = false;
                unlockButton.BackgroundColor = UIColor.Clear;
                unlockButton.Layer.BackgroundColor = UIColor.Clear.CGColor;
                unlockButton.SetTitle("Continue location detection", UIControlState.Disabled);

                DWUtil.SetFontSettings(unlockButton.TitleLabel, new CGSize(320, unlockButton.Frame.Height), 15, 0.8f, 0.8f);
                unlockButton.TouchUpInside += HandleUnlockContent;
                unlockLayoutView.AddSubview(unlockButton);
            }

            // The web service's IsLocked result for these arguments becomes the button's enabled
            // state. applicationService is null here when the map branch did not run.
            unlockIsValid = WebService.IsLocked(Settings.Arguments, this.applicationService);
        }

        /// <summary>
        /// Set-only. It enables or disables the unlock button and, when enabling, calls
        /// HideKeyboardButton(false); with no unlock button nothing changes.
        /// </summary>
        private bool unlockIsValid
        {
            set
            {
                if (this.unlockButton != null)
                {
                    this.unlockButton.Enabled = value;
                    if (value)
                    {
                        this.KeyboardHandling.HideKeyboardButton(false);
                    }
                }
            }
        }

        public double Latitude { get; private set; }
        public double Longitude { get; private set; }
        public double Radius { get; private set; }

        private void InitializeServices()
        {
            this.applicationService = IoC.ServiceLocator.Get<IApplicationService>();
            this.notificationService = IoC.ServiceLocator.Get<INotificationService>();
            this.userLocationService = IoC.ServiceLocator.Get<IUserLocationService>();

            WireServiceEvents();
        }

        private void HandleUserDidEnterRegion(object sender, RegionEventArgs e)
        {
            // Events for other regions are ignored.
            if (e.Region == radiusCircle)
            {
                notificationService.ShowNotification(Localizations.GeoNotification.NotificationMessage, (NSNotification notification) =>
                {
                    // The notification's action unlocks only when the web service unlocks on the
                    // geofence or no map is shown. It then enables the button and unlocks at once.
                    if (this.WebService.UnlocksOnGeoFence || !this.showMap)
                    {
                        unlockIsValid = true;
                        HandleUnlockContent(this, EventArgs.Empty);
                    }
                },
                this);
            }
        }

        private void HandleUserDidLeaveRegion(object sender, RegionEventArgs e)
        {
            // The same condition decides whether leaving the region disables the button.
            if (this.WebService.UnlocksOnGeoFence || !this.showMap)
            {
                this.unlockIsValid = false;
            }
        }

        private void UnwireServiceEvents()
        {
            if (userLocationService != null)
            {
                // Removing handlers that were never added has no effect, so CleanUp can call this
                // in any case.
                userLocationService.DidEnterRegion -= HandleUserDidEnterRegion;
                userLocationService.DidLeaveRegion -= HandleUserDidLeaveRegion;
            }
        }

        private void WireServiceEvents()
        {
            if (userLocationService != null)
            {
                userLocationService.DidEnterRegion += HandleUserDidEnterRegion;
                userLocationService.DidLeaveRegion += HandleUserDidLeaveRegion;
            }
        }

        private void HandleUnlockContent(object sender, EventArgs e)
        {
            // Wait blocks the calling thread until the template has been resolved again with the
            // unlocked content; then any open notification is closed.
            WebService.UnlockContent();
            this.ForceTemplateResolution().Wait();
            this.notificationService?.CloseCurrentNoticiation();
        }

        /// <summary>
        /// Holds its parent but overrides no map delegate method, so the map keeps its default
        /// behaviour.
        /// </summary>
        private class MyDelegate : MKMapViewDelegate
        {
            private LCLocationControl parent;

            public MyDelegate(LCLocationControl parent)
            {
                this.parent = parent;
            }
        }
    }
}
