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
	internal CoffeeEncryption(string passphrase)
	{
		_key = new uint[4];
		Passphrase(passphrase);
	}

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
	public void Crypt(uint[] data)
	{
		// TEA: each pair of words is one block.
		for (int i = 0; i + 1 < data.Length; i += 2)
		{
			uint y = data[i], z = data[i + 1], sum = 0;
			for (int n = 0; n < CYCLES; n++)
			{
				sum += Delta;
				y += ((z << 4) + _key[0]) ^ (z + sum) ^ ((z >> 5) + _key[1]);
				z += ((y << 4) + _key[2]) ^ (y + sum) ^ ((y >> 5) + _key[3]);
			}
			data[i] = y;
			data[i + 1] = z;
		}
	}

	const uint Delta = 0x9E3779B9;
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Decrypt(uint[] data)
	{
		for (int i = 0; i + 1 < data.Length; i += 2)
		{
			uint y = data[i], z = data[i + 1], sum = unchecked(Delta * CYCLES);
			for (int n = 0; n < CYCLES; n++)
			{
				z -= ((y << 4) + _key[2]) ^ (y + sum) ^ ((y >> 5) + _key[3]);
				y -= ((z << 4) + _key[0]) ^ (z + sum) ^ ((z >> 5) + _key[1]);
				sum -= Delta;
			}
			data[i] = y;
			data[i + 1] = z;
		}
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DecryptStream(Stream cyphertext, Stream plaintext)
	{
		var bytes = ReadAll(cyphertext);
		if (bytes.Length == 0 || bytes.Length % 8 != 0)
			return;
		var words = new uint[bytes.Length / 4];
		System.Buffer.BlockCopy(bytes, 0, words, 0, bytes.Length);
		Decrypt(words);
		System.Buffer.BlockCopy(words, 0, bytes, 0, bytes.Length);
		// The last byte tells how many bytes of padding EncryptStream added.
		var pad = bytes[bytes.Length - 1];
		if (pad >= 1 && pad <= 8)
			plaintext.Write(bytes, 0, bytes.Length - pad);
	}

	static byte[] ReadAll(Stream stream)
	{
		using (var all = new MemoryStream())
		{
			var buffer = new byte[bufsize];
			int read;
			while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
				all.Write(buffer, 0, read);
			return all.ToArray();
		}
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void EncryptStream(Stream plaintext, Stream cyphertext)
	{
		var data = ReadAll(plaintext);
		var pad = 8 - data.Length % 8;
		var bytes = new byte[data.Length + pad];
		System.Buffer.BlockCopy(data, 0, bytes, 0, data.Length);
		for (int i = data.Length; i < bytes.Length; i++)
			bytes[i] = (byte)pad;
		var words = new uint[bytes.Length / 4];
		System.Buffer.BlockCopy(bytes, 0, words, 0, bytes.Length);
		Crypt(words);
		System.Buffer.BlockCopy(words, 0, bytes, 0, bytes.Length);
		cyphertext.Write(bytes, 0, bytes.Length);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void Passphrase(string passphrase)
	{
		// The key is the passphrase's MD5 hash as four words.
		using (var md5 = MD5.Create())
		{
			var hash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(passphrase ?? string.Empty));
			System.Buffer.BlockCopy(hash, 0, _key, 0, 16);
		}
	}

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
