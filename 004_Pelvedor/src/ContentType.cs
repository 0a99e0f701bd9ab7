using System;

namespace Pelvedor
{
	/// <summary>
	/// The kind of a piece of content, as its format gives it.
	/// </summary>
	internal enum ContentType
	{
	}
}
