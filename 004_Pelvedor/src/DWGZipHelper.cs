using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Pelvedor
{
	/// <summary>
	/// Packs data with gzip for a web service parameter.
	/// </summary>
	internal static class DWGZipHelper
	{
		/// <summary>
		/// The gzip-compressed data as Base64 text, given as its ASCII bytes.
		/// </summary>
		internal static byte[] CompressDataToBase64 (byte[] data)
		{
			using (var output = new MemoryStream ()) {
				using (var zip = new GZipStream (output, CompressionMode.Compress))
					zip.Write (data, 0, data.Length);
				return Encoding.ASCII.GetBytes (Convert.ToBase64String (output.ToArray ()));
			}
		}
	}
}
