namespace Pelvedor.New
{
	/// <summary>
	/// How a backend call's request is sealed.
	/// </summary>
	enum EncryptionType
	{
		None,
		AES,
		RSA
	}
}
