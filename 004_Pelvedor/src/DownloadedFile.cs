using System;
using System.Text;

namespace Pelvedor
{
	/// <summary>
	/// A download saved straight to a file is passed on as a small buffer naming that file
	/// instead of its bytes; the cache keeps Cached for it.
	/// </summary>
	internal static class DownloadedFile
	{
		static readonly byte[] marker = Encoding.ASCII.GetBytes("#downloaded-file:");

		internal static readonly object Cached = new object();

		internal static byte[] BufferFor(string path)
		{
			var name = Encoding.UTF8.GetBytes(path);
			var buffer = new byte[marker.Length + name.Length];
			Buffer.BlockCopy(marker, 0, buffer, 0, marker.Length);
			Buffer.BlockCopy(name, 0, buffer, marker.Length, name.Length);
			return buffer;
		}

		internal static bool IsBufferAFile(byte[] buffer)
		{
			if (buffer == null || buffer.Length <= marker.Length)
				return false;
			for (int i = 0; i < marker.Length; i++)
				if (buffer[i] != marker[i])
					return false;
			return true;
		}

		/// <summary>
		/// The file a buffer names; null for a buffer of plain data.
		/// </summary>
		internal static string PathOf(byte[] buffer)
		{
			return IsBufferAFile(buffer) ? Encoding.UTF8.GetString(buffer, marker.Length, buffer.Length - marker.Length) : null;
		}
	}
}
