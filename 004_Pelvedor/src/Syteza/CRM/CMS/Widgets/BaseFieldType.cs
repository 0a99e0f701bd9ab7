namespace Syteza.CRM.CMS.Widgets
{
	/// <summary>
	/// The kinds of values a CMS field holds.
	/// </summary>
	enum BaseFieldType
	{
		String,
		Double,
		DateTime,
		Boolean,
		Image
	}
}
