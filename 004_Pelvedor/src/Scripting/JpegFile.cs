namespace Pelvedor.Scripting
{
	/// <summary>
	/// A JPEG image file handed to a script; its value is the file's path.
	/// </summary>
	public class JpegFile : DataItem
	{
		public JpegFile(AccessPath path) : base(path)
		{
			Path = path;
		}

		public AccessPath Path { get; }
	}
}
