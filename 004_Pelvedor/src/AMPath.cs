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
	}
}
