using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

/// <summary>
/// Block cipher keyed from a passphrase, working on arrays of 32-bit words.
/// </summary>
class CoffeeEncryption
{
	/// <summary>
	/// Round count for each block; Crypt and Decrypt must use the same value or data will not
	/// round-trip.
	/// </summary>
	const int CYCLES = 32;
	/// <summary>
	/// Stream helpers move data in 16384-byte (16 KiB) chunks.
	/// </summary>
	const int bufsize = 16384;
	/// <summary>
	/// Key schedule set once from the passphrase; readonly, so an instance keeps one key.
	/// </summary>
	readonly uint[] _key;
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal CoffeeEncryption(string passphrase) { }
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Crypt(uint[] data) { }
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Decrypt(uint[] data) { }
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DecryptStream(Stream cyphertext, Stream plaintext) { }
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void EncryptStream(Stream plaintext, Stream cyphertext) { }

	[MethodImpl(MethodImplOptions.NoInlining)]
	void Passphrase(string passphrase) { }
}
