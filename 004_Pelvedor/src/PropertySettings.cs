namespace Pelvedor
{
	/// <summary>
	/// The names of the fields the app's data carries its well-known values under.
	/// </summary>
	class PropertySettings
	{
		/// <summary>
		/// The field of a document's address.
		/// </summary>
		internal string TagUrl { get; set; } = "Url";
	}
}
