using System;
using System.Net;

namespace Pelvedor
{
	/// <summary>
	/// Finds the position of an address with GeoNames' search (the setting PELVEDOR_GEONAMES_URL,
	/// default GeoNames' own address).
	/// </summary>
	static class XmlGeoEncoding
	{
		/// <summary>
		/// The first place GeoNames finds for the address, as JSON (lat, lng, name); the empty
		/// place when it finds none.
		/// </summary>
		internal static string LocationByAddress(string address)
		{
			var baseUrl = System.Environment.GetEnvironmentVariable("PELVEDOR_GEONAMES_URL") ?? "http://api.geonames.org/";
			using (var client = new WebClient()) {
				var text = client.DownloadString(baseUrl + "searchJSON?maxRows=1&username=pelvedor&q=" + Uri.EscapeDataString(address));
				var first = Newtonsoft.Json.Linq.JObject.Parse(text)["geonames"]?.First;
				return first == null ? Newtonsoft.Json.JsonConvert.SerializeObject(new EmptyGeoNamesInfo()) : first.ToString();
			}
		}
	}
}
