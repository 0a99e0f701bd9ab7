namespace Symphony.Core
{
	/// <summary>
	/// The tags of content by the app it is made for.
	/// </summary>
	internal enum ContentfulTag
	{
		ReceptionistApp
	}
}
