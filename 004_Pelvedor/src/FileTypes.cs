namespace Pelvedor
{
	/// <summary>
	/// The kinds of resource a package holds.
	/// </summary>
	internal enum FileTypes
	{
		GraphicsResource,
	}
}
