namespace Pelvedor.Services
{
	/// <summary>
	/// Which part of an application's cache is cleared: downloaded media, stored objects or both.
	/// </summary>
	internal enum ApplicationCacheType
	{
		MULTIMEDIA,
		OBJECTS,
		ALL
	}
}
