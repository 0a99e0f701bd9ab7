using System;
using System.Linq;
using System.Globalization;

using CoreGraphics;
using Foundation;
using UIKit;

using Pelvedor;
using Pelvedor.DataModel;

namespace Pelvedor
{
	// currency-specific extensions
	internal static class CurrencyExtensions
	{
		// returns the currency configured in the settings
		public static ZioCurrencyInfoIOS GetCulturalCurrency(this ApplicationInfo app)
		{
			string code;
			switch(app.DefaultCurrencyRegionCode)
			{
				// Rewrites the stored code on the settings, so later calls see the mapped code
				// rather than the currency name.
				case "EUR": code = "IV"; break;
				case "USD": code = "HB"; break;
				case "CHF": code = "FF"; break;
				default: code = null; break;
			}
			if (code != null)
				app.DefaultCurrencyRegionCode = code;
			// Unknown codes fall back to the default currency.
			return ZioCurrencyInfoIOS.Instance.Value.GetCurrencyInfo(app.DefaultCurrencyRegionCode) ?? ZioCurrencyInfoIOS.Default;
		}

		public static ZioCurrencyInfoIOS DefaultCurrency(this ApplicationInfo app)
		{
			return app.GetCulturalCurrency();
		}
		
		// find the region detail from a currency culture
		public static RegionInfo GetRegionFromCurrencyCulture(this CultureInfo ci) {
			// only works on currency cultures
			if(ci.NumberFormat.CurrencySymbol == null)
				return null;
		
			try {
				// Needs a specific culture name; neutral or invariant cultures throw and yield
				// null.
				return new RegionInfo(ci.Name);
			} catch (ArgumentException) {
				// not specific enough for region detail
				return null;
			}
		}
	}
}
