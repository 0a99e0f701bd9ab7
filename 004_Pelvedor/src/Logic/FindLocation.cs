using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using Pelvedor.IoC;
using Pelvedor.Services;
using CoreLocation;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Finds the device's location.
    /// </summary>
    internal class FindLocation : Statement
    {
        readonly XElement xml;

        public FindLocation(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        void Report(CLLocationCoordinate2D coordinate, Action<object> callback)
        {
            LogicValues.Data[(string)xml.Attribute("latitude") ?? "Latitude"] = coordinate.Latitude;
            LogicValues.Data[(string)xml.Attribute("longitude") ?? "Longitude"] = coordinate.Longitude;
            callback?.Invoke(coordinate);
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // The fix is kept in the data as Latitude and Longitude (or the names the element's
            // latitude and longitude attributes give). A device without location reports null.
            var location = ServiceLocator.Get<IUserLocationService>();
            if (location == null || !location.CanOperate())
            {
                LogicEngine.ScriptError("FindLocation: the location is not available");
                callback?.Invoke(null);
                return;
            }
            var coordinate = location.GetCoordinate();
            if (coordinate != null)
            {
                Report(coordinate.Value, callback);
                return;
            }
            EventHandler changed = null;
            changed = (sender, e) =>
            {
                location.LocationChanged -= changed;
                var fix = location.GetCoordinate();
                if (fix != null)
                    Report(fix.Value, callback);
                else
                    callback?.Invoke(null);
            };
            location.LocationChanged += changed;
            location.RequestLocationChange();
        }
    }
}
