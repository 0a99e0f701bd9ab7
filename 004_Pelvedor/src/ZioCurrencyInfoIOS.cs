using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// A currency the app can show prices in. The known currencies are kept by code in the shared
	/// instance; none is known until one is added, so an app gets the default currency.
	/// </summary>
	internal class ZioCurrencyInfoIOS
	{
		public static readonly Lazy<ZioCurrencyInfoIOS> Instance = new Lazy<ZioCurrencyInfoIOS>(() => new ZioCurrencyInfoIOS());

		public static readonly ZioCurrencyInfoIOS Default = new ZioCurrencyInfoIOS();

		readonly Dictionary<string, ZioCurrencyInfoIOS> known = new Dictionary<string, ZioCurrencyInfoIOS>();

		/// <summary>
		/// The known currency of the code; null for an unknown code.
		/// </summary>
		public ZioCurrencyInfoIOS GetCurrencyInfo(string code)
		{
			ZioCurrencyInfoIOS info;
			return code != null && known.TryGetValue(code, out info) ? info : null;
		}
	}
}
