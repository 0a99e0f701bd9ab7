namespace Pelvedor.Shop.Services
{
	/// <summary>
	/// What a shop call answered: its text, or the error it gave.
	/// </summary>
	internal class ShopApiResult
	{
		internal bool Success { get; set; }
		internal string Result { get; set; }
		internal string StatusError { get; set; }
		internal string StatusMessage { get; set; }
	}
}
