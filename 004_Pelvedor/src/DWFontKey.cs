namespace Pelvedor
{
	/// <summary>
	/// The fonts DWConfig gives by key.
	/// </summary>
	internal enum DWFontKey
	{
		TextHelper
	}
}
