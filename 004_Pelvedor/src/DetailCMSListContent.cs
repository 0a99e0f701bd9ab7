namespace Pelvedor
{
	/// <summary>
	/// The content of a detail item: the layout XML of its detail.
	/// </summary>
	internal class DetailCMSListContent : ApplicationItemContent
	{
		internal string XMLContent { get; set; }

		internal string Title { get; set; }

		internal string RichTextContent { get; set; }

		internal Symphony.Core.ContentfulTag ContentfulTags { get; set; }
	}
}
