namespace Pelvedor
{
	/// <summary>
	/// An image by its path (a URL or a bundle name).
	/// </summary>
	internal class DWImageReference
	{
		internal string Path { get; set; }
	}
}
