namespace Pelvedor.Enums
{
	/// <summary>
	/// How a services context is made: AllowUIThreadFallback lets it be made on the main thread too.
	/// </summary>
	internal enum ServicesContextOption
	{
		None = 0,
		AllowUIThreadFallback = 1,
	}
}
