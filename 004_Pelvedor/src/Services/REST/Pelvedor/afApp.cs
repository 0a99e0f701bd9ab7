namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// File names of the application files.
	/// </summary>
	internal static class afApp
	{
		/// <summary>
		/// Appended to a file name while it is being encrypted.
		/// </summary>
		internal const string TempEncryptedExtension = ".enc";
	}
}
