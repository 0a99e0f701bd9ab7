/*
 * Holds an application's feature providers and drives their lifecycle. Startup registers the app,
 * taking its feature list and logging the providers' type names, and then starts every provider.
 * Unregister shuts each provider down and drops the list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Pelvedor.DataModel;

using CoreGraphics;
using CoreLocation;
using Foundation;
using MapKit;
using ObjCRuntime;
using UIKit;
using ZXing.OneD;
using ZXing.QrCode;

namespace Pelvedor
{
    [PelvedorID("f3b5d893-9734-4b96-960f-90cdf1f4951c", "External events service")]
    [Preserve(AllMembers = true)]
    class ExternalEventService : IExternalEventService
    {
        public List<IFeatureProvider> Handlers;
        static ExternalEventService LoadMe;

        public void Register(ApplicationInfo app)
        {
            var name = "Pelvedor";
            Handlers = app.GetFeatures();

            var supported = new List<string>();
            Handlers.ForEach(handler => supported.Add(handler.GetType().Name));

            Debug.WriteLine($"[{name}] Handling: {string.Join(", ", supported.ToArray())}");
        }

        public void Unregister()
        {
            // Needs a prior Register or Startup, because Handlers is null before them and after
            // this call.
            Handlers.ForEach(handler => handler.Shutdown());

            Handlers = null;
        }

        public void Startup(ApplicationInfo startedApp)
        {
            Register(startedApp);

            // Providers start in list order, after registration has logged them.
            Handlers.ForEach(handler =>
            {
                handler.Startup();
            });
        }
    }
}
