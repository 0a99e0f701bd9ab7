namespace Pelvedor
{
	/// <summary>
	/// The size in which an image is asked of the image server.
	/// </summary>
	internal enum ImageRequestSize
	{
		Mobile,
		Full,
		Raw
	}
}
