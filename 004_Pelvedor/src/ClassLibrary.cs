using System.Reflection;

namespace Pelvedor
{
	internal class ClassLibrary
	{
		readonly ItemsCache libraryItemsCache = new ItemsCache();

		internal Assembly Assembly { get; private set; }

		internal ClassLibrary(Assembly assembly)
		{
			Assembly = assembly;
		}

		/// <summary>
		/// Library items (types and other objects) registered by name besides the assembly.
		/// </summary>
		internal ItemsCache GetLibraryItemsCache()
		{
			return libraryItemsCache;
		}
	}
}
