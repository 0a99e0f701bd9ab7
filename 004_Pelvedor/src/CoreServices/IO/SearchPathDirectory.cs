namespace CoreServices.IO
{
	/// <summary>
	/// The folders of the application's sandbox a cache can be kept in.
	/// </summary>
	internal enum SearchPathDirectory
	{
		DocumentDirectory
	}
}
