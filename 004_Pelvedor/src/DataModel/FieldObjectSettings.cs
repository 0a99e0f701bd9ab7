namespace Pelvedor.DataModel
{
	/// <summary>
	/// A field's settings of its object: the attribute the item's image is read from.
	/// </summary>
	class FieldObjectSettings
	{
		internal string HasApplicationItemImageAttribute { get; set; }
	}
}
