namespace Pelvedor.StaticResources
{
	/// <summary>
	/// How a password field shows what is typed: dotted, or as plain text.
	/// </summary>
	internal enum PasswordStyle
	{
		Dotted,
		Plaintext
	}
}
