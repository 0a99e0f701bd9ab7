using System;
using System.IO;

namespace Pelvedor
{
	/// <summary>
	/// The memory still available to the program, in bytes; 0 where the system does not tell.
	/// </summary>
	internal static class Memory
	{
		public static long TryGetAvailable ()
		{
			try {
				const string meminfo = "/proc/meminfo";
				if (!File.Exists (meminfo))
					return 0;
				foreach (var line in File.ReadAllLines (meminfo)) {
					if (!line.StartsWith ("MemAvailable:", StringComparison.Ordinal))
						continue;
					var parts = line.Split (new [] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					long kb;
					return parts.Length > 1 && long.TryParse (parts [1], out kb) ? kb * 1024 : 0;
				}
			} catch (IOException) {
			} catch (UnauthorizedAccessException) {
			}
			return 0;
		}
	}
}
