using System;
using System.IO;
using System.Threading.Tasks;

namespace Pelvedor
{
	/// <summary>
	/// Reads and writes a cache's files in the background.
	/// </summary>
	internal class CacheFileEngine<TData>
	{
		readonly Func<byte[], TData> convert;

		internal CacheFileEngine(Func<byte[], TData> convert)
		{
			this.convert = convert;
		}

		internal Task<TData> LoadFileAsync(string path)
		{
			return Task.Run(() => convert(File.ReadAllBytes(path)));
		}

		/// <summary>
		/// Writes the file, making its folder; the task's result tells whether it was written.
		/// </summary>
		internal Task<bool> SaveFile(string path, byte[] buffer)
		{
			return Task.Run(() =>
			{
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.WriteAllBytes(path, buffer);
					return true;
				}
				catch (IOException e)
				{
					Debug.LogError(Services.MessageType.Service, "Could not write {0}: {1}", path, e.Message);
					return false;
				}
				catch (UnauthorizedAccessException e)
				{
					Debug.LogError(Services.MessageType.Service, "Could not write {0}: {1}", path, e.Message);
					return false;
				}
			});
		}

		/// <summary>
		/// Deletes the file a downloaded-file buffer names.
		/// </summary>
		internal Task DeleteFileAsync(byte[] buffer)
		{
			var path = DownloadedFile.PathOf(buffer);
			return Task.Run(() =>
			{
				if (path != null && File.Exists(path))
					File.Delete(path);
			});
		}
	}
}
