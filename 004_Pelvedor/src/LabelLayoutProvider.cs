namespace Pelvedor
{
	/// <summary>
	/// Lays a prompt view out as a label (text, with an optional image).
	/// </summary>
	class LabelLayoutProvider
	{
	}
}
