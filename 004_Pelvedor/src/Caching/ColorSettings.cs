using System;
using System.Net;
using System.Threading.Tasks;

namespace PelveDor.Caching
{
	/// <summary>
	/// How an icon of the app is drawn: its SVG (from the portal's icons by key) and the size it is
	/// drawn at.
	/// </summary>
	class ColorSettings
	{
		internal string Id { get; set; }

		/// <summary>
		/// The width the icon is drawn at, in pixels; the height follows the icon's proportions.
		/// </summary>
		internal int Size { get; set; }

		/// <summary>
		/// The icon's SVG markup.
		/// </summary>
		internal string Svg { get; set; }

		/// <summary>
		/// The settings of the icon with the key: its SVG from the portal (icons/{key}.svg beside the
		/// portal's web service, the setting PELVEDOR_PORTAL_URL); null when the portal has none or
		/// cannot be reached.
		/// </summary>
		internal static Task<ColorSettings> ForKey(string key)
		{
			return Task.Run(() =>
			{
				if (string.IsNullOrEmpty(key))
					return null;
				try
				{
					var address = new Uri(new Uri(Pelvedor.LaunchHelper.PortalUrl), "/icons/" + Uri.EscapeDataString(key) + ".svg");
					using (var client = new WebClient())
						return new ColorSettings { Id = key, Svg = client.DownloadString(address) };
				}
				catch (WebException)
				{
					return null;
				}
			});
		}
	}
}
