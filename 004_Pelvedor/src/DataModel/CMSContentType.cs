namespace Pelvedor.DataModel
{
	/// <summary>
	/// The kind of content a CMS list item holds.
	/// </summary>
	internal enum CMSContentType
	{
		Help,
		RichText,
		XHtml,
		Image,
		Link,
		File,
		YouTube,
	}
}
