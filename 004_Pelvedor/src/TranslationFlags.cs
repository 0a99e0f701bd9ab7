using System;

namespace Pelvedor
{
	/// <summary>
	/// Which parts of an application a translation covers.
	/// </summary>
	[Flags]
	internal enum TranslationFlags
	{
		None = 0,
		Structure = 1,
		Content = 2
	}
}
