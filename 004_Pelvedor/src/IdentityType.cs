namespace Pelvedor
{
	/// <summary>
	/// Whether an identity names the item's definition or one shown instance of it.
	/// </summary>
	internal enum IdentityType
	{
		Item,
		Instance
	}
}
