namespace Pelvedor
{
	/// <summary>
	/// A category of the CMS content, from the app's settings.
	/// </summary>
	class CMSCategory
	{
		internal int Id { get; set; }

		internal string Name { get; set; }

		internal string Color { get; set; }
	}
}
