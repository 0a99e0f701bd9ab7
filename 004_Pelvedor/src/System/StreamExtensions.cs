using System.IO;

namespace System
{
	internal static class StreamExtensions
	{
		/// <summary>
		/// Reads the stream as text with action, then closes it.
		/// </summary>
		internal static void WithReader(this Stream stream, Action<StreamReader> action)
		{
			using (var reader = new StreamReader(stream))
				action(reader);
		}

		/// <summary>
		/// Reads the stream as text with action and leaves it open for its owner to close.
		/// </summary>
		internal static void ReadWithReader(this Stream stream, Action<StreamReader> action)
		{
			using (var reader = new StreamReader(stream, Text.Encoding.UTF8, true, 4096, true))
				action(reader);
		}
	}
}
