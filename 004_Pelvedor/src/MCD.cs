namespace Pelvedor
{
	/// <summary>
	/// The description of a remote content source: JsonUrl is the address its content is read from.
	/// </summary>
	internal class MCD
	{
		internal string JsonUrl { get; set; }
	}
}
