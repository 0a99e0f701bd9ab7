using System.IO;

namespace Pelvedor
{
	/// <summary>
	/// Decrypts cache files that were stored encrypted with a request's token.
	/// </summary>
	internal class CacheEncryption
	{
		/// <summary>
		/// The plain bytes of the file, or null when decrypting gives nothing.
		/// </summary>
		internal byte[] DecryptFile(string path, string token, bool deleteFile)
		{
			byte[] plain;
			using (var input = File.OpenRead(path))
			using (var output = new MemoryStream())
			{
				new CoffeeEncryption(token ?? string.Empty).DecryptStream(input, output);
				plain = output.ToArray();
			}
			if (deleteFile)
				File.Delete(path);
			return plain.Length == 0 ? null : plain;
		}
	}
}
