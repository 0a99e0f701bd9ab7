namespace Pelvedor
{
	/// <summary>
	/// What an item is in the app definition: the element it was read from.
	/// </summary>
	internal class NamePlate
	{
		internal string elm { get; set; }
	}
}
