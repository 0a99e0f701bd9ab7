namespace System
{
	/// <summary>
	/// Where recorded translation texts come from; each value is also a slot in the translation
	/// maps.
	/// </summary>
	internal enum Lang
	{
		Cms,
		File,
		Memory
	}
}
