namespace Pelvedor.DataModel
{
	/// <summary>
	/// An application of a publisher (see PublisherData): where it is downloaded.
	/// </summary>
	internal class PublisherApplication
	{
		public string downLoadUrl { get; set; }
	}
}
