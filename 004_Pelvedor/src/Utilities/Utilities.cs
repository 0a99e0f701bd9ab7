using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.Utilities
{
	internal class Utilities
	{
		/// <summary>
		/// The first item, the items' children included, whose key is the one sought; else the
		/// fallback.
		/// </summary>
		internal ApplicationItem FindController (string key, Func<IEnumerable<ApplicationItem>> items, Func<ApplicationItem, string> keyOf, ApplicationItem fallback)
		{
			var found = Flatten (items ()).FirstOrDefault (item => keyOf (item) == key);
			return found ?? fallback;
		}

		static IEnumerable<ApplicationItem> Flatten (IEnumerable<ApplicationItem> items)
		{
			foreach (var item in items ?? Enumerable.Empty<ApplicationItem> ()) {
				yield return item;
				if (item.Children != null)
					foreach (var child in Flatten (item.Children))
						yield return child;
			}
		}

		/// <summary>
		/// Asks the backend whether the scanned code (its address, signature and video) is one it
		/// issued, and tells the user the answer.
		/// </summary>
		internal void ValidateQRWithFeedback (Newtonsoft.Json.Linq.JObject code)
		{
			var url = string.Format ("{0}QRCodes?Address={1}&Signature={2}&VideoId={3}", LaunchHelper.PortalUrl,
				Uri.EscapeDataString (code [Constants.AddressJsonKey].ToString ()),
				Uri.EscapeDataString (code [Constants.SignatureJsonKey].ToString ()),
				Uri.EscapeDataString (code [Constants.AVideoIdentifierKey].ToString ()));
			var valid = false;
			try {
				using (var client = new System.Net.WebClient ()) {
					var data = new System.Data.DataSet ();
					data.ReadXml (new System.IO.StringReader (client.DownloadString (url)));
					valid = data.Tables.Contains ("QRCodes") && data.Tables ["QRCodes"].Rows.Count > 0;
				}
			} catch (System.Net.WebException) {
				AlertHelper.Error ("QRCodeValidationFailed");
				return;
			}
			var strings = Pelvedor.Services.IOS.LocalizedStrings.Instance;
			new UIKit.UIAlertView (strings.GetString ("QRCodeTitle"), strings.GetString (valid ? "QRCodeValid" : "QRCodeInvalid"), null, strings.GetString ("Ok"), null).Show ();
		}
	}
}
