using System;
using System.IO;
using System.Threading;

namespace Pelvedor.Services
{
	/// <summary>
	/// The app's store on the device (Storage.xml in the cache folder), opened for reading or for
	/// writing; one is open at a time, and one opened for writing saves its tables when disposed.
	/// </summary>
	internal sealed class StorageStack : IDisposable
	{
		static readonly object gate = new object();
		readonly bool writing;

		internal StorageContext Context { get; private set; }

		StorageStack(bool writing)
		{
			this.writing = writing;
			Monitor.Enter(gate);
			Context = new StorageContext(Path.Combine(ContextService.Context.CacheLocation, "Storage.xml"));
		}

		internal static StorageStack ForReading()
		{
			return new StorageStack(false);
		}

		internal static StorageStack ForWriting()
		{
			return new StorageStack(true);
		}

		public void Dispose()
		{
			if (Context == null)
				return;
			try
			{
				if (writing)
					Context.Save();
			}
			finally
			{
				Context = null;
				Monitor.Exit(gate);
			}
		}
	}
}
