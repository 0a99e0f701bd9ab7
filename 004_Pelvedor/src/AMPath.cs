using System.IO;

namespace Pelvedor
{
	/// <summary>
	/// Paths of the app's resources.
	/// </summary>
	internal static class AMPath
	{
		/// <summary>
		/// The parts joined into one relative path, as Path.Combine does.
		/// </summary>
		internal static string Combine (params string[] parts)
		{
			return Path.Combine (parts);
		}

		/// <summary>
		/// The site the public profile links of the app start with.
		/// </summary>
		internal const string ApiUrl = "https://twitter.com";

		/// <summary>
		/// The address with one more path component.
		/// </summary>
		internal static string AddPathComponent (string address, string component)
		{
			return address.TrimEnd ('/') + "/" + component;
		}
	}
}
