using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// Keeps downloaded images as files in the cache folder, one file an address.
	/// </summary>
	internal class ImageCache
	{
		static readonly ImageCache instance = new ImageCache();

		internal static ImageCache Instance { get { return instance; } }

		/// <summary>
		/// Raised when an image has been downloaded into the cache.
		/// </summary>
		internal event EventHandler ImageDownloaded;

		/// <summary>
		/// The file of the address, named by its hash, in the cache's Images folder.
		/// </summary>
		internal string FilePathFor(string url)
		{
			using (var md5 = MD5.Create())
			{
				var hash = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(url.RemoveProtocolFromString()))).Replace("-", "");
				return Path.Combine(ContextService.Context.CacheLocation, "Images", hash);
			}
		}

		/// <summary>
		/// Hands the file of the image at the address to done: at once when it is kept, else once
		/// it has been downloaded; HadError when it cannot be had.
		/// </summary>
		internal void GetImagePath(string url, EventHandler<ImagePathEventArgs> done)
		{
			var path = FilePathFor(url);
			if (File.Exists(path))
			{
				done(this, new ImagePathEventArgs { FilePath = path });
				return;
			}
			Task.Run(() => done(this, Download(url)));
		}

		/// <summary>
		/// Downloads the image at the address (with or without its protocol) into the cache.
		/// </summary>
		internal Task DownloadImageAsync(string url)
		{
			return Task.Run(() => Download(url));
		}

		ImagePathEventArgs Download(string url)
		{
			var path = FilePathFor(url);
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				using (var client = new WebClient())
					File.WriteAllBytes(path, client.DownloadData(url.AddProtocolToString()));
			}
			catch (Exception ex)
			{
				ex.Log();
				return new ImagePathEventArgs { HadError = true };
			}
			ImageDownloaded?.Invoke(this, EventArgs.Empty);
			return new ImagePathEventArgs { FilePath = path };
		}
	}
}
