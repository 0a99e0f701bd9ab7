using System.Globalization;

namespace Pelvedor
{
	/// <summary>
	/// The culture amounts are shown in: that of the shop's currency, the euro (e.g. € 12,50).
	/// </summary>
	internal static class CultureSettings
	{
		internal static CultureInfo CurrentCulture
		{
			get { return CultureInfo.GetCultureInfo("nl-NL"); }
		}
	}
}
