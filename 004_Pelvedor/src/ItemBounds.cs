namespace Pelvedor
{
	/// <summary>
	/// Where a package's resource is found.
	/// </summary>
	internal class ItemBounds
	{
		internal string WebLocation { get; set; }
	}
}
