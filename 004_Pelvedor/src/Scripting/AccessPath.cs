namespace Pelvedor.Scripting
{
	/// <summary>
	/// The path of a file as scripts name it, relative to the app's data.
	/// </summary>
	public class AccessPath
	{
		public AccessPath(string path)
		{
			Path = path;
		}

		public string Path { get; }

		public override string ToString()
		{
			return Path;
		}
	}
}
