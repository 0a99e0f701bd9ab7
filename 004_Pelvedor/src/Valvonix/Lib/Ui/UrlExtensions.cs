// Stand-in of the Valvonix library's URL helpers.
using Foundation;

namespace Valvonix.Lib.Ui
{
	internal static class UrlExtensions
	{
		/// <summary>
		/// The text as a URL; null when it is not one.
		/// </summary>
		internal static NSUrl ToUri(this string text)
		{
			return NSUrl.FromString(text);
		}
	}
}
