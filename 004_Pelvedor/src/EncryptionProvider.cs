namespace Pelvedor
{
	/// <summary>
	/// The cipher the app's configurations are kept with: keyed with the app's drawing number.
	/// </summary>
	internal static class EncryptionProvider
	{
		internal static CoffeeEncryption GetCrypto()
		{
			return new CoffeeEncryption(Services.ContextService.Context.GetApplicationOrNull()?.DrawingNumber ?? string.Empty);
		}
	}
}
