// Stand-in of the iOS SDK: a geocoder; with no network service here every request ends with an
// error and no placemarks, as on a device that is offline.
using System;
using System.Threading.Tasks;
using Foundation;

namespace CoreLocation
{
	public delegate void CLGeocodeCompletionHandler (CLPlacemark [] placemarks, NSError error);

	public class CLPlacemark : NSObject
	{
		public CLPlacemark () { }

		public virtual CLLocation Location { get; protected set; }
		public virtual string Name { get; protected set; }
		public virtual string Locality { get; protected set; }
		public virtual string PostalCode { get; protected set; }
		public virtual string Country { get; protected set; }
	}

	public class CLGeocoder : NSObject
	{
		static readonly NSString errorDomain = new NSString ("kCLErrorDomain");
		const int networkError = 2;

		public CLGeocoder () { }

		NSError Offline () => new NSError (errorDomain, networkError);

		public virtual void ReverseGeocodeLocation (CLLocation location, CLGeocodeCompletionHandler completionHandler)
		{
			NSRunLoop.Main.Enqueue (() => completionHandler?.Invoke (null, Offline ()));
		}

		public virtual Task<CLPlacemark []> GeocodeAddressAsync (string addressString) =>
			Task.FromException<CLPlacemark []> (new NSErrorException (Offline ()));
	}
}
