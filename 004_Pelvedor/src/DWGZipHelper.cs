using System.IO;
using System.IO.Compression;

namespace Pelvedor
{
	/// <summary>
	/// Packs data with gzip for a web service parameter.
	/// </summary>
	internal static class DWGZipHelper
	{
		/// <summary>
		/// The gzip-compressed data, ready for its caller to write as Base64.
		/// </summary>
		internal static byte[] CompressDataToBase64 (byte[] data)
		{
			using (var output = new MemoryStream ()) {
				using (var zip = new GZipStream (output, CompressionMode.Compress))
					zip.Write (data, 0, data.Length);
				return output.ToArray ();
			}
		}
	}
}
