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
	/// <summary>
	/// How a value is stored: None keeps it as it is, Coffee encrypts it with the passphrase.
	/// </summary>
	internal enum Algorithm
	{
		None,
		Coffee
	}

	internal Algorithm CurrentAlgorithm { get; private set; } = Algorithm.Coffee;

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal CoffeeEncryption(string passphrase) { }

	internal CoffeeEncryption(Algorithm algorithm, string passphrase) : this(passphrase)
	{
		CurrentAlgorithm = algorithm;
	}

	/// <summary>
	/// Where a web service using this cipher keeps copies of its messages; null keeps none.
	/// </summary>
	internal string DumpPath { get; set; }

	/// <summary>
	/// Switches the cipher on for a host's traffic (MobileWebService.Enable).
	/// </summary>
	internal void Initalize()
	{
		CurrentAlgorithm = Algorithm.Coffee;
	}

	/// <summary>
	/// Certificate check for the host's connections: only a certificate without policy errors
	/// (trusted chain, matching name, in date) is accepted.
	/// </summary>
	internal bool validateServerCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
	{
		return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
	}
	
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

	/// <summary>
	/// Text helpers over the stream cipher: the text is taken as UTF-8, and a cipher hash given
	/// as text is Base64.
	/// </summary>
	internal byte[] Encrypt(string plaintext)
	{
		using (var input = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(plaintext ?? string.Empty)))
		using (var output = new MemoryStream())
		{
			EncryptStream(input, output);
			return output.ToArray();
		}
	}

	internal string Decrypt(byte[] cyphertext)
	{
		using (var input = new MemoryStream(cyphertext ?? new byte[0]))
		using (var output = new MemoryStream())
		{
			DecryptStream(input, output);
			return System.Text.Encoding.UTF8.GetString(output.ToArray());
		}
	}

	internal string Decrypt(string cyphertext)
	{
		return cyphertext == null ? null : Decrypt(System.Convert.FromBase64String(cyphertext));
	}

	/// <summary>
	/// Encrypts the plain file the staging path is named after (the staging path less its last
	/// extension) into the staging file and then puts that in place of the target. The key file at
	/// keyPath, when it exists, holds the passphrase to use instead of this instance's.
	/// </summary>
	internal void EncryptAndWriteToTargetFile(string keyPath, string stagingPath, string targetPath)
	{
		var crypto = File.Exists(keyPath) ? new CoffeeEncryption(File.ReadAllText(keyPath)) : this;
		using (var plaintext = File.OpenRead(Path.ChangeExtension(stagingPath, null)))
		using (var cyphertext = File.Create(stagingPath))
			crypto.EncryptStream(plaintext, cyphertext);
		File.Copy(stagingPath, targetPath, true);
		File.Delete(stagingPath);
	}
}
