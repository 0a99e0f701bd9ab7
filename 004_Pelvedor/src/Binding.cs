namespace Pelvedor
{
	/// <summary>
	/// A value taken from the row a template is used for, by its path: "Content.Universal.X" is
	/// the row's field X.
	/// </summary>
	internal class Binding
	{
		const string ContentPrefix = "Content.Universal.";

		public Binding()
		{
		}

		public Binding(string path)
		{
			Path = path;
		}

		internal string Path { get; set; }

		/// <summary>
		/// The row's value at the path; null without a row or path.
		/// </summary>
		internal object GetValue(CMSListContent row)
		{
			if (row == null || string.IsNullOrEmpty(Path))
				return null;
			var field = Path.StartsWith(ContentPrefix) ? Path.Substring(ContentPrefix.Length) : Path;
			return row[field];
		}
	}
}
