namespace Pelvedor
{
	/// <summary>
	/// Whether a layout lets a touch moving in one direction through to its content.
	/// </summary>
	internal enum TouchHandling
	{
		allow,
		disallow
	}
}
