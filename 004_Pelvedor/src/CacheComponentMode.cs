using System;

namespace Pelvedor
{
	/// <summary>
	/// How a screen uses cached items; NoFlags is the plain use.
	/// </summary>
	[Flags]
	internal enum CacheComponentMode
	{
		NoFlags = 0
	}
}
