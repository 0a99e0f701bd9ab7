namespace Pelvedor
{
	/// <summary>
	/// Entry to the libraries the app is made of.
	/// </summary>
	internal static class Library
	{
		/// <summary>
		/// The application's own library.
		/// </summary>
		internal static ApplicationLibrary Application { get; } = new ApplicationLibrary();
	}
}
