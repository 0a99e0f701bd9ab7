namespace Pelvedor.DataModel
{
	/// <summary>
	/// A schema of an application's data, loaded into its Schema as a table of the same name.
	/// </summary>
	internal enum Schema
	{
		Help,
	}
}
