namespace Pelvedor.Services
{
	/// <summary>
	/// The store of the objects of the applications, kept in a database file.
	/// </summary>
	internal class Db3StoreService
	{
		/// <summary>
		/// The name of the database file every store access uses.
		/// </summary>
		internal static string baseName;
	}
}
