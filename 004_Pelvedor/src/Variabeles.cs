using System.IO;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// Values the screens share.
	/// </summary>
	internal static class Variabeles
	{
		/// <summary>
		/// The folder of the HTML pages and their files, shipped with the app.
		/// </summary>
		internal static string CurrentFolder
		{
			get { return Path.Combine(NSBundle.MainBundle.BundlePath, "HTML"); }
		}
	}
}
