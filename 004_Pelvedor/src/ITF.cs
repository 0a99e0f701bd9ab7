using System;

namespace Pelvedor
{
	/// <summary>
	/// The format of a piece of content.
	/// </summary>
	internal class ITF
	{
		internal ContentType ContentType { get; set; }
	}
}
