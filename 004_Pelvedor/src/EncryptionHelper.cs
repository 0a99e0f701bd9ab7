/*
 * Static entry points that encrypt or decrypt a stream for a given Uri, plus a key/value setter;
 * each shown body is empty, so calls return without touching either stream.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

internal static class EncryptionHelper
{
	static Dictionary<string, string> alternates;
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetAlternate(string key, string value) { }
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void Decrypt(Stream input, Stream output, Uri uri) { }
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void Encrypt(Stream input, Stream output, Uri uri) { }
	[MethodImpl(MethodImplOptions.NoInlining)]
	static EncryptionHelper() { }
}
